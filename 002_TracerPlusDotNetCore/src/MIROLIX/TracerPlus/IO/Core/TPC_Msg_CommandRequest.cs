/*
 * Builds and parses a command request. createMessage writes the command type, reader id, group id,
 * device name, command description and start event as children of md/opts, between the prefix and
 * suffix helpers. processMessage reads those values back from XMLReader in the same order. The six
 * properties are the only state the two methods share. Ids that fail to parse fall back to -1 and
 * the command type falls back to GetDeviceList. Before parsing, any NextExpectedMessage pending on
 * the sync client is cleared.
 */
using System;
using System.Xml;
using MIROLIX.Net.Core;
using MIROLIX.IO.Core;
using MIROLIX.Logging.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
    public class TPC_Msg_CommandRequest : TPC_Msg_Base
    {
        #region Data Members [Private]
        /// <summary>
        /// -1 marks an id that has not been set. processMessage also falls back to -1 when the id
        /// element is missing or not an integer.
        /// </summary>
        private int m_nReaderId = -1;
        /// <summary>
        /// Uses the same -1 convention as the reader id, for the groupid element.
        /// </summary>
        private int m_nGroupId = -1;
        private string m_sDeviceName = "";
        private string m_sCommandDescription = "";
        private string m_sStartDescription = "";
        /// <summary>
        /// Not initialised, so it holds the enum's zero value until it is set or parsed.
        /// </summary>
        private eTPC_CommandRequestType m_eCommandType;
        #endregion

        #region Constructor
        /// <summary>
        /// Fixes the message type and id for this class; the owner goes to the base constructor.
        /// </summary>
        public TPC_Msg_CommandRequest(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            this.MessageType = eTPC_MsgType.System;
            this.MessageID = eTPC_MsgID.CommandRequest;
        }
        #endregion Constructor
        #region Public properties
        /// <summary>
        /// Like the other setters here, it assigns only when the value differs and has no other
        /// side effect, so setting an equal value does nothing.
        /// </summary>
        public int ReaderId
        {
            get { return m_nReaderId; }
            set
            {
                if (value != m_nReaderId)
                {
                    m_nReaderId = value;
                }
            }
        }
        public int GroupId
        {
            get { return m_nGroupId; }
            set
            {
                if (value != m_nGroupId)
                {
                    m_nGroupId = value;
                }
            }
        }

        public string DeviceName
        {
            get { return m_sDeviceName; }
            set
            {
                if (value != m_sDeviceName)
                {
                    m_sDeviceName = value;
                }
            }
        }

        public string CommandDescription
        {
            get { return m_sCommandDescription; }
            set
            {
                if (value != m_sCommandDescription)
                {
                    m_sCommandDescription = value;
                }
            }
        }

        public string StartDescription
        {
            get { return m_sStartDescription; }
            set
            {
                if (value != m_sStartDescription)
                {
                    m_sStartDescription = value;
                }
            }
        }
        public eTPC_CommandRequestType CommandType
        {
            get { return m_eCommandType; }
            set { m_eCommandType = value; }
        }
        #endregion Public properties

        #region Public methods
        /// <summary>
        /// Returns true only when every write succeeded. Any exception is logged and gives false.
        /// base.createMessage runs after the suffix, and its result does not change the return
        /// value.
        /// </summary>
        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                XmlWriter xmlMessage = this._openAndWriteMsgPrefix();

                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteStartElement("opts");

                // For an int-based enum, GetHashCode gives the numeric value, so the type goes out
                // as a number such as 2. processMessage turns it back with Convert.ToInt32 and a
                // cast.
                xmlMessage.WriteElementString("type", this.CommandType.GetHashCode().ToString());
                xmlMessage.WriteElementString("id", this.ReaderId.ToString());
                xmlMessage.WriteElementString("groupid", this.GroupId.ToString());
                xmlMessage.WriteElementString("name", this.DeviceName);
                xmlMessage.WriteElementString("description", this.CommandDescription);
                xmlMessage.WriteElementString("startevent", this.StartDescription);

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
        /// Returns whether the reader found msg, md, opts and type in turn; failures while reading
        /// the individual fields do not change that result. Without an XMLReader it logs an error
        /// and returns false.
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

                // Each ReadToFollowing runs only if the previous one succeeded, so the fields are
                // read only when the reader stands on the type element.
                bSuccess = this.XMLReader.ReadToFollowing("msg");

                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("md");
                }
                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("opts");
                }

                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("type");
                }

                if (bSuccess)
                {
                    try
                    {
                        // Preset so that a read or conversion failure leaves GetDeviceList. A
                        // number outside the enum's members still casts without error.
                        this.CommandType = eTPC_CommandRequestType.GetDeviceList;
                        // ReadElementString(name) moves to content, checks the current element's
                        // name, returns its text and steps past its end tag. The reads below must
                        // therefore follow the order createMessage writes. A missing element makes
                        // its read throw, and that field keeps its fallback while the next read
                        // still finds its own element.
                        string sCommandType = this.XMLReader.ReadElementString("type");
                        this.CommandType = (eTPC_CommandRequestType)Convert.ToInt32(sCommandType);
                    }
                    catch
                    {
                        this.CommandType = eTPC_CommandRequestType.GetDeviceList;
                    }

                    try
                    {
                        string sReaderId = this.XMLReader.ReadElementString("id");
                        // Convert.ToInt32 throws on empty or non-numeric text such as "abc", and
                        // the catch sets -1.
                        this.ReaderId = Convert.ToInt32(sReaderId);
                    }
                    catch
                    {
                        this.ReaderId = -1;
                    }
                    try
                    {
                        string sGroupId = this.XMLReader.ReadElementString("groupid");
                        this.GroupId = Convert.ToInt32(sGroupId);
                    }
                    catch
                    {
                        this.GroupId = -1;
                    }
                    try
                    {
                        // The catches for name, description and startevent are empty, so a failed
                        // read keeps the property's previous value, initially the empty string.
                        string sDeviceName = this.XMLReader.ReadElementString("name");
                        this.DeviceName = sDeviceName;
                    }
                    catch
                    {
                    }
                    try
                    {
                        this.CommandDescription = this.XMLReader.ReadElementString("description");
                    }
                    catch
                    {
                    }
                    try
                    {
                        this.StartDescription = this.XMLReader.ReadElementString("startevent");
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
    }//************ End of TPC_Msg_CommandRequest class ************
}//****************** End of MIROLIX.TracerPlus.IO.Core namespace ******************
