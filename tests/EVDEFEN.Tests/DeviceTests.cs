using System.Collections.Generic;
using System.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// GetDevice against the SNMP stand-in printers of stubs/printers (started by tests/run); the
    /// expected values are those of their data files.
    /// </summary>
    public class DeviceTests
    {
        private static Device Read(string ip)
        {
            Sandbox.Use();
            Device.DeviceCollectRules rules = new Device.DeviceCollectRules { CollectDeviceToKSF = true, CollectDeviceToKMF = true };
            return Device.GetDevice(ip, "public", rules);
        }

        [Fact]
        public void HpIsReadThroughItsMfpCountersRule()
        {
            Device device = Read("127.0.0.11");
            Assert.IsType<HP>(device);
            Assert.Equal(Enum_Manufacturers.HP, device.Manufacturer);
            Assert.Equal("LaserJet M3035 MFP", device.Model);
            Assert.Equal("CNB1234567", device.SerialNumber);
            Assert.Equal("00:1B:78:A1:B2:C3", device.MACAddress);
            Assert.Equal("NPI1A2B3C", device.HostName);
            Assert.False(device.IsColor);
            Assert.Equal(123456, device.CountersList.Find(c => c.Type == CounterType.TotalPageCounter).Mono);
            Assert.Equal(23456, device.CountersList.Find(c => c.Type == CounterType.CounterCopy).Total);
            Assert.Equal(1234, device.CountersList.Find(c => c.Type == CounterType.Duplex).Total);
            Assert.Equal(60, device.Toner.LevelTonerBlack);
            Assert.Equal(50, device.MPLife);
            // A supply without a capacity has no percent.
            Assert.Equal(-1, new Supply { Level = 40 }.CalcStatusSupply());

            // A bulk request gets the names that follow.
            List<SnmpVariable> bulk = SnmpManager.GetBulkResponse(new[] { "1.3.6.1.2.1.1.3" }, 2, 0, "127.0.0.11", "public");
            Assert.Equal(new[] { "8640000", "NPI1A2B3C" }, bulk.Select(v => v.Value.ToString()));
        }

        [Fact]
        public void XeroxTonerComesFromItsModelOidAndTheAlertSetsTheStatus()
        {
            Device device = Read("127.0.0.12");
            Assert.IsType<Xerox>(device);
            Assert.Equal("Phaser 3160", device.Model);
            Assert.Equal("LVB123456", device.SerialNumber);
            Assert.Equal(45678, device.CountersList.Find(c => c.Type == CounterType.CounterPrint).Mono);
            Assert.Equal(15, device.Toner.LevelTonerBlack);
            Assert.Equal(Enum_AlertsLevels.Warning, device.Nivel);
            Assert.Equal("Toner low", device.Status);
        }

        [Fact]
        public void KyoceraCountersAndStatusComeFromItsVendorOids()
        {
            Device device = Read("127.0.0.13");
            Assert.IsType<Kyocera>(device);
            Assert.Equal("ECOSYS P2135dn", device.Model);
            Assert.Equal("VCF5Z12345", device.SerialNumber);
            Counter general = Assert.Single(device.CountersList);
            Assert.Equal(34567, general.Total);
            Assert.Equal(40, device.Toner.LevelTonerBlack);
            Assert.Equal(-1, device.Toner.LevelTonerCyan);
            Assert.Equal("Ready to print.", device.Status);
            Assert.Equal(Enum_AlertsLevels.Normal, device.Nivel);

            // A TASKalfa whose host-resources status is 5 (down; the Brother stand-in's) is an error.
            Device taskalfa = new Kyocera { IPAddress = "127.0.0.17", Community = "public", Model = "TASKalfa 2552ci" };
            Enum_AlertsLevels nivel = Enum_AlertsLevels.Normal;
            string status = "";
            taskalfa.GetStatus(ref nivel, ref status);
            Assert.Equal(Enum_AlertsLevels.Error, nivel);
        }

        [Fact]
        public void CanonSplitsMonoAndColourFromItsCounterTable()
        {
            Device device = Read("127.0.0.14");
            Assert.IsType<Canon>(device);
            Assert.Equal("LBP1127C / C1127P", device.Model);
            Assert.Equal("XAB01234", device.SerialNumber);
            Assert.Equal("03.02", device.Firmware);
            Assert.True(device.IsColor);
            Counter general = device.CountersList.Find(c => c.Type == CounterType.All);
            Assert.Equal(8765, general.Mono);
            Assert.Equal(4321, general.Color);
            Assert.Equal(13086, general.Total);
            Assert.Equal(55, device.Toner.LevelTonerBlack);
            Assert.Equal("OK", device.Status);
        }

        [Fact]
        public void NoAgentGivesNoDeviceAndEmptyReadings()
        {
            Sandbox.Use();
            Assert.Null(Device.GetDevice("127.0.0.99", new Device.DeviceCollectRules { CollectDeviceToKCF = true }));
            Assert.Equal("", Snmp.ReadOID("127.0.0.99", "public", ".1.3.6.1.2.1.1.1.0"));
            Assert.Equal("", Snmp.ReadOID("127.0.0.12", "public", ".1.3.6.1.2.1.1.9.9.9"));
        }
    }
}
