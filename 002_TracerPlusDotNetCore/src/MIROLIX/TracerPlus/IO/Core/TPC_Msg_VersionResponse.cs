/*
 * Defines four system responses, each carrying one value in a single element under md: a version
 * string, a start/stop success flag, a device running flag and a last login message. In each
 * class, createMessage puts the element between the prefix and suffix helpers and then calls
 * base.createMessage. processMessage clears the sync client's NextExpectedMessage, walks msg, md
 * and the value element with ReadToFollowing, and reads that element's text. It returns true
 * whenever a reader is present and nothing escapes as an exception, so a missing element leaves
 * the property unchanged without reporting failure.
 */
using System;
using System.Xml;
using MIROLIX.Net.Core;
using MIROLIX.IO.Core;
using MIROLIX.Logging.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
    /// <summary>
    /// The version text goes out unchanged and comes back through ReadString. The empty-string
    /// default stays if no version element is found.
    /// </summary>
    public class TPC_Msg_CommandResponse_Version : TPC_Msg_Base
    {
        private string m_sVersion = "";
        public TPC_Msg_CommandResponse_Version(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            this.MessageType = eTPC_MsgType.System;
            this.MessageID = eTPC_MsgID.VersionResponse;
        }

        public string Version
        {
            get { return m_sVersion; }
            set { m_sVersion = value; }
        }

        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                // Any exception is logged and gives false; the result of base.createMessage is not
                // part of the return value.
                XmlWriter xmlMessage = this._openAndWriteMsgPrefix();

                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteStartElement("version");
                xmlMessage.WriteString(this.m_sVersion);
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
                    writeToErrorLog("XMLReader unassigned in message[TPC_Msg_CommandResponse_Version.ProcessMessage]", eMIROLIX_SSLoggingLevel.Error);
                    return false;
                }

                // The chain stops at the first element not found, and the value is read only when
                // all three were found.
                bSuccess = this.XMLReader.ReadToFollowing("msg");

                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("md");
                }
                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("version");
                }

                if (bSuccess)
                {
                    try
                    {
                        // A failure here is swallowed and leaves the previous version in place.
                        this.m_sVersion = this.XMLReader.ReadString();
                    }
                    catch
                    {
                    }
                }

                // Set regardless of the lookups above, so only a null reader or an exception gives
                // false.
                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;
        }
    }//************ End of TPC_Msg_CommandResponse_Version class ************


    /// <summary>
    /// Carries one boolean as the text of result. bool.ToString writes "True" or "False", and
    /// Boolean.Parse accepts either case.
    /// </summary>
    public class TPC_Msg_CommandResponse_StartStopDevice : TPC_Msg_Base
    {
        private bool m_bSuccess;
        public TPC_Msg_CommandResponse_StartStopDevice(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            this.MessageType = eTPC_MsgType.System;
            this.MessageID = eTPC_MsgID.DeviceStartStopResponse;
        }

        public bool Success
        {
            get { return m_bSuccess; }
            set { m_bSuccess = value; }
        }

        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                XmlWriter xmlMessage = this._openAndWriteMsgPrefix();

                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteStartElement("result");
                xmlMessage.WriteString(this.Success.ToString());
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
                    writeToErrorLog("XMLReader unassigned in message[TPC_Msg_CommandResponse_StartStopDevice.ProcessMessage]", eMIROLIX_SSLoggingLevel.Error);
                    return false;
                }

                bSuccess = this.XMLReader.ReadToFollowing("msg");

                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("md");
                }
                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("result");
                }

                if (bSuccess)
                {
                    try
                    {
                        // Text that Boolean.Parse rejects, such as "1" or an empty element, sets
                        // Success to false; a missing result element leaves it unchanged.
                        string sResult = this.XMLReader.ReadString();
                        this.Success = Boolean.Parse(sResult);
                    }
                    catch
                    {
                        this.Success = false;
                    }
                }

                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;
        }
    }//************* End of TPC_Msg_CommandResponse_StartStopDevice class ************

    /// <summary>
    /// Reports whether the device is running as the text of devicerunning, using the same boolean
    /// encoding as the start/stop response.
    /// </summary>
    public class TPC_Msg_CommandResponse_DeviceStatus : TPC_Msg_Base
    {
        private bool m_bRunning;
        public TPC_Msg_CommandResponse_DeviceStatus(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            this.MessageType = eTPC_MsgType.System;
            this.MessageID = eTPC_MsgID.DeviceStatusResponse;
        }

        public bool Running
        {
            get { return m_bRunning; }
            set { m_bRunning = value; }
        }

        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                XmlWriter xmlMessage = this._openAndWriteMsgPrefix();

                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteStartElement("devicerunning");
                xmlMessage.WriteString(this.Running.ToString());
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
                    writeToErrorLog("XMLReader unassigned in message[TPC_Msg_CommandResponse_StartStopDevice.ProcessMessage]", eMIROLIX_SSLoggingLevel.Error);
                    return false;
                }

                bSuccess = this.XMLReader.ReadToFollowing("msg");

                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("md");
                }
                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("devicerunning");
                }

                if (bSuccess)
                {
                    try
                    {
                        string sResult = this.XMLReader.ReadString();
                        // Unparsable text gives false, while a missing devicerunning element
                        // leaves the previous value.
                        this.Running = Boolean.Parse(sResult);
                    }
                    catch
                    {
                        this.Running = false;
                    }
                }

                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;

        }
    }//************* End of TPC_Msg_CommandResponse_DeviceStatus class ************


    /// <summary>
    /// Carries free text in lastloginmsg; the empty string is the default until a value is set or
    /// read.
    /// </summary>
    public class TPC_Msg_CommandResponse_DeviceLastLoginMsg : TPC_Msg_Base
    {
        private string m_sMessage = "";
        public TPC_Msg_CommandResponse_DeviceLastLoginMsg(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            this.MessageType = eTPC_MsgType.System;
            this.MessageID = eTPC_MsgID.DeviceLastLoginMsgResponse;
        }

        public string Message
        {
            get { return m_sMessage; }
            set { m_sMessage = value; }
        }

        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                XmlWriter xmlMessage = this._openAndWriteMsgPrefix();

                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteStartElement("lastloginmsg");
                xmlMessage.WriteString(this.Message);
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
                    writeToErrorLog("XMLReader unassigned in message[TPC_Msg_CommandResponse_StartStopDevice.ProcessMessage]", eMIROLIX_SSLoggingLevel.Error);
                    return false;
                }

                bSuccess = this.XMLReader.ReadToFollowing("msg");

                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("md");
                }
                if (bSuccess)
                {
                    bSuccess = this.XMLReader.ReadToFollowing("lastloginmsg");
                }

                if (bSuccess)
                {
                    try
                    {
                        // ReadString returns the element's text content; on failure the message is
                        // reset to an empty string.
                        string sMessage = this.XMLReader.ReadString();
                        this.Message = sMessage;
                    }
                    catch
                    {
                        this.Message = "";
                    }
                }

                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;
        }
    }
}
