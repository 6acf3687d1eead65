/*
 * Fetches a device's statistics page over a raw TCP socket and scrapes its color and total page
 * counts from the returned HTML. GetCountersList first calls LoadHTML, which builds a GET request
 * for /printer/stats with CRLF-terminated headers and passes it to SendPacket. The response text
 * is stored in _html, which GetCountersList then searches. SendPacket opens a new socket on each
 * call and keeps it in _socket. It reads until a chunk starts with a zero byte, then closes the
 * socket, and the counts come back as a one-element list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using EVDEFEN.MFPM.PrintersControl;


namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class LexmarkC510 : ILexmarkCounterBehavior
    {
        String _ipAddress;
        String _html;
        Socket _socket;
        String _httpUser;
        String _httpPass;
        String _urlGeneralSettings;
        String _urlPrintStatistics;

        #region CONTRUSTORS

        public LexmarkC510(String ip, String httpPass, String httpUser)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            this._urlGeneralSettings = "http://" + this._ipAddress + "/port_0/config/printer?br=27";
            this._urlPrintStatistics = "http://" + this._ipAddress + "/printer/stats";
        }

        public LexmarkC510(String ip)
        {
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            this._urlGeneralSettings = "http://" + this._ipAddress + "/port_0/config/printer?br=27";
            this._urlPrintStatistics = "http://" + this._ipAddress + "/printer/stats";
        }

        #endregion

        /// <summary>
        /// Returns one General counter holding Color and Total parsed from the page, with Mono as
        /// their difference; for example, Total 5000 and Color 1234 give Mono 3766. If a label or
        /// cell marker is absent, the searches or the conversion throw rather than returning a
        /// partial list.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            
            LoadHTML();

            // Searches run on a lowercased copy so that label case in the markup does not matter;
            // if the first color label is not found, the second spelling is tried.
            int ini = _html.ToLower().IndexOf("&nbsp;&nbsp;cor");
            if (ini == -1)
                ini = _html.ToLower().IndexOf("&nbsp;&nbsp;color");
            // The value sits in the first cell after the label whose width attribute is 260,
            // written either unquoted (=260>) or quoted (="260">).
            int ini2 = _html.ToLower().IndexOf("=260>", ini) + 5;

            // IndexOf returns -1 when the unquoted form is absent, so -1 + 5 = 4 signals a
            // fallback to the quoted form, whose 7 characters are skipped.
            if (ini2 == 4)
                ini = _html.ToLower().IndexOf("=\"260\">", ini) + 7;
            else
                ini = ini2;
            int fim = _html.ToLower().IndexOf("</td>", ini);
            // Spaces are stripped so that a value rendered as "1 234" converts as 1234.
            string temp = _html.Substring(ini, fim - ini).Replace(" ", string.Empty);

            Counter color = new Counter
            {
                Color = Convert.ToInt32(temp),
                DateTimeRead = DateTime.Now,
                Type = CounterType.General
            };

            // The total counter is found the same way, with a fresh search starting from the total
            // label.
            ini = this._html.ToLower().IndexOf("&nbsp;&nbsp;total");
            ini2 = _html.ToLower().IndexOf("=260>", ini) + 5;

            if (ini2 == 4)
                ini = _html.ToLower().IndexOf("=\"260\">", ini) + 7;
            else
                ini = ini2;
            fim = this._html.ToLower().IndexOf("</td>", ini);
            temp = this._html.Substring(ini, fim - ini).Replace(" ",string.Empty);

            color.Total = Convert.ToInt32(temp);
            // Mono is not read from the page; it is derived as total minus color.
            color.Mono = color.Total - color.Color;
            List<Counter> countersList = new List<Counter>();
            countersList.Add(color);

            return countersList;
        }
        #region PRIVATE

        /// <summary>
        /// Builds the request bytes by hand: each header line is followed by CR (13) and LF (10),
        /// and an extra CRLF ends the header block so the server knows the request is complete.
        /// </summary>
        private void LoadHTML()
        {
            // HEADER
            byte[] get = System.Text.Encoding.UTF8.GetBytes("GET /printer/stats HTTP/1.1");
            byte[] accept = System.Text.Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*");
            byte[] acceptLang = System.Text.Encoding.UTF8.GetBytes("Accept-Language: pt-br");
            byte[] acceptEnc = System.Text.Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
            byte[] agent = System.Text.Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322; InfoPath.1)");
            byte[] host = System.Text.Encoding.UTF8.GetBytes("Host: " + this._ipAddress);
            byte[] connection = System.Text.Encoding.UTF8.GetBytes("Connection: Keep-Alive");

            List<byte> packet = new List<byte>();
            foreach (byte byteHeader in get)
                packet.Add(byteHeader);
            packet.Add(13);
            packet.Add(10);
            foreach (byte byteHost in accept)
                packet.Add(byteHost);
            packet.Add(13);
            packet.Add(10);
            foreach (byte byteUserAgent in acceptLang)
                packet.Add(byteUserAgent);
            packet.Add(13);
            packet.Add(10);
            foreach (byte byteUserAgent in acceptEnc)
                packet.Add(byteUserAgent);
            packet.Add(13);
            packet.Add(10);
            foreach (byte byteUserAgent in agent)
                packet.Add(byteUserAgent);
            packet.Add(13);
            packet.Add(10);
            foreach (byte byteUserAgent in host)
                packet.Add(byteUserAgent);
            packet.Add(13);
            packet.Add(10);
            foreach (byte byteUserAgent in connection)
                packet.Add(byteUserAgent);
            packet.Add(13);
            packet.Add(10);
            packet.Add(13);
            packet.Add(10);

            // Port 80 is fixed, and each call replaces _html with the new response.
            this._html = SendPacket(packet.ToArray(), this._ipAddress, 80);
        }

        private String SendPacket(byte[] packet, String ipAddressDestination, int port)
        {
            this._socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            this._socket.DontFragment = true;
            // IPAddress.Parse needs a literal IP address, so a host name here throws a
            // FormatException before any connection is attempted.
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(ipAddressDestination), port);

            EndPoint remoteClient;
            try
            {
                this._socket.Connect(ipAddressDestination, port);
            }
            catch (Exception ex)
            {
                // Connection failures are wrapped in a general Exception that carries the host,
                // the port and the inner message.
                throw new Exception("Falha ao se conectar ao host " + ipAddressDestination + ":" + port + ". " + ex.Message);
            }

            try
            {
                this._socket.SendTo(packet, SocketFlags.None, remote);
                // The one-second receive timeout is set after sending; when the device stops
                // sending, ReceiveFrom throws and the catch below decides whether the data so far
                // is enough.
                this._socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao enviar pacote ao host " + ipAddressDestination + ":" + port + ". " + ex.Message);
            }

            remoteClient = new IPEndPoint(IPAddress.Any, 0);
            String dataRec = "";
            while (true)
            {
                try
                {
                    // A new zeroed buffer on each read means a zero-byte read leaves buffer[0] at
                    // 0, which ends the loop.
                    byte[] buffer = new byte[10000];
                    int numberOfBytes = this._socket.ReceiveFrom(buffer, ref remoteClient);

                    dataRec += System.Text.Encoding.UTF8.GetString(buffer, 0, numberOfBytes);

                    if (buffer[0] == 0/*channel is dead*/)
                        break;
                }
                catch (Exception ex)
                {
                    // A receive error counts as the end of the response only when more than 1500
                    // characters have arrived; shorter data is reported as a failure.
                    if (dataRec != null)
                        if (dataRec.Length > 1500)
                            break;
                    throw new Exception("Falha ao receber pacote do host " + ipAddressDestination + ":" + port + ". " + ex.Message);
                }
            }
            try
            {
                // Close errors are swallowed so that the collected text is still returned.
                this._socket.Close();
            }
            catch
            {
            }
            return dataRec;
        }

        #endregion
    }
}
