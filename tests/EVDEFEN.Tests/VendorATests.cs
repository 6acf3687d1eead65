using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// GetDevice on the Ricoh, Lexmark, Sharp, Toshiba and Okidata stand-in printers (stubs/printers,
    /// and the counter pages of stubs/printer_web/counters.json): each comes back as its make's class
    /// and the counters are those its model's rule computes from the stand-in's data.
    /// </summary>
    public class VendorATests
    {
        private static Device Read(string ip)
        {
            Sandbox.Use();
            Device.DeviceCollectRules rules = new Device.DeviceCollectRules { CollectDeviceToKSF = true, CollectDeviceToKMF = true };
            return Device.GetDevice(ip, "public", rules);
        }

        private static Counter Find(List<Counter> counters, CounterType type)
        {
            Counter counter = counters.Find(c => c.Type == type);
            Assert.NotNull(counter);
            return counter;
        }

        [Fact]
        public void RicohSplitsCopyAndPrintByColourThroughItsModelRule()
        {
            Device device = Read("127.0.0.15");
            Assert.IsType<Ricoh>(device);
            Assert.Equal("MP C4503", device.Model);
            Assert.Equal("E174M300123", device.SerialNumber);
            Assert.True(device.IsColor);
            Counter copy = Find(device.CountersList, CounterType.CounterCopy);
            Assert.Equal(new[] { 21000, 4000, 25000 }, new[] { copy.Mono, copy.Color, copy.Total });
            Counter print = Find(device.CountersList, CounterType.CounterPrint);
            Assert.Equal(new[] { 45000, 7654, 52654 }, new[] { print.Mono, print.Color, print.Total });
            Counter general = Find(device.CountersList, CounterType.All);
            Assert.Equal(new[] { 66000, 11654, 77654 }, new[] { general.Mono, general.Color, general.Total });
            Assert.Equal(70, device.Toner.LevelTonerBlack);
            Assert.Equal(20, device.Toner.LevelTonerYellow);
        }

        [Fact]
        public void LexmarkReadsItsVendorCountersAndTheTestWindowsDeviceReadsTheStatisticsPage()
        {
            Device device = Read("127.0.0.16");
            Assert.IsType<Lexmark>(device);
            Assert.Equal("C310dn", device.Model);
            Assert.Equal("7527LX04321", device.SerialNumber);
            Counter general = Find(device.CountersList, CounterType.General);
            Assert.Equal(new[] { 8000, 2500, 11200 }, new[] { general.Mono, general.Color, general.Total });
            Assert.Equal(10500, Find(device.CountersList, CounterType.Print).Total);
            Assert.Equal(45, device.Toner.LevelTonerCyan);

            // As the printer test window builds it: address and model only.
            Device x790 = new Lexmark() { IPAddress = "127.0.0.16", Model = "x790 series" };
            Counter pages = Assert.Single(x790.GetCountersList());
            Assert.Equal(new[] { 6100, 1350, 7450 }, new[] { pages.Mono, pages.Color, pages.Total });
        }

        [Fact]
        public void SharpReadsCopyFaxAndScanCountersOfItsModel()
        {
            Device device = Read("127.0.0.19");
            Assert.IsType<Sharp>(device);
            Assert.Equal("MX-2700N", device.Model);
            Assert.Equal("35012345", device.SerialNumber);
            Counter copy = Find(device.CountersList, CounterType.Copy);
            Assert.Equal(new[] { 12000, 3789, 15789 }, new[] { copy.Mono, copy.Color, copy.Total });
            Counter scan = Find(device.CountersList, CounterType.Scan);
            Assert.Equal(new[] { 1800, 600, 2400 }, new[] { scan.Mono, scan.Color, scan.Total });
            Assert.Equal(350, Find(device.CountersList, CounterType.FaxSent).Total);
            Assert.Equal(4200, Find(device.CountersList, CounterType.Duplex).Total);
            Assert.Equal(56789, Find(device.CountersList, CounterType.General).Total);
            Counter print = Find(new MX2310U("127.0.0.19", "public").GetCountersList(), CounterType.Print);
            Assert.Equal(new[] { 30000, 9000, 39000 }, new[] { print.Mono, print.Color, print.Total });
        }

        [Fact]
        public void ToshibaReadsItsTopAccessCounterPageAndTheGeneralCounterOverSnmp()
        {
            Device device = Read("127.0.0.20");
            Assert.IsType<Toshiba>(device);
            Assert.Equal("e-STUDIO451c", device.Model);
            Assert.Equal("CMB712345", device.SerialNumber);
            Assert.Equal(41000, Find(device.CountersList, CounterType.Copy).Mono);
            Assert.Equal(42200, Find(device.CountersList, CounterType.Print).Total);
            Assert.Equal(350, Find(device.CountersList, CounterType.FaxReceived).Total);
            Assert.Equal(2100, Find(device.CountersList, CounterType.Scan).Total);
            Assert.Equal(98765, Find(device.CountersList, CounterType.All).Mono);
            Assert.Equal(35, device.Toner.LevelTonerBlack);
        }

        [Fact]
        public void OkidataReadsTonerAndDrumOfItsModelAndItsGenericCounters()
        {
            Device device = Read("127.0.0.21");
            Assert.IsType<Okidata>(device);
            Assert.Equal("B430", device.Model);
            Assert.Equal("AK12345678", device.SerialNumber);
            Assert.Equal(65, device.Toner.LevelTonerBlack);
            Assert.Equal(52, device.GetSuppliesList().Find(s => s.Description == "Image Drum").Percent);
            Assert.Equal(23456, Find(device.CountersList, CounterType.General).Mono);
            Assert.Equal(22100, Find(device.CountersList, CounterType.A4Print).Total);
        }

        [Fact]
        public void OtherModelsGetTheMakesGenericReadingsAndARuleThatReadsNothingTheStandardCounter()
        {
            Sandbox.Use();
            // A Ricoh model without a rule of its own: Ricoh's generic counters, all mono.
            Counter general = Assert.Single(new Ricoh() { IPAddress = "127.0.0.15", Model = "MP C9999" }.GetCountersList());
            Assert.Equal(new[] { 77654, 77654 }, new[] { general.Mono, general.Total });

            // The statistics page of the rule is not there (no web server on the Sharp's address).
            Device lexmark = new Lexmark() { IPAddress = "127.0.0.19", Model = "x790 series" };
            general = Assert.Single(lexmark.GetCountersList());
            Assert.Equal(CounterType.General, general.Type);
            Assert.Equal(56789, general.Total);
        }
    }
}
