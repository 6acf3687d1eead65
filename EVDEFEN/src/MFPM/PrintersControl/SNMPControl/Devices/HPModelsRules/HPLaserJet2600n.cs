/*
 * Reads the page counters of this model from its configuration web page, which it fetches with a
 * hand-built HTTP GET over a raw TCP socket on port 80. The constructor loads the page into _html
 * before anything else, so GetCountersList parses that stored snapshot and the object must be
 * recreated to refresh it. Only the total and colour page counts are read from the page. Mono is
 * derived from those two, and at most one General counter is returned.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserJet2600n : IHPCounterBehavior
    {
        private Socket _socket;
        private string _ip;
        private string _community;
        private string _html;
        private string _urlCounters;

        /// <summary>
        /// Network failures from SendPacket are thrown from this constructor.
        /// </summary>
        public HPLaserJet2600n(string ip, string community)
        {
            _ip = ip;
            _community = community;
            LoadHTML();

            _urlCounters = "http://" + _ip + "/SSI/configuration_info.htm";
        }

        //use in gui contadores
        public List<Counter> GetCountersList()
        {
            List<Counter> counterList = new List<Counter>();

            string html = _html;
            int i = 0;
            int j = 0;

            // The counter section runs from the first 'page' up to the next 'mispicked' in the
            // lowercased text; if 'mispicked' does not follow, j is -1 and Substring throws.
            i = html.ToLower().IndexOf("page");
            j = html.ToLower().IndexOf("mispicked", i);
            string aux = html.Substring(i, j - i);

            //Pq nenhum dos contadores possui label para total, preferi tratar total como um tipo diferente        
            Counter Total = new Counter(CounterType.General);
            // The long literal only supplies a length of 78 characters, so the number is read from
            // 79 characters after the start of the label up to the next closing font and cell
            // tags; the page must match this spacing exactly.
            i = aux.ToLower().IndexOf("total pages") + "Total Pages Printed:</font></td>    <td><font size=\"2\" face=\"Helvetica,Arial\">".Length + 1;
            j = aux.ToLower().IndexOf("</font></td>", i);
            string ATotal = aux.Substring(i, j - i).Trim();
            // Convert.ToInt32 throws on any non-numeric text left after Trim, including digit
            // grouping separators.
            Total.Total = System.Convert.ToInt32(aux.Substring(i, j - i).Trim());

            // The colour label text also has 20 characters, so the same 79-character offset
            // applies.
            i = aux.ToLower().IndexOf("color pages") + "Color Pages Printed:</font></td>    <td><font size=\"2\" face=\"Helvetica,Arial\">".Length + 1;
            j = aux.ToLower().IndexOf("</font></td>", i);
            Total.Color = System.Convert.ToInt32(aux.Substring(i, j - i).Trim());
            string ATotalColor = aux.Substring(i, j - i).Trim();

            // Mono is derived from the two counts; for example, 1500 total and 400 colour give
            // 1100.
            Total.Mono = Total.Total - Total.Color;

            // A total of zero or less yields an empty list.
            if (Total.Total > 0) counterList.Add(Total);

            return counterList;

        }

        /// <summary>
        /// The arrays are appended in this order: request line, Accept, Accept-Language, UA-CPU,
        /// Accept-Encoding, User-Agent, Host, Connection, then a bare CR LF that ends the headers.
        /// </summary>
        private void LoadHTML()
        {
            byte[] packetGet = System.Text.Encoding.UTF8.GetBytes("GET /SSI/configuration_info.htm HTTP/1.1");
            byte[] packetAccept = System.Text.Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, */*");
            byte[] packetAcceptLanguage = System.Text.Encoding.UTF8.GetBytes("Accept-Language: pt");
            byte[] packetAcceptEncoding = System.Text.Encoding.UTF8.GetBytes("UA-CPU: x86");
            byte[] packetUserAgent = System.Text.Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
            byte[] packetHost = System.Text.Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0; SLCC1; .NET CLR 2.0.50727)");
            byte[] packetConnection = System.Text.Encoding.UTF8.GetBytes("Host: " + _ip);
            byte[] packetAcceptConnection = System.Text.Encoding.UTF8.GetBytes("Connection: Keep-Alive");

            List<byte> bytes = new List<byte>();

            foreach (byte b in packetGet)
                bytes.Add(b);
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetAccept)
                bytes.Add(b);
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetAcceptLanguage)
                bytes.Add(b);
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetAcceptEncoding)
                bytes.Add(b);
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetUserAgent)
                bytes.Add(b);
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetHost)
                bytes.Add(b);
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetConnection)
                bytes.Add(b);
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetAcceptConnection)
                bytes.Add(b);
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            bytes.Add(0x0D);
            bytes.Add(0x0A);

            _html = SendPacket(bytes.ToArray(), _ip, 80);

        }


        /// <summary>
        /// Connects, sends, then reads chunks of up to 10000 bytes with a one-second timeout until
        /// a zero-length read or an error; each failure is rethrown with the host and port in the
        /// message.
        /// </summary>
        private string SendPacket(byte[] packet, string ipAddressDestination, int port)
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socket.DontFragment = true;
            // IPAddress.Parse throws FormatException for anything but a literal IP address, before
            // any connection is made.
            IPEndPoint ipDetination = new IPEndPoint(IPAddress.Parse(ipAddressDestination), port);
            EndPoint epSender;

            try
            {
                //conecta no host destino
                _socket.Connect(ipAddressDestination, port);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Falha ao se conectar ao host " + ipAddressDestination + ":" + port + ". " + ex.Message);
            }
            try
            {              
                _socket.SendTo(packet, 0, packet.Length, SocketFlags.None, ipDetination);
                _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Falha ao enviar pacote ao host " + ipAddressDestination + ":" + port + ". " + ex.Message);
            }

            epSender = new IPEndPoint(IPAddress.Any, 0);
            string response = "";

            /*- aguarda por alguma resposta por até 1 segundo. */
            while (true)
            {
                try
                {
                    byte[] bytesReceive = new byte[10000];

                    // A zero-byte read leaves the fresh buffer's first byte at 0 and ends the
                    // loop, as happens when the device closes the connection.
                    int receivedByteCount = _socket.ReceiveFrom(bytesReceive, ref epSender);

                    response = response + System.Text.UTF8Encoding.UTF8.GetString(bytesReceive, 0, receivedByteCount);

                    if (bytesReceive[0] == 0)
                    {
                        break;
                    }
                }                
                catch (System.Exception ex)
                {
                    // After a timeout, a reply longer than 1500 characters is kept; a shorter one
                    // is rethrown as a failure.
                    if (response != null && response.Length > 1500)
                    {
                        break;
                    }
                    else
                    {
                        throw new System.Exception("Falha ao receber pacote do host " + ipAddressDestination + ":" + port + ". " + ex.Message);
                    }
                }
            }

            try
            {
                // Errors on close are ignored so that the collected reply is still returned.
                _socket.Close();
            }
            catch { }

            return response;
        }
    }
}
