/*
 * Gets per-paper-size page counters for one device by sending a raw HTTP GET over TCP and scraping
 * the first HTML table of the reply. The constructor stores the address and immediately calls
 * DownLoadHTML, which builds the request and passes it to SendPacket; the raw reply text, headers
 * included, lands in _html. GetCountersList then cuts out the first table, has GetCountersDic turn
 * its rows into label-to-count pairs, and folds those pairs into Counter objects by matching words
 * in each label. Construction therefore does network I/O and throws if connecting or reading
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserJet9000 : IHPCounterBehavior
    {
        #region Fields
        /// <summary>
        /// Must be a numeric IPv4 address, since SendPacket parses it with IPAddress.Parse; it is
        /// also sent as the Host header.
        /// </summary>
        private string _ip;
        /// <summary>
        /// Whole reply text, status line and headers included, replaced on each DownLoadHTML call.
        /// </summary>
        private string _html;
        /// <summary>
        /// Replaced on every SendPacket call and closed at the end of a completed exchange.
        /// </summary>
        private Socket _socket;
        #endregion

        #region Construtor
        public HPLaserJet9000(string ip)
        {
            _ip = ip;
            DownLoadHTML();
        }
        #endregion
        #region Public Methods
        public List<Counter> GetCountersList()
        {

            int ini, fim;
            //verifica pelo html
            ini = _html.ToLower().IndexOf("<table");
            fim = _html.ToLower().IndexOf("</table>");
            // The slice runs from the first '<table' up to, but not including, the first
            // '</table>'; a page with no '<table' gives ini = -1 and Substring throws.
            string tabela = _html.Substring(ini, fim - ini);
            Dictionary<string, int> dic = GetCountersDic(tabela);

            Counter carta = new Counter(CounterType.Letter);
            Counter A3 = new Counter(CounterType.A3);
            Counter A4 = new Counter(CounterType.A4);
            Counter A5 = new Counter(CounterType.A5);
            Counter Oficio = new Counter(CounterType.Oficio);
            Counter Executive = new Counter(CounterType.Executive);
            Counter Geral = new Counter(CounterType.General);

            // Each label is tested against every category, so one label can feed several counters:
            // a label containing both 'a4' and 'total' with 500 adds 500 to A4 and to General. The
            // || means a label with both 'carta' and 'letter' is still added to Letter only once.
            foreach (string key in dic.Keys)
            {

                if (key.ToLower().IndexOf("carta") > -1 || key.ToLower().IndexOf("letter") > -1)
                {
                    carta.Mono += dic[key];
                    carta.Total += dic[key];
                }
                if (key.ToLower().IndexOf("a4") > -1)
                {
                    A4.Mono += dic[key];
                    A4.Total += dic[key];
                }
                if (key.ToLower().IndexOf("a5") > -1)
                {
                    A5.Mono += dic[key];
                    A5.Total += dic[key];
                }
                if (key.ToLower().IndexOf("a3") > -1)
                {
                    A3.Mono += dic[key];
                    A3.Total += dic[key];
                }
                // The accent is part of the match; ToLower keeps it, so an unaccented 'oficio'
                // label is not counted.
                if (key.ToLower().IndexOf("ofício") > -1)
                {
                    Oficio.Mono += dic[key];
                    Oficio.Total += dic[key];
                }
                if (key.ToLower().IndexOf("executivo") > -1)
                {
                    Executive.Mono += dic[key];
                    Executive.Total += dic[key];
                }
                if (key.ToLower().IndexOf("total") > -1)
                {
                    Geral.Mono += dic[key];
                    Geral.Total += dic[key];
                }
            }

            // Only counters with a positive total are returned, in the fixed order Letter, A3, A4,
            // A5, Oficio, General, Executive.
            List<Counter> lista = new List<Counter>();
            if (carta.Total > 0) lista.Add(carta);
            if (A3.Total > 0) lista.Add(A3);
            if (A4.Total > 0) lista.Add(A4);
            if (A5.Total > 0) lista.Add(A5);
            if (Oficio.Total > 0) lista.Add(Oficio);
            if (Geral.Total > 0) lista.Add(Geral);
            if (Executive.Total > 0) lista.Add(Executive);
            return lista;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Walks the table with a moving index i: each left-aligned cell yields a label, and its
        /// number sits in the fifth right-aligned cell after it. The loop leaves only through the
        /// break, after one extra pair is read from the '&lt;td colspan=5&gt;' row following the
        /// last left-aligned cell. dict.Add throws on a repeated label and Convert.ToInt32 on a
        /// non-numeric value.
        /// </summary>
        private Dictionary<string, int> GetCountersDic(string table)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            // Papel  / Contadores
            int i = table.ToLower().IndexOf("<td align=left>") + 15;
            int f;
            string key, value;
            int i2;
            // With no '<td align=left>' the start is -1 + 15 = 14, so the loop is skipped and an
            // empty dictionary is returned.
            while (i > 16)
            {
                // Stepping past 'size' and then the next '>' puts i at the cell text, which runs
                // to the next '</'.
                i = table.ToLower().IndexOf("size", i) + 4;
                i = table.ToLower().IndexOf(">", i) + 1;
                f = table.ToLower().IndexOf("</", i);
                key = table.Substring(i, f - i);
                //verifica duplex
                i = table.ToLower().IndexOf("td align=right", i) + 14;
                i = table.ToLower().IndexOf("td align=right", i) + 14;
                i = table.ToLower().IndexOf("td align=right", i) + 14;
                i = table.ToLower().IndexOf("td align=right", i) + 14;
                // After these five skips i is inside the fifth right-aligned cell, whose text is
                // the count.
                i = table.ToLower().IndexOf("td align=right", i) + 14;
                i = table.ToLower().IndexOf("size", i) + 4;
                i = table.ToLower().IndexOf(">", i) + 1;
                f = table.ToLower().IndexOf("</", i);
                value = table.Substring(i, f - i);
                // Keeps the part before the first '.', so '48213.0' becomes '48213'; text with no
                // '.' makes Substring throw.
                value = value.Substring(0, value.IndexOf("."));
                dict.Add(key, Convert.ToInt32(value));
                //O próximo é diferente de um novo contador?
                i2 = table.ToLower().IndexOf("<td align=left>", i) + 15;
                // 14 is -1 + 15, meaning no further left-aligned cell follows i.
                if (i2 == 14)
                {
                    //é a continuação do contador, duplex
                    i = table.ToLower().IndexOf("<td colspan=5>", i) + 14;
                    i = table.ToLower().IndexOf("size", i) + 4;
                    i = table.ToLower().IndexOf(">", i) + 1;
                    f = table.ToLower().IndexOf("</", i);
                    key = table.Substring(i, f - i);
                    i = table.ToLower().IndexOf("td align=right", i) + 14;
                    i = table.ToLower().IndexOf("size", i) + 4;
                    i = table.ToLower().IndexOf(">", i) + 1;
                    f = table.ToLower().IndexOf("</", i);
                    value = table.Substring(i, f - i);
                    value = value.Substring(0, value.IndexOf("."));
                    dict.Add(key, Convert.ToInt32(value));
                    break;
                }
                // A found marker always gives i above 16, so the loop goes on to the next row.
                i = i2;
            }
            return dict;
        }

        /// <summary>
        /// Sends each request line as UTF-8 followed by CR LF to port 80 of _ip and stores the
        /// reply in _html. The path is fixed, so _ip only chooses the host and the Host header.
        /// Being public, it can be called again to refresh _html.
        /// </summary>
        public void DownLoadHTML()
        {
            byte[] sendBytes = Encoding.UTF8.GetBytes("GET /tester/LaserJet9000/HP%20LaserJet%209000%20Series_172.31.63.185.htm HTTP/1.1");
            byte[] sendBytes1 = Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*");
            byte[] sendBytes2 = Encoding.UTF8.GetBytes("Accept-Language: pt-br");
            byte[] sendBytes3 = Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
            byte[] sendBytes4 = Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322; InfoPath.1)");
            byte[] sendBytes5 = Encoding.UTF8.GetBytes("Host: " + _ip);
            byte[] sendBytes6 = Encoding.UTF8.GetBytes("Connection: Keep-Alive");
            List<byte> packet = new List<byte>();
            foreach (byte b in sendBytes)
                packet.Add(b);
            packet.Add(13); packet.Add(10);             // CR,LF
            foreach (byte b in sendBytes1)
                packet.Add(b);
            packet.Add(13); packet.Add(10);
            foreach (byte b in sendBytes2)
                packet.Add(b);
            packet.Add(13); packet.Add(10);
            foreach (byte b in sendBytes3)
                packet.Add(b);
            packet.Add(13); packet.Add(10);
            foreach (byte b in sendBytes5)
                packet.Add(b);
            packet.Add(13); packet.Add(10);
            foreach (byte b in sendBytes6)
                packet.Add(b);
            packet.Add(13); packet.Add(10);
            // This second CR LF forms the empty line that ends the header block.
            packet.Add(13); packet.Add(10);
            _html = SendPacket(packet.ToArray(), _ip, 80);
        }

        /// <summary>
        /// Opens an IPv4 TCP connection, sends the bytes and gathers reply text until a read yields
        /// no data or the one-second receive timeout fires. Connect, send and receive failures are
        /// rethrown with host:port in the message.
        /// </summary>
        private string SendPacket(byte[] packet, string ipAddressDestination, int port)
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socket.DontFragment = true;
            // This parse sits outside the try blocks, so a host name instead of a numeric address
            // throws FormatException unwrapped.
            IPEndPoint destinationEndPoint = new IPEndPoint(IPAddress.Parse(ipAddressDestination), port);
            // Connect the _socket
            try
            {
                _socket.Connect(ipAddressDestination, port);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao se conectar ao host " + ipAddressDestination + ":" + port.ToString() + ". " + e.Message);
            }
            // Send the packet through the _socket

            try
            {
                _socket.SendTo(packet, SocketFlags.None, destinationEndPoint);
                // Set after sending; it applies to every ReceiveFrom below.
                _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao enviar pacote ao host " + ipAddressDestination + ":" + port.ToString() + ". " + e.Message);
            }

            #region receive reply
            EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
            string rec = "";
            while (true)
            {

                try
                {
                    // A fresh zeroed buffer each pass means reply[0] stays 0 when ReceiveFrom
                    // returns 0 bytes, so a closed connection ends the loop; a chunk that starts
                    // with a zero byte ends it as well.
                    byte[] reply = new byte[10000];
                    var size = _socket.ReceiveFrom(reply, ref endPoint);
                    rec += Encoding.UTF8.GetString(reply, 0, size);
                    if (reply[0] == 0x00)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // A timeout or other receive error counts as the end of the reply once more
                    // than 1500 characters have arrived, which is how a server that keeps the
                    // connection open ends the loop. Example: 4200 characters then 1 s of silence
                    // returns those 4200; 900 characters then silence throws.
                    if (rec != null && rec.Length > 1500)
                    {
                        break;
                    }
                    else
                    {
                        throw new Exception("Falha ao receber pacote do host " + ipAddressDestination + ":" + port.ToString() + ". " + ex.Message);
                    }
                }
            }
            #endregion
            try
            {
                // Errors on close are ignored so a reply already read is still returned.
                _socket.Close();
            }
            catch { }
            return rec;
        }
        #endregion
    }
}
