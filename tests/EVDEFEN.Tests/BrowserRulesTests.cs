using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// GetDevice on the stand-in printers whose rules read their web pages in headless Chromium
    /// (PuppeteerSharp): the SNMP data in stubs/printers and the pages in stubs/printer_web/.
    /// </summary>
    public class BrowserRulesTests
    {
        /// <summary>The printer as the counters job reads it: found for KCF, then its counters.</summary>
        private static Device ReadCounters(string ip)
        {
            Sandbox.Use();
            Device device = Device.GetDevice(ip, "public", new Device.DeviceCollectRules { CollectDeviceToKCF = true });
            device.CountersList = device.GetCountersList();
            return device;
        }

        [Fact]
        public void CanonIpf780CounterIsReadFromItsCounterPage()
        {
            Device device = ReadCounters("127.0.0.30");
            Assert.IsType<Canon>(device);
            Assert.Equal("iPF780", device.Model);
            Assert.Equal("AAK05123", device.SerialNumber);
            Counter general = Assert.Single(device.CountersList);
            Assert.Equal(CounterType.General, general.Type);
            Assert.Equal(1921, general.Total);
            Assert.Equal(1921, general.Mono);
        }

        [Fact]
        public void HoneywellModelSerialAndCounterComeFromItsPages()
        {
            Device device = ReadCounters("127.0.0.25");
            Assert.IsType<Honeywell>(device);
            Assert.Equal(Enum_Manufacturers.Honeywell, device.Manufacturer);
            Assert.Equal("PM43", device.Model);
            Assert.Equal("17250042", device.SerialNumber);
            Counter general = Assert.Single(device.CountersList);
            Assert.Equal(48213, general.Total);
            Assert.Equal(48213, general.Mono);
        }
    }
}
