using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using Xunit;

namespace EVDEFEN.Tests
{
    public class PrintersStoreTests
    {
        [Fact]
        public void StoreKeepsAPrinterAddedUpdatedAndRemovedAcrossAReload()
        {
            Sandbox.Use();
            PrintersManager manager = PrintersManager.Instance;
            manager.Load(true);
            Printer found = Printer.GetPrinterObject(Enum_Manufacturers.HP);
            found.SerialNumber = "CNB1234567";
            found.IpAddress = "127.0.0.11";
            found.ModelName = "HP LaserJet 400";
            Assert.Equal(EnumCheckStatus.Insert, manager.UpdatePrinterOnRegisteredsPrinters(found));

            manager.Load(true);
            Printer again = Printer.GetPrinterObject(Enum_Manufacturers.HP);
            again.SerialNumber = "CNB1234567";
            again.IpAddress = "127.0.0.11";
            again.ModelName = "HP LaserJet 400";
            Assert.Equal(EnumCheckStatus.AlreadyUpdated, manager.UpdatePrinterOnRegisteredsPrinters(again));
            again.IpAddress = "127.0.0.21";
            Assert.Equal(EnumCheckStatus.Updated, manager.UpdatePrinterOnRegisteredsPrinters(again));
            Assert.Equal(EnumCheckStatus.Error, manager.UpdatePrinterOnRegisteredsPrinters(Printer.GetPrinterObject(Enum_Manufacturers.HP)));

            manager.Load(true);
            Printer stored = Assert.Single(manager.PrintersList);
            Assert.Equal("127.0.0.21", stored.IpAddress);
            Assert.Equal(Enum_Manufacturers.HP, stored.Manufacturer);
            Assert.Equal(stored, manager.GetPrinterById(stored.Identification));

            manager.RemovePrinter(stored, true);
            manager.Load(true);
            Assert.Empty(manager.PrintersList);
        }
    }
}
