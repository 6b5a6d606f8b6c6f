/*
 * Configures Entity Framework Core entity types from an IConfiguration tree. Each of the three
 * configurations takes a base key and, in Configure, may set the table name from that key and
 * rename columns of known properties from Name entries under a Fields section. Session entities
 * map either rec_id or one numbered FieldN property per child, with optional datatype handling
 * through TPContext_Helper. Blob entities map rec_id, key_id, field_index and blob, and drop-down
 * entities map rec_id plus three string value properties. Only keys present in configuration
 * change the model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Configuration;
using MIROLIX.Data;
using MIROLIX.Data.Core;
using MIROLIX.Data.Constants;
using System;
using System.Linq;
 
namespace TracerPlus_DotNetCore.TPCore
{
    public class SessionEntityConfiguration<T> : IEntityTypeConfiguration<T> where T : class
    {
        private readonly IConfiguration m_pConfig;
		private readonly int m_nSessionIndex;
		private readonly string m_sBaseKey;

		public SessionEntityConfiguration(IConfiguration pCfg, string sBaseKey, int nSessionIndex)
        {
            m_pConfig = pCfg;
			m_nSessionIndex = nSessionIndex;
			m_sBaseKey = sBaseKey;
        }
 
        public void Configure(EntityTypeBuilder<T> builder)
        {
	        //Table Name
			string sBaseKey = m_sBaseKey + TPUserDataDbContext.CFG_SECTION_NAME;
			// A missing, empty or whitespace-only name leaves Entity Framework's default table
			// name.
			if (!String.IsNullOrWhiteSpace(m_pConfig[sBaseKey]))
			{
				builder.ToTable(m_pConfig[sBaseKey]);
			}

			
			//Fields...
			string sFieldsBaseKey = m_sBaseKey + TPUserDataDbContext.CFG_SECTION_FIELDS;

			IConfigurationSection fieldsSection = m_pConfig.GetSection(sFieldsBaseKey);
			// Children are read by position, from 0 to count minus one. For example, three
			// children give the keys ":0:", ":1:" and ":2:".
			int nNumFields = fieldsSection.GetChildren().Count();
			for (int idx=0; idx<nNumFields; idx++)
			{
				string sRecIdKey = sFieldsBaseKey + string.Format(":{0}:rec_id:Name", idx);
				string sDataTypeKey = sFieldsBaseKey + string.Format(":{0}:rec_id:Datatype", idx);
				
				// rec_id is checked first, so a child that names both rec_id and a numbered field
				// maps only rec_id.
				if (m_pConfig[sRecIdKey]!=null)
				{
					string colName = m_pConfig[sRecIdKey];
					var recIdFld = builder
						.Property("rec_id")
						.HasColumnName(colName);
					string colDataType = m_pConfig[sDataTypeKey];
					// With a datatype given, rec_id gets a converter from int to that column type and
					// is generated on add; without one it keeps its model type, the int key.
					if (!string.IsNullOrEmpty(colDataType))
					{
						TPContext_Helper.addConverterToIntField(recIdFld, colDataType);
						recIdFld.ValueGeneratedOnAdd();
					}
				}
				else
				{
					// Scans Field1 upward and stops at the first one whose Name is present, so
					// each child maps at most one property. Example: base key "S" with
					// "S:Fields:2:Field5:Name" set to "Qty" skips Field1 to Field4 and maps
					// property Field5 to column Qty.
					for (int intFieldIdx = 0; intFieldIdx < TPUserDataDbContext.INT_SESSIONFIELD_COUNT; intFieldIdx++)
					{
						string sFieldKey = String.Format("Field{0}", intFieldIdx + 1);
						sRecIdKey = m_sBaseKey + String.Format(":Fields:{0}:{1}:Name", idx, sFieldKey);
						sDataTypeKey = m_sBaseKey + String.Format(":Fields:{0}:{1}:Datatype", idx, sFieldKey);
						if (m_pConfig[sRecIdKey] != null)
						{
							string colName = m_pConfig[sRecIdKey];
							builder
								.Property<string>(sFieldKey)
								.HasColumnName(colName);
							string colDataType = m_pConfig[sDataTypeKey];
							if (string.IsNullOrEmpty(colDataType))
							{
								// With no datatype the property keeps its string type, and the
								// break still ends the scan.
								break;
							}
							// Hands the configured datatype text to TPContext_Helper for this
							// string property, then stops scanning.
							TPContext_Helper.addConverterToStringField(builder.Property<string>(sFieldKey), colDataType);
							break;
						}
					}
				}
			}
        }   
 
    }

	/// <summary>
	/// Each child may rename any of the four properties. When several children name the same
	/// property, the later child's HasColumnName call replaces the earlier one.
	/// </summary>
	public class BlobEntityConfiguration<T> : IEntityTypeConfiguration<T> where T : class
	{
		private readonly IConfiguration m_pConfig;
		private readonly int m_nSessionIndex;
		private readonly string m_sBaseKey;

		public BlobEntityConfiguration(IConfiguration pCfg, string sBaseKey, int nSessionIndex)
		{
			m_pConfig = pCfg;
			m_nSessionIndex = nSessionIndex;
			m_sBaseKey = sBaseKey;
		}

		/// <summary>
		/// Table name handling matches SessionEntityConfiguration. Each child is then checked for
		/// all four property names, none of which is skipped or stops the loop.
		/// </summary>
		public void Configure(EntityTypeBuilder<T> builder)
		{
			//Table Name
			string sBaseKey = m_sBaseKey + TPUserDataDbContext.CFG_SECTION_NAME;
			if (!String.IsNullOrWhiteSpace(m_pConfig[sBaseKey]))
			{
				builder.ToTable(m_pConfig[sBaseKey]);
			}

			//Fields...
			string sFieldsBaseKey = m_sBaseKey + TPUserDataDbContext.CFG_SECTION_FIELDS;

			IConfigurationSection fieldsSection = m_pConfig.GetSection(sFieldsBaseKey);
			int nNumFields = fieldsSection.GetChildren().Count();
			for (int idx = 0; idx < nNumFields; idx++)
			{
				string sFieldKey = sFieldsBaseKey + string.Format(":{0}:rec_id:Name", idx);
				if (m_pConfig[sFieldKey] != null)
				{
					builder
						.Property("rec_id")
						.HasColumnName(m_pConfig[sFieldKey]);
				}

				sFieldKey = sFieldsBaseKey + string.Format(":{0}:key_id:Name", idx);
				if (m_pConfig[sFieldKey] != null)
				{
					builder
						.Property("key_id")
						.HasColumnName(m_pConfig[sFieldKey]);
				}

				sFieldKey = sFieldsBaseKey + string.Format(":{0}:field_index:Name", idx);
				if (m_pConfig[sFieldKey] != null)
				{
					// Each property keeps the type of its model member; only the column name is
					// taken from config.
					builder
						.Property("field_index")
						.HasColumnName(m_pConfig[sFieldKey]);
				}

				sFieldKey = sFieldsBaseKey + string.Format(":{0}:blob:Name", idx);
				if (m_pConfig[sFieldKey] != null)
				{
					builder
						.Property("blob")
						.HasColumnName(m_pConfig[sFieldKey]);
				}
			}
		}
	}

	/// <summary>
	/// rec_id is mapped by name only. DisplayValue, FilterValue and DBValue are requested as string
	/// properties before their columns are renamed.
	/// </summary>
	public class DropDownEntityConfiguration<T> : IEntityTypeConfiguration<T> where T : class
	{
		private readonly IConfiguration m_pConfig;
		private readonly int m_nSessionIndex;
		private readonly string m_sBaseKey;

		public DropDownEntityConfiguration(IConfiguration pCfg, string sBaseKey, int nSessionIndex)
		{
			m_pConfig = pCfg;
			m_nSessionIndex = nSessionIndex;
			m_sBaseKey = sBaseKey;
		}

		public void Configure(EntityTypeBuilder<T> builder)
		{
			//Table Name
			string sBaseKey = m_sBaseKey + TPUserDataDbContext.CFG_SECTION_NAME;
			if (!String.IsNullOrWhiteSpace(m_pConfig[sBaseKey]))
			{
				builder.ToTable(m_pConfig[sBaseKey]);
			}


			//Fields...
			string sFieldsBaseKey = m_sBaseKey + TPUserDataDbContext.CFG_SECTION_FIELDS;

			IConfigurationSection fieldsSection = m_pConfig.GetSection(sFieldsBaseKey);
			int nNumFields = fieldsSection.GetChildren().Count();
			// As with blobs, a later child that names the same property overrides an earlier
			// child's column name.
			for (int idx = 0; idx < nNumFields; idx++)
			{
				string sFieldKey = sFieldsBaseKey + string.Format(":{0}:rec_id:Name", idx);
				if (m_pConfig[sFieldKey] != null)
				{
					builder
						.Property("rec_id")
						.HasColumnName(m_pConfig[sFieldKey]);
				}

				sFieldKey = sFieldsBaseKey + string.Format(":{0}:DisplayValue:Name", idx);
				if (m_pConfig[sFieldKey] != null)
				{
					builder
						.Property<string>("DisplayValue")
						.HasColumnName(m_pConfig[sFieldKey]);
				}

				sFieldKey = sFieldsBaseKey + string.Format(":{0}:FilterValue:Name", idx);
				if (m_pConfig[sFieldKey] != null)
				{
					builder
						.Property<string>("FilterValue")
						.HasColumnName(m_pConfig[sFieldKey]);
				}

				sFieldKey = sFieldsBaseKey + string.Format(":{0}:DBValue:Name", idx);
				if (m_pConfig[sFieldKey] != null)
				{
					builder
						.Property<string>("DBValue")
						.HasColumnName(m_pConfig[sFieldKey]);
				}
			}
		}
	}
}
