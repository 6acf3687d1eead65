/*
 * Picks a job-collection route for a Samsung printer by testing its upper-cased model name against
 * fixed substrings and runs the matching collector. K7600 goes to a CSV reader. M337, M387, M407,
 * M4020 and SCX-483X post to a web page, and the reply goes to Parser's model-taking overload.
 * M4080FX, X7500LX, M5360RX and X4220RX go to Billing_SamsungM4080FX, and C3060FR goes to its own
 * collector. Any other model gets a PJL job-list request over a socket, parsed by Parser's
 * one-argument overload. The static lock object is shared with Parser, so every Parser instance
 * serializes access to the per-printer job history files.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.NetworkControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Billing.Samsung.Csv;
using EVDEFEN.MFPM.Billing.Samsung.RuleSamsungC3060FR;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
namespace EVDEFEN.MFPM.Billing.Samsung
{
    /// <summary>
    /// Keeps the printer and trace given at construction; Process reads the model name and IP
    /// address from that stored printer.
    /// </summary>
    public class Billing_Samsung
    {
        Printer _printer;
        Trace _rootTrace;

        public Billing_Samsung(Printer printer, Trace trace)
        {
            _printer = printer;
            _rootTrace = trace;
        }


        public void Process(Printer printer)
        {
            var ip = _printer.IpAddress;
            string packetResult = null;
            Settings_MFPM settings = new Settings_MFPM();

            // Branch order matters: the first substring that matches wins, so a model name
            // containing keys from two branches always goes to the earlier one.
            if (_printer.ModelName.ToUpper().Contains("K7600"))
            {
                _rootTrace.Write(@"Entrando na bilhetagem por CSV da Sansung Modelo " + _printer.ModelName.ToString());
                var objSamsungCsv = new SamsungCsvDefault(_printer);
                _rootTrace.Write(@"Realizando a leitura do documento...");
                objSamsungCsv.DoReadDocument();
            }
            else
            if (_printer.ModelName.ToUpper().Contains("M337") || _printer.ModelName.ToUpper().Contains("M387")
                || _printer.ModelName.ToUpper().Contains("M407") || _printer.ModelName.ToUpper().Contains("M4020")
                || _printer.ModelName.ToUpper().Contains("SCX-483X"))
            {
                _rootTrace.Write(@"Entrando na bilhetagem da Sansung Modelo " + _printer.ModelName.ToString());

                // Asks for completed jobs from index 0 with a limit of 100000, so in practice the
                // whole list comes back in one reply. The form body's UTF-8 byte count is set as
                // ContentLength before the request stream is opened, which HttpWebRequest
                // requires.
                string url = "http://" + ip + "/sws/app/gnb/jobs/GetCompleteJobs.jsp";
                var myHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                myHttpWebRequest.Method = "POST";
                myHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
                var data = "start=0&limit=100000";
                var byteData = Encoding.UTF8.GetBytes(data);
                myHttpWebRequest.ContentLength = byteData.Length;

                try
                {
                    _rootTrace.Write(@"Bytes: " + byteData.Length.ToString());
                }
                catch (Exception)
                {
                    _rootTrace.Write(@"Bytes == NULL");
                }

                _rootTrace.Write("Analisando a url....");

                var requestStream = myHttpWebRequest.GetRequestStream();

                requestStream.Write(byteData, 0, byteData.Length);

                try
                {
                    if (requestStream.CanRead == true)
                    {
                        _rootTrace.Write(@"Existem dados a serem lidos");
                    }
                }
                catch (Exception e)
                {
                    _rootTrace.Write(@"Não existem dados a serem lidos");
                }

                // GetResponse sends the request and waits for the reply; a network error or an
                // HTTP error status throws out of Process, since nothing in this branch catches
                // it.
                var myHttpWebResponse = myHttpWebRequest.GetResponse();

                var responseStream = myHttpWebResponse.GetResponseStream();

                var myStreamReader = new StreamReader(responseStream);

                packetResult = myStreamReader.ReadToEnd();
                // The Parser constructor takes the shared lock and loads the saved job history
                // before any line of this reply is checked.
                Parser parser = new Parser(_printer, _rootTrace);

                try
                {
                    if (string.IsNullOrEmpty(packetResult) == true)
                    {
                        _rootTrace.Write(@"Não exitem dados de bilhetagem a serem lidos");
                    }
                    else
                    {
                    _rootTrace.Write(@"URL OK. Exitem dados de bilhetagem a serem lidos");
                }
                }
                catch (Exception ex)
                {
                    _rootTrace.Write(@"Erro ao verificar a existência do arquivo");
                }

                // This overload only considers lines containing "user:"; it returns at once when
                // the body is null or empty.
                parser.Execute(packetResult, _printer.ModelName.ToUpper());
                parser = null;

                responseStream.Dispose();
                myStreamReader.Dispose();
            }
            else
            if(_printer.ModelName.ToUpper().Contains("M4080FX") || _printer.ModelName.ToUpper().Contains("X7500LX")
                || _printer.ModelName.ToUpper().Contains("M5360RX") || _printer.ModelName.ToUpper().Contains("X4220RX"))
            {
                _rootTrace.Write(@"Samsung - Bilhetagem específica para o Modelo " + _printer.ModelName.ToString());

                // WriteKBF runs only when Execute returns true; any exception from either, such as
                // a request timeout or a bad date in the page, is traced here and ends this cycle
                // without a file.
                var samsungM4080FX = new Billing_SamsungM4080FX(_printer,_rootTrace);

                _rootTrace.Write(@"Inicializando a coleta dos dados de bilhetagem");

                bool isWrote;

                try
                {
                    isWrote =  samsungM4080FX.Execute();

                    if (isWrote)
                    {
                        samsungM4080FX.WriteKBF();
                    }

                }
                catch (Exception err)
                {
                    _rootTrace.Write(@"KBF(s) Não criado.");
                    _rootTrace.Write(@"ERRO: " + err.Message);
                }
            }
            else
            if(_printer.ModelName.ToUpper().Contains("C3060FR"))
            {
                _rootTrace.Write("Entrando na regra específica da Samsung C3060FR");

                var containerSamsungC3060FR = new SamsungC3060FR(_printer.IpAddress, _printer, _rootTrace);

                containerSamsungC3060FR.StartCollect();
            }
            else
            {
                // Fallback for every other model: a hand-built HTTP POST whose body is one PJL
                // command with the START and OFFSET values shown.
                var mensagemJobListStart = @"@PJL FSCOMPJOBLIST START=1 OFFSET=50";
                // Content-Length is the command's length plus 2 (36 + 2 = 38), so the declared
                // body size covers two bytes beyond the command text itself.
                int length2 = mensagemJobListStart.Length + 2;

                var cS = new SocketCommunication();

                cS.AddToPacket(@"POST /Maintenance/jms_cmd.cgi HTTP/1.1", 1);
                cS.AddToPacket(@"Content-Type: JobMngSystem", 1);
                cS.AddToPacket(@"Cache-Control: no-cache", 1);
                cS.AddToPacket(@"Pragma: no-cache", 1);
                cS.AddToPacket(@"Host: " + ip, 1);
                cS.AddToPacket(@"Accept: text/html, image/gif, image/jpeg, *; q=.2, */*; q=.2", 1);
                cS.AddToPacket(@"Connection: keep-alive", 1);
                cS.AddToPacket("Content-Length: " + length2.ToString(), 2);
                cS.AddToPacket(mensagemJobListStart, 1);

                cS.SendPacket(ip);

                packetResult = cS.Response;

                var parser = new Parser(_printer, _rootTrace);

                // The one-argument overload parses the key=value lines of this reply, keyed on
                // "USERNAME=".
                parser.Execute(packetResult);
                parser = null;

                cS.ClearPacket();
                cS = null;
            }
            
        }

        /// <summary>
        /// Objeto para ser utilizado como 'lock'. Gerenciar o acesso aos arquivos X.bin de Jobs na impressora Samsung ao fazer escrita e leitura.
        /// </summary>
        public static Object ManipulatingLastJobs = new Object();
    }
}
