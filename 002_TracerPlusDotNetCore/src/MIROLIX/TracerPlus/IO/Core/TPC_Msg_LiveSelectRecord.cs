/*
 * Builds and parses the live-select data request: createMessage writes profile, process, process
 * count, session index, the record-count flag and the inherited filters, limits, sort orders and
 * field overrides inside an "md" element, and processMessage reads the same fields from XMLReader
 * back into the properties. Both methods work on the base class's writer, stream and reader, and
 * createMessage resets the stream once the message suffix is written. Either method logs and
 * returns false when an exception escapes it.
 */
using System;
using System.Xml;
using MIROLIX.Net.Core; // ITPC_MsgHandler;

namespace MIROLIX.TracerPlus.IO.Core
{
    public class TPC_Msg_LiveSelectRecord : TPC_Msg_SyncRequest
    {
        /// <summary>
        /// Starts false and is only ever set to true while parsing, never cleared by it.
        /// </summary>
        private bool m_bReturnRecordCount = false;
        /// <summary>
        /// Stays -1 until set or parsed, and a failed parse puts it back to -1.
        /// </summary>
        private int m_nSessionIndex = -1;

        public TPC_Msg_LiveSelectRecord(ITPC_MsgHandler pOwner)
            : base(pOwner)
        {
            MessageType = eTPC_MsgType.Data;
            MessageID = eTPC_MsgID.LiveSelect;   // A Live Data Get Selects Records and Processes them Live, thus LiveDataGet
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
        /// Whether or not the Return Record Count should be Processed.
        /// </summary>
        public bool ReturnRecordCount
        {
            get { return m_bReturnRecordCount; }
            set { m_bReturnRecordCount = value; }
        }

        /// <summary>
        ///  This will process the message, inherited from the IThreadMessageHandler
        /// </summary>
        /// <returns>Success</returns>
        public override bool processMessage()
        {
            // Becomes true once any recognized element has been read, so a body with none of them
            // returns false.
            bool bRetVal = false;

            try
            {
                //----------------------------------------------------------------------
                // Clear out the Next Message we are expecting, since we got a Message
                //----------------------------------------------------------------------
                if (TPSyncClient != null)
                    TPSyncClient.NextExpectedMessage = null;

                //---------------------------------------------------------------------------------
                // Come here if we need to go thru the next Case Statement and not Read() the Node
                //---------------------------------------------------------------------------------
                bool bReInterpret = false;

                // ReadElementString leaves the reader on the node after the element's end tag, so
                // each branch that consumes one sets bReInterpret to test that node without
                // calling Read. For example, with <prof_id>3</prof_id><proc_id>7</proc_id> the
                // reader already sits on proc_id after the first read, and a Read would step over
                // it. Nodes matching no branch, such as "md" or "iscradled", leave the flag false,
                // and the next Read moves on.
                while (bReInterpret || XMLReader.Read())
                {
                    // Cleared on every pass so that only a branch which actually consumed a node
                    // can skip the next Read.
                    bReInterpret = false;

                    if (XMLReader.Name.Equals("prof_id"))
                    {
                        try
                        {
                            string szXml = XMLReader.ReadElementString("prof_id");
                            // Convert.ToInt32 throws on text such as "abc", and ReadElementString
                            // throws when the element holds child elements; either way the ID
                            // falls back to -1.
                            ProfileID = Convert.ToInt32(szXml);
                        }
                        catch
                        {
                            ProfileID = -1; // Unknown
                        }

                        bRetVal = true;
                        bReInterpret = true;
                    }
                    else if (XMLReader.Name.Equals("proc_id"))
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
                        bReInterpret = true;
                    }
                    else if (XMLReader.Name.Equals("proc_cnt"))
                    {
                        try
                        {
                            string szXml = XMLReader.ReadElementString("proc_cnt");
                            ProcessCount = Convert.ToInt32(szXml);
                        }
                        catch
                        {
                            // A bad count falls back to 0, not to -1 as the IDs and session index
                            // do.
                            ProcessCount = 0;
                        }

                        bRetVal = true;
                        bReInterpret = true;
                    }
                    else if (XMLReader.Name.Equals("s_idx"))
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
                        bReInterpret = true;
                    }
                    else if (XMLReader.Name.Equals("r_rc"))
                    {
                        try
                        {
                            string szXml = XMLReader.ReadElementString("r_rc");
                            // Accepts "1" or "true", matching the lowercase text createMessage
                            // writes. Any other value, including "false", leaves the property
                            // unchanged, so a true already set is kept.
                            if (szXml != null && (szXml.Equals("1") || szXml.Equals("true")))
                                ReturnRecordCount = true;
                        }
                        catch
                        {
                            ReturnRecordCount = false;
                        }

                        bRetVal = true;
                        bReInterpret = true;
                    }
                    else if (XMLReader.Name.Equals("filters"))
                    {
                        _loadSyncFiltersFromXml();
                        // One extra Read steps past where the filter loader leaves the reader; the
                        // lms and sbys branches take the reader's position from their loaders with
                        // no extra Read.
                        XMLReader.Read();

                        bRetVal = true;
                        bReInterpret = true;
                    }
                    else if (XMLReader.Name.Equals("lms"))
                    {
                        _loadSyncLimitsFromXml();

                        bRetVal = true;
                        bReInterpret = true;
                    }
                    else if (XMLReader.Name.Equals("fld_ovrds"))
                    {
                        _loadSyncOverridesFromXml();
                        XMLReader.Read();

                        bRetVal = true;
                        bReInterpret = true;
                    }
                    else if (XMLReader.Name.Equals("sbys"))
                    {
                        _loadSortBysFromXml();

                        bRetVal = true;
                        bReInterpret = true;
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

            return bRetVal;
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
                XmlWriter writer = _openAndWriteMsgPrefix();

                writer.WriteStartElement("md");
                // Boolean.GetHashCode gives 1 for true and 0 for false, so the flag is sent as "1"
                // or "0"; processMessage has no branch that reads it back.
                writer.WriteElementString("iscradled", IsCradled.GetHashCode().ToString());
                writer.WriteElementString("prof_id", ProfileID.ToString());
                writer.WriteElementString("proc_id", ProcessID.ToString());
                writer.WriteElementString("proc_cnt", ProcessCount.ToString());
                writer.WriteElementString("s_idx", SessionIndex.ToString());

                // Boolean.ToString gives "True" or "False", and lowering it yields the "true" that
                // the r_rc check in processMessage matches.
                writer.WriteElementString("r_rc", ReturnRecordCount.ToString().ToLower());

                // These blocks follow the scalar fields in a fixed order, but the parser accepts
                // them in any order, since every branch re-examines the node that follows it.
                _addFiltersToMessage(writer);
                _addLimitsToMessage(writer);
                _addSortBysToMessage(writer);
                _addOverridesToMessage(writer);

                //----------------
                // Close out
                //----------------
                writer.WriteEndElement();

                _writeMsgSuffixAndClose(writer);

                // Runs only after the suffix is written and the writer closed, so the stream is
                // reset with the whole message already in it.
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

    }
}
