/*
 * TimerTicks reuses the SnmpAsnUnsignedInteger coding; both constructors only switch the tag byte
 * to TimerTicks.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   internal class SnmpAsnTimerTicks : SnmpAsnUnsignedInteger {
      public SnmpAsnTimerTicks() {
         _tag = SnmpAsnType.TimerTicks;
      }

      public SnmpAsnTimerTicks(uint timerticks):base(timerticks) {
         _tag = SnmpAsnType.TimerTicks;
      }
   }
}
