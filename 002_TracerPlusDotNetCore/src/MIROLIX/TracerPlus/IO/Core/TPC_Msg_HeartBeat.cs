/*
 * Heartbeat message with no content beyond the message envelope. createMessage writes an empty msg
 * element whose type and id come from the constructor, then rewinds the stream and records its
 * length. processMessage only clears the owner's expected message, since a heartbeat carries
 * nothing to read.
 */
using System;
using System.Xml;

using MIROLIX.Helpers.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Net.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
    public class TPC_Msg_HeartBeat : TPC_Msg_Base
    {
        public TPC_Msg_HeartBeat( ITPC_MsgHandler pOwner ) : base( pOwner )
        {
            // The type is always System, even when a Data-type header announced the heartbeat,
            // because the header creates this same class for both.
            MessageType = eTPC_MsgType.System;
            MessageID = eTPC_MsgID.HeartBeat;
        }

        public override bool createMessage()
        {
            bool bCreated = false;

            try
            {
                XmlWriter pWriter = _openAndWriteMsgPrefix();

                _writeMsgSuffixAndClose( pWriter );

                base.createMessage();
                bCreated = true;

            }
            catch( Exception e )
            {
                writeExceptionToLog( e );
                bCreated = false;
            }
            return bCreated;
        }

        public override bool processMessage()
        {
            // no processing necessary
            if( TPSyncClient != null )
            {
                TPSyncClient.NextExpectedMessage = null;
            }
            return true;
        }
    }
}
