/*
 * Builds and parses the delete-data message, which names a data table by type, session index and
 * drop-down index and may carry a list of filters. createMessage writes these options inside
 * md/opts and leaves each filter's XML to its own toXml. processMessage finds msg, md, opts and
 * dttype in turn, reads the three option values with per-value defaults, then rebuilds DataFilters
 * from any filterfield elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MIROLIX.Data.Constants;
using MIROLIX.Data.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Net.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
	public class TPC_Msg_DeleteData : TPC_Msg_Base
	{
		#region Member Variables...
		private eTPC_TPDataTableType m_eTPDataTableType;

		private int m_nSessionIndex = -1;
		private int m_nDDFieldIndex = -1;

		/// <summary>
		/// FilterType goes out as its enum name and is parsed back with Enum.Parse, falling back to
		/// AND.
		/// </summary>
		private eMIROLIX_DataSetFilterType m_eFilterType;
		private List<MIROLIX_DataSetFilter> m_aDataFilters;

		#endregion Member Variables
		//===============================================================
		public TPC_Msg_DeleteData( ITPC_MsgHandler pOwner ) : base( pOwner )
		{
			MessageType = eTPC_MsgType.Data;
			MessageID   = eTPC_MsgID.DeleteData;
		}
		#region Property accessors...
		//==========================================================================
		public eTPC_TPDataTableType TPDataTableType
		{
			get { return m_eTPDataTableType;}
			set { m_eTPDataTableType = value;}
		}
		//==========================================================================
		public int SessionIndex
		{
			get { return m_nSessionIndex; }
			set { m_nSessionIndex = value; }
		}
		//==========================================================================
		public int DropDownFieldIndex
		{
			get { return m_nDDFieldIndex; }
			set { m_nDDFieldIndex = value; }
		}
		//==========================================================================
		public eMIROLIX_DataSetFilterType FilterType
		{
			get
			{
				return m_eFilterType;
			}
			set { m_eFilterType = value; }
		}
		//==========================================================================
		public List<MIROLIX_DataSetFilter> DataFilters
		{
			get
			{
				if( m_aDataFilters == null )
				{
					m_aDataFilters = new List<MIROLIX_DataSetFilter>();
				}
				return m_aDataFilters;
			}
			set { m_aDataFilters = value; }
		}
		#endregion Property accessors
		//===============================================================
		public override bool createMessage()
		{
			// Returns true once the message is written and closed; any exception is logged and
			// gives false.
			bool bRet = false;

			try
			{
				// Open the XmlWriter
				XmlWriter xmlMsg = _openAndWriteMsgPrefix();

				xmlMsg.WriteStartElement( "md" );
				xmlMsg.WriteStartElement( "opts" );

				xmlMsg.WriteElementString("dttype", TPDataTableType.GetHashCode().ToString());
				xmlMsg.WriteElementString("s_idx", SessionIndex.ToString());
				xmlMsg.WriteElementString("dd_idx", DropDownFieldIndex.ToString());

				// filterfields is written inside opts, before the two WriteEndElement calls below
				// close opts and md. With no filters it is left out entirely.
				if (DataFilters != null && DataFilters.Count > 0 )
				{
					xmlMsg.WriteStartElement( "filterfields" );
					xmlMsg.WriteAttributeString("filtertype", FilterType.ToString());
					foreach (MIROLIX_DataSetFilter filter in DataFilters)
					{
						// Null entries in DataFilters are skipped.
						if (filter != null)
						{
							filter.toXml(xmlMsg);
						}
					}
					xmlMsg.WriteEndElement();
				}
				xmlMsg.WriteEndElement();
				xmlMsg.WriteEndElement();

				_writeMsgSuffixAndClose( xmlMsg );

				// Initiates a message confirmation timer, if confirmation timeouts are set
				base.createMessage();

				bRet = true;
			}
			catch( Exception e )
			{
				bRet = false;
				writeExceptionToLog( e );
			}

			return bRet;
		}
		//===============================================================
		public override bool processMessage()
		{
			// Returns false when XMLReader is unset, when a required element is not found, or on
			// an unexpected exception. A missing filterfields element still returns true.
			var bRet = false;
			try
			{
				if (TPSyncClient != null )
				{
					TPSyncClient.NextExpectedMessage = null;
				}

				if( XMLReader == null )
				{
					writeToErrorLog("XMLReader unassigned in message[MIROLIX_SSMessage_System_DeleteData.ProcessMessage]", eMIROLIX_SSLoggingLevel.Error);
					return false;
				}
				
				// Elements are located in a fixed order. Once msg, md, opts or dttype is missing,
				// everything after it is skipped and the method returns false.
				bRet = XMLReader.ReadToFollowing("msg");
				if (bRet)
                {
					bRet = XMLReader.ReadToFollowing("md");
				}
				if (bRet)
				{
					bRet = XMLReader.ReadToFollowing("opts");
				}
				if (bRet)
                {
					bRet = XMLReader.ReadToFollowing("dttype");
				}
				if (bRet)
				{
					try
					{
						TPDataTableType = eTPC_TPDataTableType.Session;
						// ReadElementString consumes each element, so s_idx and dd_idx are
						// expected right after dttype, in that order. A value that cannot be read
						// or converted falls back to its own default.
						var sDtTblSource = XMLReader.ReadElementString("dttype");
						TPDataTableType = (eTPC_TPDataTableType)Convert.ToInt32(sDtTblSource);
					}
					catch
					{
						TPDataTableType = eTPC_TPDataTableType.Session;
					}
					try
					{
						var sSessionIndex = XMLReader.ReadElementString("s_idx");
						SessionIndex = Convert.ToInt32(sSessionIndex);
					}
					catch
					{
						SessionIndex = -1;
					}
					try
					{
						var sDDFieldIndex = XMLReader.ReadElementString("dd_idx");
						DropDownFieldIndex = Convert.ToInt32(sDDFieldIndex);
					}
					catch
					{
						DropDownFieldIndex = -1;
					}
				}
				if( bRet )
                {
					// The reader may already be sitting on "filterfields" after reading "dd_idx",
					// and searching again would skip past it.
					// filterfields is optional; without it the filter list stays empty.
					if (XMLReader.Name == "filterfields" || XMLReader.ReadToFollowing("filterfields"))
					{

						var strFilterType = XMLReader.GetAttribute("filtertype");
						try
						{
							// Enum.Parse accepts the member name that createMessage writes, or a
							// numeric value. A null or unknown filtertype gives AND.
							FilterType = (eMIROLIX_DataSetFilterType)Enum.Parse(typeof(eMIROLIX_DataSetFilterType), strFilterType);
						}
						catch (Exception)
						{
							FilterType = eMIROLIX_DataSetFilterType.AND;
						}

						bool hasMoreFilterFields = XMLReader.ReadToFollowing("filterfield");
						while (hasMoreFilterFields)
						{
							if (!hasMoreFilterFields)
							{
								break;
							}

							// Each filterfield becomes one filter built from its attributes.
							// Missing or unparsable values default to General, -1, Equal and
							// Static, and filtervalue is copied as it is and may be null.
							MIROLIX_DataSetFilter dataFilter = new MIROLIX_DataSetFilter();

							string sValueType = XMLReader.GetAttribute("valuetype");
							try
							{
								dataFilter.FilterValueType = (eMIROLIX_FilterValueType)Enum.Parse(typeof(eMIROLIX_FilterValueType), sValueType);
							}
							catch (Exception)
							{
								dataFilter.FilterValueType = eMIROLIX_FilterValueType.General;
							}

							var sFldIndex = XMLReader.GetAttribute("f_idx");
							var nFldIndex = -1;
							try
							{
								nFldIndex = Int32.Parse(sFldIndex);
								dataFilter.FieldIndex = nFldIndex;
							}
							catch (Exception)
							{
								dataFilter.FieldIndex = -1;
							}

							var sCompareOperator = XMLReader.GetAttribute("compareoperator");
							try
							{
								dataFilter.ComparisonOperator = (eMIROLIX_ComparisonOperator)Enum.Parse(typeof(eMIROLIX_ComparisonOperator), sCompareOperator);

							}
							catch (Exception)
							{
								dataFilter.ComparisonOperator = eMIROLIX_ComparisonOperator.Equal;
							}

							var sStaticTypeVal = XMLReader.GetAttribute("staticdynamic");
							try
							{
								dataFilter.FilterType = (eMIROLIX_DataSetFilterStaticDynamic)Enum.Parse(typeof(eMIROLIX_DataSetFilterStaticDynamic), sStaticTypeVal);
							}
							catch (Exception)
							{
								dataFilter.FilterType = eMIROLIX_DataSetFilterStaticDynamic.Static;
							}

							dataFilter.FilterValue = XMLReader.GetAttribute("filtervalue");

							// Filters are appended to whatever DataFilters already holds.
							DataFilters.Add(dataFilter);

							// ReadToNextSibling only looks at filterfield siblings, so the loop
							// ends at the close of filterfields.
							hasMoreFilterFields = XMLReader.ReadToNextSibling("filterfield");
						}

					}
				}

			}
			catch( Exception e )
			{
				bRet = false;
				writeExceptionToLog( e );
			}

			return bRet;
		}
	}
}
