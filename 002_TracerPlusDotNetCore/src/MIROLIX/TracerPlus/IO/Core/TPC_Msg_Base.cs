/*
 * Holds a message's raw bytes and the XML reading and writing steps that every derived message
 * kind shares. Incoming bytes enter through load, which keeps them as RawStreamData and builds an
 * XML reader at position 0 for a subclass's processMessage to read. Outgoing messages override
 * createMessage: they open a writer with _openAndWriteMsgPrefix, write their content, close with
 * _writeMsgSuffixAndClose, then call the base createMessage so the stream is rewound and Length
 * holds its byte count. createHeaderMessage then builds a separate header that announces this
 * message's type, id and length. Most methods log failures through EventLogger, when set, and
 * return false or null instead of throwing.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using MIROLIX.TracerPlus.IO.Core;
using MIROLIX.Helpers.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Net.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
    public class TPC_Msg_Base
    {
        /// <summary>
        /// Written as the zero-padded three-digit "type" attribute of the msg element; header
        /// messages copy it into their pending type.
        /// </summary>
        private eTPC_MsgType       m_eMessageType;

        private eTPC_MsgID         m_eMessageID;
        /// <summary>
        /// Byte count of the serialized message, set by resetStream after writing; for a received
        /// message the header sets it from its "len" attribute.
        /// </summary>
        private int       m_nLength;
      
        /// <summary>
        /// Reader over RawStreamData, built by load; it stays null until load succeeds, so
        /// processMessage overrides depend on load running first.
        /// </summary>
        private XmlTextReader      m_pXMLReader;
        private MemoryStream       m_pRawStreamData;

        /// <summary>
        /// Owner whose NextExpectedMessage the processMessage overrides set or clear, and which is
        /// passed on to every message created from this one.
        /// </summary>
        private ITPC_MsgHandler    m_pSyncClient;
        private MIROLIX_EventLogger    m_pEventLogger;
        /// <summary>
        /// Reply built while processing; for example, a header that cannot be matched stores a
        /// TPC_Msg_Error here.
        /// </summary>
        private TPC_Msg_Base    m_pResponseMsg;

        public TPC_Msg_Base( ITPC_MsgHandler pOwner )
        {
            TPSyncClient = pOwner;
        }

        public ITPC_MsgHandler TPSyncClient
        {
            get
            {
                return m_pSyncClient;
            }
            set
            {
                if( value != m_pSyncClient )
                {
                    m_pSyncClient = value;
                }
            }
        }

        /// <summary>
        /// Virtual so that a header can report its fixed size instead of the stored value.
        /// </summary>
        public virtual int Length
        {
            get
            {
                return m_nLength;
            }
            set
            {
                if( value != m_nLength )
                {
                    m_nLength = value;
                }
            }
        }

        public eTPC_MsgType MessageType
        {
            get
            {
                return m_eMessageType;
            }
            set
            {
                if( value != m_eMessageType )
                {
                    m_eMessageType = value;
                }
            }
        }

        public eTPC_MsgID MessageID
        {
            get
            {
                return m_eMessageID;
            }
            set
            {
                if( value != m_eMessageID )
                {
                    m_eMessageID = value;
                }
            }
        }

        public XmlTextReader XMLReader
        {
            get
            {
                return m_pXMLReader;
            }
            set
            {
                if( value != m_pXMLReader )
                {
                    m_pXMLReader = value;
                }
            }
        }

        public MemoryStream RawStreamData
        {
            get
            {
                // Created on first access, so writers and resetStream always get a stream, even on
                // a message that was never loaded.
                if( m_pRawStreamData == null )
                {
                    m_pRawStreamData = new MemoryStream();
                }
                return m_pRawStreamData;
            }
            set
            {
                if (value != m_pRawStreamData)
                {
                    m_pRawStreamData = value;
                }
            }
        }

        public MIROLIX_EventLogger EventLogger
        {
            get
            {
                return m_pEventLogger;
            }
            set
            {
                m_pEventLogger = value;
            }
        }

        public TPC_Msg_Base ResponseMessage
        {
            get
            {
                return m_pResponseMsg;
            }
            set
            {
                m_pResponseMsg = value;
            }
        }

        /// <summary>
        /// A negative nDataLen means "use the whole array": for a 200-byte array and -1 the stream
        /// covers bytes 0 to 199. A length larger than the array makes the MemoryStream constructor
        /// throw; that exception is caught and logged, and the method returns false.
        /// </summary>
        public bool load( byte[] pXMLRawMessage, int nDataLen )
        {
            try
            {
                if( pXMLRawMessage == null )
                {
                    return false;
                }
                    
                if( nDataLen < 0 )
                {
                    nDataLen = pXMLRawMessage.Length;
                }

                MemoryStream pstream = new MemoryStream( pXMLRawMessage, 0, nDataLen );

                return load( pstream );           
            }
            catch( Exception e )
            {
                writeExceptionToLog( e );
                return false;
            }
        }

        public bool load( MemoryStream pXMLRawMessage )
        {
            bool bLoaded = false;

            try
            {
                if( pXMLRawMessage == null )
                {
                    return false;
                }

                // Keeping the caller's stream means getRawMessageAsString and the header's error
                // logging later see exactly the received bytes.
                this.RawStreamData = pXMLRawMessage;      
                    
                // Rewinds so the reader starts at the first byte even if the caller has just
                // written into the stream.
                pXMLRawMessage.Position = 0;

                // Creating the reader does not parse anything yet, so true here only means the
                // reader exists; malformed XML surfaces later when processMessage reads.
                XMLReader = new XmlTextReader( pXMLRawMessage );
                XMLReader.WhitespaceHandling = WhitespaceHandling.None;
                    
                bLoaded = true;
            }
            catch( Exception e )
            {
                writeExceptionToLog( e );
                bLoaded = false;
            }
            return bLoaded;
        }

        /// <summary>
        /// Rewinds the stream and records its length; derived messages call this after writing, so
        /// Length matches what they wrote. resetStream logs its own exceptions, so a failure there
        /// does not turn the result false.
        /// </summary>
        public virtual bool createMessage()
        {
            bool bCreated = false;

            try
            {
                resetStream();
                bCreated = true;
            }
            catch(Exception e)
            {
                writeExceptionToLog( e );
                bCreated = false;
            }
            return bCreated;
        }

        /// <summary>
        /// Clearing NextExpectedMessage tells the owner that no follow-up message is expected after
        /// this one.
        /// </summary>
        public virtual bool processMessage()
        {
            if( TPSyncClient != null )
            {
                TPSyncClient.NextExpectedMessage = null;
            }
            return true;
        }

        /// <summary>
        /// Copies this message's id, type and Length into the header, so createMessage must already
        /// have run; otherwise the header announces a zero or stale length. Returns null if the
        /// header cannot be built.
        /// </summary>
        public TPC_Msg_Header createHeaderMessage()
        {
             TPC_Msg_Header pHeaderMsg = null;

            try
            {
                pHeaderMsg = new TPC_Msg_Header( TPSyncClient );

                pHeaderMsg.PendingMsgID = MessageID;
                pHeaderMsg.PendingMsgType = MessageType;
                pHeaderMsg.PendingMsgLength = Length;


                if( !pHeaderMsg.createMessage() )
                {
                    pHeaderMsg = null;
                }
            }
            catch( Exception e )
            {
                writeExceptionToLog( e );
                pHeaderMsg = null;
            }
            return pHeaderMsg;
        }

        /// <summary>
        /// The empty catch keeps a failing logger from breaking message handling; with no logger
        /// set, nothing is recorded.
        /// </summary>
        public void writeExceptionToLog( Exception e )
        {
            try
            {
                if( EventLogger != null )
                {
                    EventLogger.logException( e );
                }
            }
            catch
            {

            }
        }

        public void writeToErrorLog( string sLogMsg, eMIROLIX_SSLoggingLevel eErrorLevel)
        {
            try
            {
                if( EventLogger != null )
                {
                    EventLogger.logMessage( sLogMsg, eErrorLevel );
                }
            }
            catch
            {

            }
        }

        #region public_functions

        public string getRawMessageAsString()
        {
            string sMessage;

            if( RawStreamData == null )
            {
                return "";
            }

            // ToArray copies the whole buffer regardless of Position, so the result covers every
            // byte, read or not.
            Byte[] tempbytes = RawStreamData.ToArray();

            UTF8Encoding myUTF8=new UTF8Encoding();

            char[] resultchararray = myUTF8.GetChars( tempbytes );

            sMessage = new string( resultchararray );

            return sMessage;
        }

        protected void resetStream()
        {
            try
            {              
                RawStreamData.Position = 0;          
                // Uses the full stream length, not the bytes after Position. A stream longer than
                // int.MaxValue makes Convert throw; the exception is logged and Length keeps its
                // old value.
                Length = Convert.ToInt32( RawStreamData.Length );
            }
            catch( Exception e )
            {
                writeExceptionToLog( e );
            }
        }

        protected XmlWriter _openAndWriteMsgPrefix()
        {
            return _openAndWriteMsgPrefix( true );
        }

        /// <summary>
        /// Settings produce compact output: no indentation or newlines, no XML declaration, and
        /// fragment conformance so a lone element is allowed. The writer writes into RawStreamData
        /// at its current position and leaves the msg element open for the caller's content.
        /// Returns null on failure.
        /// </summary>
        protected XmlWriter _openAndWriteMsgPrefix( bool bCheckForCharacters )
        {
            XmlWriter pxmlWriter = null;

            try
            {
                XmlWriterSettings pSettings = new XmlWriterSettings();
                pSettings.CheckCharacters = bCheckForCharacters;
                pSettings.Indent = false;
                pSettings.IndentChars = "";
                pSettings.NewLineChars = "";
                pSettings.NewLineHandling = NewLineHandling.Replace;
                pSettings.OmitXmlDeclaration = true;
                pSettings.ConformanceLevel = ConformanceLevel.Fragment;
                pSettings.Encoding =  System.Text.Encoding.ASCII;

                pxmlWriter = XmlWriter.Create( RawStreamData, pSettings );
                pxmlWriter.WriteStartElement( "msg" ); //$NON-NLS-1$
                // "{0:000}" pads to at least three digits: 7 becomes "007", while 1234 stays
                // "1234" and makes the output longer.
                pxmlWriter.WriteAttributeString( "type",String.Format( "{0:000}", (int)MessageType ) ); //$NON-NLS-1$ //$NON-NLS-2$
                pxmlWriter.WriteAttributeString( "id", String.Format( "{0:000}", (int)MessageID ));//$NON-NLS-1$ //$NON-NLS-2$
            }
            catch( Exception e)
            {
                writeExceptionToLog( e );
                pxmlWriter = null;
            }
            return pxmlWriter;
        }

        /// <summary>
        /// Ends the open msg element. Flush pushes the writer's buffered output into RawStreamData;
        /// without it, resetStream could record a length that is too short. A null writer raises an
        /// exception that is caught and logged here.
        /// </summary>
        protected void _writeMsgSuffixAndClose( XmlWriter xmlWriter )
        {
            try
            {
                xmlWriter.WriteEndElement();
                xmlWriter.Flush();
            }
            catch (Exception e)
            {
                writeExceptionToLog( e );
            } 
        }
        #endregion public_functions
    }
}
