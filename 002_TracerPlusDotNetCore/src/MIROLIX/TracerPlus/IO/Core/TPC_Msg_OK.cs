/*
 * Acknowledgement message with no body. createMessage writes a bare msg element carrying the
 * System type and OK id, then rewinds the stream and records its length. processMessage reads
 * nothing and clears the owner's expected message, so a new header is awaited next.
 */
using System;
using System.Xml;

using MIROLIX.Helpers.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Net.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
    public class TPC_Msg_OK : TPC_Msg_Base
    {
        public TPC_Msg_OK( ITPC_MsgHandler pOwner ) : base( pOwner )
        {
            MessageType = eTPC_MsgType.System;
            MessageID = eTPC_MsgID.OK;
        }

        public override bool createMessage()
        {
            bool bCreated = false;

            try
            {
                XmlWriter xmlWriter = _openAndWriteMsgPrefix();

                // No content sits between prefix and suffix, so the element is empty apart from
                // its type and id attributes.
                _writeMsgSuffixAndClose( xmlWriter );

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
