/*
 * Reports the end of a sync. createMessage writes one res element under md, with success and
 * witherrors attributes and the result text as content. processMessage finds msg, md and res in
 * turn and reads them back into the three properties. Booleans travel as bool.ToString text
 * ("True"/"False"), which bool.Parse reads regardless of case.
 */
using System;
using System.Xml;
using MIROLIX.Net.Core;
using MIROLIX.IO.Core;
using MIROLIX.Logging.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
    public class TPC_Msg_SyncComplete : TPC_Msg_Base
    {
        #region Data Members [Private]
        /// <summary>
        /// Null until set or received; the two flags default to false.
        /// </summary>
        private string m_sSyncResultMsg;
        private bool m_bSyncSuccessful;
        private bool m_bSyncWithErrors;
        #endregion

        #region Constructor
        /// <summary>
        /// Fixes the message type and id; the owner goes to the base constructor.
        /// </summary>
        public TPC_Msg_SyncComplete(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            this.MessageType = eTPC_MsgType.Data;
            this.MessageID = eTPC_MsgID.SyncComplete;
        }
        #endregion Constructor

        #region Public properties
        public string SyncResultMsg
        {
            get { return m_sSyncResultMsg; }
            set { m_sSyncResultMsg = value; }
        }

        public bool SyncSuccessful
        {
            get { return m_bSyncSuccessful; }
            set { m_bSyncSuccessful = value; }
        }

        public bool SyncWithErrors
        {
            get { return m_bSyncWithErrors; }
            set { m_bSyncWithErrors = value; }
        }
        #endregion Public properties

        #region Public methods
        /// <summary>
        /// Any exception is logged and gives false. base.createMessage runs after the suffix, and
        /// its result does not change the return value.
        /// </summary>
        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                XmlWriter xmlMessage = this._openAndWriteMsgPrefix();

                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteStartElement("res");

                xmlMessage.WriteAttributeString("success", this.SyncSuccessful.ToString());

                xmlMessage.WriteAttributeString("witherrors", this.SyncWithErrors.ToString());

                xmlMessage.WriteString(this.SyncResultMsg);

                xmlMessage.WriteEndElement();

                xmlMessage.WriteEndElement();

                _writeMsgSuffixAndClose(xmlMessage);

                base.createMessage();

                bSuccess = true;
            }
            catch (Exception ex)
            {
                this.writeExceptionToLog(ex);

                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Reads the res element; a missing msg, md or res element leaves the defaults and returns
        /// false.
        /// </summary>
        public override bool processMessage()
        {
            bool bSuccess = false;
            try
            {
                if (this.TPSyncClient != null)
                {
                    this.TPSyncClient.NextExpectedMessage = null;
                }
                if (this.XMLReader == null)
                {
                    writeToErrorLog("XMLReader unassigned in message[MIROLIX_SSMessage_System_DeleteData.ProcessMessage]", eMIROLIX_SSLoggingLevel.Error);
                    return false;
                }

                // Each step runs only after the previous one found its element, so bSuccess is
                // true exactly when res was reached.
                bSuccess = this.XMLReader.ReadToFollowing("msg");
                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("md");
                }
                if(bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("res");
                }

                if (bSuccess)
                {
                    try
                    {
                        // Attributes are read before ReadElementString moves the reader past res.
                        // witherrors is parsed first: if it is not a valid boolean, bool.Parse
                        // throws and the empty catch skips success and the text. Those keep their
                        // previous values while the method still returns true.
                        if (this.XMLReader.AttributeCount > 0)
                        {
                            string sWithErrors = this.XMLReader.GetAttribute("witherrors");
                            if (sWithErrors != null)
                            {
                                this.SyncWithErrors = bool.Parse(sWithErrors);
                            }
                            string sSyncSuccessful = this.XMLReader.GetAttribute("success");
                            if (sSyncSuccessful != null)
                            {
                                this.SyncSuccessful = bool.Parse(sSyncSuccessful);
                            }
                        }

                        // Returns the text content of res and throws if res holds child elements.
                        this.SyncResultMsg = this.XMLReader.ReadElementString("res");
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;
        }
        #endregion Public methods
        #region Protected methods
        #endregion Protected methods
        #region Private methods
        #endregion Private methods
    }//************ End of TPC_Msg_SyncComplete class ************
}//****************** End of MIROLIX.TracerPlus.IO.Core namespace ******************
