/*
 * Reads one total page counter for this Kyocera model over SNMP and returns it as a general
 * Counter, with Mono and Total both set to that value.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS4100DN : IKyoceraCounterBehavior
    {
        private string _ip;
        private string _community;

        public KyoceraFS4100DN(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> lisRetorno = new List<Counter>();
            // Declarações
            int aux = 0;
            bool tryparse = false;
            Counter counterImpressoes = new Counter(CounterType.General);
            //Ler os contadores
            tryparse = int.TryParse(Snmp.ReadOID(_ip, _community,
                                   ".1.3.6.1.4.1.1347.43.10.1.1.12.1.1"), out aux);
            if (tryparse)
            {
                counterImpressoes.Mono = aux;
                // The same reading fills both fields, so this model's count is treated as all
                // mono, and Color is not set here.
                counterImpressoes.Total = aux;
            }
            //Verifica se é valido e adiciona na lista de retorno
            if (counterImpressoes.Total > 0)
                lisRetorno.Add(counterImpressoes);
            // Empty when the read fails or returns zero or less.
            return lisRetorno;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
        }
    }
}
