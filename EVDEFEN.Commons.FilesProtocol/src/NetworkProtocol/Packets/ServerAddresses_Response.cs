namespace EVDEFEN.Commons.NetworkProtocol.Packets
{
    /// <summary>
    /// The central server's addresses, as the socket channel receives them.
    /// </summary>
    public class ServerAddresses_Response
    {
        public string SocketServer { get; set; }
        public int SocketPort { get; set; }
        public string HTTPServer { get; set; }
        public int HTTPPort { get; set; }
    }
}
