/*
 * Reads page counters for a Samsung MultiXpress X7500LX by parsing its counters web page with
 * HtmlAgilityPack. Two total rows give the mono and colour figures of a general counter, and two
 * fax rows give those of a scan counter. All figures are read at fixed child positions. Each
 * failed figure is traced and skipped, and a counter is returned only when its total is above
 * zero. The result holds zero, one or two counters.
 */
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.SamsungModelsRules
{
    /// <summary>    
    /// Regras de leitura de contadores da Samsung MultiXpress X7500LX
    /// </summary>
    public class SamsungX7500LX : ISamsungCounterBehavior
    {
        private string IpAddress;
        private string UrlCounters;
        /// <summary>
        /// GetCountersList writes to this trace at almost every step, so it must not be null.
        /// </summary>
        private Trace Trace = null;

        /// <summary>
        /// Inicializa uma nova instância da classe SamsungX7500LX com parâmetros genéricos
        /// </summary>
        public SamsungX7500LX(string ip, string community, Trace trace)
        {
            Trace = trace;

            IpAddress = ip;
            UrlCounters = "http://" + IpAddress + "/sws.application/information/countersView.sws";
        }

        /// <summary>
        /// Obtem lista de contadores da impressora
        /// </summary>
        public List<Counter> GetCountersList()
        {
            Trace.Write("Lendo dados de contadores...");
            List<Counter> list = new List<Counter>();

            HttpInspector httpInserctor = new HttpInspector(UrlCounters);
            HtmlAgilityPack.HtmlDocument hmlDoc = new HtmlAgilityPack.HtmlDocument();

            Counter counterGeneral = new Counter(CounterType.General);
            Counter counterFax = new Counter(CounterType.Scan);
            try
            {
                // A failed request or load is traced inside an [ERROR] block and yields an empty
                // list.
                hmlDoc.LoadHtml(httpInserctor.RequestHTML());
            }
            catch (Exception ex)
            {
                Trace.Write("[ERROR]");
                Trace.Write("Não foi possível obter os contadores");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
                Trace.Write("[/ERROR]");

                return list;
            }

            // Total rows 1 and 3 provide mono and colour. Neither lookup has a null check, so a
            // missing element throws out of the method.
            var result = hmlDoc.GetElementbyId("swstable_counterTotalList_expandTR_1").ChildNodes;

            try
            {
                Trace.Write("Obtendo contador mono...");
                // Child index 8 counts the text nodes HtmlAgilityPack keeps between cells, so any
                // change to the row's markup shifts which node is read. On failure, the error is
                // traced and Mono keeps its initial value.
                counterGeneral.Mono = Convert.ToInt32(result[8].InnerText);
                Trace.Write("[Contador Mono]: "+counterGeneral.Mono.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write("Não foi possível obter os contadores mono");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }

            result = hmlDoc.GetElementbyId("swstable_counterTotalList_expandTR_3").ChildNodes;

            try
            {
                Trace.Write("Obtendo contador color...");
                counterGeneral.Color    = Convert.ToInt32(result[8].InnerText);
                Trace.Write("[Contador Color]: " + counterGeneral.Color.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write("Não foi possível obter os contadores color");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }

            // Example: mono 1200 and colour 300 give a general total of 1500, and the counter is
            // added. A total of 0 or less leaves it out.
            counterGeneral.Total = counterGeneral.Mono + counterGeneral.Color;

            if (counterGeneral.Total > 0)
            {
                list.Add(counterGeneral);
            }

            // Fax rows are read at child index 4. With ?. a missing row makes the indexer throw
            // inside the try, so the failure is only traced.
            result = hmlDoc.GetElementbyId("swstable_counterFaxList_expandTR_0")?.ChildNodes;

            try
            {
                counterFax.Mono = Convert.ToInt32(result[4].InnerText);
            }
            catch (Exception ex)
            {
                Trace.Write("Não foi possível obter os contadores scan mono");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }

            result = hmlDoc.GetElementbyId("swstable_counterFaxList_expandTR_1")?.ChildNodes;

            try
            {
                counterFax.Color = Convert.ToInt32(result[4].InnerText);
            }
            catch (Exception ex)
            {
                Trace.Write("Não foi possível obter os contadores scan color");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }

            // The scan total is mono plus colour, and like the general counter it is added only
            // when positive.
            counterFax.Total = counterFax.Mono + counterFax.Color;

            if (counterFax.Total > 0)
            {
                list.Add(counterFax);
            }

            return list;
        }
    }
}
