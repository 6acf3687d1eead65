/*
 * Reads page counters from a colour device's web usage page instead of SNMP. The constructor
 * fetches the page straight away with a hand-built HTTP GET over a raw TCP socket on port 80 and
 * keeps the whole reply, headers included, in _html. GetCountersList only parses that stored text,
 * so its counts reflect the moment the object was built. It cuts five tables out by id marker,
 * sums four of them as colour and one as mono, and uses GetAllCountersFromTable to turn each into
 * a map from row label to count. From those maps it builds one general counter plus one counter
 * for each recognised paper size whose total is above zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using System.Net;
using System.Net.Sockets;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPCM8060Color : IHPCounterBehavior
    {
        /// <summary>
        /// _html is filled once in the constructor and read by every GetCountersList call, while
        /// _socket is replaced on each SendPacket call.
        /// </summary>
        private string _ip;
        private string _html;

        private Socket _socket = null;

        public HPCM8060Color(string ip)
        {
            _ip = ip;
            // The download runs inside the constructor, so connection and receive failures surface
            // as exceptions from the constructor itself.
            DownloadHTML();
        }

        public List<Counter> GetCountersList()
        {
            // Each table is the text from its id marker up to the next "</table>". If a marker is
            // absent, begin is -1 and IndexOf with that start throws ArgumentOutOfRangeException,
            // which this method does not catch.
            int begin = _html.ToLower().IndexOf("id=tbl-9349");
            int end = _html.ToLower().IndexOf("</table>", begin);
            string table = _html.Substring(begin, end - begin);

            // The tables marked tbl-9349, tbl-9137, tbl-9177 and tbl-9136 all feed Color, and
            // tbl-9348 alone feeds Mono.
            Dictionary<String, int> colorStandardTable = GetAllCountersFromTable(table);

            begin = _html.ToLower().IndexOf("id=tbl-9137");
            end = _html.ToLower().IndexOf("</table>", begin);
            table = _html.Substring(begin, end - begin);

            Dictionary<String, int> colorPhotoTable = GetAllCountersFromTable(table);

            begin = _html.ToLower().IndexOf("id=tbl-9177");
            end = _html.ToLower().IndexOf("</table>", begin);
            table = _html.Substring(begin, end - begin);

            Dictionary<String, int> colorVividTable = GetAllCountersFromTable(table);

            begin = _html.ToLower().IndexOf("id=tbl-9136");
            end = _html.ToLower().IndexOf("</table>", begin);
            table = _html.Substring(begin, end - begin);

            Dictionary<String, int> colorNormalTable = GetAllCountersFromTable(table);

            begin = _html.ToLower().IndexOf("id=tbl-9348");
            end = _html.ToLower().IndexOf("</table>", begin);
            table = _html.Substring(begin, end - begin);

            Dictionary<String, int> monoTable = GetAllCountersFromTable(table);

            List<Counter> cList = new List<Counter>();

            Counter cItem = new Counter();

            // The general counter sums every row of every table, so colour rows totalling 1200 and
            // mono rows totalling 800 give Total 2000.
            cItem.Type = CounterType.General;
            cItem.DateTimeRead = DateTime.Now;

            foreach (int count in colorStandardTable.Values)
                cItem.Color += count;
            foreach (int count in colorPhotoTable.Values)
                cItem.Color += count;
            foreach (int count in colorVividTable.Values)
                cItem.Color += count;
            foreach (int count in colorNormalTable.Values)
                cItem.Color += count;

            foreach (int count in monoTable.Values)
                cItem.Mono += count;

            cItem.Total = cItem.Mono + cItem.Color;

            cList.Add(cItem);

            // These accumulators hold per-size counts gathered across the colour tables and the
            // mono table.
            int cartaColor = 0;
            int a4Color = 0;
            int a5Color = 0;
            int a3Color = 0;
            int executiveColor = 0;
            int oficioColor = 0;

            int cartaMono = 0;
            int a4Mono = 0;
            int a5Mono = 0;
            int a3Mono = 0;
            int executiveMono = 0;
            int oficioMono = 0;

            // A label counts toward a size whenever its lower-cased text contains that size's
            // token, so one label can feed several sizes. The first colour table and the mono
            // table assign with "=", so a later matching label there replaces an earlier one. The
            // three remaining colour tables add onto the value from the first.
            foreach (string size in colorStandardTable.Keys)
            {
                if (size.ToLower().IndexOf("carta") > -1)
                    cartaColor = colorStandardTable[size];
                if (size.ToLower().IndexOf("a4") > -1)
                    a4Color = colorStandardTable[size];
                if (size.ToLower().IndexOf("a5") > -1)
                    a5Color = colorStandardTable[size];
                if (size.ToLower().IndexOf("a3") > -1)
                    a3Color = colorStandardTable[size];
                if (size.ToLower().IndexOf("executivo") > -1)
                    executiveColor = colorStandardTable[size];
                if (size.ToLower().IndexOf("oficio") > -1)
                    oficioColor = colorStandardTable[size];
            }

            foreach (string size in colorPhotoTable.Keys)
            {
                if (size.ToLower().IndexOf("carta") > -1)
                    cartaColor += colorPhotoTable[size];
                if (size.ToLower().IndexOf("a4") > -1)
                    a4Color += colorPhotoTable[size];
                if (size.ToLower().IndexOf("a5") > -1)
                    a5Color += colorPhotoTable[size];
                if (size.ToLower().IndexOf("a3") > -1)
                    a3Color += colorPhotoTable[size];
                if (size.ToLower().IndexOf("executivo") > -1)
                    executiveColor += colorPhotoTable[size];
                if (size.ToLower().IndexOf("oficio") > -1)
                    oficioColor += colorPhotoTable[size];
            }

            foreach (string size in colorVividTable.Keys)
            {
                if (size.ToLower().IndexOf("carta") > -1)
                    cartaColor += colorVividTable[size];
                if (size.ToLower().IndexOf("a4") > -1)
                    a4Color += colorVividTable[size];
                if (size.ToLower().IndexOf("a5") > -1)
                    a5Color += colorVividTable[size];
                if (size.ToLower().IndexOf("a3") > -1)
                    a3Color += colorVividTable[size];
                if (size.ToLower().IndexOf("executivo") > -1)
                    executiveColor += colorVividTable[size];
                if (size.ToLower().IndexOf("oficio") > -1)
                    oficioColor += colorVividTable[size];
            }

            foreach (string size in colorNormalTable.Keys)
            {
                if (size.ToLower().IndexOf("carta") > -1)
                    cartaColor += colorNormalTable[size];
                if (size.ToLower().IndexOf("a4") > -1)
                    a4Color += colorNormalTable[size];
                if (size.ToLower().IndexOf("a5") > -1)
                    a5Color += colorNormalTable[size];
                if (size.ToLower().IndexOf("a3") > -1)
                    a3Color += colorNormalTable[size];
                if (size.ToLower().IndexOf("executivo") > -1)
                    executiveColor += colorNormalTable[size];
                if (size.ToLower().IndexOf("oficio") > -1)
                    oficioColor += colorNormalTable[size];
            }

            foreach (string size in monoTable.Keys)
            {
                if (size.ToLower().IndexOf("carta") > -1)
                    cartaMono = monoTable[size];
                if (size.ToLower().IndexOf("a4") > -1)
                    a4Mono = monoTable[size];
                if (size.ToLower().IndexOf("a5") > -1)
                    a5Mono = monoTable[size];
                if (size.ToLower().IndexOf("a3") > -1)
                    a3Mono = monoTable[size];
                if (size.ToLower().IndexOf("executivo") > -1)
                    executiveMono = monoTable[size];
                if (size.ToLower().IndexOf("oficio") > -1)
                    oficioMono = monoTable[size];
            }

            // A size counter is added only when its colour plus mono is above zero. The list comes
            // out in the order general, letter, A3, A4, A5, executive, oficio.
            if (cartaMono + cartaColor > 0)
            {
                Counter cLetter = new Counter();
                cLetter.Type = CounterType.Letter;
                cLetter.DateTimeRead = DateTime.Now;
                cLetter.Color = cartaColor;
                cLetter.Mono = cartaMono;

                cLetter.Total = cLetter.Mono + cLetter.Color;

                cList.Add(cLetter);
            }

            if (a3Color + a3Mono > 0)
            {
                Counter cA3 = new Counter();
                cA3.Type = CounterType.A3;
                cA3.DateTimeRead = DateTime.Now;
                cA3.Color = a3Color;
                cA3.Mono = a3Mono;

                cA3.Total = cA3.Mono + cA3.Color;

                cList.Add(cA3);
            }

            if (a4Color + a4Mono > 0)
            {
                Counter cA4 = new Counter();
                cA4.Type = CounterType.A4;
                cA4.DateTimeRead = DateTime.Now;
                cA4.Color = a4Color;
                cA4.Mono = a4Mono;

                cA4.Total = cA4.Mono + cA4.Color;

                cList.Add(cA4);
            }

            if (a5Color + a5Mono > 0)
            {
                Counter cA5 = new Counter();
                cA5.Type = CounterType.A5;
                cA5.DateTimeRead = DateTime.Now;
                cA5.Color = a5Color;
                cA5.Mono = a5Mono;

                cA5.Total = cA5.Mono + cA5.Color;

                cList.Add(cA5);
            }

            if (executiveColor + executiveMono > 0)
            {
                Counter cExecutive = new Counter();
                cExecutive.Type = CounterType.Executive;
                cExecutive.DateTimeRead = DateTime.Now;
                cExecutive.Color = executiveColor;
                cExecutive.Mono = executiveMono;

                cExecutive.Total = cExecutive.Mono + cExecutive.Color;

                cList.Add(cExecutive);
            }

            if (oficioColor + oficioMono > 0)
            {
                Counter cOficio = new Counter();
                cOficio.Type = CounterType.Oficio;
                cOficio.DateTimeRead = DateTime.Now;
                cOficio.Color = oficioColor;
                cOficio.Mono = oficioMono;

                cOficio.Total = cOficio.Mono + cOficio.Color;

                cList.Add(cOficio);
            }

            return cList;
        }

        /// <summary>
        /// Scans the table by marker offsets rather than parsing HTML. Starting at the first row
        /// after the header, a row's first "hppagetext" cell gives the label and its sixth gives
        /// the count. An offset of 10 skips a marker's own length, and 11 skips it plus the
        /// character after it. Labels must be unique within a table, because Dictionary.Add throws
        /// on a duplicate.
        /// </summary>
        private Dictionary<String, int> GetAllCountersFromTable(string table)
        {
            Dictionary<String, int> paperTypeColor = new Dictionary<String, int>();
            int i = table.ToLower().IndexOf("hptableheader");
            i = table.ToLower().IndexOf("hptablerow", i);
            // The loop ends through the +10 at the bottom: when no further row exists, IndexOf
            // returns -1 and i becomes 9, which fails i > 15. A table with no row after its header
            // gives -1 here and an empty map.
            while (i > 15)
            {
                i = table.ToLower().IndexOf("hppagetext", i) + 11;
                int j;
                j = j = table.ToLower().IndexOf("</", i);
                string k = table.Substring(i, j - i);
                i = table.ToLower().IndexOf("hppagetext", i) + 10;
                i = table.ToLower().IndexOf("hppagetext", i) + 10;
                i = table.ToLower().IndexOf("hppagetext", i) + 10;
                i = table.ToLower().IndexOf("hppagetext", i) + 10;
                i = table.ToLower().IndexOf("hppagetext", i) + 11;
                j = table.ToLower().IndexOf("</", i);
                string l = table.Substring(i, j - i);
                // Every "." is removed and the text is cut at the first ",", so "12.345,00"
                // becomes "12345,00" and then 12345. A value with no "," makes IndexOf return -1,
                // so Substring throws and the exception leaves the method.
                l = l.Replace(".", "");
                l = l.Substring(0, l.IndexOf(","));
                paperTypeColor.Add(k, Convert.ToInt32(l));
                i = table.ToLower().IndexOf("hptablerow", i) + 10;
            }
            return paperTypeColor;
        }

        private void DownloadHTML()
        {
            byte[] msg1 = System.Text.Encoding.UTF8.GetBytes("GET /hp/device/this.LCDispatcher?nav=hp.Usage HTTP/1.1");
            byte[] msg2 = System.Text.Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*");
            byte[] msg3 = System.Text.Encoding.UTF8.GetBytes("Accept-Language: pt-br");
            // The request asks for an uncompressed body, since the reply is decoded as plain UTF-8
            // text.
            byte[] msg4 = System.Text.Encoding.UTF8.GetBytes("Accept-Encoding: identity");
            byte[] msg5 = System.Text.Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322; InfoPath.1)");
            byte[] msg6 = System.Text.Encoding.UTF8.GetBytes("Host: " + _ip);
            byte[] msg7 = System.Text.Encoding.UTF8.GetBytes("Connection: Keep-Alive");

            // Each header line is copied byte by byte and followed by CR LF (13, 10). The extra
            // pair at the end forms the blank line that closes the header block.
            List<byte> lpacket = new List<byte>();
            foreach (byte b in msg1)
                lpacket.Add(b);
            lpacket.Add(13);
            lpacket.Add(10);
            foreach (byte b in msg2)
                lpacket.Add(b);
            lpacket.Add(13);
            lpacket.Add(10);
            foreach (byte b in msg3)
                lpacket.Add(b);
            lpacket.Add(13);
            lpacket.Add(10);
            foreach (byte b in msg4)
                lpacket.Add(b);
            lpacket.Add(13);
            lpacket.Add(10);
            foreach (byte b in msg6)
                lpacket.Add(b);
            lpacket.Add(13);
            lpacket.Add(10);
            foreach (byte b in msg7)
                lpacket.Add(b);
            lpacket.Add(13);
            lpacket.Add(10);
            lpacket.Add(13);
            lpacket.Add(10);

            // _html receives the raw reply, status line and headers included, and the marker
            // searches in GetCountersList run on it as it is.
            _html = SendPacket((lpacket.ToArray()), _ip, 80);

        }

        /// <summary>
        /// Opens a TCP connection, sends the packet, and reads until the server closes or stops
        /// sending, returning the reply decoded as UTF-8. The destination must be a literal IPv4
        /// address, because IPAddress.Parse runs before connecting and throws on a host name.
        /// </summary>
        private string SendPacket(byte[] packet, string ipAddressDestination, int port)
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socket.DontFragment = true;

            IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Parse(ipAddressDestination), port);

            EndPoint ep;

            string retorno;

            try
            {
                _socket.Connect(ipAddressDestination, port);
            }
            catch (Exception e)
            {
                // Connection failures are rethrown as a plain Exception that names the host and
                // port and carries the inner message.
                throw new Exception("Falha ao se conectar ao host " + ipAddressDestination + ":" + port.ToString() + ". " + e.Message);
            }

            try
            {
                _socket.SendTo(packet, SocketFlags.None, remoteEndPoint);
                // The one-second receive timeout applies to each ReceiveFrom below. With
                // Keep-Alive the server may leave the connection open, so the timeout can be what
                // ends the loop.
                _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao enviar pacote ao host " + ipAddressDestination + ":" + port.ToString() + ". " + e.Message);
            }

            ep = new IPEndPoint(IPAddress.Any, 0);
            retorno = String.Empty;

            while (true)
            {
                try
                {
                    byte[] dataByte = new byte[10000];
                    // Each chunk of up to 10000 bytes is decoded on its own and appended to the
                    // result.
                    int dataSize = _socket.ReceiveFrom(dataByte, ref ep);

                    retorno += System.Text.Encoding.UTF8.GetString(dataByte, 0, dataSize);

                    // When the peer closes, ReceiveFrom returns 0 and the fresh buffer's first
                    // byte is still 0, which ends the loop. A chunk that itself starts with a zero
                    // byte ends it too.
                    if (dataByte[0] == 0)
                        break;
                }
                catch (Exception e)
                {
                    // A receive failure, such as the timeout, is taken as the end of the reply
                    // only when more than 1500 characters have already arrived. A shorter reply is
                    // reported as a receive error.
                    if (retorno != null && retorno.Length > 1500)
                        break;
                    else
                        throw new Exception("Falha ao receber pacote do host " + ipAddressDestination + ":" + port.ToString() + ". " + e.Message);
                }
            }


            try
            {
                // Errors while closing are ignored, so an already collected reply is still
                // returned.
                _socket.Close();
            }
            catch { }

            return retorno;
        }
    }
}
