using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace EVDEFEN.Commons.Core.NetworkControl
{
    /// <summary>
    /// Raw HTTP over a TCP socket: the request is built line by line, sent as is to port 80 (or
    /// the port after "ip:"), and the whole reply, headers included, is read until the printer
    /// closes the connection. The packet is kept after sending, so it can be sent again.
    /// </summary>
    public class SocketCommunication
    {
        private List<byte> _packet = new List<byte>();

        public string Response { get; private set; } = string.Empty;
        public string Error { get; private set; } = string.Empty;
        public bool Sucess { get; private set; }

        public void ClearPacket()
        {
            _packet.Clear();
        }

        /// <summary>
        /// Appends the text and then lineBreaks CR LF pairs (2 closes the headers).
        /// </summary>
        public void AddToPacket(string text, int lineBreaks)
        {
            _packet.AddRange(Encoding.UTF8.GetBytes(text));
            for (int i = 0; i < lineBreaks; i++)
            {
                _packet.Add(0x0D);
                _packet.Add(0x0A);
            }
        }

        public bool SendPacket(string ipAddress)
        {
            int port = 80;
            if (ipAddress.Contains(":"))
            {
                port = Convert.ToInt32(ipAddress.Split(':')[1]);
                ipAddress = ipAddress.Split(':')[0];
            }

            Response = string.Empty;
            Error = string.Empty;
            Sucess = false;
            try
            {
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.ReceiveTimeout = 60000;
                    socket.Connect(ipAddress, port);
                    socket.Send(_packet.ToArray());

                    List<byte> received = new List<byte>();
                    byte[] buffer = new byte[65536];
                    int count;
                    while ((count = socket.Receive(buffer)) > 0)
                    {
                        for (int i = 0; i < count; i++)
                            received.Add(buffer[i]);
                    }
                    Response = Encoding.UTF8.GetString(received.ToArray());
                }
                Sucess = true;
            }
            catch (Exception ex)
            {
                Error = "Falha na comunicação com " + ipAddress + ":" + port.ToString() + ". Detalhes: " + ex.ToString();
            }
            return Sucess;
        }
    }
}
