/*
 * Holds proxy settings: whether to use a proxy, its host and port, and whether SSL is used.
 */
using MIROLIX.Net;
using System.Net.Sockets;


namespace TracerPlus_DotNetCore.LibCore
{
    public class MIROLIX_Proxy
    {
        public bool UseProxy { get; set; }
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public bool  UseSSL { get; set; }
    }
}
