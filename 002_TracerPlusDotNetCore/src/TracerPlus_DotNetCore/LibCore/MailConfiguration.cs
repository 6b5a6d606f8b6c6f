/*
 * Email endpoint built on MailKit and MimeKit. EmailService sends an EmailMessage over SMTP and
 * reads messages over POP3, using servers, ports and credentials from an injected configuration.
 * The endpoint-style send(string) needs emailMessage set first. It adds the SMTP username as a
 * sender if absent, stores the string as content and calls Send. Send builds a MIME message either
 * with an HTML body or, when SendAsAttachment is set, by writing the content to a file, attaching
 * it and deleting the file afterwards. EmailMessage and EmailAddress only carry data, and
 * EmailConfiguration holds the server settings.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Xml;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MIROLIX.Net;

namespace TracerPlus_DotNetCore.LibCore
{
    public class MIROLIX_Email
    {
    }

    public class EmailService : IEmailService, IPTS_Endpoint
    {
        private readonly IEmailConfiguration _emailConfiguration;

        public event EndpointSendComplete OnSendComplete;

        /// <summary>
        /// Must be set, directly or through setEmailMessage, before send(string), which reads it
        /// and changes its sender list and content.
        /// </summary>
        public  EmailMessage emailMessage { get; set; }
        public eMIROLIX_EndPointType getEndPointType()
        {
            return eMIROLIX_EndPointType.eEndPointType_Email;
        }
        public void setEmailMessage(EmailMessage pMsg)
        {
            this.emailMessage = pMsg;
        }


        public EmailService(IEmailConfiguration emailConfiguration)
        {
            _emailConfiguration = emailConfiguration;
        }

        public bool send(string sBody)
        {
            EmailAddress pAddress = new EmailAddress();
            pAddress.Address = _emailConfiguration.SmtpUsername;
            // Matching by address keeps repeated sends of the same message from adding the
            // username twice; two calls leave one From entry.
            if (!this.emailMessage.FromAddresses.Exists(x => x.Address == pAddress.Address))
            {
                this.emailMessage.FromAddresses.Add(pAddress);
            }
            // Content is overwritten on each call, so the message object carries only the latest
            // body.
            this.emailMessage.Content = sBody;
            Send(emailMessage);
            return true;
        }

        public void Send(EmailMessage emailMessage)
        {
            var message = new MimeMessage();

            message.To.AddRange(emailMessage.ToAddresses.Select(x => new MailboxAddress(x.Name,x.Address)));
            message.From.AddRange(emailMessage.FromAddresses.Select(x => new MailboxAddress(x.Name,x.Address)));
            message.Subject = emailMessage.Subject;

            bool bSendAsAttachment = false;
            Stream attachmentStream = null;
            if (emailMessage.SendAsAttachment)
            {
                // The content is written to AttachmentFilename on disk, replacing any existing
                // file there, and then read back as the attachment.
                using (StreamWriter fw = new StreamWriter(emailMessage.AttachmentFilename))
                {
                    fw.WriteLine(emailMessage.Content);
                }

                bSendAsAttachment = true;

                // In attachment mode the body is this fixed plain-text line, and the real content
                // is only in the file.
                var text = new TextPart("plain")
                {
                    Text = @"Conent as attachment."
                };

                // The stream stays open until the finally block, because the attachment content is
                // read from it when the message is sent.
                attachmentStream = File.OpenRead(emailMessage.AttachmentFilename);
                var attachment = new MimePart()
                {
                    Content = new MimeContent(attachmentStream, ContentEncoding.Default),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = Path.GetFileName(emailMessage.AttachmentFilename)
                };

                var multipart = new Multipart("mixed");
                multipart.Add(text);
                multipart.Add(attachment);

                message.Body = multipart;
                
            }
            else
            {
                // Without an attachment the content is sent as HTML.
                message.Body = new TextPart(MimeKit.Text.TextFormat.Html)
                {
                    Text = emailMessage.Content
                };

            }
            try
            {
                using (var client = new SmtpClient())
                {
                    // The last argument asks for SSL as soon as the connection is made.
                    client.Connect(_emailConfiguration.SmtpServer, _emailConfiguration.SmtpPort, true);
                    // Removing XOAUTH2 makes Authenticate use the remaining username and password
                    // mechanisms.
                    client.AuthenticationMechanisms.Remove("XOAUTH2");

                    client.Authenticate(_emailConfiguration.SmtpUsername, _emailConfiguration.SmtpPassword);
                    client.Send(message);
                    client.Disconnect(true);
                }
            }
            finally
            {
                // Runs even if connecting, authenticating or sending throws, so the temporary file
                // is removed; a failure while writing or opening the file happens before the try
                // and skips this cleanup.
                if(bSendAsAttachment)
                {
                    attachmentStream.Dispose();
                    System.IO.File.Delete(emailMessage.AttachmentFilename);
                }
            }
        }

        /// <summary>
        /// Reads up to maxCount messages from the start of the POP3 mailbox; with 25 messages and
        /// the default 10, indices 0 to 9 are read. No message is marked for deletion here.
        /// </summary>
        public List<EmailMessage> ReceiveEmail(int maxCount = 10)
        {
            List<EmailMessage> aMessages = new List<EmailMessage>();
            using (var client = new MailKit.Net.Pop3.Pop3Client())
            {
                client.Connect(_emailConfiguration.PopServer, _emailConfiguration.PopPort, true);
                client.AuthenticationMechanisms.Remove("XOAUTH2");
                client.Authenticate(_emailConfiguration.PopUsername, _emailConfiguration.PopPassword);
                for (int i = 0; i < client.Count && i < maxCount; i++)
                {
                    var message = client.GetMessage(i);
                    var emailMessage = new EmailMessage
                    {
                        Content = !string.IsNullOrEmpty(message.HtmlBody) ? message.HtmlBody : message.TextBody,
                        Subject = message.Subject
                    };
                    emailMessage.ToAddresses.AddRange(message.To.Mailboxes.Select(x => new EmailAddress { Address = x.Address, Name = x.Name }));
                    emailMessage.FromAddresses.AddRange(message.From.Mailboxes.Select(x => new EmailAddress { Address = x.Address, Name = x.Name }));
                    aMessages.Add(emailMessage);
                }
                client.Disconnect(true);
            }
            return aMessages;
        }

        public void fromXml(XmlNode pNode)
        {
        }

        public void toXml(XmlWriter xmlWriter)
        {
        }
    }

    /// <summary>
    /// SMTP settings are used by Send and POP3 settings by ReceiveEmail; SmtpUsername is also the
    /// sender address added by send.
    /// </summary>
    public class EmailConfiguration : IEmailConfiguration
    {
        public string SmtpServer { get; set; }

        public int SmtpPort { get; set; }

        public string SmtpUsername { get; set; }

        public string SmtpPassword { get; set; }

        public string PopServer { get; set; }

        public int PopPort { get; set; }

        public string PopUsername { get; set; }

        public string PopPassword { get; set; }
    }


    /// <summary>
    /// The constructor creates both address lists, so callers can add to them without null checks;
    /// AttachmentFilename is read only when SendAsAttachment is true.
    /// </summary>
    public class EmailMessage
    {
        public EmailMessage()
        {
            ToAddresses = new List<EmailAddress>();
            FromAddresses = new List<EmailAddress>();
        }

        public List<EmailAddress> ToAddresses { get; set; }
        public List<EmailAddress> FromAddresses { get; set; }

        public string Subject { get; set; }
        public string Content { get; set; }

        public bool SendAsAttachment{ get; set; }
        public string AttachmentFilename{ get; set; }
    }



    public class EmailAddress
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
