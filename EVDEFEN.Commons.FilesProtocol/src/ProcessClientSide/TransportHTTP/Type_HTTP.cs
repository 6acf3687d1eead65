using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.FilesProtocol.RemoteActions;
using EVDEFEN.Commons.SettingsMFPM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace EVDEFEN.Commons.FilesProtocol.ProcessClientSide.TransportHTTP
{
    public class Type_HTTP : FilesClientSide
    {
        private bool _running;

        #region CTor
        public Type_HTTP()
        {
            _running = true;
            ChannelType = Enum_ServerChannelTypes.HTTP;
        }
        #endregion CTor

        public override bool ConnectionTest(string clientKey, out string error)
        {
            error = string.Empty;

            try
            {
                Settings_MFPM s = Settings_MFPM.Instance;
                string url = string.Empty;

                if (s.RemoteHTTPPort != 80)
                    url = "http://" + s.RemoteHTTPServer + ":" + s.RemoteHTTPPort.ToString() + "/upload/Upload.aspx";
                else
                    url = "http://" + s.RemoteHTTPServer + "/upload/Upload.aspx";

                File_KTF ktf = new File_KTF();
                string originalClientKey = Settings_MFPM.Instance.SubClient;
                Settings_MFPM.Instance.SubClient = clientKey;
                string fileName = Protocol.GetInstace(s.ServerChannelType, false).ClientSide.AddTempFile(ktf, false, null);
                Settings_MFPM.Instance.SubClient = originalClientKey;

                Trace tr = TraceManager.GetInstance(s.TraceFolder, "TesteConexao.txt");
                bool threadRunningControl = true;

                try
                {
                    Protocol p = Protocol.GetInstace(s.ServerChannelType, false);
                    p.ClientSide.CompressAndSendFiles(ref threadRunningControl, tr);
                }
                catch (Exception ex)
                {
                    tr.Write("erro no Execute send files - " + ex.Message);
                }

                if (!File.Exists(fileName) & threadRunningControl)
                { error = ""; return true; }
            }
            catch (Exception ex)
            {
                Trace t = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "TestConnectionDC");
                t.Write("Erro: " + ex.ToString());

                error = ex.Message;
                return false;
            }
            return false;
        }

        public bool ConnectionTestFromServer(string address)
        {
            string clientKey = "test";
            string error = string.Empty;
            try
            {
                Settings_MFPM s = Settings_MFPM.Instance;

                WebClient cliHTTP = new WebClient();
                File_KTF ktf = new File_KTF();
                string originalClientKey = Settings_MFPM.Instance.SubClient;
                Settings_MFPM.Instance.SubClient = clientKey;
                string fileName = Protocol.GetInstace(s.ServerChannelType, false).ClientSide.AddTempFile(ktf, false, null);
                Settings_MFPM.Instance.SubClient = originalClientKey;

                byte[] resByte = cliHTTP.UploadFile(address, fileName);
                string resString = Encoding.Default.GetString(resByte);

                if (!resString.Contains("Envio: OK"))
                {
                    if (resString.Contains("Envio: ClientLess"))
                    {
                        File.Delete(fileName);
                        cliHTTP = null;
                        error = "Não encontrado cliente para a chave especificada: '" + clientKey + "'";
                        return true;
                    }
                    else
                    {
                        File.Delete(fileName);
                        cliHTTP = null;
                        error = "O servidor respondeu:\r\n'Falha no recebimento'";
                        return false;
                    }
                }
                else
                {
                    File.Delete(fileName);
                    cliHTTP = null;
                    error = string.Empty;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace t = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "TestConnectionDC");
                t.Write("Erro: " + ex.ToString());
                error = ex.Message;
                return false;
            }
        }

        public override bool CheckUpdates(EVDEFEN.Commons.Core.ProcessControl.Processes.DelegatedMethod stopMethod)
        {
            string directoryToDownload = string.Empty;
            string fileToDownload = string.Empty;
            bool hasNewVersion = false;

            GetServerValues(out hasNewVersion, out directoryToDownload, out fileToDownload);

            var s = Settings_MFPM.Instance;
            Trace t = TraceManager.GetInstance(s.TraceFolder, "Update_HTTP");
            try
            {
                var downloader = new UpdateDownloadManager();

                t.Write("hasNewVersion: " + hasNewVersion.ToString());
                t.Write("directoryToDownload: " + directoryToDownload);
                t.Write("fileToDownload: " + fileToDownload);

                if (hasNewVersion)
                {
                    string[] arr = Directory.GetFiles(s.WorkFolder, "*.exe");

                    foreach (string file in arr)
                    {
                        try
                        {
                            System.Threading.Thread.Sleep(10);
                            File.Delete(file);
                            t.Write("Removeu exe antigo: " + file);
                        }
                        catch (Exception ex)
                        {
                            t.Write("Erro ao excluir " + file + ": " + ex.ToString());
                        }
                    }

                    t.Write("Iniciando download do update " + fileToDownload);

                    downloader.Download(directoryToDownload, fileToDownload, s.WorkFolder);

                    while (downloader.InProgress)
                    {
                        if (!_running)
                        {
                            downloader.Abort();
                            break;
                        }

                        Thread.Sleep(2);
                    }

                    if (!_running)
                        return false;

                    t.Write("Terminou...");

                    System.Threading.Thread.Sleep(1000);
                    if (downloader.Status == UpdateDownloadManager.DownloadStatus.Success)
                    {
                        string targetFile = Path.Combine(s.WorkFolder, fileToDownload);
                        bool ret = ExecuteUpdate(targetFile, t);

                        if (ret)
                        {
                            stopMethod();
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        t.Write("Saindo, sem sucesso no download...");
                        return false;
                    }
                }
                else
                {
                    t.Write("Não será feito update, já esta com a versão mais atual (" + s.Version + ")...");
                    return false;
                }
            }
            catch (Exception ex)
            {
                t.Write("Erro: " + ex.ToString());
                TraceManager.GetInstance(s.TraceFolder, "UpdateError").Write("Erro 03: " + ex.ToString() + Environment.NewLine);
                return false;
            }
        }

        private void GetServerValues(out bool hasNewVersion, out string directoryToDownload, out string fileToDownload)
        {
            hasNewVersion = false;
            directoryToDownload = string.Empty;
            fileToDownload = string.Empty;

            Settings_MFPM sc = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance;

            string HOST1 = "http://" + sc.RemoteHTTPServer + ":" + sc.RemoteHTTPPort.ToString() + "/Downloads/MFPManager";
            string HOST2 = "http://" + sc.RemoteHTTPServer + ":" + sc.RemoteHTTPPort.ToString() + "/updates/MFPManager";
            string HOST3 = "http://" + sc.RemoteSocketServer + ":" + sc.RemoteHTTPPort.ToString() + "/Downloads/MFPManager";

            //Tenta com a configuração 1
            try
            {
                var downloader = new UpdateDownloadManager();
                downloader.Download(HOST1, "VersionControl.xml", sc.ConfigFolder);

                while (downloader.InProgress)
                {
                    if (!_running)
                    {
                        downloader.Abort();
                        break;
                    }

                    Thread.Sleep(1);
                }

                if (downloader.Status == UpdateDownloadManager.DownloadStatus.Success)
                {
                    using (StreamReader reader = new StreamReader(Path.Combine(sc.ConfigFolder, "VersionControl.xml")))
                    {
                        string xmlToParse = reader.ReadToEnd();
                        reader.Close();

                        var version = ReadVersion(out hasNewVersion, xmlToParse);

                        directoryToDownload = HOST1 + "/Setups/Normal/" + version;
                        fileToDownload = "MFPManager " + version + ".exe";
                        return;
                    }
                }
            }
            catch
            {
            }







            //Tenta com a configuração 2
            try
            {
                var downloader = new UpdateDownloadManager();
                downloader.Download(HOST2, "VersionControl.xml", sc.ConfigFolder);

                while (downloader.InProgress)
                {
                    if (!_running)
                    {
                        downloader.Abort();
                        break;
                    }

                    Thread.Sleep(1);
                }

                if (downloader.Status == UpdateDownloadManager.DownloadStatus.Success)
                {
                    using (StreamReader reader = new StreamReader(Path.Combine(sc.ConfigFolder, "VersionControl.xml")))
                    {
                        string xmlToParse = reader.ReadToEnd();
                        reader.Close();

                        var version = ReadVersion(out hasNewVersion, xmlToParse);

                        directoryToDownload = HOST2 + "/" + version;
                        fileToDownload = "MFPManager " + version + ".exe";
                        return;
                    }
                }
            }
            catch
            {
            }







            //Tenta com a 3
            try
            {
                var downloader = new UpdateDownloadManager();
                downloader.Download(HOST3, "VersionControl.xml", sc.ConfigFolder);

                while (downloader.InProgress)
                {
                    if (!_running)
                    {
                        downloader.Abort();
                        break;
                    }

                    Thread.Sleep(1);
                }

                if (downloader.Status == UpdateDownloadManager.DownloadStatus.Success)
                {
                    using (StreamReader reader = new StreamReader(Path.Combine(sc.ConfigFolder, "VersionControl.xml")))
                    {
                        string xmlToParse = reader.ReadToEnd();
                        reader.Close();

                        var version = ReadVersion(out hasNewVersion, xmlToParse);

                        directoryToDownload = HOST3 + "/Setups/Normal/" + version;
                        fileToDownload = "MFPManager " + version + ".exe";
                        return;
                    }
                }
            }
            catch
            {
            }
        }

        private string ReadVersion(out bool hasNewVersion, string strToParse)
        {
            hasNewVersion = false;
            string newVersion = string.Empty;

            string hardVersion = string.Empty;

            int i1 = strToParse.IndexOf("<Last>") + "<Last>".Length;
            int i2 = strToParse.IndexOf("</Last>");

            hardVersion = strToParse.Substring(i1, i2 - i1);
            hardVersion = hardVersion.Trim();

            string[] arr1 = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.Version.Trim().Split(new Char[] { '.' });
            string[] arr2 = hardVersion.Trim().Split(new Char[] { '.' });

            long t1 = 0;
            long t2 = 0;

            try
            {
                t1 = Convert.ToInt32(arr1[0]) * 10000000;
            }
            catch { }
            try
            {
                t1 += Convert.ToInt32(arr1[1]) * 1000;
            }
            catch { }
            try
            {
                t1 += Convert.ToInt32(arr1[2]);
            }
            catch { }

            try
            {
                t2 = Convert.ToInt32(arr2[0]) * 10000000;
            }
            catch { }
            try
            {
                t2 += Convert.ToInt32(arr2[1]) * 1000;
            }
            catch { }
            try
            {
                t2 += Convert.ToInt32(arr2[2]);
            }
            catch { }

            if (t1 < t2)
            {
                hasNewVersion = true;
                return hardVersion;
            }
            else
                return string.Empty;
        }

        protected override void SendExistsBinFiles(string[] files, Trace trace, ref bool running)
        {
            _running = running;
            Settings_MFPM s = Settings_MFPM.Instance;

            trace.Write("Iniciando");

            try
            {
                WebClient wc = new WebClient();


                if (s.UseProxySystem)
                {
                    if (s.UseIEProxySystem)
                    {
                        trace.Write("Usando proxy do sistema");
                        WebProxy wp = new WebProxy();
                        wp.UseDefaultCredentials = true;
                        wp.Credentials = CredentialCache.DefaultCredentials;
                        wc.Proxy = wp;
                    }
                    else
                    {
                        trace.Write("Usando proxy configurado manualmente");
                        IWebProxy wp = new WebProxy(s.ProxyAddress, s.ProxyPort);
                        if (s.ProxyNeedCredentials)
                        {
                            NetworkCredential nc = new NetworkCredential(s.ProxyLogin, s.ProxyPassword);
                            wp.Credentials = nc;
                        }
                        wc.Proxy = wp;
                    }
                }
                else
                {
                    trace.Write("Sem uso de proxy");
                }

                trace.Write("Total de arquivos para enviar: " + files.Length.ToString());

                if (files.Length != 0)
                {
                    SendFiles r = new SendFiles(trace, files.ToList(), wc, 1, ref _running);
                    r.Start();
                }
                else
                    trace.Write("Nenhum...");

                trace.Write("Processos concluídos");
            }
            catch (Exception ex)
            {
                trace.Write("Erro halt: " + ex.ToString());
            }
        }

        public override void StopActions()
        {
            _running = false;
        }

        public override List<RemoteAction> GetRemoteActions(string collectorIdentification, Trace trace)
        {
            List<RemoteAction> p = new List<RemoteAction>();
            Settings_MFPM s = Settings_MFPM.Instance;
            string actions = "http://" + s.RemoteHTTPServer + ":" + s.RemoteHTTPPort.ToString() + "/RemoteActions";

            UpdateDownloadManager downloader = new UpdateDownloadManager();
            downloader.Download(actions, collectorIdentification + ".xml", s.ConfigFolder);

            while (downloader.InProgress)
            {
                if (!_running)
                {
                    downloader.Abort();
                    break;
                }

                Thread.Sleep(1);
            }

            if (downloader.Status == UpdateDownloadManager.DownloadStatus.Success)
            {
                using (StreamReader reader = new StreamReader(Path.Combine(s.ConfigFolder, collectorIdentification + ".xml")))
                    p = (List<RemoteAction>)new XmlSerializer(typeof(List<RemoteAction>)).Deserialize(reader);
            }
            else
            {
                trace.Write("Nada feito, DownloadStatus: " + downloader.Status.ToString());
            }

            return p;
        }

        public override void VerifyServerAddresses(Trace trace)
        {
            Settings_MFPM s = Settings_MFPM.Instance;
            string config = "http://www.config-server.example/Configurations";

            UpdateDownloadManager downloader = new UpdateDownloadManager();
            downloader.Download(config, "Configurations.xml", s.ConfigFolder);

            while (downloader.InProgress)
            {
                if (!_running)
                {
                    downloader.Abort();
                    break;
                }

                Thread.Sleep(1);
            }

            if (!_running)
                return;


            Thread.Sleep(10);

            if (downloader.Status == UpdateDownloadManager.DownloadStatus.Success)
            {
                string file = Path.Combine(s.ConfigFolder, "Configurations.xml");
                var doc = XDocument.Load(file);

                var e = doc.Element("ServerConfigurations");

                s.RemoteSocketServer = e.Element("SocketServer") == null ? string.Empty : e.Element("SocketServer").Value;
                s.RemoteSocketPort = e.Element("SocketPort") == null ? 0 : Convert.ToInt32(e.Element("SocketPort").Value);
                s.RemoteHTTPServer = e.Element("HTTPServer") == null ? string.Empty : e.Element("HTTPServer").Value;
                s.RemoteHTTPPort = e.Element("HTTPPort") == null ? 0 : Convert.ToInt32(e.Element("HTTPPort").Value);

                trace.Write("RemoteSocketServer: " + s.RemoteSocketServer);
                trace.Write("RemoteSocketPort: " + s.RemoteSocketPort.ToString());
                trace.Write("RemoteHTTPServer: " + s.RemoteHTTPServer);
                trace.Write("RemoteHTTPPort: " + s.RemoteHTTPPort.ToString());
            }
            else
            {
                trace.Write("Nada feito, DownloadStatus: " + downloader.Status.ToString());
            }
        }

        public class SendFiles
        {
            private List<string> _filesList;
            private WebClient _client;
            private Trace _trace;
            private string _index;
            private bool _running;

            public SendFiles(Trace trace, List<string> filesList, WebClient client, int index, ref bool running)
            {
                _running = running;
                _trace = trace;
                _filesList = filesList;
                _client = client;
                _index = index.ToString();

                if (_index == "1")
                    _index = string.Empty;
            }

            public void Start()
            {
                try
                {
                    Settings_MFPM s = Settings_MFPM.Instance;

                    string url = "http://" + s.RemoteHTTPServer + ":" + s.RemoteHTTPPort.ToString() + "/upload" + _index + "/Upload.aspx";

                    foreach (string file in _filesList)
                    {
                        Thread.Sleep(10);

                        if (!_running)
                            break;

                        try
                        {
                            _trace.Write("Enviando: " + file);

                            byte[] resByte = _client.UploadFile(url, file);
                            string resString = Encoding.Default.GetString(resByte);

                            Thread.Sleep(10);

                            if (!resString.Contains("Envio: OK"))
                            {
                                _trace.Write("Resposta de arquivo não movido: [" + resString + "]");
                                _trace.Write("Arquivo: [" + file + "]");
                                _trace.Write("Seguindo para o próximo arquivo...");
                                continue;
                            }

                            _trace.Write("Tag \"Movido\" encontrada");

                            try
                            {
                                File.Delete(file);
                                _trace.Write("Arquivo deletado: " + file);
                            }
                            catch
                            {
                                try
                                {
                                    Thread.Sleep(500);
                                    File.Delete(file);
                                    _trace.Write("Arquivo deletado 1: " + file);
                                }
                                catch
                                {
                                    try
                                    {
                                        Thread.Sleep(500);
                                        File.Delete(file);
                                        _trace.Write("Arquivo deletado 2: " + file);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            Thread.Sleep(500);
                                            File.Delete(file);
                                            _trace.Write("Arquivo deletado 3: " + file);
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                Thread.Sleep(500);
                                                File.Delete(file);
                                                _trace.Write("Arquivo deletado 4: " + file);
                                            }
                                            catch (Exception ex)
                                            {
                                                _trace.Write("Erro ao deletar o arquivo: " + file + ", " + ex.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                            _trace.Write("Arquivo enviado: " + file);
                        }
                        catch (Exception ex)
                        {
                            _trace.Write("Erro no envio do arquivo " + file + ", detalhes: " + ex.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    _trace.Write("Erro: " + ex.ToString());
                }

                try { _client.Dispose(); }
                catch { }
                try { _client = null; }
                catch { }
                try { _filesList.Clear(); _filesList = null; }
                catch { }
            }
        }
    }
}
