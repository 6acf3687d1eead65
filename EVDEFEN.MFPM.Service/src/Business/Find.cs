/*
 * Discovers printers on the network and registers them with the printer manager, either by sending
 * a fixed query datagram to the local subnet's broadcast address or by pinging every .1 to .254
 * address of given /24 ranges. Search works out the local IP, mask and broadcast address, then
 * StartScan opens one UDP socket shared by a send thread and a receive thread; the receiver
 * collects the source addresses of replies until a receive times out, then reads each one through
 * SNMPControl.Device. SearchRange runs StartScanRange on its own thread, which throttles
 * asynchronous pings through _pingsCurrent and gathers responding addresses in _ipsList from the
 * ping callback. Both paths finish in InsertPrinterInLV, which records a FindResult, updates the
 * registered printers and creates a file for the server when a printer is inserted or updated.
 * _isRunning is set by each start method, cleared by Stop or at the end of a run, and polled by
 * the loops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using SNMPControl = EVDEFEN.MFPM.PrintersControl.SNMPControl;

namespace EVDEFEN.MFPM.Service.Business
{
    /// <summary>
    /// Holds the state of one search at a time: Search, SearchRange and AddPrinter each replace
    /// _findPritersList and _trace, so FindPrinters only ever describes the latest run.
    /// </summary>
    public class Find
    {
        /// <summary>
        /// Set by Search, SearchRange and AddPrinter, cleared by Stop and at the end of each run;
        /// the receive loop, the device loops and the duplicate check in InsertPrinterInLV all
        /// check it.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Passed to InsertPrinterInLV and incremented only when a device is accepted; Search
        /// resets it to 1, but SearchRange leaves it at its previous value.
        /// </summary>
        private int _number;
        private string _ipAddress;
        /// <summary>
        /// Dotted broadcast address computed by CallBroadcast from _ipAddress and _mask; StartScan
        /// sends the query to it.
        /// </summary>
        private string _broadCast;
        private string _mask;
        /// <summary>
        /// Created and bound in StartScan, used by both SendPackage and ReceivePackage, and closed
        /// by ReceivePackage once a receive fails.
        /// </summary>
        private Socket _socket;
        private EndPoint _endPoint;
        private Trace _trace;
        /// <summary>
        /// In SearchRange it first holds the caller's addresses; StartScanRange then replaces it
        /// with an empty list that p_PingCompleted fills with the addresses that answered.
        /// </summary>
        private List<string> _ipsList;
        /// <summary>
        /// Filled by InsertPrinterInLV with one entry per accepted device; it also serves as the
        /// list checked for duplicate IP addresses.
        /// </summary>
        private List<FindResult> _findPritersList;

        /// <summary>
        /// Indica se a listagem está rodando.
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
            set { _isRunning = value; }
        }
        /// <summary>
        /// Resultado da busca em impressoras.
        /// </summary>
        public List<FindResult> FindPrinters
        {
            get { return _findPritersList; }
            set { _findPritersList = value; }
        }

        #region Para pesquisa em Range
        /// <summary>
        /// Pings sent but not yet completed: StartScanRange increments it after each send and waits
        /// while it is at _pingsMax, and p_PingCompleted decrements it.
        /// </summary>
        private long _pingsCurrent;
        private long _pingsMax;

        /// <summary>
        /// Possíveis IPs da lista. Esta variável, não é incrementada durante a execução. O objetivo é informar apenas,
        /// qual o tamanho total da lista.
        /// </summary>
        private long _possibles;
        /// <summary>
        /// Endereços que responderam com sucesso no Ping.
        /// </summary>
        private long _alives;
        /// <summary>
        /// Endereços que não foram analizados ainda.
        /// </summary>
        private long _inProcess;
        /// <summary>
        /// Impressoras encontradas.
        /// </summary>
        private long _printersFound;
        /// <summary>
        /// Impressoras verificadas.
        /// </summary>
        private long _analizeds;

        /// <summary>
        /// Possíveis endereços.
        /// </summary>
        public long Possibles
        {
            get { return _possibles; }
        }
        /// <summary>
        /// Endereços que responderam com sucesso no Ping.
        /// </summary>
        public long Alives
        {
            get { return _alives; }
        }
        /// <summary>
        /// Endereços analizados.
        /// </summary>
        public long Analizeds
        {
            get { return _analizeds; }
        }
        /// <summary>
        /// Endereços que não foram analizados ainda.
        /// </summary>
        public long InProcess
        {
            get { return _inProcess; }
        }
        /// <summary>
        /// Impressoras encontradas.
        /// </summary>
        public long PrintersFound
        {
            get { return _printersFound; }
        }
        #endregion

        #region Método: Search
        /// <summary>
        /// Realiza abusca de impressoras conectadas na rede.
        /// </summary>
        public void Search()
        {
            // Marks the search as running before any work, so IsRunning is true for the whole
            // broadcast scan, including the threads started by StartScan.
            _isRunning = true;
            _pingsCurrent = 0;
            _pingsMax = 100;
            _trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "AutoImport");
            _findPritersList = new List<FindResult>();

            // The local address chosen by Core becomes both the source the socket binds to and the
            // base for the broadcast address.
            string ip = Core.Instance.Network.GetLocalIP();
            PrintersManager.Instance.Load(true);

            try
            {
                // If the IP does not parse, or GetSubnetMask finds no adapter and returns null so
                // that mask.ToString() throws, control falls to the catch below.
                IPAddress address = IPAddress.Parse(ip);
                IPAddress mask = GetSubnetMask(address);
                this._mask = mask.ToString();
                this._ipAddress = ip;
                this._broadCast = CallBroadcast(_ipAddress, _mask);
                this._trace.Write("ipAddress: " + this._ipAddress);
                this._trace.Write("mask: " + this._mask);
                this._trace.Write("broadCast: " + this._broadCast);
            }
            catch(Exception er)
            {
                this._mask = "255.255.255.0";
                this._ipAddress = ip;
                this._broadCast = CallBroadcast(_ipAddress, _mask);
                this._trace.Write("Erro ao obter dados: " + er.ToString());
            }

            // StartScan only starts the threads and returns, so Search returns before any printer
            // is found; callers poll IsRunning and FindPrinters.
            this._number = 1;
            StartScan();
        }
        #endregion

        #region Método: CreateImportedPrinterFileToServer
        /// <summary>
        ///  Cria um arquivo para ser enviado ao Servidor. E retorna o nome o mesmo.
        /// </summary>
        /// <param name="printer">Informações da impressora.</param>
        /// <param name="action">Ação a ser executada no servidor.</param>
        /// <param name="checkSended">Indica se o arquivo não pode ser duplicado dentro do arquivo de envio de arquivo.</param>
        /// <returns>Retorna o nome do arquivo criado.</returns>
        public string CreateImportedPrinterFileToServer(Printer printer, Enum_SendActions action, bool checkSended)
        {
            // Copies the printer's identity fields into a File_KMF and hands it to the client side
            // of the protocol; any exception yields an empty name, which callers only write to the
            // trace.
            try
            {
                File_KMF file = new File_KMF();
                file.Action = action;
                file.Manufacturer = printer.Manufacturer;
                file.ModelName = printer.ModelName;
                file.IpAddress = printer.IpAddress;
                file.MACAddress = printer.MACAddress;
                file.HostName = printer.HostName;
                file.QueueName = printer.QueueName;
                ((File_Base)file).SerialNumber = printer.SerialNumber;
                file.IsColor = printer.IsColor;

                // The channel type comes from the service settings; checkSended is passed through
                // unchanged and both callers in this class pass false.
                string fileToSend = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false)
                    .ClientSide.AddTempFile(file, checkSended, null);

                return fileToSend;
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion

        #region Método: GetSubnetMask
        /// <summary>
        /// Descobre a máscara de rede de um IP.
        /// </summary>
        /// <param name="address">IP a ser pesquisado.</param>
        /// <returns>Retorna a máscara de rede do IP.</returns>
        public IPAddress GetSubnetMask(IPAddress address)
        {
            try
            {
                // Walks every adapter's unicast addresses and returns the IPv4 mask of the first
                // IPv4 entry equal to the given address; errors from one adapter or entry are
                // swallowed so the scan goes on to the next.
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    try
                    {
                        foreach (UnicastIPAddressInformation unicastIPAddressInformation in adapter.GetIPProperties().UnicastAddresses)
                        {
                            try
                            {
                                if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    if (address.Equals(unicastIPAddressInformation.Address))
                                    {
                                        return unicastIPAddressInformation.IPv4Mask;
                                    }
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                    catch (Exception) { }
                }
                // No adapter holds the address; Search relies on its catch to turn this null into
                // the default mask.
                return null;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Método: CallBroadcast
        /// <summary>
        /// Calcula o IP de Broadcast.
        /// </summary>
        /// <param name="ipAddress">IP.</param>
        /// <param name="netMask">Máscara de Rede.</param>
        /// <returns>Retorna o IP de Broadcast.</returns>
        private string CallBroadcast(string ipAddress, string netMask)
        {
	        // Builds the broadcast address octet by octet as text: octets whose mask is "255" copy
	        // the IP octet, the first other octet gets its host bits set, and every octet after it
	        // becomes 255. binNID builds the network ID alongside but only binBC is returned.
	        string binBC="";
	        string binNID="";
	        string[] ipTemp = netMask.Split('.');
	        string[] ipTemp2 = ipAddress.Split('.');

	        string[] mask = new string[4];
	        string[] ip = new string[4];

            for (int i = 0; i < 4; i++)
            {
                try
                {
                    // Each octet becomes an 8-character binary string, e.g. 37 gives "00100101"
                    // and 192 gives "11000000"; an octet that fails to parse leaves its entry null
                    // and later uses of it throw into the empty catches.
                    ip[i] = (Convert.ToString(int.Parse(ipTemp2[i]), 2)).PadLeft(8, '0');
                    mask[i] = (Convert.ToString(int.Parse(ipTemp[i]), 2)).PadLeft(8, '0');
                }
                catch(Exception){}
            }

            for (int i = 0; i < 4; i++)
            {
                try
                {
                    // The test is on the mask text, so only an octet written exactly as "255" is
                    // treated as all network bits.
                    if (ipTemp[i] != "255")
                    {
                        string bNET = "";
                        for (int j = 0; j < 8; j++)
                        {
                            try
                            {
                                // Multiplying matching bits gives a bitwise AND of IP and mask,
                                // e.g. IP 200 ("11001000") and mask 192 ("11000000") give
                                // "11000000".
                                bNET += ((int.Parse(mask[i][j].ToString()) * int.Parse(ip[i][j].ToString())).ToString());
                            }
                            catch (Exception) { }
                        }

                        try
                        {
                            // When the AND has a 1 bit, that value is the network octet; with IP
                            // 200 and mask 192 the network octet is 192, and padding after the
                            // mask's first zero at bit 2 turns "11000000" into "11111111", i.e.
                            // 255.
                            if (bNET.Replace("0", "").Length > 0)
                            {
                                binNID = binNID + (Convert.ToInt32(bNET, 2)).ToString() + ".";
                                for (int j = 0; j < 8; j++)
                                {
                                    try
                                    {
                                        if (mask[i][j].ToString() == "0")
                                        {
                                            // Keeps the network bits and sets the host bits, from
                                            // the mask's first zero bit through its lowest bit.
                                            bNET = bNET.Substring(0, j).PadRight(8, '1');
                                            break;
                                        }
                                    }
                                    catch (Exception) { }
                                }

                                binBC = binBC + (Convert.ToInt32(bNET, 2)).ToString() + ".";
                            }
                            else
                            {
                                // The AND is all zeros, so the network octet is 0.
                                binNID = binNID + "0.";
                                // Only the host bits are set, e.g. 63 for a mask octet of 192.
                                binBC = binBC + (255 - int.Parse(ipTemp[i])).ToString() + ".";
                            }
                        }
                        catch (Exception) { }

                        for (int k = i + 1; k < 4; k++)
                        {
                            try
                            {
                                binBC = binBC + "255.";
                                binNID = binNID + "0.";
                            }
                            catch (Exception) { }
                        }
                        try
                        {
                            // Removes the trailing dot appended after each octet.
                            binBC = binBC.Substring(0, binBC.Length - 1);
                            binNID = binNID.Substring(0, binNID.Length - 1);
                        }
                        catch (Exception) { }
                        // Returns as soon as the first octet whose mask is not "255" has been
                        // handled.
                        return binBC;
                    }
                    binBC = binBC + ipTemp2[i] + ".";
                    binNID = binNID + ipTemp2[i] + ".";
                }
                catch (Exception) { }
            }

            // Reached only when all four mask octets are "255"; binBC then holds the IP octets
            // each followed by a dot.
            return binBC;
        }
        #endregion

        #region Método: StartScan
        /// <summary>
        /// Realiza a verificação da rede.
        /// </summary>
        private void StartScan()
        {
            try
            {
                this._trace.Write("Iniciando...");

                // Targets the broadcast address on UDP port 161, the SNMP port, which the devices
                // read later are queried through.
                IPEndPoint ep = new IPEndPoint(IPAddress.Parse(_broadCast), 161);
                this._socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                this._socket.EnableBroadcast = true;
                // Send timeout is 5 ms; the 1000 ms receive timeout makes ReceiveFrom throw after
                // one second without a reply, which is how ReceivePackage ends its collection.
                this._socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 5);
                this._socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
                this._endPoint = ep;
                IPEndPoint end = new IPEndPoint(IPAddress.Parse(_ipAddress), 0);
                // Binding to the local address with port 0 lets the system choose the port and
                // ties sending and receiving to the interface holding that address.
                this._socket.Bind((EndPoint)end);
                // The socket is already bound, so replies that arrive before the receive thread
                // calls ReceiveFrom wait in the socket's buffer.
                Thread thrSend = new Thread(SendPackage);
                thrSend.Name = "FindPrinters - SendPackage";
                thrSend.Start();
                Thread thr = new Thread(ReceivePackage);
                thr.Name = "FindPrinters - ReceivePackage";
                thr.Start();

                // Written once both threads have started, not when the scan has finished.
                this._trace.Write("Concluído...");
            }
            catch (Exception er)
            {
                this._trace.Write("Exception: " + er.ToString());
            }
        }
        #endregion

        #region Método: SendPackage
        /// <summary>
        /// Runs on its own thread and sends a fixed 38-byte datagram, built byte by byte, to the
        /// broadcast end point.
        /// </summary>
        private void SendPackage()
        {
            byte[] packet = new byte[38];

            packet[0] = (byte)0x30;
            packet[1] = (byte)0x24;
            packet[2] = (byte)0x02;
            packet[3] = (byte)0x01;
            packet[4] = (byte)0x00;
            packet[5] = (byte)0x04;
            packet[6] = (byte)0x06;
            packet[7] = (byte)0x70;
            packet[8] = (byte)0x75;
            packet[9] = (byte)0x62;
            packet[10] = (byte)0x6c;
            packet[11] = (byte)0x69;
            packet[12] = (byte)0x63;
            packet[13] = (byte)0xa1;
            packet[14] = (byte)0x17;
            packet[15] = (byte)0x02;
            packet[16] = (byte)0x01;
            packet[17] = (byte)0x01;
            packet[18] = (byte)0x02;
            packet[19] = (byte)0x01;
            packet[20] = (byte)0x00;
            packet[21] = (byte)0x02;
            packet[22] = (byte)0x01;
            packet[23] = (byte)0x00;
            packet[24] = (byte)0x30;
            packet[25] = (byte)0x0c;
            packet[26] = (byte)0x30;
            packet[27] = (byte)0x0a;
            packet[28] = (byte)0x06;
            packet[29] = (byte)0x06;
            packet[30] = (byte)0x2b;
            packet[31] = (byte)0x06;
            packet[32] = (byte)0x01;
            packet[33] = (byte)0x02;
            packet[34] = (byte)0x01;
            packet[35] = (byte)0x01;
            packet[36] = (byte)0x05;
            packet[37] = (byte)0x00;

            // The same query is sent twice. A device that answers both sends appears twice in the
            // list, and InsertPrinterInLV drops the second one by IP address.
            // On its own thread: an error here (a socket ReceivePackage already closed) is only
            // traced, since an unhandled one would end the whole service.
            try
            {
                this._socket.SendTo(packet, this._endPoint);
                this._socket.SendTo(packet, this._endPoint);
            }
            catch (Exception er)
            {
                this._trace.Write("Exception: " + er.ToString());
            }
        }
        #endregion

        #region Método: ReceivePackage
        private void ReceivePackage()
        {
            // Only the sender address of each reply is used; the 512 KiB buffer is overwritten by
            // every datagram and its contents are not read.
            byte[] packet = new byte[524288];
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint endPoint2 = endPoint;
            ArrayList dathararray = new ArrayList();
            int Length = 0;

            // Stop takes effect here only after the current ReceiveFrom returns or times out, up
            // to one second later.
            while (this._isRunning)
            {
                try
                {
                    Length = this._socket.ReceiveFrom(packet, ref endPoint2);
                    dathararray.Add(endPoint2.ToString().Split(':').GetValue(0).ToString());
                }
                catch (Exception)
                {
                    // Every failure, including the normal timeout once replies stop, closes the
                    // socket and ends collection.
                    try
                    {
                        this._socket.Close();
                    }
                    catch { }
                    break;
                }
            }

            try { this._socket.Close(); }
            catch (Exception er)
            {
                this._trace.Write("Exception: " + er.ToString());
            }

            // From here on the socket is no longer used; each collected address is read as a
            // device.
            this._trace.Write("Lista obtida: " + dathararray.Count.ToString());
            List<SNMPControl.Device> list = new List<SNMPControl.Device>();

            foreach (string ip in dathararray)
            {
                // A Stop during this phase returns at once, so the final trace, the
                // UpdatingPrinters reset and the closing _isRunning assignment are skipped.
                if (!this._isRunning) { return; }
                try
                {
                    SNMPControl.Device.DeviceCollectRules rule = new SNMPControl.Device.DeviceCollectRules();
                    rule.CollectDeviceToKMF = true;
                    SNMPControl.Device device = SNMPControl.Device.GetDevice(ip, rule);

                    try
                    {
                        string[] vetor = device.IPAddress.Split('.');
                        // Skips devices whose last two octets are both 255, e.g. an x.y.255.255
                        // broadcast address.
                        if(vetor[2].Trim() == "255" && vetor[3].Trim() == "255") { continue; }
                    }
                    catch { }

                    list.Add(device);
                }
                catch(Exception er)
                {
                    this._trace.Write("Exception: " + er.ToString());
                }
            }

            // The printer registry is loaded again just before the devices are compared against
            // it.
            PrintersManager mg = PrintersManager.Instance;
            mg.Load(true);
            foreach (SNMPControl.Device device in list)
            {
                try
                {
                    // Errors from one device are swallowed so the remaining devices are still
                    // inserted.
                    if (this.InsertPrinterInLV(_number, device, mg)) { _number++; }
                }
                catch (Exception) { }
            }

            this._trace.Write("Finalizado...");
            // The settings flag and _isRunning are cleared last, so a caller polling IsRunning
            // sees false only after every device has been inserted.
            Settings_MFPM.Instance.UpdatingPrinters = false;
            _isRunning = false;
        }
        #endregion

        #region Método: Stop
        /// <summary>
        /// Interrompe a busca.
        /// </summary>
        public void Stop()
        {
            // Only clears the flag; each running thread stops at its next check, and a blocked
            // receive first has to time out.
            _isRunning = false;
        }
        #endregion
        #region Método: GetEnumDescription
        /// <summary>
        /// Looks up the enum field by name through reflection and returns its DescriptionAttribute
        /// text, or the plain name when there is none or the lookup throws, e.g. for a value with
        /// no named field.
        /// </summary>
        private string GetEnumDescription(Enum value)
        {
            try
            {
                FieldInfo fi = value.GetType().GetField(value.ToString());
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes != null && attributes.Length > 0) { return attributes[0].Description; }
                else { return value.ToString(); }
            }
            catch(Exception) { return value.ToString(); }
        }
        #endregion
        #region Método: InsertPrinterInLV
        /// <summary>
        /// Rejects a device whose IP is already among the results or whose manufacturer is 0;
        /// otherwise builds a Printer, lets the manager insert or update it, records the result,
        /// sends a file for the server on insert or update, and returns true.
        /// </summary>
        private bool InsertPrinterInLV(int number, SNMPControl.Device device, PrintersManager manager)
        {
            foreach (FindResult item in _findPritersList)
            {
                try
                {
                    if (!this._isRunning) { break; }
                    // Exact string comparison of the dotted addresses.
                    if (item.PrinterFound.IpAddress == device.IPAddress) { return false; }
                }
                catch (Exception) { }
            }

            string retorno = string.Empty;

            try
            {
                // Manufacturer 0 is treated as an unidentified device: it is written to the trace
                // with the Error description and not added to the results.
                if (device.Manufacturer == 0)
                {
                    retorno = this.GetEnumDescription(EnumCheckStatus.Error);
                    this._trace.Write("IpAddress: " + device.IPAddress + " - SerialNumber: " + device.SerialNumber + " - CheckStatus: " + retorno);

                    return false;
                }
            }
            catch (Exception) { }

            // The concrete Printer object is chosen from the manufacturer code; the remaining
            // fields are copied from the SNMP device.
            Printer printer = Printer.GetPrinterObject(device.Manufacturer);
            printer.ModelName = device.Model;
            printer.SerialNumber = device.SerialNumber;
            printer.Firmware = device.Firmware;
            printer.IpAddress = device.IPAddress;
            printer.MACAddress = device.MACAddress;
            printer.IsColor = device.IsColor;
            printer.HostName = device.HostName;

            // The manager decides whether this is an insert, an update, already up to date, or an
            // error; its description text becomes the result's Status.
            EnumCheckStatus status = manager.UpdatePrinterOnRegisteredsPrinters(printer);
            retorno = this.GetEnumDescription(status);

            FindResult fRes = new FindResult();
            fRes.PrinterFound = printer;
            fRes.Status = retorno;
            _findPritersList.Add(fRes);

            this._trace.Write("IpAddress: " + device.IPAddress + " - SerialNumber: " + device.SerialNumber + " - CheckStatus: " + retorno);

            string sendFileToServer = string.Empty;
            // Only Updated and Insert create a server file, with the Update and CreatedPrinter
            // actions respectively; Error and AlreadyUpdated are only recorded, and any other
            // status does nothing here.
            switch(status)
            {
                case EnumCheckStatus.Error: break;
                case EnumCheckStatus.AlreadyUpdated:
                    break;
                case EnumCheckStatus.Updated:
                    sendFileToServer = this.CreateImportedPrinterFileToServer(printer, Enum_SendActions.Update, false);
                    this._trace.Write("Escreveu " + sendFileToServer);
                    break;
                case EnumCheckStatus.Insert:
                    sendFileToServer = this.CreateImportedPrinterFileToServer(printer, Enum_SendActions.CreatedPrinter, false);
                    this._trace.Write("Escreveu " + sendFileToServer);
                    break;
            }
            Thread.Sleep(1);

            return true;
        }
        #endregion
        #region Método: AddPrinter
        /// <summary>
        /// Lê a impressora de um endereço e a registra como as buscas fazem (KMF incluído).
        /// </summary>
        public bool AddPrinter(string ip, Trace trace)
        {
            // Runs synchronously on the caller's thread with the caller's trace and a fresh result
            // list; clearing _isRunning at the end also ends any loop of this instance that is
            // still checking it.
            this._isRunning = true;
            this._trace = trace;
            this._findPritersList = new List<FindResult>();
            SNMPControl.Device.DeviceCollectRules rule = new SNMPControl.Device.DeviceCollectRules();
            rule.CollectDeviceToKMF = true;
            // Uses the same three-argument GetDevice call as StartScanRange, passing "public"
            // along with the collect rules.
            SNMPControl.Device device = SNMPControl.Device.GetDevice(ip, "public", rule);
            PrintersManager mg = PrintersManager.Instance;
            mg.Load(true);
            // A null device returns false without touching the registry; otherwise the result is
            // whether InsertPrinterInLV accepted it.
            bool added = device != null && this.InsertPrinterInLV(1, device, mg);
            this._isRunning = false;
            return added;
        }
        #endregion
        #region Método: SearchRange
        /// <summary>
        /// Realiza o serch nos IPs informados. DEVE ESTAR COMO IP.1 ATÉ IP.254.
        /// </summary>
        public void SearchRange(List<string> ipsList)
        {
            // Returns right away; the ping scan and device reads run on the thread started below.
            this._isRunning = true;
            this._trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "AutoImportRange");
            this._pingsCurrent = 0;
            this._pingsMax = 100;

            // Kept only until StartScanRange expands it, after which the field is reused for the
            // addresses that answered ping.
            this._ipsList = ipsList;
            this._findPritersList = new List<FindResult>();

            Thread thr = new Thread(StartScanRange);
            thr.Name = "FindPrinters - SearchRange";
            thr.Start();
        }
        #region Método: Range
        private uint Range(byte[] op1, byte[] op2)
        {
            // Null or mismatched inputs give 0, which GenerateIPAddressList turns into an empty
            // array.
            if (op1 == null || op2 == null) {
                return 0;
            }
            if (op1.Length != op2.Length) {
                return 0;
            }
            uint range = 0;
            bool overflow = false;
            for (int i = op1.Length - 1, mag = 0; i >= 0; i--, mag++) {
                int res = op2[i] - op1[i];
                if (overflow) {
                    res--;
                    overflow = false;
                }
                if (res < 0) {
                    // Same as res + 256, e.g. -245 becomes 11, with the borrow taken from the next
                    // byte to the left.
                    res = 256 - res * -1;
                    overflow = true;
                }
                range += (uint)(res * Math.Pow(256, mag));
            }
            // The +1 makes the count inclusive: .1 to .254 gives 253+1 = 254 addresses.
            return range + 1;
        }
        #endregion
        #region Método: GenerateIPAddressList
        /// <summary>
        /// Metodo que gera uma lista de IPaddress de acordo com o range (de - até)
        /// </summary>
        /// <param name="from">IPaddress - Iniciando do IP</param>
        /// <param name="to">IPaddress - Terminando no IP</param>
        /// <param name="question">Função que é executada com o tamanho do range como parâmetro, retornando verdadeiro caso o range seja desejável.</param>
        public IPAddress[] GenerateIPAddressList(IPAddress from, IPAddress to, Func<uint, bool> question)
        {
            // Returns null when the families differ or the question rejects the count; otherwise
            // one address per step from "from", counted by Range.
            byte[] addressFrom = from.GetAddressBytes();
            byte[] addressTo = to.GetAddressBytes();

            if (addressFrom.Length != addressTo.Length) {
                return null;
            }
            // question receives this count, e.g. 254 for a .1 to .254 range; StartScanRange passes
            // one that always accepts.
            uint range = this.Range(addressFrom, addressTo);

            //if not agree then abort
            if (!question(range)) {
                return null;
            }

            // The start bytes are the same array as addressFrom and serve as a counter advanced in
            // place after each address is created.
            byte[] addressStart = addressFrom;

            IPAddress[] addrList = new IPAddress[range];

            for (int i = 0; i < addrList.Length; i++) {
                addrList[i] = new IPAddress(addressStart);

                for (int j = addressStart.Length - 1; j >= 0; j--) {
                    if (addressStart[j] == 255) {
                        addressStart[j] = 0;
                        if (j == 0) {
                            break;
                        }
                    }
                    else {
                        addressStart[j]++;
                        break;
                    }
                }
            }
            return addrList;
        }
        #endregion
        /// <summary>
        /// Realiza-se o ping para todos os IPs da lista enviada.
        /// </summary>
        private void StartScanRange()
        {
            // Resets the progress counters that the public properties expose while the range scan
            // runs.
            this._possibles = 0;
            this._alives = 0;
            this._inProcess = 0;
            this._printersFound = 0;
            this._analizeds = 0;

            List<string> _trueIPs = new List<string>();

            foreach (string ip in this._ipsList)
            {
                try
                {
                    // Entries rejected by Core's IP check are skipped without a trace.
                    if (!Core.Instance.Network.IPIsValid(ip)) { continue; }
                    string ip_01 = string.Empty;
                    string ip_254 = string.Empty;

                    string[] vetor = ip.Split('.');
                    ip_01 = vetor[0] + "." + vetor[1] + "." + vetor[2] + ".1";
                    ip_254 = vetor[0] + "." + vetor[1] + "." + vetor[2] + ".254";

                    IPAddress[] gen = this.GenerateIPAddressList(IPAddress.Parse(ip_01), IPAddress.Parse(ip_254), i => true);
                    foreach (IPAddress address in gen)
                    {
                        _trueIPs.Add(address.ToString());
                    }
                }
                catch(Exception) { }
            }

            // Both counters start at the total; p_PingCompleted decrements _inProcess as replies
            // and timeouts come in.
            this._possibles = _trueIPs.Count;
            this._inProcess = _trueIPs.Count;

            // Fresh list for p_PingCompleted to fill; the callback locks on this list object while
            // adding.
            this._ipsList = new List<string>();

            long serial = 1;
            foreach (string ip in _trueIPs)
            {
                if (!this._isRunning) { break; }

                while (true)
                {
                    // Waits in 10 ms steps while 100 pings (_pingsMax) are still outstanding.
                    if (this._pingsCurrent >= this._pingsMax) { Thread.Sleep(10); continue; }
                    break;
                }

                // A new Ping per address with a 250 ms timeout; serial is passed as the user token
                // but the callback does not read it.
                Ping r = new Ping();
                r.PingCompleted += new PingCompletedEventHandler(p_PingCompleted);
                r.SendAsync(ip, 250, serial);
                // The 10 ms gap between sends means 254 addresses take at least about 2.5 seconds
                // to send.
                Thread.Sleep(10);

                this._pingsCurrent++;
                serial++;
            }

            // A fixed five-second pause, well beyond the 250 ms ping timeout, lets the last
            // replies arrive before the list is read.
            Thread.Sleep(TimeSpan.FromSeconds(5));

            // Forced to zero since every address is now treated as handled.
            this._inProcess = 0;
            List<SNMPControl.Device> devices = new List<SNMPControl.Device>();
            foreach (string ip in this._ipsList)
            {
                if (!this._isRunning) { return; }
                try
                {
                    SNMPControl.Device.DeviceCollectRules rule = new SNMPControl.Device.DeviceCollectRules();
                    rule.CollectDeviceToKMF = true;
                    SNMPControl.Device device = SNMPControl.Device.GetDevice(ip, "public", rule);

                    try
                    {
                        // Skips devices with an empty or "unknown" serial number and x.y.255.255
                        // addresses; a null device throws into the catch below and is skipped as
                        // well.
                        if (device.SerialNumber == "" || device.SerialNumber.ToLower() == "unknown") { continue; }

                        string[] vetor = device.IPAddress.Split('.');
                        if(vetor[2].Trim() == "255" && vetor[3].Trim() == "255") { continue; }
                    }
                    catch { continue; }
                    devices.Add(device);
                    this._analizeds++;
                }
                catch (Exception er)
                {
                    this._trace.Write("Exception: " + er.ToString());
                    this._analizeds++;
                }
            }
            // Analizeds is overwritten with the count of addresses that answered ping, replacing
            // the per-device count gathered above.
            this._analizeds = _alives;

            PrintersManager mg = PrintersManager.Instance;
            mg.Load(true);
            foreach (SNMPControl.Device device in devices)
            {
                if (!this._isRunning) { break; }
                // Accepted devices advance _number just as in the broadcast path.
                if (this.InsertPrinterInLV(_number, device, mg)) { _number++; }
            }

            this._trace.Write("Finalizado...");
            Settings_MFPM.Instance.UpdatingPrinters = false;
            _isRunning = false;
        }
        private void p_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            // Runs once per ping, whether it succeeded or timed out, freeing one slot of the
            // throttle in StartScanRange.
            this._pingsCurrent--;
            this._inProcess--;
            PingReply r = e.Reply;
            if (r.Status == IPStatus.Success)
            {
                this._alives++;
                // Only successful replies are added, under a lock because completions can arrive
                // on several threads at once.
                lock (this._ipsList) this._ipsList.Add(r.Address.ToString());
            }
        }
        #endregion
    }
}
