/*
 * Defines the system-level protocol messages: error, status request and response, login request
 * and response, logout and restart. Each class tags itself with MessageType System and its own
 * MessageID in the constructor. Its createMessage writes an XML body between
 * _openAndWriteMsgPrefix and _writeMsgSuffixAndClose and then calls base.createMessage. Its
 * processMessage walks the incoming XMLReader forward to pull fields back out. Every
 * processMessage override first clears TPSyncClient.NextExpectedMessage when a client is attached.
 * Errors are logged and reported as a false return, so callers must check the bool.
 */
using System;
using System.Xml;

using MIROLIX.Net.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Helpers.Core;

namespace MIROLIX.TracerPlus.IO.Core
{
	/// <summary>
	/// Summary description for MIROLIX_SSMessage_System_Error.
	/// </summary>
	public class TPC_Msg_Error : TPC_Msg_Base
	{
		/// <summary>
		/// Starts empty, so createMessage leaves out the comment element unless a caller sets a
		/// message.
		/// </summary>
		private string m_sErrorMessage = "";

        public TPC_Msg_Error(ITPC_MsgHandler pOwner) : base(pOwner)
		{
			MessageType	= eTPC_MsgType.System;
			MessageID	= eTPC_MsgID.Error;
		}

		public string ErrorMessage
		{
			get
			{
				return m_sErrorMessage;
			}
			set
			{
				m_sErrorMessage = value;
			}
		}
		/// <summary>
		/// Builds an md element that holds the comment only when there is text. Returns true once
		/// the suffix is written and base.createMessage has run; any exception is logged and turned
		/// into false.
		/// </summary>
		public override bool createMessage()
		{
			bool bRetVal = false;

			try
			{
				XmlWriter XMLWriter = _openAndWriteMsgPrefix();
				XMLWriter.WriteStartElement("md");

				// only send a comment when the error message is not empty.
				if (ErrorMessage.Length > 0)
				{
					// Example: ErrorMessage "timeout" gives <md><comment>timeout</comment></md>,
					// while an empty message gives just <md />.
					XMLWriter.WriteElementString("comment", ErrorMessage);
				}

				XMLWriter.WriteEndElement();
	
				_writeMsgSuffixAndClose(XMLWriter);		

				base.createMessage();
				bRetVal = true;
			}
			catch(Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}

		/// <summary>
		/// Reads msg, then md, then comment, trying each step only if the previous one succeeded.
		/// An error sent with an empty message has no comment element, so parsing it returns false
		/// and logs the raw message.
		/// </summary>
		public override bool processMessage()
		{
			bool bRetVal = false;
			try
			{
				//reset the expected next message in case this msg was in response;
				if (TPSyncClient != null)
				{
					TPSyncClient.NextExpectedMessage = null;
				}

				// The reader is forward-only, so these searches must follow the order in which the
				// elements were written.
				bRetVal = XMLReader.ReadToFollowing("msg");
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("md");
				}
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("comment");				
				}
				if(bRetVal) 
				{
					ErrorMessage = XMLReader.ReadElementString("comment");
				}
				// Logs a short note at Info level, then the whole raw payload at Error level so
				// the bad input can be inspected.
				if(!bRetVal) 
				{
					writeToErrorLog("Error reading message data[MIROLIX_SSMessage_Error.ProcessMessage]", eMIROLIX_SSLoggingLevel.Info);
					writeToErrorLog(getRawMessageAsString(), eMIROLIX_SSLoggingLevel.Error);
					return false;
				}
			}
			catch(Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}
	}

	/// <summary>
	/// Summary description for MIROLIX_SSMessage_System_StatusRequest.
	/// </summary>
	public class TPC_Msg_StatusRequest : TPC_Msg_Base
	{
		/// <summary>
		/// Requested detail level, Terse by default; createMessage sends it as the enum name in the
		/// level attribute.
		/// </summary>
		private eTPC_MsgStatus_InfoLevel m_eInfoLevel	= eTPC_MsgStatus_InfoLevel.Terse;

        public TPC_Msg_StatusRequest(ITPC_MsgHandler pOwner) : base(pOwner)
		{
			MessageType	= eTPC_MsgType.System;
			MessageID	= eTPC_MsgID.StatusRequest;
		}

		public eTPC_MsgStatus_InfoLevel InfoLevel
		{
			get
			{
				return m_eInfoLevel;
			}
			set
			{
				if( value != m_eInfoLevel )
				{
					m_eInfoLevel = value;
				}
			}
		}

		/// <summary>
		/// Writes &lt;md&gt;&lt;info level="..."/&gt;&lt;/md&gt;, for example level="Terse". Unlike
		/// the other messages here, a failure also resets Length to 0.
		/// </summary>
		public override bool createMessage()
		{
			bool bRetVal = false;

			try
			{
				XmlWriter XMLWriter = _openAndWriteMsgPrefix();
				XMLWriter.WriteStartElement("md");
				XMLWriter.WriteStartElement("info");
				XMLWriter.WriteAttributeString("level", InfoLevel.ToString());
				XMLWriter.WriteEndElement();
				XMLWriter.WriteEndElement();

				_writeMsgSuffixAndClose(XMLWriter);		

				base.createMessage();
				bRetVal = true;
			}
			catch(Exception E)
			{
				Length		= 0;
				bRetVal 	= false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}

		/// <summary>
		/// Does not parse the request body, so the InfoLevel sent by the peer is not read back.
		/// Instead it builds a StatusResponse owned by the same TPSyncClient and leaves it in
		/// ResponseMessage for the caller to send.
		/// </summary>
		public override bool processMessage()
		{
			bool bRetVal = false;

			try
			{
				//reset the expected next message in case this msg was in response;
				if (TPSyncClient != null)
				{
					TPSyncClient.NextExpectedMessage = null;
				}

				TPC_Msg_StatusResponse Response = new TPC_Msg_StatusResponse(TPSyncClient);
				// The response needs TPSyncClient and its SocketServer; without them its
				// createMessage logs and returns false. That result is not checked here, so
				// ResponseMessage is still assigned and true is returned.
				Response.createMessage();
				ResponseMessage = Response;
				bRetVal = true;
			}

			catch(Exception E)
			{
				bRetVal	= false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}
	}

	/// <summary>
	/// Summary description for MIROLIX_SSMessage_System_StatusResponse.
	/// </summary>
	public class TPC_Msg_StatusResponse : TPC_Msg_Base
	{
		/// <summary>
		/// Never null when read: the getter creates an empty status object when the field is null.
		/// </summary>
		private MIROLIX_SocketServerStatus	m_pServerStatus; 

        public TPC_Msg_StatusResponse(ITPC_MsgHandler pOwner) : base(pOwner)
		{
			MessageType	= eTPC_MsgType.System;
			MessageID	= eTPC_MsgID.StatusResponse;
		}

		public MIROLIX_SocketServerStatus ServerStatus
		{
			get 
			{   
				if (m_pServerStatus == null) 
				{
					m_pServerStatus	= new MIROLIX_SocketServerStatus();		
				}	
				return m_pServerStatus;
			}
			set 
			{ 
				m_pServerStatus	= value;
			}
		}

		/// <summary>
		/// Requires an attached TPSyncClient with a SocketServer, and logs and returns false
		/// otherwise. It takes the server's ServerStatus object and writes four counters as text
		/// elements. Their order must match the sequential reads in processMessage.
		/// </summary>
		public override bool createMessage()
		{
			bool bRetVal = false;

			try
			{
				if (TPSyncClient == null)
				{
					writeToErrorLog("TPSync client must be assigned for this message[MIROLIX_SSMessage_System_StatusResponse]", eMIROLIX_SSLoggingLevel.Error);
					return false;								
				}

				if (TPSyncClient.SocketServer == null)
				{
					writeToErrorLog("TPClient.SyncServer must be assigned for this message[MIROLIX_SSMessage_System_StatusResponse]", eMIROLIX_SSLoggingLevel.Error);
					return false;								
				}

				ServerStatus = TPSyncClient.SocketServer.ServerStatus;

				XmlWriter XMLWriter = _openAndWriteMsgPrefix();

				XMLWriter.WriteStartElement("md");
				// Values are written with the default ToString. processMessage parses them with
				// Convert, which uses the current culture, so both ends need compatible date
				// formats.
				XMLWriter.WriteElementString("runningsince", ServerStatus.RunningSince.ToString() );
				XMLWriter.WriteElementString("bytesin", ServerStatus.BytesIn.ToString() );
				XMLWriter.WriteElementString("bytesout", ServerStatus.BytesOut.ToString() );
				XMLWriter.WriteElementString("connectedclients", ServerStatus.ClientCount.ToString() );
				XMLWriter.WriteEndElement();

				_writeMsgSuffixAndClose(XMLWriter);		

				base.createMessage();
				bRetVal = true;
			}
			catch (Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}

		/// <summary>
		/// Clears the expected message and checks that XMLReader is set. It then seeks msg, md and
		/// runningsince and reads the four values in sequence into ServerStatus, which is created
		/// on demand if none was assigned.
		/// </summary>
		public override bool processMessage()
		{
			bool bRetVal = false;
			try
			{
				//reset the expected next message in case this msg was in response;
				if (TPSyncClient != null)
				{
					TPSyncClient.NextExpectedMessage = null;
				}

				if (XMLReader == null)
				{
					writeToErrorLog("XMLReader unassigned in message[MIROLIX_SSMessage_System_StatusResponse.ProcessMessage]", eMIROLIX_SSLoggingLevel.Error);
					return false;
				}

				// Read the message body
				bRetVal = XMLReader.ReadToFollowing("msg");
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("md");
				}
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("runningsince");				
				}
				if(bRetVal) 
				{
					// Each ReadElementString consumes one element and moves past it, and throws if
					// the current element has a different name. A reordered or missing element, or
					// a non-numeric or too-large number, therefore ends in the catch and returns
					// false.
					ServerStatus.RunningSince	= Convert.ToDateTime(XMLReader.ReadElementString("runningsince"));
					ServerStatus.BytesIn		= Convert.ToInt32(XMLReader.ReadElementString("bytesin"));
					ServerStatus.BytesOut		= Convert.ToInt32(XMLReader.ReadElementString("bytesout"));
					ServerStatus.ClientCount	= Convert.ToInt32(XMLReader.ReadElementString("connectedclients"));
				}
				if(!bRetVal) 
				{
					writeToErrorLog("Error reading message data[MIROLIX_SSMessage_System_StatusResponse.ProcessMessage]:", eMIROLIX_SSLoggingLevel.Error);
					writeToErrorLog(getRawMessageAsString(), eMIROLIX_SSLoggingLevel.Error);
				}
			}
			catch(Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}
	}

	/// <summary>
	/// Summary description for MIROLIX_SSMessage_System_LoginRequest.
	/// 
	/// ScreenWidth = The number of pixels in a line that fit on the screen;
	/// ScreenHeight = The number of pixels in a column that fit on the screen;
	/// LiveMode = State of mode switch on device, False for Test, True for Live;
	/// 
	/// </summary>
	public class TPC_Msg_LoginRequest : TPC_Msg_Base
	{
		/// <summary>
		/// Device details are sent as attributes of the client element. The strings start empty so
		/// createMessage has a value for each one. After processMessage, any attribute that was
		/// absent leaves its field null, because GetAttribute returns null.
		/// </summary>
		private string	m_sDeviceManuf	= "";
		private string	m_sDeviceModel	= "";
		private string	m_sDeviceOSType	= "";
		private string	m_sDeviceOSVersion	= "";
		private string	m_sDeviceTPVersion	= "";
		private string	m_sDeviceID	= "";
		private string	m_sSubscriptionID	= "";
		private string	m_sRegistrationCode	= "";
		private int		m_nScreenHeight		= 0; 
		private int		m_nScreenWidth		= 0; 
		private bool	m_bKeepAliveRequest	= false;
		private bool	m_bLiveMode			= false;
		/// <summary>
		/// Defaults to true, unlike the other flags, and processMessage also falls back to true
		/// when the attribute cannot be interpreted.
		/// </summary>
		private bool	m_bEncryptionSupported	= true;
		private string m_sCreatorID = "";

        public TPC_Msg_LoginRequest(ITPC_MsgHandler pOwner) : base(pOwner)
		{
			MessageType	= eTPC_MsgType.System;
			MessageID	= eTPC_MsgID.LoginRequest;
		}

		public string DeviceManuf
		{
			get 
			{   
				return m_sDeviceManuf;
			}
			set 
			{ 
				m_sDeviceManuf = value;
			}
		}
		public string DeviceModel
		{
			get 
			{   
				return m_sDeviceModel;
			}
			set 
			{ 
				m_sDeviceModel = value;
			}
		}
		public string DeviceOSType
		{
			get 
			{   
				return m_sDeviceOSType;
			}
			set 
			{ 
				m_sDeviceOSType = value;
			}
		}
		public string DeviceOSVersion
		{
			get 
			{   
				return m_sDeviceOSVersion;
			}
			set 
			{ 
				m_sDeviceOSVersion = value;
			}
		}
		public string DeviceTPVersion
		{
			get 
			{   
				return m_sDeviceTPVersion;
			}
			set 
			{ 
				m_sDeviceTPVersion = value;
			}
		}
		public string DeviceID
		{
			get 
			{   
				return m_sDeviceID;
			}
			set 
			{ 
				m_sDeviceID = value;
			}
		}
		public string SubscriptionID
		{
			get 
			{   
				return m_sSubscriptionID;
			}
			set 
			{ 
				m_sSubscriptionID = value;
			}
		}
		public string DeviceRegistrationCode
		{
			get 
			{   
				return m_sRegistrationCode;
			}
			set 
			{ 
				m_sRegistrationCode = value;
			}
		}
		public int DeviceScreenWidth
		{
			get 
			{   
				return m_nScreenWidth;
			}
			set 
			{ 
				m_nScreenWidth = value;
			}
		}
		public int DeviceScreenHeight
		{
			get 
			{   
				return m_nScreenHeight;
			}
			set 
			{ 
				m_nScreenHeight = value;
			}
		}
		public bool KeepAliveRequest
		{
			get 
			{   
				return m_bKeepAliveRequest;
			}
			set 
			{ 
				m_bKeepAliveRequest = value;
			}
		}
		public bool LiveMode
		{
			get 
			{   
				return m_bLiveMode;
			}
			set 
			{ 
				m_bLiveMode = value;
			}
		}
		public bool EncryptionSupported
		{
			get 
			{   
				return m_bEncryptionSupported;
			}
			set 
			{ 
				m_bEncryptionSupported = value;
			}
		}
        public string CreatorID
        {
            get
            {
                return m_sCreatorID;
            }
            set
            {
                // Assigns only when the value differs; no other side effect.
                if (m_sCreatorID != value)
                {
                    m_sCreatorID = value;
                }
            }
        }
		/// <summary>
		/// Puts every field into attributes of a single client element inside md. Attribute order
		/// does not matter to processMessage, which looks each one up by name. Unlike the other
		/// messages here, the result is whatever base.createMessage returns.
		/// </summary>
		public override bool createMessage()
		{
			bool bRetVal = false;

			try
			{
				XmlWriter XMLWriter = _openAndWriteMsgPrefix();

				XMLWriter.WriteStartElement("md");

				XMLWriter.WriteStartElement("client");

				XMLWriter.WriteAttributeString("d_mnf", DeviceManuf );
				XMLWriter.WriteAttributeString("d_mdl", DeviceModel );
				XMLWriter.WriteAttributeString("d_os", DeviceOSType );
				XMLWriter.WriteAttributeString("d_osv", DeviceOSVersion );
				XMLWriter.WriteAttributeString("d_tpv", DeviceTPVersion );
				XMLWriter.WriteAttributeString("d_id", DeviceID );
				XMLWriter.WriteAttributeString("d_subid", SubscriptionID );
				XMLWriter.WriteAttributeString("d_reg", DeviceRegistrationCode );
				XMLWriter.WriteAttributeString("cr_id", CreatorID );
				XMLWriter.WriteAttributeString("d_scrnw", DeviceScreenWidth.ToString() );
				XMLWriter.WriteAttributeString("d_scrnh", DeviceScreenHeight.ToString() );
				// Boolean.GetHashCode returns 1 for true and 0 for false, so the flags travel as
				// "1" or "0"; for example, KeepAliveRequest true becomes conn_keepalive="1".
				XMLWriter.WriteAttributeString("conn_keepalive", KeepAliveRequest.GetHashCode().ToString() );
				XMLWriter.WriteAttributeString("live", LiveMode.GetHashCode().ToString() );
				XMLWriter.WriteAttributeString("encr_sup", EncryptionSupported.GetHashCode().ToString());

				XMLWriter.WriteEndElement();

				XMLWriter.WriteEndElement();

				_writeMsgSuffixAndClose(XMLWriter);

				bRetVal	= base.createMessage();
			}
			catch(Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}

		/// <summary>
		/// Seeks msg, md and client, then reads every attribute of client by name. If any element
		/// is not found it returns false without logging, and the properties keep their previous
		/// values.
		/// </summary>
		public override bool processMessage()
		{
			bool bRetVal = false;
			try
			{
				//reset the expected next message in case this msg was in response;
				if (TPSyncClient != null)
				{
					TPSyncClient.NextExpectedMessage = null;
				}

				bRetVal = XMLReader.ReadToFollowing("msg");
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("md");
				}
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("client");				
				}
				if(bRetVal)
				{
					DeviceManuf = XMLReader.GetAttribute("d_mnf");
					DeviceModel = XMLReader.GetAttribute("d_mdl");
					DeviceOSType = XMLReader.GetAttribute("d_os");
					DeviceOSVersion	= XMLReader.GetAttribute("d_osv");
					DeviceTPVersion	= XMLReader.GetAttribute("d_tpv");
					DeviceID = XMLReader.GetAttribute("d_id");
					SubscriptionID = XMLReader.GetAttribute("d_subid");
					DeviceRegistrationCode = XMLReader.GetAttribute("d_reg");
					CreatorID = XMLReader.GetAttribute("cr_id");

					// Convert.ToInt32 gives 0 for a null string and throws for text such as "abc",
					// which this catch also turns into 0; "320" gives 320.
					try
					{
						DeviceScreenWidth = Convert.ToInt32(XMLReader.GetAttribute("d_scrnw"));
					}
					catch
					{
						DeviceScreenWidth = 0;
					}

					try
					{
						DeviceScreenHeight = Convert.ToInt32(XMLReader.GetAttribute("d_scrnh"));
					}
					catch
					{
						DeviceScreenHeight = 0;
					}

					string connectionKeepAlive = "";
					try
					{
						connectionKeepAlive = XMLReader.GetAttribute("conn_keepalive");
						// The bool passed to StringToBool matches the fallback in the catch: false
						// here and for live, true for encr_sup.
						KeepAliveRequest = MIROLIX_GenHelper_Core.StringToBool(connectionKeepAlive, false);
					}
					catch
					{
						KeepAliveRequest = false;
					}

					string liveMode = "";
					try
					{
						liveMode = XMLReader.GetAttribute("live");
						LiveMode = MIROLIX_GenHelper_Core.StringToBool(liveMode, false);
					}
					catch
					{
						LiveMode = false;
					}

					string encryptionMode = "";
					try
					{
						encryptionMode = XMLReader.GetAttribute("encr_sup");
						EncryptionSupported = MIROLIX_GenHelper_Core.StringToBool(encryptionMode, true);
					}
					catch
					{
						EncryptionSupported = true;
					}
				}
			}
			catch(Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}

		/// <summary>
		/// Get this message's ID which is either the device ID or, if 
		/// it's supplied, the keyed subscription ID
		/// </summary>
		/// <returns>The ID of the registered device</returns>
		public string getRegistrationID()
		{
			// Example: DeviceID "D1" with SubscriptionID "S9" returns "S9". With SubscriptionID
			// null, as after a login request without d_subid, or empty, it returns "D1".
			string userID = DeviceID;
			if (!string.IsNullOrEmpty(SubscriptionID))
			{
				userID = SubscriptionID;
			}

			return userID;
		}
	}

	/// <summary>
	/// Summary description for MIROLIX_SSMessage_System_LoginResponse.
	/// 
	/// FROM SERVER TO CLIENT MESSAGE, USED TO PROPOGATE LOGIN RESPONSE
	/// 
	/// Approved = Did device in LoginRequest metadata match the configuration setting
	/// Comment = Explanation for the caller if message handling fails for some reason
	/// CommTimeout = The value to be used as a communications timeout
	/// 
	/// </summary>
	public class TPC_Msg_LoginResponse : TPC_Msg_Base
	{
		/// <summary>
		/// The key starts null and can only be set from outside through the write-only Key
		/// property; the only way out is the key element in createMessage.
		/// </summary>
		private bool		m_bApproved			= false;
		private bool		m_bTrialMode		= false;
		private string		m_sComment			= "";
		private string		m_sServerVersion	= "";
		private string		m_sKey 				= null;
		private int			m_nCommTimeout		= 0;

        public TPC_Msg_LoginResponse(ITPC_MsgHandler pOwner) : base(pOwner)
		{
			MessageType	= eTPC_MsgType.System;
			MessageID	= eTPC_MsgID.LoginResponse;
		}

		public int CommTimeout
		{
			get 
			{   
				return m_nCommTimeout;
			}
			set 
			{ 
				m_nCommTimeout = value;
			}
		}
		public bool Approved
		{
			get 
			{   
				return m_bApproved;
			}
			set 
			{ 
				m_bApproved	= value;
			}
		}
		public bool TrialMode
		{
			get 
			{   
				return m_bTrialMode;
			}
			set 
			{ 
				m_bTrialMode	= value;
			}
		}
		public string Comment
		{
			get 
			{   
				return m_sComment;
			}
			set 
			{ 
				m_sComment	= value;
			}
		}
		public string ServerVersion
		{
			get 
			{   
				return m_sServerVersion;
			}
			set 
			{ 
				m_sServerVersion = value;
			}
		}
		public string Key
		{
			set
			{
				m_sKey = value;
			}
		}
		/// <summary>
		/// Writes auth, trial, key, comm_timeout and version in that order, plus comment only when
		/// it is non-empty. processMessage depends on this order because it searches forward
		/// through the elements.
		/// </summary>
		public override bool createMessage()
		{
			bool bRetVal = false;

			try
			{
				XmlWriter XMLWriter = _openAndWriteMsgPrefix();

                XMLWriter.WriteStartElement("md");

                // Always send a key now
				XMLWriter.WriteElementString("auth", Approved.GetHashCode().ToString() );
                    XMLWriter.WriteElementString("trial", TrialMode.GetHashCode().ToString() );
                    XMLWriter.WriteElementString("key", m_sKey );
                    XMLWriter.WriteElementString("comm_timeout", CommTimeout.ToString() );
                    XMLWriter.WriteElementString("version", ServerVersion.ToString() );
                    if (Comment.Length > 0)
                    {
                        XMLWriter.WriteElementString("comment", Comment );
                    }

                XMLWriter.WriteEndElement();

                _writeMsgSuffixAndClose(XMLWriter);	
	
				base.createMessage();
				bRetVal = true;
			}
			catch(Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}

		/// <summary>
		/// Starts at md rather than msg, then reads auth, skips forward past trial and key to
		/// comm_timeout, and reads version. TrialMode, the key and Comment are not read back. A
		/// value that is not found or not valid leaves its property unchanged.
		/// </summary>
		public override bool processMessage()
		{
			bool bRetVal = false;
			try
			{
				//reset the expected next message in case this msg was in response;
				if (TPSyncClient != null)
				{
					TPSyncClient.NextExpectedMessage = null;
				}

				bRetVal = XMLReader.ReadToFollowing("md");
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("auth");				
				}
				if(bRetVal) 
				{
					string approved = XMLReader.ReadElementString("auth");
					try 
					{
						// approved is set to TRUE if the value is 1, and to false
						// if the value is 0 or non-numeric.
						Approved = (approved.Equals("1"));
					} 
					catch {}
				}
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("comm_timeout");				
				}
				if(bRetVal) 
				{
					string sTimeout = XMLReader.ReadElementString("comm_timeout");
					try 
					{
						// Example: "30" sets CommTimeout to 30. Text that does not parse is
						// ignored, and the previous value, 0 by default, is kept.
						CommTimeout = int.Parse(sTimeout);
					} 
					catch {}
				}
				if(bRetVal) 
				{
					bRetVal = XMLReader.ReadToFollowing("version");				
				}
				if(bRetVal) 
				{
					ServerVersion = XMLReader.ReadElementString("version");
				}

				// Reports success whenever no exception occurred, even if elements were not found,
				// so the return value does not say which fields were filled.
				bRetVal = true;
			}
			catch(Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}
	}

	/// <summary>
	/// Summary description for MIROLIX_SSMessage_System_Logout.
	/// </summary>
	public class TPC_Msg_Logout : TPC_Msg_Base
	{
        public TPC_Msg_Logout(ITPC_MsgHandler pOwner) : base(pOwner)
		{
			MessageType	= eTPC_MsgType.System;
			MessageID	= eTPC_MsgID.Logout;
		}

		public override bool createMessage()
		{
			bool bRetVal = false;

			try
			{
				// The message is only prefix and suffix with no md element, unlike the restart
				// request, which writes an empty md.
				XmlWriter XMLWriter = _openAndWriteMsgPrefix();
				_writeMsgSuffixAndClose(XMLWriter);		

				base.createMessage();
				bRetVal = true;
			}
			catch(Exception E)
			{
				writeExceptionToLog(E);
				bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// There is no body to read; it only clears the expected message and returns true, with no
		/// exception handling of its own.
		/// </summary>
		public override bool processMessage()
		{
			//reset the expected next message in case this msg was in response;
			if (TPSyncClient != null)
			{
				TPSyncClient.NextExpectedMessage = null;
			}

			return true;
		}
	}

	/// <summary>
	/// Summary description for MIROLIX_SSMessage_System_RestartServerRequest.
	/// </summary>
	public class TPC_Msg_RestartServerRequest : TPC_Msg_Base
	{
        public TPC_Msg_RestartServerRequest(ITPC_MsgHandler pOwner) : base(pOwner)
		{
			MessageType	= eTPC_MsgType.System;
			MessageID	= eTPC_MsgID.Restart;
		}

		public override bool createMessage()
		{
			bool bRetVal = false;

			try
			{
				XmlWriter XMLWriter = _openAndWriteMsgPrefix();
				// Writes an empty md element; the request carries no data.
				XMLWriter.WriteStartElement("md");
				XMLWriter.WriteEndElement();
				_writeMsgSuffixAndClose(XMLWriter);		

				base.createMessage();
				bRetVal = true;
			}
			catch(Exception E)
			{
				bRetVal = false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}

		/// <summary>
		/// Reads nothing from the body: it clears the expected message and returns true unless that
		/// assignment throws.
		/// </summary>
		public override bool processMessage()
		{
			bool bRetVal = false;

			try
			{
				//reset the expected next message in case this msg was in response;
				if (TPSyncClient != null)
				{
					TPSyncClient.NextExpectedMessage = null;
				}
				bRetVal = true;
			}

			catch(Exception E)
			{
				bRetVal	= false;
				writeExceptionToLog(E);
			}
			return bRetVal;
		}
	}
}
