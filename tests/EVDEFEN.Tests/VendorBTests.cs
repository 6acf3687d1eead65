using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// GetDevice on the Brother, Samsung, Konica and Epson stand-ins of stubs/printers (started by
    /// tests/run); the expected values follow from their data files through each model's rule.
    /// </summary>
    public class VendorBTests
    {
        private static Device Read(string ip)
        {
            Sandbox.Use();
            Device.DeviceCollectRules rules = new Device.DeviceCollectRules { CollectDeviceToKSF = true, CollectDeviceToKMF = true };
            return Device.GetDevice(ip, "public", rules);
        }

        [Fact]
        public void BrotherCountsThroughBrotherDefaultAndReportsItsEmptyToner()
        {
            Device device = Read("127.0.0.17");
            Assert.IsType<Brother>(device);
            Assert.Equal("HL-5450DN", device.Model);
            Assert.Equal("BRHL5450001", device.SerialNumber);
            Counter general = device.CountersList.Find(c => c.Type == CounterType.General);
            Assert.Equal(24680, general.Total);
            Assert.Equal(24680, general.Mono);
            Assert.Equal(24500, device.CountersList.Find(c => c.Type == CounterType.Print).Total);
            Assert.Equal(0, device.Toner.LevelTonerBlack);
            Assert.Equal(40, device.DrumUnit);
            Assert.Equal(Enum_AlertsLevels.Error, device.Nivel);
            Assert.Equal("Substitua o Cartucho de Toner Preto", device.GetBrothertonerEmpty());
        }

        [Fact]
        public void SamsungCountersComeFromItsModelRuleAndTonersFromTheSuppliesTable()
        {
            Device device = Read("127.0.0.18");
            Assert.IsType<Samsung>(device);
            Assert.Equal("C3060FR", device.Model);
            Assert.Equal("SSC3060001", device.SerialNumber);
            Assert.True(device.IsColor);
            Counter general = device.CountersList.Find(c => c.Type == CounterType.General);
            Assert.Equal(15000, general.Mono);
            Assert.Equal(6500, general.Color);
            Assert.Equal(21500, general.Total);
            Assert.Equal(3200, device.CountersList.Find(c => c.Type == CounterType.Scan).Total);
            Assert.Equal(75, device.Toner.LevelTonerBlack);
            Assert.Equal(50, device.Toner.LevelTonerCyan);
            Assert.Equal(20, device.Toner.LevelTonerYellow);
        }

        [Fact]
        public void KonicaReadsModelTonersAndCountersThroughKonicaDefault()
        {
            Device device = Read("127.0.0.22");
            Assert.IsType<Konica>(device);
            Assert.Equal("MINOLTA bizhub C258", device.Model);
            Assert.Equal("A7R0021012345", device.SerialNumber);
            Assert.Equal("G00-R4", device.Firmware);
            Assert.True(device.IsColor);
            Counter general = device.CountersList.Find(c => c.Type == CounterType.General);
            Assert.Equal(52000, general.Total);
            Assert.Equal(32000, general.Mono);
            Assert.Equal(20000, general.Color);
            Assert.Equal(20000, device.CountersList.Find(c => c.Type == CounterType.Copy).Total);
            Assert.Equal(32000, device.CountersList.Find(c => c.Type == CounterType.Print).Total);
            Assert.Equal(9000, device.CountersList.Find(c => c.Type == CounterType.Scan).Total);
            Assert.Equal(25, device.Toner.LevelTonerBlack);
            Assert.Equal(60, device.Toner.LevelTonerCyan);
            Assert.Equal(80, device.Toner.LevelTonerYellow);
        }

        [Fact]
        public void KonicaWithoutItsCounterTableFallsBackToKonicaDefault2()
        {
            // The Brother stand-in is a mono printer without the Konica counter table.
            Sandbox.Use();
            Konica konica = new Konica { IPAddress = "127.0.0.17", Community = "public", Model = "MINOLTA bizhub 20" };
            Counter general = Assert.Single(konica.GetCountersList());
            Assert.Equal(24680, general.Total);
            Assert.Equal(24680, general.Mono);
        }

        [Fact]
        public void EpsonCountsThroughEpsonDefaultAndReadsItsSerialFromTheEpsonTable()
        {
            Device device = Read("127.0.0.24");
            Assert.IsType<Epson>(device);
            Assert.Equal("WF-C5790", device.Model);
            Assert.Equal("EPWFC5790001", device.SerialNumber);
            Counter general = device.CountersList.Find(c => c.Type == CounterType.General);
            Assert.Equal(12000, general.Mono);
            Assert.Equal(18000, general.Color);
            Counter a4 = device.CountersList.Find(c => c.Type == CounterType.A4);
            Assert.Equal(10000, a4.Mono);
            Assert.Equal(15000, a4.Color);
            Assert.Equal(1200, device.CountersList.Find(c => c.Type == CounterType.Scan).Mono);
            Assert.Equal(45, device.Toner.LevelTonerBlack);
        }
    }
}
