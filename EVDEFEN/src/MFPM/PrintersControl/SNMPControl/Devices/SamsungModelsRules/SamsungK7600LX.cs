/*
 * Reads page counters for a Samsung MultiXpress K7600LX from its counters web page rather than by
 * SNMP. GetCountersList loads the page with HttpInspector into an HtmlAgilityPack document. It
 * then reads the second-to-last child node of one total row and two fax rows by element id. It
 * returns at most two counters, each added only when its total is above zero. A failed page
 * request returns an empty list.
 */
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.SamsungModelsRules
{
    /// <summary>    
    /// Regras de leitura de contadores da Samsung MultiXpress K7600LX
    /// </summary>
    public class SamsungK7600LX : ISamsungCounterBehavior
    {
        /// <summary>
        /// Used only to build UrlCounters.
        /// </summary>
        private string IpAddress;
        private string UrlCounters;
        /// <summary>
        /// GetCountersList calls Write on this object before anything else, so a null trace makes
        /// that call throw.
        /// </summary>
        private Trace Trace = null;

        /// <summary>
        /// Inicializa uma nova instância da classe SamsungK7600LX com parâmetros genéricos
        /// </summary>
        public SamsungK7600LX(string ip, string community, Trace trace)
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
            List<Counter> list              = new List<Counter>();

            HttpInspector httpInserctor     = new HttpInspector(UrlCounters);
            HtmlAgilityPack.HtmlDocument hmlDoc = new HtmlAgilityPack.HtmlDocument();

            Counter counterGeneral     = new Counter(CounterType.General);
            Counter counterFax         = new Counter(CounterType.Scan);

            try
            {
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

            try
            {
                // The page is requested and parsed a second time, replacing the first document. If
                // this request throws, the empty list is returned without any trace output.
                hmlDoc.LoadHtml(httpInserctor.RequestHTML());
            }
            catch
            {
                return list;
            }
                        
            // This lookup has no null check, so a missing element throws out of GetCountersList.
            // ChildNodes includes text nodes, and the Count - 2 index below counts them too.
            var result  = hmlDoc.GetElementbyId("swstable_counterTotalList_expandTR_2").ChildNodes;            

            try
            {
                // Takes the second-to-last child node; for example, a row with 9 child nodes is
                // read at index 7. A parse failure is ignored, leaving Mono at whatever value the
                // Counter was created with.
                counterGeneral.Mono     = Convert.ToInt32(result[result.Count - 2].InnerText);
            }
            catch
            {                
            }
            // The general total is the mono count alone, because no colour figure is read for this
            // row.
            counterGeneral.Total = counterGeneral.Mono;

            if (counterGeneral.Total > 0)
            {
                list.Add(counterGeneral);
            }

            // With ?. a missing row leaves result null, so the indexer throws inside the try and
            // that count is skipped.
            result              = hmlDoc.GetElementbyId("swstable_counterFaxList_expandTR_0")?.ChildNodes;

            try
            {
                counterFax.Mono         = Convert.ToInt32(result[result.Count - 2].InnerText);
            }
            catch
            {                
            }

            result = hmlDoc.GetElementbyId("swstable_counterFaxList_expandTR_1")?.ChildNodes;

            try
            {
                counterFax.Color        = Convert.ToInt32(result[result.Count - 2].InnerText);
            }
            catch
            {                
            }

            // The scan counter's total adds both fax-list rows. The counter is added only when
            // this sum is above zero.
            counterFax.Total = counterFax.Mono + counterFax.Color;

            if (counterFax.Total > 0)
            {
                list.Add(counterFax);
            }

            return list;
        }        
    }
}
