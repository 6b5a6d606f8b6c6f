/*
 * Declares SMTP and POP server settings for an email implementation; only the SMTP username and
 * password have setters.
 */
namespace TracerPlus_DotNetCore.LibCore
{
    public interface IEmailConfiguration
    {
        string SmtpServer { get; }
        int SmtpPort { get; }
        string SmtpUsername { get; set; }
        string SmtpPassword { get; set; }
        string PopServer { get; }
        int PopPort { get; }
        string PopUsername { get; }
        string PopPassword { get; }
    }
}
