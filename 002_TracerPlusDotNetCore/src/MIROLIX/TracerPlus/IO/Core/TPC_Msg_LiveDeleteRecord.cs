using System;
using System.Xml;
using MIROLIX.Net.Core; // ITPC_MsgHandler;


namespace MIROLIX.TracerPlus.IO.Core
{
    /// <summary>
    /// Deletes records live on the other side; it reads and writes only profile, process, session
    /// index and filters, and has no limits, sort orders or overrides.
    /// </summary>
    public class TPC_Msg_LiveDeleteRecord : TPC_Msg_SyncRequest
    {
        /// <summary>
        /// -1 stands for no session, and is also what a bad s_idx value falls back to.
        /// </summary>
        private int m_nSessionIndex = -1;

        public TPC_Msg_LiveDeleteRecord(ITPC_MsgHandler pOwner)
            : base(pOwner)
        {   
            MessageType = eTPC_MsgType.Data;
            // Sent under the ordinary delete ID, so the receiver tells a live delete from a batch
            // one only by the class that handles it.
            MessageID = eTPC_MsgID.DeleteData;  // A LiveDelete Message is a delete message
        }

        /// <summary>
        /// An Index to the Current Session
        /// </summary>
        public int SessionIndex
        {
            get { return m_nSessionIndex; }
            set { m_nSessionIndex = value; }
        }

        /// <summary>
        ///  This will create the message to send, inherited from the IThreadMessageHandler
        /// </summary>
        /// <returns>Success</returns>
        public override bool createMessage()
        {
            bool bRetVal = false;

            try
            {
                // Passes false to the prefix, unlike the select message, which takes the default.
                XmlWriter writer = _openAndWriteMsgPrefix(false);

                writer.WriteStartElement("md");
                writer.WriteElementString("prof_id", ProfileID.ToString());
                writer.WriteElementString("proc_id", ProcessID.ToString());
                writer.WriteElementString("s_idx", SessionIndex.ToString());

                // Filters must be written inside the md element, since the reader looks for them
                // as children there.
                _addFiltersToMessage(writer);

                writer.WriteEndElement();

                _writeMsgSuffixAndClose(writer);

                // Rewinds the stream so the written message is read from the start when sent.
                resetStream();
                bRetVal = true;
            }
            catch (Exception e)
            {
                bRetVal = false;
                writeExceptionToLog(e);
            }

            return bRetVal;
        }

        /// <summary>
        ///  This will process the message, inherited from the IThreadMessageHandler
        /// </summary>
        /// <returns>Success</returns>
        public override bool processMessage()
        {
            bool bRetVal = false;

            try
            {
                //----------------------------------------------------------------------
                // Clear out the Next Message we are expecting, since we got a Message
                //----------------------------------------------------------------------
                if (TPSyncClient != null)
                    TPSyncClient.NextExpectedMessage = null;

                // Every element is matched by name anywhere in the document, so nesting is not
                // checked.
                while (XMLReader.Read())
                {
                    XmlNodeType type = XMLReader.NodeType;

                    if (type == XmlNodeType.Element)
                    {
                        //---------------------
                        // Profile ID
                        // Process ID
                        //---------------------
                        if (XMLReader.Name.Equals("prof_id"))
                        {
                            try
                            {
                                string szXml = XMLReader.ReadElementString("prof_id");
                                // Convert.ToInt32 throws on text that is not a number; that value
                                // then becomes -1, and the message still counts as parsed.
                                ProfileID = Convert.ToInt32(szXml);
                            }
                            catch
                            {
                                ProfileID = -1; // Unknown
                            }

                            // One recognised field is enough to report success, even if others are
                            // missing.
                            bRetVal = true;
                        }

                        // ReadElementString moves the reader past the element, so each test below
                        // sees the node the one before it left: prof_id, proc_id, s_idx and filters
                        // in the order createMessage writes them are read in the same pass, but an
                        // element out of that order waits for the next Read, which may step over it.
                        if (XMLReader.Name.Equals("proc_id"))
                        {
                            try
                            {
                                string szXml = XMLReader.ReadElementString("proc_id");
                                ProcessID = Convert.ToInt32(szXml);
                            }
                            catch
                            {
                                ProcessID = -1; // Unknown
                            }

                            bRetVal = true;
                        }

                        //------------------
                        // Session Index
                        //------------------
                        if (XMLReader.Name.Equals("s_idx"))
                        {
                            try
                            {
                                string szXml = XMLReader.ReadElementString("s_idx");
                                SessionIndex = Convert.ToInt32(szXml);
                            }
                            catch
                            {
                                SessionIndex = -1;
                            }

                            bRetVal = true;
                        }

                        //----------------------
                        //   Filters
                        //----------------------
                        if (XMLReader.Name.Equals("filters"))
                        {
                            // Filters alone do not set the return value, so a message holding only
                            // filters reports failure.
                            _loadSyncFiltersFromXml();
                            XMLReader.Read();
                        }
                    }
                }
            }
            //-------------------------------------------------------------------
            // We Failed
            //-------------------------------------------------------------------
            catch (Exception e)
            {
                bRetVal = false;
                writeExceptionToLog(e);
            }

            // The raw message is logged on success and on failure alike.
            writeToErrorLog(getRawMessageAsString(), MIROLIX.Logging.Core.eMIROLIX_SSLoggingLevel.Verbose);
            return bRetVal;
        }
    }
}
