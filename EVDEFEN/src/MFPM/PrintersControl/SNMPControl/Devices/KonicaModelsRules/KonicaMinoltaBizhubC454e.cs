/*
 * Reads a Konica Minolta device's page counters over SNMP and returns them as a list of Counter
 * objects. The device address and community string come from the constructor; the trace file is
 * created on the first call. Some counters take Total from a single read. Others, such as
 * A3AndBiggerSizes, Print and Copy, build Total by summing mono and color reads. The General
 * counter reads Total and derives Color by subtracting a summed mono count. Failed reads are not
 * logged as errors here; a counter that ends without a positive Total is simply left out.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KonicaModelsRules
{
    public partial class KonicaMinoltaBizhubC454e : IKonica
    {
        #region atributos 
        private string IPAddress = "";
        private string Community = "";
        /// <summary>
        /// Stays null until GetCountersList first runs, because the constructor takes no trace;
        /// later calls reuse the same instance.
        /// </summary>
        private Trace trace = null;
        #endregion

        #region construtores
        /// <summary>
        /// Only stores the connection settings; no SNMP read happens here.
        /// </summary>
        public KonicaMinoltaBizhubC454e(string iPAddress, string Community)
        {
            this.IPAddress = iPAddress;
            this.Community = Community;
        }
        #endregion

        #region métodos
        public List<Counter> GetCountersList()
        {
            if (trace == null)
            {
                trace = new Trace(Settings_MFPM.Instance.TraceFolder, "Arquivo da imp (bizhub c454e)");
            }
            trace.Write("Iniciando no método...");

            List<Counter> _CounterList = new List<Counter>();
            int _value = 0;
            bool _resultParse = false;
            // Collects three mono reads for the General counter. It stays separate from _cp.Mono
            // so that the sum reaches the counter only when the third read parses.
            int _monoSum = 0;

            Counter _cp = new Counter(CounterType.General);
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out _value);
            if (_resultParse) _cp.Total = _value;

            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.1.1"), out _value);
            if (_resultParse)
            {
                _monoSum += _value;
                // Logs the running sum, not the single value just read.
                trace.Write("'COPY COUNTER BLACK' (Contador 'General'): " + _monoSum.ToString());
            }

            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.1.2"), out _value);
            if (_resultParse)
            {
                _monoSum += _value;
                trace.Write("'PRINT COUNTER BLACK' (Contador 'General'): " + _monoSum.ToString());
            }

            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.3.1.7.1"), out _value);
            if (_resultParse)
            {
                _monoSum += _value;
                // Mono is assigned only here, so if this third read fails, the first two values
                // are dropped and Mono keeps the Counter's initial value.
                _cp.Mono = _monoSum;
                trace.Write("Contador 'Mono' do contador 'General': " + _cp.Mono.ToString());
            }

            // Color is derived, not read. Example: Total 5000 and mono reads 1200, 800 and 500
            // give Mono 2500 and Color 2500.
            _cp.Color = _cp.Total - _cp.Mono;
            trace.Write("Contador 'Color' do contador 'General': " + _cp.Color.ToString());

            // All three values must be positive. A device with no color pages, or one whose Total
            // does not exceed the mono sum, gets no General entry.
            if ((_cp.Total > 0 && _cp.Mono > 0 && _cp.Color > 0))
            {
                trace.Write("Entrou no 'if' final do contador 'General'");
                _CounterList.Add(_cp);
            }

            _cp = new Counter(CounterType.A3AndBiggerSizes);
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.7.1.1"), out _value);
            if (_resultParse)
            {
                // The first read assigns and the second adds onto the property, so if the first
                // read fails, the second adds to the Counter's initial value.
                _cp.Mono = _value;
                trace.Write("Entrou na primeira MIB do contador 'mono' do contador 'A3AndBigger'! O valor que trouxe é: " + _cp.Mono.ToString());
            }

            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.7.1.2"), out _value);
            if (_resultParse)
            {
                _cp.Mono = _cp.Mono + _value;
                trace.Write("Entrou na segunda MIB do contador 'mono' do contador 'A3AndBigger'! O valor que trouxe é: " + _cp.Mono.ToString());
            }

            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.7.2.1"), out _value);
            if (_resultParse)
            {
                _cp.Color = _value;
                trace.Write("Entrou na primeira MIB do contador 'color' do contador 'A3AndBigger'! O valor que trouxe é: " + _cp.Color.ToString());
            }

            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.7.2.2"), out _value);
            if (_resultParse)
            {
                _cp.Color = _cp.Color + _value;
                trace.Write("Entrou na segunda MIB do contador 'color' do contador 'A3AndBigger'! O valor que trouxe é: " + _cp.Color.ToString());
            }

            // Total is the sum of the four reads. Example: Mono 30 + 20 and Color 10 + 5 give
            // Total 65.
            _cp.Total = _cp.Mono + _cp.Color;
            trace.Write("Contador 'Total' do contador 'A3AndBigger'): " + _cp.Total.ToString());
            if (_cp.Total > 0) _CounterList.Add(_cp);


            _cp = new Counter(CounterType.Duplex);
            // Duplex fills only Total; Mono and Color keep their initial values.
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.1.3.0"), out _value);
            if (_resultParse)
            {
                _cp.Total = _value;
                trace.Write("Contador 'Total' do contador 'Duplex'): " + _cp.Total.ToString());
            }
            if (_cp.Total > 0) _CounterList.Add(_cp);

            _cp = new Counter(CounterType.Scan);
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.1.5.0"), out _value);
            if (_resultParse)
            {
                _cp.Total = _value;
                trace.Write("Contador 'Total' do contador 'Scan'): " + _cp.Total.ToString());
                // All scanned pages count as mono; Color is not set.
                _cp.Mono = _cp.Total;
                trace.Write("Contador 'Mono' do contador 'Scan'): " + _cp.Mono.ToString());
            }
            if (_cp.Total > 0) _CounterList.Add(_cp);

            _cp = new Counter(CounterType.Print);
            // Reads the same OID as the second mono read of General, so Print.Mono matches that
            // part of the General sum when both reads return the same number.
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.1.2"), out _value);
            if (_resultParse)
            {
                _cp.Mono = _value;
                trace.Write("Contador 'Mono' do contador 'Print'): " + _cp.Mono.ToString());
            }
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.2.2"), out _value);
            if (_resultParse)
            {
                _cp.Color = _value;
                trace.Write("Contador 'Color' do contador 'Print'): " + _cp.Color.ToString());
            }
            _cp.Total = _cp.Mono + _cp.Color;
            trace.Write("Contador 'Total' do contador 'Print'): " + _cp.Total.ToString());
            if (_cp.Total > 0) _CounterList.Add(_cp);


            _cp = new Counter(CounterType.Copy);
            // Reads the same OID as the first mono read of General.
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.1.1"), out _value);
            if (_resultParse)
            {
                _cp.Mono = _value;
                trace.Write("Contador 'Mono' do contador 'Copy'): " + _cp.Mono.ToString());
            }
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.2.1"), out _value);
            if (_resultParse)
            {
                _cp.Color = _value;
                trace.Write("Contador 'Color' do contador 'Copy'): " + _cp.Color.ToString());
            }
            _cp.Total = _cp.Mono + _cp.Color;
            trace.Write("Contador 'Total' do contador 'Copy'): " + _cp.Total.ToString());
            if (_cp.Total > 0) _CounterList.Add(_cp);

            _cp = new Counter(CounterType.A3);
            // Each paper-size counter fills only Total from one read; Mono and Color are not set.
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.4.1.5.1.1"), out _value);
            if (_resultParse)
            {
                _cp.Total = _value;
                trace.Write("Contador 'Total' do contador 'A3'): " + _cp.Total.ToString());
            }
            if (_cp.Total > 0) _CounterList.Add(_cp);

            _cp = new Counter(CounterType.A4);
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.4.1.5.1.3"), out _value);
            if (_resultParse)
            {
                _cp.Total = _value;
                trace.Write("Contador 'Total' do contador 'A4'): " + _cp.Total.ToString());
            }
            if (_cp.Total > 0) _CounterList.Add(_cp);

            _cp = new Counter(CounterType.A5);
            _resultParse = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.4.1.5.1.5"), out _value);
            if (_resultParse)
            {
                _cp.Total = _value;
                trace.Write("Contador 'Total' do contador 'A5'): " + _cp.Total.ToString());
            }
            if (_cp.Total > 0) _CounterList.Add(_cp);
            // The list may be empty but is never null; counters with no positive Total are left
            // out without any trace entry.
            return _CounterList;

        }

        #endregion

    }
}
