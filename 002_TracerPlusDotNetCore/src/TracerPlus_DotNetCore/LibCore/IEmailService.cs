using System.Collections.Generic;

namespace TracerPlus_DotNetCore.LibCore
{
    /// <summary>
    /// Mail operations offered to the application through dependency injection.
    /// </summary>
    public interface IEmailService                            // allows us to provide services (methods) to app
    {
        void setEmailMessage(EmailMessage pMsg);
        void Send(EmailMessage emailMessage);
        /// <summary>
        /// Returns at most maxCount messages, ten unless the caller passes another limit.
        /// </summary>
        List<EmailMessage> ReceiveEmail(int maxCount = 10);
    }
}
