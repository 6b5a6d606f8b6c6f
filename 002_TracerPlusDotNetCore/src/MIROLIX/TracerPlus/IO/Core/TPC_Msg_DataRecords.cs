/*
 * Converts table rows to and from the XML of the data-records message. createMessage writes an md
 * element with opts, then a flds header giving each sync field's f_idx and key flag, then a recs
 * element with one rec per row; Signature and Image cells are loaded through _addBlobToMessage.
 * processMessage scans the incoming XML and passes flds and recs to _processFieldsElement and
 * _processRecordsElement, which add columns and rows to DataRows. Update-key blocks fill
 * UpdateFields, and _getLiveModeKeyValueAsJson turns those keys into each row's rec_id. Columns
 * and wire fields are paired through the "fieldindex" extended property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Xml;
using System.Xml.Serialization;


using MIROLIX.Data.Constants;
using MIROLIX.Helpers.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Net.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
	/// <summary>
	/// Holds the rows, field lists and options of one data-records message. The caller fills an
	/// instance before createMessage, or processMessage fills it from received XML.
	/// </summary>
	public class TPC_Msg_DataRecords : TPC_Msg_Base
	{
		#region Member Variables...
		/// <summary>
		/// Written as the recsinmsg attribute. On parsing, a missing attribute gives 0, because
		/// Convert.ToInt32 of null is 0, and a non-numeric value gives -1.
		/// </summary>
		private int                            m_nRecordsInMessage;
		/// <summary>
		/// A negative total is left out of the outgoing message, which then has no rc attribute.
		/// </summary>
		private int                            m_nTotalRecords;

		private eTPC_TPDataTableType           m_eTPDataTableType;

		/// <summary>
		/// Sync fields choose which DataRows columns are listed in flds and sent in each record.
		/// Update fields are the key columns, matched to sync fields by ColumnName.
		/// </summary>
		private List<DataColumn>               m_aSyncFields;
		private List<DataColumn>               m_aUpdateFields;

		/// <summary>
		/// -1 is the unset value for both indexes, and processMessage also falls back to it when
		/// the input cannot be converted.
		/// </summary>
		private int                            m_nSessionIndex = -1;
		private int                            m_nDDFieldIndex = -1;

		private int                            m_nExpectedMsgs;

		/// <summary>
		/// Counter for placeholder rec_id values. It is reset to 0 at the start of each recs
		/// element, so numbering restarts per message.
		/// </summary>
		private int                            m_nLiveModeRecId;

		private DataTable                      m_aDataRows;

		private string                         m_sBinaryDataPath;

		/// <summary>
		/// When true, Signature and Image cells already hold base64 text and are sent as CDATA
		/// instead of being loaded by _addBlobToMessage.
		/// </summary>
		private bool                           m_bBlobsBase64PresetFromDb;
		private bool                           m_bAppendIfNotFound;
		private bool                           m_bDeleteByUpdateFields;
		#endregion Member Variables
		//===============================================================
		public TPC_Msg_DataRecords( ITPC_MsgHandler pOwner ) : base( pOwner )
		{
			MessageType = eTPC_MsgType.Data;
			MessageID   = eTPC_MsgID.DataRecords;
		}
		//===============================================================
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
		public int RecordsInMessage
		{
			get { return m_nRecordsInMessage; }
			set { m_nRecordsInMessage = value; }
		}
		//==========================================================================
		public int TotalRecords
		{
			get { return m_nTotalRecords; }
			set { m_nTotalRecords = value; }
		}
		//==========================================================================
		public bool AppendIfNotFound
		{
			get { return m_bAppendIfNotFound; }
			set { m_bAppendIfNotFound = value; }
		}
		//==========================================================================
		public bool DeleteByUpdateFields
		{
			get { return m_bDeleteByUpdateFields; }
			set { m_bDeleteByUpdateFields = value; }
		}

		public bool BlobsBase64PresetFromDb
        {
			get { return m_bBlobsBase64PresetFromDb; }
			set { m_bBlobsBase64PresetFromDb = value; }
		}

		//==========================================================================
		public List<DataColumn> SyncFields
		{
			// Created on first get, so callers never see null, even after the setter has assigned
			// null.
			get
			{
				if( m_aSyncFields == null )
				{
					m_aSyncFields = new List<DataColumn>();
				}
				return m_aSyncFields;
			}
			set { m_aSyncFields = value; }
		}
		//==========================================================================
		public List<DataColumn> UpdateFields
		{
			get
			{
				if( m_aUpdateFields == null )
				{
					m_aUpdateFields = new List<DataColumn>();
				}
				return m_aUpdateFields;
			}
			set { m_aUpdateFields = value; }
		}
		//==========================================================================
		public DataTable DataRows
		{
			// The empty table created here gets its columns from the flds element in
			// processMessage before any rows are added.
			get
			{
				if( m_aDataRows == null )
				{
					m_aDataRows = new DataTable();
				}

				return m_aDataRows;
			}
			set { m_aDataRows = value; }
		}
		//==========================================================================
		public string BinaryDataPath
		{
			// Defaults to the application base directory plus "bin". Every get runs the stored
			// path, whether set or defaulted, through MakeDirEndInSlash, and _addBlobToMessage
			// appends a stored file name directly to the result.
			get
			{
				if (m_sBinaryDataPath == null)
				{
					m_sBinaryDataPath = MIROLIX_GenHelper_Core.MakeDirEndInSlash(AppDomain.CurrentDomain.BaseDirectory) + "bin";
				}
				return MIROLIX_GenHelper_Core.MakeDirEndInSlash(m_sBinaryDataPath);
			}
			set { m_sBinaryDataPath = value; }
		}
		#endregion Property accessors
		//===============================================================
		public void addSyncField( DataColumn pColumn )
		{
			// Duplicates are detected by reference only, so two DataColumn objects with the same
			// name are both kept. addUpdateField also compares names.
			if( SyncFields.Contains( pColumn ) )
			{
				return;
			}
			SyncFields.Add( pColumn );
		}
		//===============================================================
		public void addUpdateField( DataColumn pColumn )
		{
			if( UpdateFields.Contains( pColumn ) )
			{
				return;
			}
			// This second check by ColumnName (case-sensitive) catches distinct column objects
			// with the same name, such as those built by the string overload or built again by
			// _processUpdFieldsElement for each rec.
			foreach ( DataColumn col in UpdateFields)
			{
				if (col.ColumnName.Equals(pColumn.ColumnName))
				{
					return;
                }
            }
			UpdateFields.Add( pColumn );
		}
		//===============================================================
		public void addUpdateField( string sFieldname )
		{
			// The new column belongs to no table. It only serves as a name to match against
			// DataRows and SyncFields.
			DataColumn col = new DataColumn( sFieldname );
			addUpdateField( col );
		}
		//===============================================================
		public void addRow( DataRow pNewRow )
		{
			/// Import the row rather than just adding it to the table, in order to bring along any extended properties that were set on that row when it was copied from the original DB.
			DataRows.ImportRow(pNewRow);
		}
		//===============================================================
		public override bool createMessage()
		{
			// Returns true only when the whole message was written and closed; any exception is
			// logged and gives false.
			var bRet = false;

			try
			{
				// Open the XmlWriter
				var xmlMsg = _openAndWriteMsgPrefix(false);

				xmlMsg.WriteStartElement( "md" );
				xmlMsg.WriteStartElement( "opts" );

				// For an enum, GetHashCode returns the underlying integer, so dttype carries the
				// numeric table type that processMessage converts back with Convert.ToInt32.
				xmlMsg.WriteElementString( "dttype", TPDataTableType.GetHashCode().ToString() );
				xmlMsg.WriteElementString( "s_idx", SessionIndex.ToString() );
				xmlMsg.WriteElementString( "dd_idx", DropDownFieldIndex.ToString() );

				xmlMsg.WriteStartElement( "flds" );
				foreach( DataColumn col in SyncFields )
				{
					var nFieldIndex = -1;

					xmlMsg.WriteStartElement( "fn" );
					// Every sync field name must exist in DataRows: otherwise the indexer returns
					// null, the dereference throws and the whole message fails. The wire index is
					// the column's fieldindex when set, else its ordinal; a column at ordinal 2
					// with fieldindex 7 is sent as f_idx 7.
					if ( DataRows.Columns[col.ColumnName].ExtendedProperties != null && DataRows.Columns[col.ColumnName].ExtendedProperties.Contains("fieldindex") )
					{
						nFieldIndex = (int)DataRows.Columns[col.ColumnName].ExtendedProperties["fieldindex"];
					}
					else
					{
						nFieldIndex = DataRows.Columns[col.ColumnName].Ordinal;
					}

					xmlMsg.WriteAttributeString( "f_idx", nFieldIndex.ToString() );

					var bIsKey = false;
					// A sync field counts as a key when an update field has the same ColumnName.
					// DeleteByUpdateFields switches the attribute name from key to delkey, and the
					// value written is always "True".
					foreach( DataColumn keyCol in UpdateFields )
					{
						if( keyCol.ColumnName.Equals( col.ColumnName ) )
						{
							bIsKey = true;
						}
					}
					if( bIsKey )
					{
						if (DeleteByUpdateFields)
						{
							xmlMsg.WriteAttributeString("delkey", bIsKey.ToString());
						}
						else
						{
							xmlMsg.WriteAttributeString("key", bIsKey.ToString());
						}
					}

					// The header text is the column's displayname property when present, otherwise
					// its ColumnName.
					if( col.ExtendedProperties.Contains( "displayname" ) )
					{
						xmlMsg.WriteString( (string)col.ExtendedProperties[ "displayname" ] );
					}
					else
					{
						xmlMsg.WriteString( col.ColumnName );
					}
					xmlMsg.WriteEndElement();
				}
				xmlMsg.WriteEndElement();

				xmlMsg.WriteStartElement( "recs" );
				xmlMsg.WriteAttributeString( "recsinmsg", RecordsInMessage.ToString() );
				// rc is left out for a negative total, so the receiver's GetAttribute returns null
				// and its Convert.ToInt32 yields 0.
				if( TotalRecords >= 0 )
				{
					xmlMsg.WriteAttributeString( "rc", TotalRecords.ToString() );
				}
				// apndnotfnd goes out as "True" or "False". _processRecordsElement does not read
				// it back.
				xmlMsg.WriteAttributeString( "apndnotfnd", AppendIfNotFound.ToString());
				// Null rows are skipped, and each remaining row becomes one rec element.
				foreach( DataRow row in DataRows.Rows )
				{
					if( row == null )
					{
						continue;
					}
					xmlMsg.WriteStartElement( "rec" );
					xmlMsg.WriteRaw( "\r\n" );
					DataColumn col = null;

					/// First, let's write any json update key fields...
					var nFieldIndex = 0;
					var sValue = "";
					var bUpdFieldWritten = false;
					// When update fields exist, each rec starts with an updatefields block that
					// gives the key values by f_idx. The receiving _processRecordsElement uses
					// this block to build rec_id.
					if (UpdateFields.Count > 0)
					{
						xmlMsg.WriteStartElement("updatefields");
						foreach (DataColumn colUpd in UpdateFields)
						{
							// Reset for every key so a key that is not a column sends no value of
							// the previous one.
							sValue = "";
							nFieldIndex = -1;
							col = DataRows.Columns[colUpd.ColumnName];
							// The key's column is found by name in DataRows, and its f_idx follows
							// the same fieldindex-then-ordinal rule as the header.
							if (col != null)
							{
								if (DataRows.Columns[col.ColumnName].ExtendedProperties.Contains("fieldindex") )
								{
									nFieldIndex = (int)DataRows.Columns[col.ColumnName].ExtendedProperties["fieldindex"];
								}
								else
								{
									nFieldIndex = DataRows.Columns[col.ColumnName].Ordinal;
								}
							}
							if( nFieldIndex >= 0 )
							{
								// as string gives null for any non-string cell or DBNull, so such
								// keys go out with no text.
								sValue = row[col] as string;
							}
							xmlMsg.WriteStartElement("fld");
							xmlMsg.WriteAttributeString("f_idx", nFieldIndex.ToString());
							xmlMsg.WriteString(sValue);
							xmlMsg.WriteEndElement();
						}
						xmlMsg.WriteEndElement();
					}

					foreach ( DataColumn colSync in SyncFields )
					{
						sValue = "";
						nFieldIndex = -1;
						// Only columns whose includeinmerge property is true are written into
						// records, although flds lists every sync field.
						col = DataRows.Columns[ colSync.ColumnName ];
						if( col != null )
						{

							if ( DataRows.Columns[ colSync.ColumnName ].ExtendedProperties.Contains( "fieldindex" ) )
							{
								nFieldIndex = (int)DataRows.Columns[ colSync.ColumnName ].ExtendedProperties[ "fieldindex" ];
							}
							else
							{
								nFieldIndex = col.Ordinal;
							}

							if (DataRows.Columns[colSync.ColumnName].ExtendedProperties.Contains("includeinmerge") && (bool)DataRows.Columns[colSync.ColumnName].ExtendedProperties["includeinmerge"] == true)
							{
								/// These are ok
							}
							else
							{
								// Skip processing fields that don't want to be included in the merge
								continue;
							}
						}
						// A column without a datatype property is treated as Text.
						var eDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
						// Retrieve the TracerPlus datatype that has been specified in db table, if one has been specified
						if( col.ExtendedProperties.Contains( "datatype" ) )
						{
							eDataType = (eMIROLIX_ColExtendedProps_TPDataTypes)col.ExtendedProperties[ "datatype" ];
						}
						if ( eDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Signature
							|| eDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Image )
						{
							// _addBlobToMessage writes its own fld element, or nothing at all when
							// it finds no data.
							if ( !BlobsBase64PresetFromDb )
							{
								_addBlobToMessage( xmlMsg, row, col );
							}
							else
							{
								// Base64 text from the database goes out as CDATA with its dtype,
								// which lets the receiver take the CDATA branch in
								// _processRecordsElement. If the write throws, the value is
								// replaced with "bad data".
								sValue = row[ col ] as string;
								if ( sValue == null )
								{
									sValue = "";
								}
								xmlMsg.WriteStartElement( "fld" );
								xmlMsg.WriteAttributeString( "f_idx", nFieldIndex.ToString() );
								xmlMsg.WriteAttributeString( "dtype", eDataType.GetHashCode().ToString() );
								try
								{
									xmlMsg.WriteCData( sValue );
								}
								catch
								{
									xmlMsg.WriteString( "bad data" );
								}
								xmlMsg.WriteEndElement();
							}
						}
						else
						{
							// Other cells are written as escaped text with no dtype. Values that
							// are not strings end up empty because of the as string cast.
							sValue = row[ col ] as string;
							if ( sValue == null )
							{
								sValue = "";
							}
							xmlMsg.WriteStartElement( "fld" );
							xmlMsg.WriteAttributeString( "f_idx", nFieldIndex.ToString() );
							try
							{
								// If WriteString throws, for example on characters XML cannot
								// carry, the text "bad data" is sent instead.
								xmlMsg.WriteString( sValue );
							}
							catch
							{
								xmlMsg.WriteString( "bad data" );
							}
							xmlMsg.WriteEndElement();
						}
						// The raw line breaks put each fld and rec on its own line; they only add
						// whitespace.
						xmlMsg.WriteRaw( "\r\n" );
					}
					xmlMsg.WriteEndElement();
					xmlMsg.WriteRaw( "\r\n" );
				}
				xmlMsg.WriteEndElement(); // recs
				xmlMsg.WriteRaw( "\r\n" );
				xmlMsg.WriteEndElement(); // md
				xmlMsg.WriteEndElement(); // msg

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
		protected void _addBlobToMessage( XmlWriter pXmlMsg, DataRow pRow, DataColumn pCol )
		{
			// Writes one Signature or Image cell as a fld element with f_idx and dtype. It writes
			// nothing when the column has another type or no data is found, and null arguments
			// return without writing, so the field is simply absent from the record.
			if( pXmlMsg == null )
			{
				return;
			}
			if( pRow == null )
			{
				return;
			}
			if( pCol == null )
			{
				return;
			}

			var bDataIsAlreadyBinary = false;
			byte[] byteData = null;
			string sStrData = null;
			var nOffset = 0;
			var nFieldIndex = -1;

			try
            {
				// Check to see if the data is stored in binary format in the display table (if not, then the full path + filename to the stored piece of data should be written to the display table
				var eDataType = eMIROLIX_ColExtendedProps_ODBCDataTypes.Text;

				// Retrieve the ODBC datatype that has been specified in db to table, if one has been specified
				if( pCol.ExtendedProperties.Contains( "odbcdatatype" ) )
				{
					eDataType = (eMIROLIX_ColExtendedProps_ODBCDataTypes)pCol.ExtendedProperties[ "odbcdatatype" ];
				}
				// An odbcdatatype of Binary means the cell holds the data itself. Any other value,
				// or none, means the cell holds a file name under BinaryDataPath.
				bDataIsAlreadyBinary = eDataType == eMIROLIX_ColExtendedProps_ODBCDataTypes.Binary;

				var eTPDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
				if ( pCol.ExtendedProperties.Contains( "datatype" ) )
				{
					eTPDataType = (eMIROLIX_ColExtendedProps_TPDataTypes)pCol.ExtendedProperties["datatype"];
				}
				if ( pCol.ExtendedProperties.Contains( "fieldindex" ) )
				{
					// Unlike createMessage, there is no ordinal fallback here: a column without
					// fieldindex is sent with f_idx -1.
					nFieldIndex = (int)pCol.ExtendedProperties[ "fieldindex" ];
				}

				if ( eTPDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Signature
					|| eTPDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Image )
				{
					if( bDataIsAlreadyBinary  )
					{
						// Data stored as binary data in db
						byteData = pRow[ pCol.ColumnName ] as byte[];
						// A byte[] cell is base64-encoded below. A string cell is taken as already
						// base64 and written unchanged.
						if( byteData == null )
						{
							sStrData = pRow[ pCol.ColumnName ] as string;     // Data stored in db as base64 encoded file
						}
					}
					else
					{
						// Data is stored on disk and only has filename saved in Db
						var sImgFullPath = BinaryDataPath + pRow[ pCol.ColumnName ];
						// The path is BinaryDataPath plus the cell value. A missing file leaves
						// both byteData and sStrData null, so no fld is written.
						if ( File.Exists( sImgFullPath ) )
						{
							FileStream fileStream = null;
							try
							{
								fileStream = new FileStream( sImgFullPath, FileMode.Open, FileAccess.Read );
								int nRead;
								var nFileDataLength = (int)fileStream.Length;
								byteData = new byte[ nFileDataLength ];
								// Read may return fewer bytes than requested, so the loop keeps
								// filling from nOffset until Read returns 0. For example, a
								// 10000-byte file read as 4096, 4096 and 1808 bytes ends with
								// nOffset at 10000.
								while( ( nRead = fileStream.Read( byteData, nOffset, nFileDataLength - nOffset ) ) > 0 )
								{
									nOffset += nRead;
								}
							}
							catch( Exception )
							{
								// The rethrow passes file errors to the outer catch, which logs
								// them; the finally block closes the stream either way.
								throw;
							}
							finally
							{
								fileStream?.Close();
							}
						}
					}
					if( byteData != null )
					{
						/// We have the binary data, write it base64 enc to message file
						nOffset = byteData.Length;

						// nOffset now equals the full array length, so WriteBase64 encodes every
						// byte.
						pXmlMsg.WriteStartElement( "fld" );
						pXmlMsg.WriteAttributeString( "f_idx", nFieldIndex.ToString() );
						if( eTPDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Signature )
						{
							pXmlMsg.WriteAttributeString( "dtype", eMIROLIX_ColExtendedProps_TPDataTypes.Signature.GetHashCode().ToString() );
							pXmlMsg.WriteBase64( byteData, 0, nOffset );
						}
						else
						{
							pXmlMsg.WriteAttributeString( "dtype", eMIROLIX_ColExtendedProps_TPDataTypes.Image.GetHashCode().ToString() );
							pXmlMsg.WriteBase64( byteData, 0, nOffset );
						}
						pXmlMsg.WriteEndElement();
					}
					else if( sStrData != null )
					{
						/// sStrData has signature base64 encoded so simply write it as-is to the message stream
						pXmlMsg.WriteStartElement( "fld" );
						pXmlMsg.WriteAttributeString( "f_idx", nFieldIndex.ToString() );
						if( eTPDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Signature )
						{
							pXmlMsg.WriteAttributeString( "dtype", eMIROLIX_ColExtendedProps_TPDataTypes.Signature.GetHashCode().ToString() );
						}
						else
						{
							pXmlMsg.WriteAttributeString( "dtype", eMIROLIX_ColExtendedProps_TPDataTypes.Image.GetHashCode().ToString() );
						}
						pXmlMsg.WriteString( sStrData );
						pXmlMsg.WriteEndElement();
					}
				}
			}
			catch( Exception e )
			{
				// Exceptions are logged and swallowed, so a failing blob drops only that field
				// while createMessage carries on with the rest of the record.
				EventLogger.logException( e );
			}
		}
		//===============================================================
		public override bool processMessage()
		{
			// Clears the sync client's expected next message, then reads every element in document
			// order. Option values are held as strings and converted after the scan. Rows can only
			// be filled once _processFieldsElement has added columns, so flds is expected before
			// recs.
			var bRet = false;

			try
			{
				if (TPSyncClient != null )
				{
					TPSyncClient.NextExpectedMessage = null;
				}

				var sTPDataTableType = "";
				var sSessionIndex = "";
				var sDDFieldIndex = "";
				var bParsed = true;
				while( XMLReader.Read() )
				{
					var nodeType = XMLReader.NodeType;

					if( nodeType == XmlNodeType.Element )
					{
						if( XMLReader.Name.Equals( "dttype" ) )
						{
							// The message is sent as an integer that represents one of the enumerated values of eTPC_TPDataTableType
							sTPDataTableType = XMLReader.ReadString();
						}
						else if( XMLReader.Name.Equals( "s_idx" ) )
						{
							sSessionIndex = XMLReader.ReadString();
						}
						else if( XMLReader.Name.Equals( "dd_idx" ) )
						{
							sDDFieldIndex = XMLReader.ReadString();
						}
						else if( XMLReader.Name.Equals( "flds" ) )
						{
							// bParsed stays true only if every flds and recs element parses. One
							// failure makes processMessage return false, though later elements are
							// still read.
							bParsed &= _processFieldsElement( XMLReader );
						}
						else if( XMLReader.Name.Equals( "recs" ) )
						{
							bParsed &= _processRecordsElement( XMLReader );
						}
					}
				}

				// A missing or non-numeric option keeps its default.
				try
				{
					// The integer is cast straight to the enum, so a number outside its defined
					// members is kept as it is.
					TPDataTableType = (eTPC_TPDataTableType)Convert.ToInt32( sTPDataTableType );
				}
				catch
				{
					TPDataTableType = eTPC_TPDataTableType.Session;
				}
				try
				{
					SessionIndex = Convert.ToInt32( sSessionIndex );
				}
				catch
				{
					SessionIndex = -1;
				}
				try
				{
					DropDownFieldIndex = Convert.ToInt32( sDDFieldIndex );
				}
				catch
				{
					DropDownFieldIndex = -1;
				}

				bRet = bParsed;
			}
			catch( Exception e )
			{
				bRet = false;
				writeExceptionToLog( e );
			}

			// The raw message is logged at Verbose level after every call, whether parsing
			// succeeded or threw.
			writeToErrorLog(getRawMessageAsString(), eMIROLIX_SSLoggingLevel.Verbose);
			return bRet;
		}
		//===============================================================
		private bool _processFieldsElement( XmlTextReader xmlFields )
		{
			// Expects the reader on the flds element. For each fn child it adds a DataRows column
			// named by the element text and stores f_idx as the column's fieldindex, or -1 when
			// the attribute is missing.
			var bRet = false;
			try
			{
				if( xmlFields == null )
				{
					return false;
				}
				if( !xmlFields.Name.Equals( "flds" ) )
				{
					return false;
				}

				// An empty field list is a valid message with no columns.
				bRet = true;
				var bFound = xmlFields.ReadToFollowing( "fn" );
				while( bFound )
				{
					if( !bFound )
					{
						break;
					}
					var sFieldIndex = "-1";
					var nFieldIndex = -1;

					if( xmlFields.AttributeCount > 0 )
					{
						sFieldIndex = xmlFields.GetAttribute("f_idx");
						if( sFieldIndex != null )
						{
							// Int32.Parse throws on a non-numeric f_idx. That ends the loop, and
							// the method returns false while keeping the columns added so far.
							nFieldIndex = Int32.Parse( sFieldIndex );
						}
					}
					var sFieldName = xmlFields.ReadString();

					// Columns.Add throws on a name already in DataRows, which also ends parsing
					// with false.
					var aDbCol = DataRows.Columns.Add( sFieldName );
					// The dataset sent from TP contains the field index in the columns extended properties, used for syncing up with the TP register
					if( aDbCol != null && !aDbCol.ExtendedProperties.Contains( "fieldindex" ) )
					{
						aDbCol.ExtendedProperties.Add( "fieldindex", nFieldIndex );
					}

					// Read through to the next field name field

					bFound = xmlFields.ReadToNextSibling( "fn" );
				}
			}
			catch( Exception e )
			{
				bRet = false;
				writeExceptionToLog( e );
			}
			return bRet;
		}
		//================================================================================
		protected bool _processRecordsElement( XmlTextReader xmlRecords )
		{
			// Expects the reader on the recs element. It reads recsinmsg and rc, turns each rec
			// into one DataRows row with cells placed by f_idx, and fills rec_id when an
			// updatefields block was seen.
			var bRet = false;

			try
			{
				m_nLiveModeRecId = 0;

				if (xmlRecords == null)
				{
					return false;
				}
				if( !xmlRecords.Name.Equals( "recs" ) )
				{
					return false;
				}
				var sRecordsInMsg = xmlRecords.GetAttribute( "recsinmsg" );
				try
				{
					// Convert.ToInt32 returns 0 for a missing attribute and throws only on text
					// that is not a number, so only that case gives -1.
					RecordsInMessage = Convert.ToInt32( sRecordsInMsg );
				}
				catch
				{
					RecordsInMessage = -1;
				}

				var sTotRecs = xmlRecords.GetAttribute( "rc" );
				try
				{
					TotalRecords = Convert.ToInt32( sTotRecs );
				}
				catch
				{
					TotalRecords = -1;
				}

				var bHasMoreRecords = xmlRecords.ReadToFollowing( "rec" );

				object[] objArrColVals = null;

				var nRow = 0;
				while( bHasMoreRecords )
				{
					if( !bHasMoreRecords )
					{
						break;
					}
					var bHasRec_vals = false;
					var isFld = false;
					// ReadStartElement steps into the rec. Its first child decides whether values
					// start at once (fld) or after an updatefields key block.
					xmlRecords.ReadStartElement();
					if( xmlRecords.Name.Equals( "fld") )
					{

						bHasRec_vals = true;  // no rec_vals element (yet) in the message
						isFld = true;
					}
					else if (xmlRecords.Name.Equals("updatefields"))
					{
						// Key columns go into UpdateFields, not DataRows. The fieldindex of -1 on
						// rec_id keeps it from matching any wire f_idx in the lookup below.
						_processUpdFieldsElement(xmlRecords);
						bHasRec_vals = false; 
						// The update fields are in leiu of a rec_id, so store these in the record....
						if (!this.DataRows.Columns.Contains("rec_id"))
						{
							var newCol = new DataColumn("rec_id");
							if (!newCol.ExtendedProperties.Contains("fieldindex"))
							{
								newCol.ExtendedProperties.Add("fieldindex", -1);
							}
							this.DataRows.Columns.Add(newCol);
						}
					}

					if (!bHasRec_vals)
					{
						isFld = xmlRecords.ReadToFollowing("fld");
					}

					// The array is sized after rec_id may have been added, so it has one slot per
					// current column; slots that no fld fills are left null.
					objArrColVals = new object[ this.DataRows.Columns.Count ];
					var sFld = "";
					var eDataType = 0;
				
					var nColIndex = 0;
					while( isFld )
					{
						if( !isFld )
						{
							break;
						}
						var bIsBinary = false;
						if( XMLReader.Name.Equals( "fld" ) )
						{
							string sDataType = null;
							
							var sFieldIndex = "-1";
							var nFieldIndex = -1;    // need to set to value other than zero for table index value

							var eTPDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;

							if( xmlRecords.AttributeCount > 0 )
							{

								sDataType = xmlRecords.GetAttribute( "dtype" );
								sFieldIndex = xmlRecords.GetAttribute( "f_idx" );
								var nSyncIndex = -1;
								// When the column and sync-field counts differ, as when SyncFields
								// is empty and columns exist, the cell goes to the column whose
								// fieldindex equals f_idx; when the counts match, cells are placed
								// by position. Example: with columns whose fieldindex values are
								// 4, 9 and 12, a fld with f_idx 9 fills column 1.
								if( this.DataRows.Columns.Count != this.SyncFields.Count )
								{
									if( Int32.TryParse( sFieldIndex, out nFieldIndex ) )
									{
										nSyncIndex = nFieldIndex;
									}
									for( var nSync = 0; nSync < this.DataRows.Columns.Count; nSync++ )
									{
										var nSyncFldIndex = -1;
										if ( DataRows.Columns[ nSync ].ExtendedProperties.Contains( "fieldindex" ) )
										{
											nSyncFldIndex = (int)DataRows.Columns[ nSync ].ExtendedProperties[ "fieldindex" ];
										}
										if( nSyncFldIndex >= 0 && nSyncFldIndex == nSyncIndex )
										{
											nColIndex = nSync;
											break;
										}
									}
								}
							}
							// Read moves onto the fld content, so the node type separates a CDATA
							// value, sent for base64 preset from the database, from plain text.
							xmlRecords.Read();
							// A CDATA value with a dtype is stored, and its dtype is recorded for
							// the column.
							if( xmlRecords.NodeType == XmlNodeType.CDATA && sDataType != null )
							{
								eDataType = Int32.Parse( sDataType );
								eTPDataType = (eMIROLIX_ColExtendedProps_TPDataTypes)eDataType;
								objArrColVals[ nColIndex ] = xmlRecords.Value;
								xmlRecords.ReadString();
							}
							else if( sDataType != null )
							{
								// Without CDATA, a non-empty Signature or Image value is stored.
								// For any other dtype, or an empty blob value, nothing is stored,
								// and bIsBinary keeps the reader from moving to the next sibling
								// fld below.
								eDataType = Int32.Parse( sDataType );
								eTPDataType = (eMIROLIX_ColExtendedProps_TPDataTypes)eDataType;
								if( eTPDataType.Equals( eMIROLIX_ColExtendedProps_TPDataTypes.Signature )
									|| eTPDataType.Equals( eMIROLIX_ColExtendedProps_TPDataTypes.Image ) )
								{
									if( !string.IsNullOrEmpty( xmlRecords.Value ) )
									{
										objArrColVals[ nColIndex ] = xmlRecords.Value;
										xmlRecords.ReadString();
									}
									else
									{
										// base64 data needs to be read prev to advancing to the next field
										bIsBinary = true;
									}
								}
								else
								{
									bIsBinary = true;
								}
							}
							else  // dtype is null
							{
								// Fields without dtype are plain text, read with ReadString and
								// stored only when nColIndex lies inside the array.
								sFld = xmlRecords.ReadString();
								if( nColIndex >= 0 && nColIndex < objArrColVals.Length )
								{
									objArrColVals[ nColIndex ] = sFld;
								}
							}
							// The first value seen for a column sets its fieldindex and datatype
							// properties, and later records never overwrite them.
							if ( !DataRows.Columns[nColIndex].ExtendedProperties.Contains( "fieldindex" ) )
							{
								DataRows.Columns[ nColIndex ].ExtendedProperties.Add( "fieldindex", nFieldIndex );
							}

							if( eTPDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Text )
							{
								if( !DataRows.Columns[ nColIndex ].ExtendedProperties.Contains( "datatype" ) )
								{
									DataRows.Columns[ nColIndex ].ExtendedProperties.Add( "datatype", eMIROLIX_ColExtendedProps_TPDataTypes.Text );
								}
							}
							else if( eTPDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Signature )
							{
								if( !DataRows.Columns[ nColIndex ].ExtendedProperties.Contains( "datatype" ) )
								{
									DataRows.Columns[ nColIndex ].ExtendedProperties.Add( "datatype", eMIROLIX_ColExtendedProps_TPDataTypes.Signature );
								}
							}
							else if( eTPDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Image )
							{
								if( !DataRows.Columns[ nColIndex ].ExtendedProperties.Contains( "datatype" ) )
								{
									DataRows.Columns[ nColIndex ].ExtendedProperties.Add( "datatype", eMIROLIX_ColExtendedProps_TPDataTypes.Image );
								}
							}
						}
						else
						{
							isFld = false;
						}
						if( isFld )
						{
							// Index of array element into which data is stuffed
							nColIndex++;
							if( !bIsBinary )
							{
								// nColIndex advances after every fld, which gives the position
								// used when the counts match.
								isFld = xmlRecords.ReadToNextSibling( "fld" );
							}
						}
					}
					if ( objArrColVals != null )
					{
						var aRow = DataRows.Rows.Add( objArrColVals );
						var defRecIdValue = "";
						if (this.DataRows.Columns.Contains("rec_id"))
						{
							// rec_id gets the JSON array of key values from
							// _getLiveModeKeyValueAsJson. When that is empty, it gets a
							// placeholder instead: _livemode_recid_0, then _livemode_recid_1 for
							// the next keyless row.
							defRecIdValue = _getLiveModeKeyValueAsJson(aRow);
							if (string.IsNullOrEmpty(defRecIdValue))
							{
								defRecIdValue = $"_livemode_recid_{m_nLiveModeRecId}";
								m_nLiveModeRecId++;
							}
							aRow["rec_id"] = defRecIdValue;
						}
						nRow++;
					}

					// ReadToFollowing searches forward from the current position, so the loop
					// moves on to the next rec after the last value read.
					bHasMoreRecords = xmlRecords.ReadToFollowing( "rec" );
				}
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
		protected bool _processUpdFieldsElement( XmlTextReader xmlRecords)
		{
			// Reads the fld children of an updatefields block. Each f_idx becomes an UpdateFields
			// column named Field plus f_idx + 1, so f_idx 3 gives Field4 with fieldindex 3. The
			// element text is read but not kept, and because addUpdateField ignores repeated
			// names, every rec can repeat the block without duplicating keys. The return value
			// reports whether a first fld was found.
			var bRet = true;

			bRet = xmlRecords.ReadToFollowing( "fld" );
			string sFld = "";
			// now we have to loop through updatefields array and get update field names...
			bool isMore = true;
			while ( isMore )
			{
				if( !isMore )
				{
					break;
				}
				var bIsBinary = false;
				if( XMLReader.Name.Equals( "fld" ) )
				{
					var sFieldIndex = "-1";
					var nFieldIndex = -1;    // need to set to value other than zero for table index value

					var eTPDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;

					if( xmlRecords.AttributeCount > 0 )
					{
						sFieldIndex = xmlRecords.GetAttribute( "f_idx" );
						// A fld without attributes gives Field0 with fieldindex -1. A non-numeric
						// f_idx makes Int32.Parse throw, and the exception reaches
						// _processRecordsElement, which logs it and returns false.
						nFieldIndex = Int32.Parse(sFieldIndex);
					}
					xmlRecords.Read();
					sFld = xmlRecords.ReadString();

					// now we have the key (fld) and the value index (f_idx) ... next create a column containing that info in the updatefields dataset
					var theCol = new DataColumn();
					theCol.ColumnName = string.Format("Field{0}", nFieldIndex + 1);
					theCol.ExtendedProperties.Add("fieldindex", nFieldIndex);
					this.addUpdateField(theCol);
				}
				else
				{
					isMore = false;
				}
				if( isMore )
				{
					if( !bIsBinary )
					{
						isMore = xmlRecords.ReadToNextSibling( "fld" );
					}
				}
			}

			return bRet;
		}

		//===============================================================
		private string _getLiveModeKeyValueAsJson(DataRow pInsertedRow)
        {
			// Builds a JSON array with one object per update field, holding its name, the row
			// value escaped by JavaScriptStringEncode, its f_idx and returnfield -1. For example,
			// key Field4 with fieldindex 3 and row value A1 gives [{"name":"Field4",
			// "value":"A1","f_idx":"3", "returnfield":-1 }]. Returns an empty string when there
			// are no update fields, when any key has no matching column, or on an exception.
			var sRetVal = "";
			try
            {
				foreach (DataColumn col in this.UpdateFields)
				{
					// A comma goes before every object except the first, when the text is still
					// empty.
					if (!string.IsNullOrWhiteSpace(sRetVal))
					{
						sRetVal += ",";
					}

					// The key value comes from the row's column carrying the same field index; with
					// no such column the row gets no key value and so a placeholder id.
					int nFieldIndex = (int)col.ExtendedProperties["fieldindex"];
					DataColumn pKeyCol = null;
					foreach (DataColumn pRowCol in pInsertedRow.Table.Columns)
					{
						if (pRowCol.ExtendedProperties.Contains("fieldindex") && (int)pRowCol.ExtendedProperties["fieldindex"] == nFieldIndex)
						{
							pKeyCol = pRowCol;
							break;
						}
					}
					if (pKeyCol == null)
					{
						sRetVal = "";
						break;
					}

					sRetVal += "{\"name\":\"" + col.ColumnName + "\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(Convert.ToString(pInsertedRow[pKeyCol])) + "\",\"f_idx\":\"" + col.ExtendedProperties["fieldindex"] + "\", \"returnfield\":-1 }";
				}
				if (!string.IsNullOrEmpty(sRetVal))
				{
					sRetVal = "[" + sRetVal + "]";
				}
			}
			catch (Exception e)
			{
				writeExceptionToLog(e);
				sRetVal = "";
			}

			return sRetVal;
        }

    }
}
