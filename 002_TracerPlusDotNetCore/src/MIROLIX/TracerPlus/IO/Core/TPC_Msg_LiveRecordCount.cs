/*
 * Carries a live record count. createMessage writes the total records, the profile and process
 * ids, the session index and the filters directly under md. processMessage scans every node of
 * XMLReader and reads those elements back. ProfileID, ProcessID and the filter helpers are
 * inherited; this class adds the session index and the record total. Parsing first clears the sync
 * client's NextExpectedMessage and ends by logging the raw message at Verbose level.
 */
using System;
using System.Xml;
using System.Net.Sockets;
using MIROLIX.Net.Core;
using MIROLIX.IO.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Data.Constants;

namespace MIROLIX.TracerPlus.IO.Core
{
    public class TPC_Msg_LiveRecordCount : TPC_Msg_SyncRequest
    {
        /// <summary>
        /// -1 until set, or when a received s_idx does not parse. The record total starts at 0 but
        /// also falls back to -1 on bad input.
        /// </summary>
        private int m_nSessionIndex = -1;
        private int m_nTotalRecords;
        /// <summary>
        /// Fixes the message type and id; the owner goes to the base constructor.
        /// </summary>
        public TPC_Msg_LiveRecordCount(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            this.MessageType = eTPC_MsgType.Data;
            this.MessageID = eTPC_MsgID.LiveRecordCount;
        }

        public int SessionIndex
        {
            get { return this.m_nSessionIndex; }
            set { this.m_nSessionIndex = value; }
        }

        public int TotalRecords
        {
            get { return this.m_nTotalRecords; }
            set { this.m_nTotalRecords = value; }
        }

        /// <summary>
        /// Unlike the post record message there is no opts element; the values sit directly in md.
        /// Any exception is logged and gives false.
        /// </summary>
        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                XmlWriter xmlMessage = this._openAndWriteMsgPrefix(false);

                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteElementString("ttlrecs", this.TotalRecords.ToString());
                xmlMessage.WriteElementString("prof_id", this.ProfileID.ToString());
                xmlMessage.WriteElementString("proc_id", this.ProcessID.ToString());
                xmlMessage.WriteElementString("s_idx", this.SessionIndex.ToString());

                this._addFiltersToMessage(xmlMessage);

                xmlMessage.WriteEndElement();

                this._writeMsgSuffixAndClose(xmlMessage);

                resetStream();

                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// bSuccess becomes true once ttlrecs, prof_id, proc_id or s_idx is met, even if its value
        /// fails to parse and falls back to -1. A message with none of them returns false.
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

                while (this.XMLReader.Read())
                {
                    switch (this.XMLReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                // These are separate ifs in the order createMessage writes the
                                // elements. ReadElementString steps past the end tag, so when the
                                // next element follows without whitespace the reader already
                                // stands on it. The following if then handles it in the same pass
                                // instead of the next Read stepping over it.
                                if (this.XMLReader.Name.Equals("ttlrecs"))
                                {
                                    try
                                    {
                                        // Throws if ttlrecs holds child elements, and
                                        // Convert.ToInt32 throws on empty or non-numeric text.
                                        // Either way the total becomes -1.
                                        string sTotal = this.XMLReader.ReadElementString("ttlrecs");
                                        this.m_nTotalRecords = Convert.ToInt32(sTotal);
                                    }
                                    catch
                                    {
                                        this.m_nTotalRecords = -1;
                                    }
                                    bSuccess = true;
                                }
                                if (this.XMLReader.Name.Equals("prof_id"))
                                {
                                    try
                                    {
                                        string sProfileId = this.XMLReader.ReadElementString("prof_id");
                                        this.ProfileID = Convert.ToInt32(sProfileId);
                                    }
                                    catch
                                    {
                                        this.ProfileID = -1;
                                    }
                                    bSuccess = true;
                                }
                                if (this.XMLReader.Name.Equals("proc_id"))
                                {
                                    try
                                    {
                                        string sProcessId = this.XMLReader.ReadElementString("proc_id");
                                        this.ProcessID = Convert.ToInt32(sProcessId);
                                    }
                                    catch
                                    {
                                        this.ProcessID = -1;
                                    }
                                    bSuccess = true;
                                }
                                if (this.XMLReader.Name.Equals("s_idx"))
                                {
                                    try
                                    {
                                        string sSessionIndex = this.XMLReader.ReadElementString("s_idx");
                                        this.SessionIndex = Convert.ToInt32(sSessionIndex);
                                    }
                                    catch
                                    {
                                        this.SessionIndex = -1;
                                    }
                                    bSuccess = true;
                                }

                                // The filters element does not change the return value.
                                if (this.XMLReader.Name.Equals("filters"))
                                {
                                    this._loadSyncFiltersFromXml();
                                    this.XMLReader.Read();
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            this.writeToErrorLog(this.getRawMessageAsString(), eMIROLIX_SSLoggingLevel.Verbose);
            return bSuccess;
        }//End of method processMessage()
    }//************** End of TPC_Msg_LiveRecordCount class **************
}//****************** End of MIROLIX.TracerPlus.IO.Core namespace ******************
