/*
 * Handles the header that comes before each message. When sending, createMessage writes a msghdr
 * element whose type, id and len attributes describe the message that follows. When receiving,
 * processMessage reads those attributes, creates an empty instance of the matching message class
 * and hands it to the owner as NextExpectedMessage, with its Length set to the announced byte
 * count, so the following bytes can be loaded into it. A type and id pair that matches no class,
 * or an exception, instead stores a TPC_Msg_Error in ResponseMessage and clears
 * NextExpectedMessage.
 */
using System;
using System.Xml;
using System.IO;

using MIROLIX.Helpers.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Net.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
    public class TPC_Msg_Header : TPC_Msg_Base
    {
        /// <summary>
        /// Size of the written header: &lt;msghdr type="000" id="000" len="0000000000" /&gt; is
        /// 7+1+10+1+8+1+16+3 = 47 characters. A type or id above 999, or a negative length, would
        /// make it longer.
        /// </summary>
        private const int INT_MSGHEADER_FIXEDLEN = 47;


        /// <summary>
        /// The pending fields describe the message this header announces; the header's own type is
        /// Header and its id is Unassigned.
        /// </summary>
        private eTPC_MsgType m_ePendingMsgType;
        private eTPC_MsgID m_ePendingMsgID;
        private int m_nPendingMsgLen;

        public TPC_Msg_Header( ITPC_MsgHandler pOwner ) : base( pOwner )
        {
            MessageType = eTPC_MsgType.Header;
            MessageID = eTPC_MsgID.Unassigned;
        }

        /// <summary>
        /// Only the getter is overridden, so the value set by resetStream or a caller still reaches
        /// the base field, but reads always return 47.
        /// </summary>
        public override int Length
        {
            get
            {
                return INT_MSGHEADER_FIXEDLEN;
            }
        }
        public eTPC_MsgType PendingMsgType
        {
            get
            {
                return m_ePendingMsgType;
            }
            set
            {
                if( value != m_ePendingMsgType )
                {
                    m_ePendingMsgType = value;
                }
            }
        }

        public eTPC_MsgID PendingMsgID
        {
            get
            {
                return m_ePendingMsgID;
            }
            set
            {
                if( value != m_ePendingMsgID )
                {
                    m_ePendingMsgID = value;
                }
            }
        }

        public int PendingMsgLength
        {
            get
            {
                return m_nPendingMsgLen;
            }
            set
            {
                if( value != m_nPendingMsgLen )
                {
                    m_nPendingMsgLen = value;
                }
            }
        }

        /// <summary>
        /// Writes one empty msghdr element at the stream's current position; for example, type 2,
        /// id 15 and length 230 give type="002" id="015" len="0000000230". The base call then
        /// rewinds the stream for sending.
        /// </summary>
        public override bool createMessage()
        {
            bool bCreated = false;

            try
            {
                XmlTextWriter xmlTextWriter = new XmlTextWriter( RawStreamData, null );

                xmlTextWriter.WriteStartElement( "msghdr" ); //$NON-NLS-1$
                xmlTextWriter.WriteAttributeString( "type", String.Format( "{0:000}", (int)PendingMsgType ) ); //$NON-NLS-1$ //$NON-NLS-2$
                xmlTextWriter.WriteAttributeString( "id", String.Format( "{0:000}", (int)PendingMsgID ) ); //$NON-NLS-2$
                // Ten-digit padding fits any non-negative int, because int.MaxValue has ten
                // digits.
                xmlTextWriter.WriteAttributeString( "len", String.Format( "{0:0000000000}", PendingMsgLength ) ); //$NON-NLS-1$ //$NON-NLS-2$
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.Flush();

                base.createMessage();
                bCreated = true;

            }
            catch( Exception e )
            {
                bCreated = false;
                writeExceptionToLog( e );   
            }
            return bCreated;
        }

        /// <summary>
        /// Requires load to have run: with a null XMLReader, the first catch resets the pending
        /// fields to Unassigned and 0, and the method then falls through to the error path. Returns
        /// true only when a matching message was created and an owner received it.
        /// </summary>
        public override bool processMessage()
        {
            TPC_Msg_Base pNextMessageExpected = null;

            bool bProcessedOK = false;
            string sErrorMsg = "";

            try
            {
                // Skips ahead to the first msghdr element; the attribute reads below apply to
                // whatever element the reader stops on.
                XMLReader.ReadToFollowing( "msghdr" ); //$NON-NLS-1$


                // This is the current msg type which is the last type that was checked for.
                PendingMsgType = (eTPC_MsgType)MIROLIX_GenHelper_Core.StringAsEnum( XMLReader.GetAttribute( "type" ), typeof( eTPC_MsgType ), eTPC_MsgType.Unassigned );
                // This is the current msg id which is the last id that was checked for
                PendingMsgID = (eTPC_MsgID)MIROLIX_GenHelper_Core.StringAsEnum( XMLReader.GetAttribute( "id" ), typeof( eTPC_MsgID ), eTPC_MsgID.Unassigned );
                // This is the current msg length which is in bytes that was checked for.
                
                try
                {
                    // A missing "len" attribute gives null, which Convert.ToInt32 turns into 0;
                    // text that is not a number, or is out of range, throws and also ends as 0.
                    PendingMsgLength = Convert.ToInt32( XMLReader.GetAttribute( "len" ) );
                }
                catch
                {
                    PendingMsgLength = 0;
                }

            }
            catch( Exception e )
            {
                PendingMsgID = eTPC_MsgID.Unassigned;
                PendingMsgType = eTPC_MsgType.Unassigned;
                PendingMsgLength = 0;
                writeExceptionToLog( e );
            }

            try
            {
                // The type chooses a group and the id chooses the class within it. HeartBeat and
                // SyncComplete appear in both groups and map to the same classes. Any other type,
                // including Header, leaves pNextMessageExpected null.
                switch( PendingMsgType )
                {
                    case eTPC_MsgType.System:
                        {
                            // The System branch compares ids as ints. The Data branch switches on
                            // the enum directly. Both match the same underlying values.
                            switch( (int)PendingMsgID )
                            {
                                case ( (int)eTPC_MsgID.OK ):
                                {
                                    pNextMessageExpected = new TPC_Msg_OK( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.Error ):
                                {
                                    pNextMessageExpected = new TPC_Msg_Error( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.StatusRequest ):
                                {
                                    pNextMessageExpected = new TPC_Msg_StatusRequest( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.LoginRequest ):
                                {
                                    pNextMessageExpected = new TPC_Msg_LoginRequest( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.LoginResponse ):
                                {
                                    pNextMessageExpected = new TPC_Msg_LoginResponse( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.Logout ):
                                {
                                    pNextMessageExpected = new TPC_Msg_Logout( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.Restart ):
                                {
                                    pNextMessageExpected = new TPC_Msg_RestartServerRequest( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.BeginSyncRequest):
                                {
                                    pNextMessageExpected = new TPC_Msg_SyncRequest( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.BeginSyncResponse):
                                {
                                    pNextMessageExpected = new TPC_Msg_BeginSyncResponse( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.SyncComplete ):
                                {
                                    pNextMessageExpected = new TPC_Msg_SyncComplete( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.HeartBeat ):
                                {
                                    pNextMessageExpected = new TPC_Msg_HeartBeat( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.CommandRequest ):
                                {
                                    pNextMessageExpected = new TPC_Msg_CommandRequest( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.VersionResponse ):
                                {
                                    pNextMessageExpected = new TPC_Msg_CommandResponse_Version( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.DeviceStartStopResponse ):
                                {
                                    pNextMessageExpected = new TPC_Msg_CommandResponse_StartStopDevice( TPSyncClient );
                                    break;
                                }
                                case ( (int)eTPC_MsgID.DeviceStatusResponse):
                                {
                                    pNextMessageExpected = new TPC_Msg_CommandResponse_DeviceStatus( TPSyncClient );
                                    break;
                                }
                                case ((int)eTPC_MsgID.DeviceLastLoginMsgResponse):
                                {
                                    pNextMessageExpected = new TPC_Msg_CommandResponse_DeviceLastLoginMsg( TPSyncClient );
                                    break;
                                }
                            }
                            break;
                        }
                    case eTPC_MsgType.Data:
                        {
                            switch( PendingMsgID )
                            {
                                case eTPC_MsgID.HeartBeat:
                                {
                                    pNextMessageExpected = new TPC_Msg_HeartBeat( TPSyncClient );
                                    break;
                                }
                                case eTPC_MsgID.RequestData:
                                {
                                    pNextMessageExpected = new TPC_Msg_DataRequest( TPSyncClient );
                                    break;
                                }
                                case eTPC_MsgID.ResponseData:
                                {
                                    pNextMessageExpected = new TPC_Msg_DataResponse( TPSyncClient );
                                    break;
                                }
                                case eTPC_MsgID.DataRecords:
                                {
                                    pNextMessageExpected = new TPC_Msg_DataRecords( TPSyncClient );
                                    break;
                                }
                                case eTPC_MsgID.SyncComplete:
                                {
                                    pNextMessageExpected = new TPC_Msg_SyncComplete( TPSyncClient );
                                    break;
                                }
                                case eTPC_MsgID.PostData:
                                {
                                    pNextMessageExpected = new TPC_Msg_LivePostRecord( TPSyncClient );
                                    break;
                                }
                                case eTPC_MsgID.LiveRecordCount:
                                {
                                    pNextMessageExpected = new TPC_Msg_LiveRecordCount( TPSyncClient );
                                    break;
                                }
                                case eTPC_MsgID.LiveSelect:
                                {
                                    pNextMessageExpected = new TPC_Msg_LiveSelectRecord( TPSyncClient );
                                    break;
                                }
                                case eTPC_MsgID.DeleteData:
                                {
                                    pNextMessageExpected = new TPC_Msg_LiveDeleteRecord( TPSyncClient );
                                    break;
                                }
                            }
                            break;
                        }
                }

                if( pNextMessageExpected != null )
                {
                    // The new message takes the announced length and shares this header's logger.
                    // Success also needs an owner: without one, the new message is dropped and the
                    // result is false, yet no error reply is built either, because that step also
                    // checks for an owner.
                    pNextMessageExpected.Length = PendingMsgLength;
                    pNextMessageExpected.EventLogger = EventLogger;
                    if( TPSyncClient != null )
                    {
                        TPSyncClient.NextExpectedMessage = pNextMessageExpected;
                        bProcessedOK = true;
                    }
                
                }
                else
                {
                    // Rewinds so the StreamReader below copies the whole raw header into the log.
                    // A short text is logged at Info, and a longer one with the raw XML at Error;
                    // the longer text is what the error reply carries.
                    RawStreamData.Position = 0;
                    bProcessedOK = false;
                    sErrorMsg = "Invalid or unknown Message Header: " + PendingMsgID.ToString();

                    writeToErrorLog( sErrorMsg, eMIROLIX_SSLoggingLevel.Info );

                    sErrorMsg += "\r\n[**" + new StreamReader( RawStreamData ).ReadToEnd() + "**]";

                    writeToErrorLog( sErrorMsg, eMIROLIX_SSLoggingLevel.Error );
                }


            }
            catch( Exception e )
            {
                // Reached when building the message or logging throws; sErrorMsg may still be
                // empty, so the error reply can carry no text.
                bProcessedOK = false;
                RawStreamData.Position = 0;
                writeExceptionToLog( e );
            }

            if( bProcessedOK == false && TPSyncClient != null )
            {
                try
                {
                    // The result of createMessage is not checked; the reply is kept in
                    // ResponseMessage for the caller to send, and clearing NextExpectedMessage
                    // means no message body is awaited.
                    TPC_Msg_Error pMsgError = new TPC_Msg_Error( TPSyncClient );
                    pMsgError.ErrorMessage = sErrorMsg;

                    pMsgError.createMessage();

                    ResponseMessage = pMsgError;

                    TPSyncClient.NextExpectedMessage = null;
                }
                catch( Exception e)
                {
                    writeExceptionToLog( e );
                }
            }

            return bProcessedOK;
        }

    }
}
