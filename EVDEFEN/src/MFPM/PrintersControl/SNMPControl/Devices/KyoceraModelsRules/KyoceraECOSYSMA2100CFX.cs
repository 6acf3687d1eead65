/*
 * Reads page counters for this Kyocera model over SNMP and returns them as one general Counter.
 * Two OID reads give the mono and total counts, and color is derived as their difference. The
 * counter is returned only when the total is positive. A Trace writer is created on the first call
 * and kept for later ones.
 */
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    partial class KyoceraECOSYSMA2100CFX : IKyoceraCounterBehavior
    {
        private String IpAdress = "";
        private String Community = "";
        /// <summary>
        /// Stays null until GetCountersList first runs, then is reused by this instance.
        /// </summary>
        private Trace trace = null;

        public KyoceraECOSYSMA2100CFX(String ip, String community)
        {
            IpAdress = ip;
            Community = community;
        }

        public List<Counter> GetCountersList()
        {
            if(trace == null)
            {
                trace = new Trace(Settings_MFPM.Instance.TraceFolder, "Arquivo da imp (ecosys ma2100cfx)");
            }

            trace.Write("Iniciando no método...");
            
            List<Counter> retorno = new List<Counter>();            

            bool tryparse = false;
            int aux = 0;

            // Declaração de contadores
            Counter counterGeral = new Counter(CounterType.General);
            Counter countImpressoes = new Counter(CounterType.General);

            //Pega status de contadores
            tryparse = int.TryParse(Snmp.ReadOID(IpAdress, Community,
                                                  ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.1"),
                                                  out aux);
            // TryParse sets aux to 0 on failure, so this check keeps a failed or non-numeric read
            // from overwriting Mono.
            if (tryparse)
            {
                countImpressoes.Mono = aux;
                trace.Write("Contador mono: " + countImpressoes.Mono.ToString());
            }

            //Pega status de contadores
            tryparse = int.TryParse(Snmp.ReadOID(IpAdress, Community,
                                                  ".1.3.6.1.4.1.1347.43.10.1.1.12.1.1"),
                                                  out aux);
            if (tryparse)
            {
                countImpressoes.Total = aux;
                trace.Write("Contador total: " + countImpressoes.Total.ToString());
            }

            //Gera o contador de cores
            countImpressoes.Color = countImpressoes.Total - countImpressoes.Mono;
            // Computed even when a read failed. With a total of 1500 and mono of 900, color is
            // 600. If a read failed, whatever value the Counter constructor set is used in its
            // place.
            trace.Write("Contador color: " + countImpressoes.Color.ToString());

            //Verifica se é valido e adiciona na lista de retorno
            if (countImpressoes.Total > 0)
                retorno.Add(countImpressoes);

            // Empty when the total read failed or gave zero or less.
            return retorno;
        }
    }
}
