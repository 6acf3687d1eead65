/*
 * Reads an Epson device's page counters over SNMP and returns them as a list of Counter objects,
 * one per counter type. The device address and community string come from the constructor, and
 * every Snmp.ReadOID call uses them. Each counter is read as text and parsed to an int. It is
 * added to the list only when its Total is above zero; otherwise the shared trace logs the failure
 * together with the current thread ID. Where a color count is read, the mono count is derived by
 * subtracting color from total.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System.Collections.Generic;
using System.Threading;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.EpsonModelsRules
{
    public partial class EpsonDefault : IDeviceModel
    {
        #region atributos

        /// <summary>
        /// Used only when a counter ends with a zero or unparsable Total. It must be non-null
        /// whenever that can happen, or the Write call throws.
        /// </summary>
        private Trace _trace = null;
        private string _ip = "";
        private string _community = "";

        #endregion


        #region construtores

        /// <summary>
        /// Only stores the connection settings and trace; no SNMP read happens until
        /// GetCountersList is called.
        /// </summary>
        public EpsonDefault(string ip, string community, Trace trace)
        {
            _ip = ip;
            _community = community;
            _trace = trace;
        }

        #endregion

        #region metodos

        public List<Counter> GetCountersList()
        {
            // Every read reuses these two locals. A failed TryParse sets _value to 0, so each
            // assignment checks _resultParse before copying _value into a counter.
            int _value = 0;
            bool _resultParse = false;
            List<Counter> _CounterList = new List<Counter>();

            //Contador Total

            Counter _cp = new Counter(CounterType.General);
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out _value);
            if (_resultParse) _cp.Total = _value;

            // Mono starts as Total, so if the color read below fails, every page is reported as
            // mono.
            _cp.Mono = _cp.Total;

            //Contagem Colorida
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.27.1.1.4.1.1"), out _value);
            if (_resultParse)
            {
                _cp.Color = _value;
                // Example: Total 1000 and Color 300 give Mono 700.
                _cp.Mono = _cp.Total - _cp.Color;
            }

            //Adiciona somente se o SNMP conseguir achar o número de páginas geral...
            if (_cp.Total > 0) _CounterList.Add(_cp);
            else _trace.Write($"Thread ID = {Thread.CurrentThread.ManagedThreadId}. Erro ao pegar o contador geral Epson.");


            // Each section creates a new Counter, so the entry already added to the list is not
            // changed by the reads that follow.
            _cp = new Counter(CounterType.Print);
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.7"), out _value);
            if (_resultParse) _cp.Total = _value;

            //Adiciona somente se o SNMP conseguir achar o número de páginas...
            if (_cp.Total > 0) _CounterList.Add(_cp);
            else _trace.Write($"\r\nThread ID = {Thread.CurrentThread.ManagedThreadId}. Erro ao pegar o contador de impressões Epson.");


            _cp = new Counter(CounterType.Copy);
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.3"), out _value);
            if (_resultParse) _cp.Total = _value;

            //Adiciona somente se o SNMP conseguir achar o número de páginas...
            if (_cp.Total > 0) _CounterList.Add(_cp);
            else _trace.Write($"\r\nThread ID = {Thread.CurrentThread.ManagedThreadId}. Erro ao pegar o contador de copias Epson");


            _cp = new Counter(CounterType.A4);
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.6.1.1.4.1.3"), out _value);
            if (_resultParse) _cp.Total = _value;

            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.6.1.1.5.1.3"), out _value);
            if (_resultParse) _cp.Color = _value;

            // Unlike the General counter, Mono is computed even when the color read failed; Color
            // then keeps the Counter's initial value. Example: Total 400 and Color 150 give Mono
            // 250.
            _cp.Mono = _cp.Total - _cp.Color;

            //Adiciona somente se o SNMP conseguir achar o número de páginas...
            if (_cp.Total > 0) _CounterList.Add(_cp);
            else _trace.Write($"\r\nThread ID = {Thread.CurrentThread.ManagedThreadId}. Erro ao pegar o contador A4 Epson.");


            _cp = new Counter(CounterType.Letter);
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.6.1.1.4.1.1"), out _value);
            if (_resultParse) _cp.Total = _value;

            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.6.1.1.5.1.1"), out _value);
            if (_resultParse) _cp.Color = _value;

            _cp.Mono = _cp.Total - _cp.Color;

            //Adiciona somente se o SNMP conseguir achar o número de páginas...
            if (_cp.Total > 0) _CounterList.Add(_cp);
            else _trace.Write($"\r\nThread ID = {Thread.CurrentThread.ManagedThreadId}. Erro ao pegar o contador Carta Epson.");


            _cp = new Counter(CounterType.Oficio);
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.6.1.1.4.1.2"), out _value);
            if (_resultParse) _cp.Total = _value;

            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.6.1.1.5.1.2"), out _value);
            if (_resultParse) _cp.Color = _value;

            _cp.Mono = _cp.Total - _cp.Color;

            //Adiciona somente se o SNMP conseguir achar o número de páginas...
            if (_cp.Total > 0) _CounterList.Add(_cp);
            else _trace.Write($"\r\nThread ID = {Thread.CurrentThread.ManagedThreadId}. Erro ao pegar o contador Oficio Epson.");


            _cp = new Counter(CounterType.A5);
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.6.1.1.4.1.13"), out _value);
            if (_resultParse) _cp.Total = _value;

            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.6.1.1.5.1.13"), out _value);
            if (_resultParse) _cp.Color = _value;

            _cp.Mono = _cp.Total - _cp.Color;

            //Adiciona somente se o SNMP conseguir achar o número de páginas...
            if (_cp.Total > 0) _CounterList.Add(_cp);
            else _trace.Write($"\r\nThread ID = {Thread.CurrentThread.ManagedThreadId}. Erro ao pegar o contador A5 Epson.");


            //Contador Scan           
            _cp = new Counter(CounterType.Scan);
            // Scan follows the General pattern: Mono is set only when the color read parses,
            // otherwise it keeps the Counter's initial value.
            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.4.2.6.1.1.4.3.1"), out _value);
            if (_resultParse) _cp.Total = _value;

            _resultParse = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.4.2.6.1.1.7.3.1"), out _value);
            if (_resultParse)
            {
                _cp.Color = _value;
                _cp.Mono = _cp.Total - _cp.Color;
            }

            //Adiciona somente se o SNMP conseguir achar o número de páginas total...
            if (_cp.Total > 0) _CounterList.Add(_cp);
            else _trace.Write($"Thread ID = {Thread.CurrentThread.ManagedThreadId}. Erro ao pegar o contador geral Epson.");
            // Holds only counters whose Total was positive, in the order they were read; the list
            // may be empty but is never null.
            return _CounterList;
        }

        #endregion
    }
}
