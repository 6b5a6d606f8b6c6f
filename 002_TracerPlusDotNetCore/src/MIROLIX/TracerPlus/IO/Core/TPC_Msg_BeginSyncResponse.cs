using MIROLIX.Data.Constants;
using MIROLIX.Net.Core;
using System;
using System.Xml;
using System.Linq;

namespace MIROLIX.TracerPlus.IO.Core
{
    /// <summary>
    /// Encapsulates a message to synchonize a Process and the data associated with a Process
    /// </summary>
	public class TPC_Msg_BeginSyncResponse : TPC_Msg_Base
    {
        #region MEMBER VARIABLES

        /// <summary>
        /// Zero until set or read from proc_cnt.
        /// </summary>
        private int m_nProcessCount = 0;

        #endregion

        #region CONSTRUCTORS
        public TPC_Msg_BeginSyncResponse(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            MessageType = eTPC_MsgType.System;
            MessageID = eTPC_MsgID.BeginSyncResponse;
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets or sets the number of Processes we are synching
        /// </summary>
        public int ProcessCount
        {
            get { return m_nProcessCount; }
            set { m_nProcessCount = value; }
        }
        #endregion

        #region METHODS

        #region MESSAGE CONSTRUCTION
        /// <summary>
        /// Create an XML message to start a synch of data from this machine
        /// </summary>
        /// <returns>boolean to indicate whether or not we have created the message sucessfully.</returns>
        public override bool createMessage()
        {
            // Writes only md/proc_cnt. Returns false and logs if writing throws.
            bool bRetVal = false;
            try
            {
                XmlWriter xmlMessage = _openAndWriteMsgPrefix();
                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteElementString("proc_cnt", ProcessCount.ToString());

                xmlMessage.WriteEndElement();

                _writeMsgSuffixAndClose(xmlMessage);
                //Call inherited...
                base.createMessage();
                //Everything fine
                bRetVal = true;
            }
            catch (Exception pEx)
            {
                bRetVal = false;
                writeExceptionToLog(pEx);
            }

            return bRetVal;
        }

        #endregion

        #region MESSAGE PROCESSING
        /// <summary>
        /// Returns true only if both md and proc_cnt are found. A proc_cnt that is not an integer
        /// still returns true and leaves ProcessCount unchanged.
        /// </summary>
        public override bool processMessage()
        {
            bool bRetVal = false;

            try
            {
                // Stop the destination handler from waiting on a message other than the iScan.
                // This is because this client may have alreadt been primed to return a particular
                // message, but we do not wish it to reply with anything other than a begin scan.
                if (TPSyncClient != null)
                {
                    TPSyncClient.NextExpectedMessage = null;
                }

                // only one metadata element for this message
                // so don't loop
                bRetVal = XMLReader.ReadToFollowing("md");
                // ReadToFollowing searches forward, so proc_cnt is found even if other elements
                // come before it inside md.
                if (bRetVal)
                {
                    bRetVal = XMLReader.ReadToFollowing("proc_cnt");
                }
                    if (bRetVal)
                    {
                        string sCount = XMLReader.ReadElementString("proc_cnt");
                        try
                        {
                            ProcessCount = Convert.ToInt32(sCount);
                        }
                        catch
                        {
                        }
                    }
            }
            catch
            {
                // Unlike the other messages, this failure is not logged.
                bRetVal = false;
            }

            return bRetVal;
        }

        #endregion

        #endregion
    }
}
