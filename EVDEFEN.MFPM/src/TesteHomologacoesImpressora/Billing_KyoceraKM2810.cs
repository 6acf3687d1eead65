/*
 * Reads job accounting data from a Kyocera printer's web pages and turns the jobs newer than the
 * last recorded collection into a KBF file. StartCollect first loads the last collected time for
 * the printer's serial number from an XML log, pages through the job list until no new keys
 * appear, then fetches each job's detail page and parses fields out of its script lines. Jobs
 * later than that time are added, and the latest job time is passed to CreateKBFFile, which hands
 * the file to the protocol client and then records the new time in the log. The
 * dataUltimaBilhetagem field carries the last collected time between these steps, and the static
 * uri is shared with the certificate callback.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace TesteHomologacoesImpressora
{
  public class Billing_KyoceraKM2810
  {
    private static WebBrowser browser = new WebBrowser();
    private Trace _trace;    
    /// <summary>
    /// Holds a Printer_Unknown until StartCollect replaces it with the printer being read.
    /// </summary>
    private Printer _printer = new Printer_Unknown();
    private static Uri uri = null;

    private string logBilhetagemFolder = "";
    private string logBilhetagemPath = "";

    /// <summary>
    /// Last collected job time; only jobs strictly later than this are billed.
    /// </summary>
    private DateTime dataUltimaBilhetagem;

    public bool IsProcessing { get; set; }


    /// <summary> 
    /// validar sertificado do tipo self-assigned SSL. 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="certificate"></param>
    /// <param name="chain"></param>
    /// <param name="sslPolicyErrors"></param>
    /// <returns></returns>
    private bool ServerCertificateValidation(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
      if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
        return true;
      HttpWebRequest req = sender as HttpWebRequest;
      if (req != null && req.Address.Host.Equals(uri.Host, StringComparison.OrdinalIgnoreCase))
        return true;
      return false;
    }
    
    /// <summary>
    /// The folder and log paths are built here from the Printer_Unknown model name, and
    /// StartCollect does not recompute them when it swaps in the real printer.
    /// </summary>
    public Billing_KyoceraKM2810(Trace trace)
    {
      _trace = trace;

      Settings_MFPM settings = Settings_MFPM.Instance;
      // Replaces the trace passed in with the shared trace from TraceManager.
      _trace = TraceManager.GetInstance(settings.TraceFolder, "CODETESTE-Root-Collect_KBF");

      logBilhetagemFolder = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Kyocera", _printer.ModelName.Trim());
      logBilhetagemPath = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Kyocera", _printer.ModelName.Trim(), "LogBilhetagem.xml");

      // The floor time makes every job pass the date filter when no log entry exists for this
      // serial.
      dataUltimaBilhetagem = Convert.ToDateTime("01/01/2001 00:00:01");
    }

    public void StartCollect(Printer printer)
    {
      _trace.Write("Iniciando a coleta dos dados da impressora: " + printer.IpAddress + " (" + printer.ModelName + ")");


      File_KBF fileKBF = new File_KBF();
      // Tracks the newest job time among the jobs added, which becomes the value written to the
      // log.
      DateTime LastDayBiled = Convert.ToDateTime("01/01/2001 00:00:01");

      this._printer = printer;
      // Set before the callback is registered, because the callback compares request hosts with
      // this static uri.
      uri = new Uri("http://" + this._printer.IpAddress);

      this.IsProcessing = true;
      fileKBF.SerialNumber = this._printer.SerialNumber;

      _trace.Write("Tendo obter a última data bilhetada....");
      // Must run before the job loop, since it sets dataUltimaBilhetagem used by the filter below.
      GetLastDataBilled();

      try
      {
        _trace.Write("Lendo os dados de bilhetagem....");

        // Removed again in the finally block so the process-wide callback does not stay attached
        // after this collection.
        ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidation;

        int count = -1;
        int stepsRecords = 1;
        List<string> numberOfRecords = new List<string>();

        // Count starts at -1 so the first page is always requested; paging stops when a page adds
        // no keys, e.g. pages adding 10, 5 and 0 keys stop after the third request.
        while (numberOfRecords.Count != count)
        {
          count = numberOfRecords.Count;

          //Pega a lsita de records Key;
          var request = WebRequest.Create("http://" + this._printer.IpAddress + "/start/LogPrintJob.htm?arg1=3&arg2=3&arg3=" + stepsRecords);
          var response = request.GetResponse();
          using (StreamReader reader = new StreamReader(response.GetResponseStream()))
          {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
              if (line.Contains("JobKey[Index]"))
              {
                string value = line;

                // Strips the assignment syntax and quotes so only the job key text remains for the
                // detail URL.
                value = value.Replace("JobKey[Index]", "").Replace("=", "").Replace(" ", "").Replace(";", "").Replace("\"", "");
                numberOfRecords.Add(value);
              }
            }
          }

          stepsRecords++;
        }

        foreach (string record in numberOfRecords)
        {
          // A fresh job per key; fields stay at their defaults when their script line is absent
          // from the detail page.
          File_KBF.Job job = new File_KBF.Job(this._printer.SerialNumber);

          var requestRecord = WebRequest.Create("http://" + this._printer.IpAddress + "/start/LogPrintDetail.htm?arg1=3&arg2=1&arg3=" + record + "&arg4=1");
          var responseRecord = requestRecord.GetResponse();
          using (StreamReader reader = new StreamReader(responseRecord.GetResponseStream()))
          {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
              if (line.Contains("Job[24]"))
              {
                // Reassigning line means the later checks in this pass test the cleaned value
                // rather than the raw script line.
                line = GetValueRO2ColRow(line.Replace("Job[24]", ""));
                job.User = line;
              }

              if (line.Contains("sJobType[\"1\"]"))
              {
                job.Type = Enum_JobTypes.Copy;
              }

              if (line.Contains("sJobType[\"2\"]"))
              {
                job.Type = Enum_JobTypes.Print;
              }

              if (line.Contains("sJobType[\"16\"]"))
              {
                job.Type = Enum_JobTypes.Print;
              }

              // Runs after the Print checks, so a line containing any of these codes, including
              // "16", leaves Type as Fax.
              if (line.Contains("sJobType[\"11\"]") || line.Contains("sJobType[\"12\"]") || line.Contains("sJobType[\"16\"]") || line.Contains("sJobType[\"21\"]"))
              {
                job.Type = Enum_JobTypes.Fax;
              }

              if (line.Contains("Job[5]"))
              {
                line = GetValueRO2ColRow(line.Replace("Job[5]", ""));
                job.Title = line;
              }

              if (line.Contains("Job[23]"))
              {
                // Spaces are kept here, unlike GetValueRO2ColRow, so the date and the time can be
                // split on the first space.
                line = line.Replace("Job[23]", "").Replace("RO2ColRow(", "").Replace(")", "").Replace(",", "").Replace("\"", "").Replace(";", "");
                _trace.Write("[*KBF]:DATAS");
                string[] splitedLine = line.Split(' ');
                string[] splitedDate = splitedLine[0].Split('/');
                // Reorders a day/month/year date to year/month/day and appends the time, so
                // Convert.ToDateTime reads it the same regardless of culture order; fewer than
                // three date parts throws out of StartCollect.
                string finalDate = splitedDate[2] + "/" + splitedDate[1] + "/" + splitedDate[0] + " " + splitedLine[1];

                job.Time = Convert.ToDateTime(finalDate);
                _trace.Write("[DATA]: " + job.Time.ToString());
                _trace.Write("FIM [*KBF]:DATAS");
              }

              if (line.Contains("Job[57]"))
              {
                line = GetValueRO2ColRow(line.Replace("Job[57]", ""));

                // An empty count becomes 0 so Convert.ToInt32 does not throw.
                if (line == "")
                {
                  line = "0";
                }

                job.PagesMono = Convert.ToInt32(line);
              }

              if (line.Contains("Dist[16]"))
              {
                line = GetValueRO2ColRow(line.Replace("Dist[16]", ""));
                if (line.Contains("/"))
                {
                  // Keeps the part before the slash with any plus signs removed, so "+3/5" becomes
                  // 3.
                  line = line.Replace("+", "").Split('/')[0];

                  if (line == "")
                  {
                    line = "0";
                  }

                  job.Sets = Convert.ToInt32(line);
                }
              }
            }
          }

          // Strict comparison: a job with exactly the recorded time is treated as already billed.
          if (dataUltimaBilhetagem < job.Time)
          {
            fileKBF.AddJob(job);

            if(job.Time > LastDayBiled)
            {
              LastDayBiled = job.Time;
            }
          }
        }

        if (fileKBF.JobsList.Count > 0)
        {
          _trace.Write("Foram entrados " + fileKBF.JobsList.Count + " dados de bilhetagem...");
          CreateKBFFile(fileKBF, LastDayBiled);
        }
        else
        {
          _trace.Write("Não foi encontrado dados de bilhetagem");
        }

        // Set only on success; an exception leaves IsProcessing true.
        this.IsProcessing = false;

      }
      finally
      {
        ServicePointManager.ServerCertificateValidationCallback -= ServerCertificateValidation;
      }
    }

    /// <summary>
    /// Sends the file through the protocol client and, when the returned string is not one of the
    /// three listed values, writes dataBilhetagem under this serial in the log, creating the log
    /// when absent.
    /// </summary>
    private void CreateKBFFile(File_KBF fileKBF, DateTime dataBilhetagem)
    {
      _trace.Write("Gerando KBF....");
      string result = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(fileKBF, false, _trace);
      _trace.Write("KBF gerado...");
      if (result != "Sem jobs na lista" && result != "" && result != "hasSended")
      {
        XmlDocument xml = new XmlDocument();
        XmlNode nodeAux;

        XmlDocument xmlDocumentAux = new XmlDocument();

        // When the log exists, the stored time for this serial is reloaded and the entry is
        // rewritten only if the new time is later.
        if (File.Exists(logBilhetagemPath))
        {
          xmlDocumentAux = new XmlDocument();
          xmlDocumentAux.Load(logBilhetagemPath);
          foreach (XmlElement element in xmlDocumentAux.GetElementsByTagName("JobBilling"))
          {
            if (element.GetAttributeNode("SerialNumber").Value == this._printer.SerialNumber)
            {
              XmlNode BillingData = element.GetElementsByTagName("Data")[0];
              DateTime DataBilhetagem = Convert.ToDateTime(BillingData.InnerText);
              dataUltimaBilhetagem = DataBilhetagem;
            }
          }

          if (dataUltimaBilhetagem < dataBilhetagem)
          {
            try
            {
              xml.Load(logBilhetagemPath);

              // Updates the matching entry and stops, or on reaching the last entry without a
              // match appends a new JobBilling with this serial under the Billing root.
              foreach (XmlElement jobBilling in xml.GetElementsByTagName("JobBilling"))
              {
                if (jobBilling.GetAttributeNode("SerialNumber").Value == this._printer.SerialNumber)
                {
                  jobBilling.GetElementsByTagName("Data")[0].InnerText = dataBilhetagem.ToString();
                  break;
                }
                else
                {
                  if (jobBilling == xml.GetElementsByTagName("JobBilling")[xml.GetElementsByTagName("JobBilling").Count - 1])
                  {
                    XmlNode node = xml.GetElementsByTagName("Billing")[0];

                    nodeAux = xml.CreateElement("JobBilling");
                    XmlAttribute attribute = xml.CreateAttribute("SerialNumber");
                    attribute.Value = this._printer.SerialNumber;
                    nodeAux.Attributes.Append(attribute);
                    node.AppendChild(nodeAux);

                    XmlNode auxNode = xml.CreateElement("Data");
                    auxNode.InnerText = dataBilhetagem.ToString();
                    nodeAux.AppendChild(auxNode);
                    xml.AppendChild(node);
                  }
                }
              }

              _trace.Write("[LOG'S BILLING]");
              foreach (XmlElement jobBilling in xml.GetElementsByTagName("JobBilling"))
              {
                _trace.Write(jobBilling.InnerXml);
              }
              _trace.Write("[\\LOG'S BILLING]");
            }
            catch (Exception ex)
            {
              _trace.Write("[Para atualizar]: Ocorreu um erro ao tentar montar o  xml de log");
            }


            try
            {
              if (!Directory.Exists(logBilhetagemFolder))
              {
                Directory.CreateDirectory(logBilhetagemFolder);
              }

              // Same path as logBilhetagemPath, combined again from the folder.
              xml.Save(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
              _trace.Write("Gerou o arquivo de log");
            }
            catch (Exception ex)
            {
              _trace.Write("Não foi possível gerar o arquivo de log");
            }
          }
        }

        else
        {
          // No log yet: builds a document with a Billing root holding one JobBilling entry for
          // this serial.
          try
          {
            XmlNode node = xml.CreateElement("Billing");

            nodeAux = xml.CreateElement("JobBilling");
            XmlAttribute attribute = xml.CreateAttribute("SerialNumber");
            attribute.Value = this._printer.SerialNumber;
            nodeAux.Attributes.Append(attribute);
            node.AppendChild(nodeAux);

            XmlNode auxNode = xml.CreateElement("Data");
            auxNode.InnerText = dataBilhetagem.ToString();
            nodeAux.AppendChild(auxNode);
            xml.AppendChild(node);
          }
          catch (Exception ex)
          {
          }

          try
          {
            if (!Directory.Exists(logBilhetagemFolder))
            {
              Directory.CreateDirectory(logBilhetagemFolder);
            }

            xml.Save(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
            // In this branch the in-memory time is advanced only after the save succeeds.
            dataUltimaBilhetagem = dataBilhetagem;
            _trace.Write("Gerou o arquivo de log");
          }
          catch (Exception ex)
          {
            _trace.Write("Não foi possível gerar o arquivo de log");
          }
        }
      }
    }


    /// <summary>
    /// Função que pega a última data em que foi bilhetada
    /// </summary>
    /// <returns></returns>
    private XmlDocument GetLastDataBilled()
    {
      // Sets dataUltimaBilhetagem from the Data element of the entry matching this serial; if
      // several match, the last wins, and if none match or the file is missing the current value
      // is kept.
      XmlDocument xmlDocumentAux = new XmlDocument();

      if (File.Exists(logBilhetagemPath))
      {
        xmlDocumentAux = new XmlDocument();
        xmlDocumentAux.Load(logBilhetagemPath);
        foreach (XmlElement element in xmlDocumentAux.GetElementsByTagName("JobBilling"))
        {
          if (element.GetAttributeNode("SerialNumber").Value == this._printer.SerialNumber)
          {
            XmlNode BillingData = element.GetElementsByTagName("Data")[0];
            DateTime DataBilhetagem = Convert.ToDateTime(BillingData.InnerText);
            dataUltimaBilhetagem = DataBilhetagem;
          }
        }
      }
      else
      {
        _trace.Write("Não existe o arquivo, não tenta obter a última data em que foi bilhetada");
      }
      return xmlDocumentAux;
    }

    /// <summary>
    /// Função que retira o valor a ser bilhetado
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string GetValueRO2ColRow(string value)
    {
      // Removes the wrapper call, quotes, commas, semicolons and every space, so RO2ColRow("12");
      // gives 12 but values with spaces come back joined.
      return value.Replace("Job[24]", "").Replace("RO2ColRow(", "").Replace(" ", "").Replace(")", "").Replace(",", "").Replace("\"", "").Replace(";", "");
    }
  }
}
