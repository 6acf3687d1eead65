/*
 * Reads page counters for this colour device by sending a hand-built HTTP GET for its usage page
 * over a raw TCP socket on port 80 and parsing the HTML that comes back. The constructor downloads
 * the page at once into _html, so GetCountersList only parses that snapshot and the object must be
 * rebuilt to see new values. GetCountersList cuts one table out of the page.
 * GetAllCoutnersFromTable turns each row of that table into a Counter keyed by the row label. The
 * labels are then folded into one Counter per paper size plus a general total. Numbers are read
 * with '.' as the thousands separator and ',' as the decimal mark.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPColorLaserJetCP6015 : IHPCounterBehavior
    {
        private string _ip;
        /// <summary>
        /// Raw socket reply as stored by DownloadHTML, with headers included; every parse in this
        /// class searches this text.
        /// </summary>
        private string _html;
        /// <summary>
        /// Holds the socket of the latest SendPacket call; it is replaced on each call and closed
        /// at the end of that call.
        /// </summary>
        private Socket _socket;
        /// <summary>
        /// Performs network I/O, so a failed connect, send or short reply throws from the
        /// constructor itself.
        /// </summary>
        public HPColorLaserJetCP6015(string ip)
        {
            _ip = ip;
            DownloadHTML();
        }

        //use in gui contadores
        public List<Counter> GetCountersList()
        {
            // The search is case-insensitive because the whole page is lowered; if the table
            // marker is absent, inicio is -1 and the next IndexOf throws
            // ArgumentOutOfRangeException.
            int inicio = _html.ToLower().IndexOf("id=tbl-10144");
            int fim = _html.ToLower().IndexOf("</table>", inicio);
            // table runs from the marker up to, but not including, the first closing table tag
            // after it.
            string table = _html.Substring(inicio, fim - inicio);

            Dictionary<string, Counter> counters = GetAllCoutnersFromTable(table);

            // One accumulator per counter type; each starts at the Counter defaults and only grows
            // from rows whose label matches it.
            Counter carta = new Counter(CounterType.Letter);
            Counter a3 = new Counter(CounterType.A3);
            Counter a4 = new Counter(CounterType.A4);
            Counter a5 = new Counter(CounterType.A5);
            Counter oficio = new Counter(CounterType.Oficio);
            Counter executivo = new Counter(CounterType.Executive);
            Counter total = new Counter(CounterType.General);

            // Labels are matched by lowercase substring, so a row is summed into every bucket
            // whose text it contains; for example, a label holding both 'a4' and 'total' adds to
            // both a4 and total.
            foreach (string key in counters.Keys) {

                if (key.ToLower().IndexOf("carta") > -1)
                {
                    carta.Color = carta.Color + counters[key].Color;
                    carta.Mono = carta.Mono + counters[key].Mono;
                    carta.Total = carta.Total + counters[key].Total;
                }
                if (key.ToLower().IndexOf("a4") > -1)
                {
                    a4.Color = a4.Color + counters[key].Color;
                    a4.Mono = a4.Mono + counters[key].Mono;
                    a4.Total = a4.Total + counters[key].Total;
                }
                if (key.ToLower().IndexOf("a5") > -1)
                {
                    a5.Color = a5.Color + counters[key].Color;
                    a5.Mono = a5.Mono + counters[key].Mono;
                    a5.Total = a5.Total + counters[key].Total;
                }
                if (key.ToLower().IndexOf("a3") > -1)
                {
                    a3.Color = a3.Color + counters[key].Color;
                    a3.Mono = a3.Mono + counters[key].Mono;
                    a3.Total = a3.Total + counters[key].Total;
                }
                // The accented form must match exactly, so a label written without the accent is
                // not counted here.
                if (key.ToLower().IndexOf("ofício") > -1)
                {
                    oficio.Color = oficio.Color + counters[key].Color;
                    oficio.Mono = oficio.Mono + counters[key].Mono;
                    oficio.Total = oficio.Total + counters[key].Total;
                }
                if (key.ToLower().IndexOf("executivo") > -1)
                {
                    executivo.Color = executivo.Color + counters[key].Color;
                    executivo.Mono = executivo.Mono + counters[key].Mono;
                    executivo.Total = executivo.Total + counters[key].Total;
                }
                if (key.ToLower().IndexOf("total") > -1)
                {
                    total.Color = total.Color + counters[key].Color;
                    total.Mono = total.Mono + counters[key].Mono;
                    total.Total = total.Total + counters[key].Total;
                }
            }

            // Only buckets with a positive Total are returned, in the order Letter, A3, A4, A5,
            // Oficio, General, Executive; an empty list means that no label matched.
            List<Counter> counterList = new List<Counter>();

            if (carta.Total > 0) counterList.Add(carta);
            if (a3.Total > 0) counterList.Add(a3);
            if (a4.Total > 0) counterList.Add(a4);
            if (a5.Total > 0) counterList.Add(a5);
            if (oficio.Total > 0) counterList.Add(oficio);
            if (total.Total > 0) counterList.Add(total);
            if (executivo.Total > 0) counterList.Add(executivo);

            return counterList;
        }
        

        /// <summary>
        /// Walks the rows by finding class markers in the lowercased text and slicing values from
        /// the original text; this works because lowering keeps the string length, so an index
        /// found in one is valid in the other.
        /// </summary>
        private Dictionary<string, Counter> GetAllCoutnersFromTable(string table)
        {
            Dictionary<string, Counter> counters = new Dictionary<string, Counter>();

            // Skips the first row that carries the alternate-colour marker, then moves one
            // character past the next row marker; if the first marker is missing, IndexOf gives -1
            // and the second search starts at -1 + 18 = 17.
            int i = table.ToLower().IndexOf("hptablerowaltcolor") + "hptablerowaltcolor".Length;
            i = table.ToLower().IndexOf("hptablerow", i) + "hptablerow".Length + 1;

            Counter counterTotal;
            string totalMono = "";
            string totalColor = "";
           
            // A failed search leaves i small; for example, a missing row marker gives -1 + 10 = 9,
            // which fails this test and ends the loop.
            while (i > 15)
            {


                // Each cell is found through the next hppagetext marker; the extra +1 skips the
                // character after the marker, and the text up to the next '</' is the cell
                // content.
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length + 1;

                int fim = table.ToLower().IndexOf("</", i);
                string key = table.Substring(i, fim - i);

                // The row whose label contains 'total' holds its mono and colour values in the
                // next two cells, and it ends the walk: the method returns as soon as that row is
                // stored.
                if (key.ToLower().IndexOf("total") > -1)
                {
                    i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length + 1;
                    fim = table.ToLower().IndexOf("</", i);
                    // Drops the '.' separators and any ',' fraction, so '12.345,00' becomes
                    // '12345'; Convert.ToInt32 throws if any other non-numeric text, or nothing at
                    // all, remains.
                    totalMono = table.Substring(i, fim - i).Replace(".", "");
                    if (totalMono.IndexOf(",") > -1) totalMono = totalMono.Substring(0, totalMono.IndexOf(","));


                    i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length + 1;
                    fim = table.ToLower().IndexOf("</", i);
                    totalColor = table.Substring(i, fim - i).Replace(".", "");
                    if (totalColor.IndexOf(",") > -1) totalColor = totalColor.Substring(0, totalColor.IndexOf(","));

                    counterTotal = new Counter();
                    counterTotal.Color = System.Convert.ToInt32(totalColor);
                    counterTotal.Mono = System.Convert.ToInt32(totalMono);
                    counterTotal.Total = counterTotal.Color + counterTotal.Mono;

                    // Dictionary.Add throws on a repeated label, so two rows with the same text
                    // make the whole read fail.
                    counters.Add(key, counterTotal);
                    return counters;
                }



                // On ordinary rows the mono value sits after the seventh marker past the label and
                // the colour value after the eighth; the six cells in between are skipped unread.
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length;
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length;
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length;
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length;
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length;
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length;
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length + 1;
                fim = table.ToLower().IndexOf("</", i);
                totalMono = table.Substring(i, fim - i).Replace(".", "");
                if (totalMono.IndexOf(",") > -1) totalMono = totalMono.Substring(0, totalMono.IndexOf(","));
                i = table.ToLower().IndexOf("hppagetext", i) + "hppagetext".Length + 1;
                fim = table.ToLower().IndexOf("</", i);
                totalColor = table.Substring(i, fim - i).Replace(".", "");
                if (totalColor.IndexOf(",") > -1) totalColor = totalColor.Substring(0, totalColor.IndexOf(","));

                // Total here is mono plus colour; for example, 1200 mono and 300 colour give 1500.
                counterTotal = new Counter();
                counterTotal.Mono = System.Convert.ToInt32(totalMono);
                counterTotal.Color = System.Convert.ToInt32(totalColor);
                counterTotal.Total = counterTotal.Mono + counterTotal.Color;

                counters.Add(key, counterTotal);

                // Advances to the next row marker; if none is left, i becomes 9, the loop ends,
                // and the rows collected so far are returned.
                i = table.ToLower().IndexOf("hptablerow", i) + "hptablerow".Length;
            }
            return counters;
        }

       /// <summary>
       /// Builds the request line by line, ending each line with CR LF (0x0D 0x0A).
       /// </summary>
       private void DownloadHTML() {

            byte[] packetGet = Encoding.UTF8.GetBytes("GET /hp/device/this.LCDispatcher?nav=hp.Usage HTTP/1.1");
            byte[] packetAccept = Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*");
            byte[] packetAcceptLanguage = Encoding.UTF8.GetBytes("Accept-Language: pt-br");
            byte[] packetAcceptEncoding = Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
            byte[] packetUserAgent = Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322; InfoPath.1)");
            byte[] packetHost = Encoding.UTF8.GetBytes("Host: " + _ip);
            byte[] packetConnection = Encoding.UTF8.GetBytes("Connection: Keep-Alive");

            List<byte> bytes = new List<byte>();

            foreach (byte b in packetGet)
            {
                bytes.Add(b);
            }
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetAccept)
            {
                bytes.Add(b);
            }
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetAcceptLanguage)
            {
                bytes.Add(b);
            }
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetAcceptEncoding)
            {
                bytes.Add(b);
            }
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetHost)
            {
                bytes.Add(b);
            }
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            foreach (byte b in packetConnection)
            {
                bytes.Add(b);
            }
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            // This second CR LF leaves a blank line, which ends the HTTP header block; without it
            // the server keeps waiting for more headers.
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            _html = SendPacket(bytes.ToArray(), _ip, 80);

        }

        /// <summary>
        /// Connects by TCP, sends the bytes, then collects the reply in reads of up to 10000 bytes
        /// until the peer stops sending; each failure is rethrown as a plain Exception carrying the
        /// host, the port and the original message.
        /// </summary>
        private string SendPacket(byte[] packet, string ipAddressDestination, int port)
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socket.DontFragment = true;
            // IPAddress.Parse accepts only a literal IP address; a host name throws
            // FormatException before any connection is tried.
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
                // The one-second receive timeout is set after sending and applies to each
                // ReceiveFrom call below.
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
                    // A fresh zeroed buffer on each pass makes bytesReceive[0] equal 0 when
                    // ReceiveFrom returns no bytes, which is how the loop notices that the
                    // connection has closed.
                    byte[] bytesReceive = new byte[10000];

                    int receivedByteCount = _socket.ReceiveFrom(bytesReceive, ref epSender) - 0;
                    response = response + UTF8Encoding.UTF8.GetString(bytesReceive, 0, receivedByteCount);

                    if (bytesReceive[0] == 0)
                    {
                        break;
                    }
                }                
                catch (System.Exception ex)
                {
                    // A timeout or other receive error counts as the end of the reply only when
                    // more than 1500 characters have arrived; a shorter reply is reported as a
                    // failure.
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
                // Errors on close are ignored so that a reply already read is still returned.
                _socket.Close();
            }
            catch { }

            return response;
        }
    }
}
