using System;

namespace MIROLIX.Net.Core
{
    /// <summary>
    /// What a socket server reports of itself in a system status message.
    /// </summary>
    public class MIROLIX_SocketServerStatus
    {
        public DateTime RunningSince { get; set; }
        public int BytesIn { get; set; }
        public int BytesOut { get; set; }
        public int ClientCount { get; set; }
    }

    public class MIROLIX_SocketServer
    {
        public MIROLIX_SocketServerStatus ServerStatus { get; } = new MIROLIX_SocketServerStatus();
    }
}
