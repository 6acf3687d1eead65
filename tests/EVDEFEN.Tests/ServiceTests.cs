using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.RegistryControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.FilesProtocol.ProcessClientSide;
using EVDEFEN.Commons.PoolControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.Service;
using EVDEFEN.MFPM.Service.Business;
using EVDEFEN.MFPM.Service.CollectInformations;
using EVDEFEN.MFPM.Service.Processes;
using Ionic.Zip;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// The service's workers (EVDEFEN.MFPM.Service), each run as Process starts it, against the stand-in printers
    /// (stubs/printers, stubs/printer_web.py) and the central stand-in (stubs/central.py).
    /// </summary>
    public class ServiceTests
    {
        private const string Hp = "CNB1234567", Xerox = "LVB123456", Kyocera = "VCF5Z12345", Canon = "XAB01234";

        /// <summary>A fresh install pointed at the central stand-in, with the pools Process makes.</summary>
        private static Settings_MFPM Install()
        {
            Sandbox.Use();
            Settings_MFPM s = Settings_MFPM.Instance;
            s.RemoteHTTPServer = "127.0.0.1";
            s.RemoteHTTPPort = 80;
            s.SubClient = "CLIENTE01";
            s.ServerChannelType = Enum_ServerChannelTypes.HTTP;
            s.CollectorSystemIdentification = "639000000000000001";
            s.TimeSendToDCInfoType = "Minutos";
            s.TimeSendToDCInfo = 1;
            Protocol.GetInstace(Enum_ServerChannelTypes.HTTP, true);
            Pools.Instance.PoolInit();
            PrintersManager.Instance.Load(true);
            return s;
        }

        private static void Register(Enum_Manufacturers make, string ip, string serial, string model)
        {
            Printer printer = Printer.GetPrinterObject(make);
            printer.IpAddress = ip;
            printer.SerialNumber = serial;
            printer.ModelName = model;
            PrintersManager.Instance.AddPrinter(printer, true);
        }

        /// <summary>The blocks of the files of one type waiting in WorkFolder, by serial number.</summary>
        private static ILookup<string, XElement> Blocks(string extension)
        {
            return Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "*." + extension)
                .SelectMany(f => XDocument.Load(f).Root.Elements())
                .ToLookup(b => (string)b.Element("SerialNumber"));
        }

        private static bool WaitFor(Func<bool> done, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
                Thread.Sleep(200);
            return done();
        }

        /// <summary>Starts the worker as Process does, waits for its result, then stops it.</summary>
        private static bool Run(MFPMProcess worker, Func<bool> done, int seconds)
        {
            worker.Start(worker.GetType().Name);
            // Collect_KBF sleeps an hour between passes, past the end of the test run.
            worker.RunThread.IsBackground = true;
            try { return WaitFor(done, seconds); }
            finally { worker.Stop(); }
        }

        [Fact]
        public void Discovery_RegistersThePrintersOfTheRangeWithAKmf_NotTheSilentAddresses()
        {
            Install();
            Find finder = new Find();
            // The broadcast address of a range that does not end on an octet boundary.
            MethodInfo broadcast = typeof(Find).GetMethod("CallBroadcast", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal("192.168.1.191", broadcast.Invoke(finder, new object[] { "192.168.1.130", "255.255.255.192" }));
            Assert.Equal("192.168.1.63", broadcast.Invoke(finder, new object[] { "192.168.1.10", "255.255.255.192" }));
            finder.IsRunning = true;
            finder.SearchRange(new List<string> { "127.0.0.11" });
            Assert.True(WaitFor(() => !finder.IsRunning, 120));

            List<Printer> store = PrintersManager.Instance.PrintersList;
            Assert.Contains(store, p => p.SerialNumber == Hp && p.IpAddress == "127.0.0.11" && p.Manufacturer == Enum_Manufacturers.HP && p.ModelName == "LaserJet M3035 MFP");
            Assert.Contains(store, p => p.SerialNumber == Canon && p.IpAddress == "127.0.0.14" && p.IsColor);
            Assert.Contains(store, p => p.SerialNumber == Xerox);
            Assert.Contains(store, p => p.SerialNumber == Kyocera);
            Assert.DoesNotContain(store, p => p.IpAddress == "127.0.0.99" || p.IpAddress == "127.0.0.1");
            ILookup<string, XElement> kmf = Blocks("kmf");
            Assert.Equal((int)Enum_SendActions.CreatedPrinter, (int)kmf[Hp].Single().Element("Action"));
            Assert.Equal("127.0.0.14", (string)kmf[Canon].Single().Element("IpAddress"));
        }

        [Fact]
        public void StatusCollector_WritesEachPrintersKsf_NoneForAPrinterThatDoesNotAnswer()
        {
            Install();
            Register(Enum_Manufacturers.HP, "127.0.0.11", Hp, "LaserJet M3035 MFP");
            Register(Enum_Manufacturers.Xerox, "127.0.0.12", Xerox, "Phaser 3160");
            Register(Enum_Manufacturers.HP, "127.0.0.99", "CNB0000099", "LaserJet M3035 MFP");
            Assert.True(Run(new Collect_KSF(), () => Blocks("ksf").Count >= 2, 30));
            Thread.Sleep(2000);

            ILookup<string, XElement> ksf = Blocks("ksf");
            XElement xerox = ksf[Xerox].Single();
            Assert.Equal("Toner low", (string)xerox.Element("Status"));
            Assert.Equal((int)Enum_AlertsLevels.Warning, (int)xerox.Element("Nivel"));
            Assert.Equal(15, (int)xerox.Element("LevelTonerBlack"));
            Assert.True((bool)xerox.Element("IsTonerBlackEmpty"));
            Assert.False((bool)xerox.Element("IsTonerYellowEmpty"));
            Assert.Equal(45678, (int)xerox.Element("TotalPagesMono"));
            XElement hp = ksf[Hp].Single();
            Assert.Equal(123456, (int)hp.Element("TotalPagesMono"));
            Assert.Equal(60, (int)hp.Element("LevelTonerBlack"));
            Assert.Equal(50, (int)hp.Element("MPLife"));
            Assert.Empty(ksf["CNB0000099"]);
        }

        /// <summary>The blocks of one file type the central stand-in received since the given time.</summary>
        private static XElement[] Received(string extension, DateTime since)
        {
            return Directory.GetFiles(Path.Combine(CentralServerTests.StubsRun, "central", "received"), "CLIENTE01-3-*.bin")
                .Where(bin => File.GetLastWriteTime(bin) >= since)
                .SelectMany(bin =>
                {
                    using (ZipFile zip = ZipFile.Read(bin))
                        return zip.Entries.Where(e => e.FileName.EndsWith("." + extension)).SelectMany(e =>
                        {
                            using (MemoryStream m = new MemoryStream())
                            {
                                e.Extract(m);
                                m.Position = 0;
                                return XDocument.Load(m).Root.Elements().ToList();
                            }
                        }).ToList();
                }).ToArray();
        }

        /// <summary>
        /// Both wait a minute before their first pass; the send job starts a little later, so its
        /// first pass finds the counters files.
        /// </summary>
        [Fact]
        public void CountersCollectorWritesAKcf_AndTheSendJobDeliversItToTheCentralServer()
        {
            Install();
            DateTime start = DateTime.Now.AddSeconds(-1);
            Register(Enum_Manufacturers.HP, "127.0.0.11", Hp, "LaserJet M3035 MFP");
            Register(Enum_Manufacturers.Canon, "127.0.0.14", Canon, "LBP1127C / C1127P");
            Collect_KCF counters = new Collect_KCF();
            counters.Start("Collect_KCF");
            try
            {
                Thread.Sleep(3000);
                Assert.True(Run(new Process_SendFiles(), () => Received("kcf", start).Length >= 2, 90));
            }
            finally { counters.Stop(); }

            XElement hp = Received("kcf", start).Single(b => (string)b.Element("SerialNumber") == Hp);
            Assert.Equal(123456, (int)hp.Element("TotalPagesMono"));
            Assert.Equal(23456, (int)hp.Element("TotalPagesCopyMono"));
            Assert.Equal("CLIENTE01", (string)hp.Element("dataBase"));
            XElement canon = Received("kcf", start).Single(b => (string)b.Element("SerialNumber") == Canon);
            Assert.Equal(new[] { 8765, 4321 }, new[] { (int)canon.Element("TotalPagesMono"), (int)canon.Element("TotalPagesColor") });
            Assert.Empty(Directory.GetFiles(Settings_MFPM.Instance.WorkFolder));
        }

        [Fact]
        public void SendJob_KeepsThePackWhenTheServerDoesNotAnswer()
        {
            Settings_MFPM s = Install();
            s.RemoteHTTPPort = 9;
            FilesClientSide client = Protocol.GetInstace(Enum_ServerChannelTypes.HTTP, false).ClientSide;
            client.AddTempFile(new File_KSF { SerialNumber = Hp });
            bool first = true;
            client.CompressAndSendFiles(ref first, TraceManager.GetInstance(s.TraceFolder, "ServiceTests"));
            string bin = Assert.Single(Directory.GetFiles(s.WorkFolder));
            Assert.EndsWith(".bin", bin);
            Assert.False(File.Exists(Path.Combine(CentralServerTests.StubsRun, "central", "received", Path.GetFileName(bin))));
        }

        [Fact]
        public void BillingCollector_BillsTheJobLogsOfTheRegisteredPrinters()
        {
            Settings_MFPM s = Install();
            // One pass: the Kyocera and HP collectors' own loops then wait hours.
            s.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType = "Horas";
            s.TimeBillingEspecificHPSendDCType = "Horas";
            s.Printer_Xerox.Login = "admin";
            s.Printer_Xerox.Password = "1111";
            Register(Enum_Manufacturers.Kyocera, "127.0.0.13", Kyocera, "ECOSYS P2135dn");
            Register(Enum_Manufacturers.HP, "127.0.0.99", "CNB0000099", "HP OFFICEJET PRO X476DW MFP");
            Register(Enum_Manufacturers.HP, "127.0.0.23", "CN4761X0AB", "Officejet Pro X476dw");
            Register(Enum_Manufacturers.Xerox, "127.0.0.31", "WC5335A001", "WorkCentre 5335");
            Assert.True(Run(new Collect_KBF(), () => new[] { Kyocera, "CN4761X0AB", "WC5335A001" }.All(Blocks("kbf").Contains), 60));
            Assert.Equal(new[] { "paulo", "renata" }, Blocks("kbf")["CN4761X0AB"].SelectMany(b => b.Descendants("User")).Select(u => (string)u));
            Assert.Equal(new[] { "marcos", "julia" }, Blocks("kbf")["WC5335A001"].SelectMany(b => b.Descendants("User")).Select(u => (string)u));

            int year = DateTime.Now.Year;
            Assert.Equal(new[] { "lucas 4 " + year + "-12-04T15:10:00", "bia 1 " + year + "-12-04T09:30:00", "lucas 2 " + year + "-12-03T18:00:00" },
                Blocks("kbf")[Kyocera].SelectMany(b => b.Element("Jobs").Elements("Job"))
                    .Select(j => (string)j.Element("User") + " " + (int)j.Element("PagesMono") + " " + (string)j.Element("Time")));
        }

        [Fact]
        public void RemoteActions_AddThePrintersAtTheGivenAddressesAndRemoveTheGivenSerial_ThenTheKrf()
        {
            Install();
            Func<XElement> krf = () => Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "*.krf").Select(f => XDocument.Load(f).Root.Element("RemoteStatus"))
                .FirstOrDefault(k => k.Element("Printers").Elements("Printer").Any(p => ((string)p).Contains(Xerox)));
            Assert.True(Run(new Process_KRF(), () => krf() != null, 60));

            List<Printer> store = PrintersManager.Instance.PrintersList;
            Assert.Contains(store, p => p.SerialNumber == Hp && p.IpAddress == "127.0.0.11");
            Assert.Contains(store, p => p.SerialNumber == Xerox && p.Manufacturer == Enum_Manufacturers.Xerox);
            Assert.DoesNotContain(store, p => p.SerialNumber == Canon);
            Assert.Equal((int)Enum_SendActions.CreatedPrinter, (int)Blocks("kmf")[Canon].Single().Element("Action"));
            List<string> printers = krf().Element("Printers").Elements("Printer").Select(p => (string)p).ToList();
            Assert.Contains(printers, p => p.Contains("║127.0.0.12║" + Xerox + "║Phaser 3160║"));
            Assert.DoesNotContain(printers, p => p.Contains(Canon));
            Assert.Equal("639000000000000001", (string)krf().Element("Configurations").Element("SystemIdentification"));
        }

        [Fact]
        public void ServiceStart_StartsTheRicohCopyAndFaxBillingAndTheServerAddressesCheck()
        {
            Settings_MFPM s = Install();
            // A collector the central stand-in has no remote actions for: Stop does not wait for
            // the KRF worker, which would go on adding printers to the next test's store.
            s.CollectorSystemIdentification = "639000000000000002";
            s.HotFix_005 = Settings_MFPM.EnumHotFixStatus.finished;
            s.CollectBillingInfo = true;
            s.RemoteSocketPort = 1;
            s.Printer_Ricoh.Login = "admin";
            s.Printer_Ricoh.Password = "ricoh";
            s.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType = "Horas";
            Printer ricoh = Printer.GetPrinterObject(Enum_Manufacturers.Ricoh);
            ricoh.IpAddress = "127.0.0.15";
            ricoh.SerialNumber = "RCMPC25003";
            ricoh.ModelName = "Aficio MP C2500";
            ricoh.Ricoh_LastCopyIDRead = 101;
            ricoh.Ricoh_LastFaxRecvIDRead = 0;
            ricoh.Ricoh_LastFaxSentIDRead = 0;
            ricoh.Ricoh_LastFaxSentID = 0;
            PrintersManager.Instance.AddPrinter(ricoh, true);

            EVDEFEN.MFPM.Service.Process service = new EVDEFEN.MFPM.Service.Process();
            Func<List<Enum_JobTypes>> types = () => Blocks("kbf")[ricoh.SerialNumber].SelectMany(b => b.Element("Jobs").Elements("Job")).Select(j => (Enum_JobTypes)(int)j.Element("Type")).ToList();
            service.Start();
            try
            {
                Assert.True(WaitFor(() => types().Contains(Enum_JobTypes.Copy) && types().Contains(Enum_JobTypes.Fax) && s.RemoteSocketPort == 8050, 30));
            }
            finally
            {
                service.Stop();
                Protocol.GetInstace(Enum_ServerChannelTypes.HTTP, true);
            }
            Assert.Contains(Enum_JobTypes.Scan, types());
        }

        [Fact]
        public void UpdateJob_DownloadsTheNewerVersionTheServerOffers()
        {
            Settings_MFPM s = Install();
            s.Version = "1.0.0.0";
            Registry debug = new Registry(@"SOFTWARE\EVDEFEN\Debug");
            // The agent's debug mode makes the first check at once instead of after 15 minutes.
            debug.WriteRegValue("EnableAgentDebug", true);
            try
            {
                string setup = Path.Combine(s.WorkFolder, "MFPManager 1.1.0.exe");
                byte[] served = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/central/www/Downloads/MFPManager/Setups/Normal/1.1.0/MFPManager 1.1.0.exe"));
                Assert.True(Run(new Process_Update(() => { }), () => File.Exists(setup) && new FileInfo(setup).Length == served.Length, 30));
                Assert.Equal(served, File.ReadAllBytes(setup));
            }
            finally { debug.WriteRegValue("EnableAgentDebug", false); }
        }
    }
}
