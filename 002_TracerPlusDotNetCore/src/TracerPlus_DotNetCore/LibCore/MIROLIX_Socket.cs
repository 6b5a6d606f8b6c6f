/*
 * Endpoint that sends a string to a host and port over a new TCP connection and reports its
 * endpoint type as printer. Each send opens, writes and closes its own connection and then raises
 * OnSendComplete. Failures come back as exceptions, because send otherwise always returns true.
 */
using System;
using System.Text;
using MIROLIX.Net;
using System.Xml;
using System.Net.Sockets;


namespace TracerPlus_DotNetCore.LibCore
{
    public class MIROLIX_Socket : IPTS_Endpoint

    {
        public MIROLIX_Socket(string sHost, int nPort)
        {
            HostAddress = sHost;
            Port = nPort;
        }
        #region Properties

        public string HostAddress { get; set; }
        public int    Port { get; set; }

        public eMIROLIX_EndPointType getEndPointType()
        {
            return eMIROLIX_EndPointType.eEndPointType_Printer;
        }

        public event EndpointSendComplete OnSendComplete;
        #endregion Properties

        //Implements interface methods
        public bool send(string sDataToSend)
        {
            // The TcpClient constructor connects right away, so an unreachable host throws out of
            // send instead of returning false.
            using(TcpClient client = new TcpClient(HostAddress, Port))
            {
                NetworkStream stream = client.GetStream();
                // Translate the passed message into ASCII and store it as a Byte array.
                Byte[] data = System.Text.Encoding.ASCII.GetBytes(sDataToSend);

                // The bytes come from ASCII encoding, which replaces every non-ASCII character
                // with '?' before writing.
                stream.Write(data, 0, data.Length);

                client.Close();
                // The event fires only after the connection is closed, and is skipped when nothing
                // has subscribed.
                if (this.OnSendComplete != null)
                {
                    this.OnSendComplete(this);
                }
            }
            return true;
        }
        public void fromXml(XmlNode pNode){}
        public void toXml(XmlWriter xmlWriter){}
    }
}
