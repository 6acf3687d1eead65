using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Billing.Brother;
using EVDEFEN.MFPM.Billing.Epson;
using EVDEFEN.MFPM.Billing.HP;
using EVDEFEN.MFPM.Billing.Kyocera;
using EVDEFEN.MFPM.Billing.Ricoh;
using EVDEFEN.MFPM.Billing.SAP;
using EVDEFEN.MFPM.Billing.Samsung;
using EVDEFEN.MFPM.Billing.Xerox.WorkCentre5335;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using Xunit;
using Trace = EVDEFEN.Commons.Core.TraceControl.Trace;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// The billing collectors against the printer web stand-in (stubs/printer_web.py, jobs in
    /// stubs/printer_web/jobs.json): each pass leaves in WorkFolder a KBF holding the jobs the
    /// stand-in served, and a pass that finds no new job writes none.
    /// </summary>
    public partial class BillingTests
    {
        private static Trace NewTrace()
        {
            return TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "BillingTests");
        }

        /// <summary>
        /// A printer of the store, as the service hands it to the collectors.
        /// </summary>
        private static Printer Registered(Enum_Manufacturers make, string ip, string serial, string model)
        {
            Printer printer = Printer.GetPrinterObject(make);
            printer.IpAddress = ip;
            printer.SerialNumber = serial;
            printer.ModelName = model;
            PrintersManager.Instance.Load(true);
            PrintersManager.Instance.AddPrinter(printer, true);
            return printer;
        }

        private static string[] KbfFiles()
        {
            return Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "*.kbf");
        }

        /// <summary>
        /// The jobs of every KBF in WorkFolder billed to the serial number, as "user type
        /// mono/color time".
        /// </summary>
        private static List<string> Jobs(string serial)
        {
            return KbfFiles().Select(XDocument.Load)
                .SelectMany(d => d.Root.Elements("PrinterBilling"))
                .Where(b => (string)b.Element("SerialNumber") == serial)
                .SelectMany(b => b.Element("Jobs").Elements("Job"))
                .Select(j => string.Format("{0} {1} {2}/{3} {4}", (string)j.Element("User"), (Enum_JobTypes)(int)j.Element("Type"),
                    (int)j.Element("PagesMono"), (int)j.Element("PagesColor"), (string)j.Element("Time")))
                .ToList();
        }

        private static string Job(string user, Enum_JobTypes type, int mono, int color, string time)
        {
            return string.Format("{0} {1} {2}/{3} {4}", user, type, mono, color, time);
        }

        [Fact]
        public void Hp_XmlJobLogIsBilledOnce()
        {
            Sandbox.Use();
            Printer printer = Registered(Enum_Manufacturers.HP, "127.0.0.11", "CNHP476001", "HP OFFICEJET PRO X476DW MFP");
            Billing_HPProX476DW hp = new Billing_HPProX476DW(NewTrace(), printer);
            hp.StartCollect();
            Assert.Equal(new[] {
                Job("ana", Enum_JobTypes.Print, 2, 1, "2026-12-01T09:15:30"),
                Job("joao", Enum_JobTypes.Copy, 3, 0, "2026-12-01T10:02:11"),
                Job("maria", Enum_JobTypes.Print, 0, 4, "2026-12-02T14:40:00") }, Jobs(printer.SerialNumber));
            XElement first = XDocument.Load(KbfFiles().Single()).Descendants("Job").First();
            Assert.Equal("EMPRESA", (string)first.Element("Domain"));
            Assert.Equal("Relatorio", (string)first.Element("Title"));

            hp.StartCollect();
            Assert.Single(KbfFiles());
        }

        [Fact]
        public void Xerox_JobHistoryBehindBasicAuthIsBilledOnce()
        {
            Sandbox.Use();
            Settings_MFPM.Instance.Printer_Xerox.Login = "admin";
            Settings_MFPM.Instance.Printer_Xerox.Password = "1111";
            Printer printer = Registered(Enum_Manufacturers.Xerox, "127.0.0.12", "XRX5335001", "WorkCentre 5335");
            Billing_XeroxWorkCentre5335 xerox = new Billing_XeroxWorkCentre5335(NewTrace(), printer);
            xerox.StartCollect();
            Assert.Equal(new[] {
                Job("carla", Enum_JobTypes.Print, 5, 0, "2026-12-03T16:20:00"),
                Job("pedro", Enum_JobTypes.Copy, 2, 0, "2026-12-03T11:05:00"),
                Job("carla", Enum_JobTypes.Scan, 0, 0, "2026-12-02T08:45:00"),
                Job("pedro", Enum_JobTypes.Print, 1, 0, "2026-12-01T17:00:00") }, Jobs(printer.SerialNumber));
            Assert.Equal((int)Enum_BillingJobToshibaStatus.Fail, (int)XDocument.Load(KbfFiles().Single()).Descendants("ToshibaStatus").Last());

            xerox.StartCollect();
            Assert.Single(KbfFiles());

            Settings_MFPM.Instance.Printer_Xerox.Password = "wrong";
            File.Delete(Path.Combine(Settings_MFPM.Instance.WorkFolder, "Xerox", printer.ModelName, "LogBilhetagem.xml"));
            xerox.StartCollect();
            Assert.Single(KbfFiles());
        }

        [Fact]
        public void Kyocera_JobLogPagesAndDetailsAreBilledOnce()
        {
            Sandbox.Use();
            Printer printer = Registered(Enum_Manufacturers.Kyocera, "127.0.0.13", "KYM3550001", "ECOSYS M3550idn");
            new Billing_KyoceraECOSYS_M3550idn(NewTrace()).StartCollect(printer);
            int year = DateTime.Now.Year;
            Assert.Equal(new[] {
                Job("lucas", Enum_JobTypes.Print, 4, 0, year + "-12-04T15:10:00"),
                Job("bia", Enum_JobTypes.Copy, 1, 0, year + "-12-04T09:30:00"),
                Job("lucas", Enum_JobTypes.Print, 2, 0, year + "-12-03T18:00:00") }, Jobs(printer.SerialNumber));
            Assert.Equal(new[] { 2, 3, 1 }, XDocument.Load(KbfFiles().Single()).Descendants("Sets").Select(s => (int)s));

            new Billing_KyoceraECOSYS_M3550idn(NewTrace()).StartCollect(printer);
            Assert.Single(KbfFiles());
        }

        [Fact]
        public void Brother_PrintLogIsReadThroughViewPrintLogAndBilledOnce()
        {
            Sandbox.Use();
            Settings_MFPM.Instance.Printer_Brother.PrinterUser = "admin";
            Settings_MFPM.Instance.Printer_Brother.PrinterPassword = "access";
            Printer printer = Registered(Enum_Manufacturers.Brother, "127.0.0.17", "BRHL5450001", "HL-5450DN");
            Billing_Brother brother = new Billing_Brother(NewTrace(), printer);
            brother.Process();
            Assert.Equal(BillingTypes.PrintLog_ViewPrintLog, printer.Brother_BillingType);
            Assert.Equal(new[] {
                Job("ana", Enum_JobTypes.Print, 3, 0, "2026-11-25T08:10:05"),
                Job("bruno", Enum_JobTypes.Print, 2, 0, "2026-11-26T13:45:00") }, Jobs(printer.SerialNumber));

            brother.Process();
            Assert.Single(KbfFiles());
        }

        [Fact]
        public void Samsung_CompletedJobsAreBilledOnce()
        {
            Sandbox.Use();
            Printer printer = Registered(Enum_Manufacturers.Samsung, "127.0.0.18", "SSM4020001", "Samsung M4020 Series");
            Billing_Samsung samsung = new Billing_Samsung(printer, NewTrace());
            samsung.Process(printer);
            Assert.Equal(new[] {
                Job("rita", Enum_JobTypes.Print, 3, 0, "2026-12-05T10:30:00"),
                Job("tiago", Enum_JobTypes.Copy, 2, 0, "2026-12-05T11:00:00") }, Jobs(printer.SerialNumber));

            samsung.Process(printer);
            Assert.Single(KbfFiles());
        }

        [Fact]
        public void Samsung_OtherModelsReadTheirOwnJobLists()
        {
            Sandbox.Use();
            Printer list = Registered(Enum_Manufacturers.Samsung, "127.0.0.18", "SSM4080001", "M4080FX");
            Printer pjl = Registered(Enum_Manufacturers.Samsung, "127.0.0.18", "SSML371001", "ML-371x Series");
            Printer c3060 = Registered(Enum_Manufacturers.Samsung, "127.0.0.18", "SSC3060001", "C3060FR");
            Printer csv = Registered(Enum_Manufacturers.Samsung, "127.0.0.18", "SSK7600001", "K7600");
            string share = Path.Combine(Settings_MFPM.Instance.WorkFolder, "share");
            Directory.CreateDirectory(share);
            File.WriteAllLines(Path.Combine(share, "SSK7600001_joblog.csv"), new[] {
                "Type,User,Document,Date,Pages", "Copy,leo,Copia,2026-12-06 15:00:00,5", "Print,leo,Carta.doc,2026-12-06 15:30:00,1" });
            File.WriteAllLines(Path.Combine(share, "OUTRA_joblog.csv"), new[] { "Type,User,Document,Date,Pages", "Print,ze,X.doc,2026-12-06 15:00:00,9" });
            Settings_MFPM.Instance.Printer_Samsung.CsvIP = string.Empty;
            Settings_MFPM.Instance.Printer_Samsung.CsvUrlFolder = share;

            foreach (Printer printer in new[] { list, pjl, c3060, csv })
                new Billing_Samsung(printer, NewTrace()).Process(printer);

            Assert.Equal(new[] {
                Job("sara", Enum_JobTypes.Print, 2, 0, "2026-12-05T14:20:00"),
                Job("otavio", Enum_JobTypes.Print, 6, 0, "2026-12-04T09:05:00") }, Jobs(list.SerialNumber));
            Assert.Equal(new[] {
                Job("vera", Enum_JobTypes.Print, 4, 0, "2026-12-06T09:15:00"),
                Job("caio", Enum_JobTypes.Scan, 1, 0, "2026-12-06T09:40:00") }, Jobs(pjl.SerialNumber));
            Assert.Equal(new[] {
                Job("rita", Enum_JobTypes.Print, 3, 0, "2026-12-05T10:30:00"),
                Job("tiago", Enum_JobTypes.Copy, 2, 0, "2026-12-05T11:00:00") }, Jobs(c3060.SerialNumber));
            Assert.Equal(new[] {
                Job("leo", Enum_JobTypes.Copy, 5, 0, "2026-12-06T15:00:00"),
                Job("leo", Enum_JobTypes.Print, 1, 0, "2026-12-06T15:30:00") }, Jobs(csv.SerialNumber));

            int files = KbfFiles().Length;
            new Billing_Samsung(list, NewTrace()).Process(list);
            new Billing_Samsung(csv, NewTrace()).Process(csv);
            Assert.Equal(files, KbfFiles().Length);
        }

        [Fact]
        public void Ricoh_CopyAndScanJobsAfterTheLastOneSeenAreBilled()
        {
            Sandbox.Use();
            Settings_MFPM.Instance.Printer_Ricoh.Login = "admin";
            Settings_MFPM.Instance.Printer_Ricoh.Password = "ricoh";
            Printer printer = Registered(Enum_Manufacturers.Ricoh, "127.0.0.15", "RCMPC25001", "Aficio MP C2500");
            Billing_Ricoh ricoh = new Billing_Ricoh(NewTrace(), printer);

            ricoh.RunCopyAndScan();
            Assert.Empty(KbfFiles());
            Assert.Equal(104, printer.Ricoh_LastCopyIDRead);

            printer.Ricoh_LastCopyIDRead = 101;
            ricoh.RunCopyAndScan();
            Assert.Equal(new[] {
                Job("carla", Enum_JobTypes.Scan, 3, 0, "2026-12-07T09:10:00"),
                Job("ana", Enum_JobTypes.Copy, 4, 0, "2026-12-07T10:45:00") }, Jobs(printer.SerialNumber));

            ricoh.RunCopyAndScan();
            Assert.Single(KbfFiles());
        }

        [Fact]
        public void Ricoh_ReceivedAndSentFaxesAreBilled()
        {
            Sandbox.Use();
            Settings_MFPM.Instance.Printer_Ricoh.Login = "admin";
            Settings_MFPM.Instance.Printer_Ricoh.Password = "ricoh";
            Printer printer = Registered(Enum_Manufacturers.Ricoh, "127.0.0.15", "RCMPC25002", "Aficio MP C2500");
            printer.Ricoh_LastFaxRecvIDRead = 0;
            printer.Ricoh_LastFaxSentIDRead = 0;
            printer.Ricoh_LastFaxSentID = 0;
            new Billing_Ricoh(NewTrace(), printer).RunFaxes();
            Assert.Equal(new[] {
                Job("", Enum_JobTypes.Fax, 2, 0, "2026-12-07T11:00:00"),
                Job("ana", Enum_JobTypes.Retransmission, 3, 0, "2026-12-07T12:00:00") }, Jobs(printer.SerialNumber).OrderBy(j => j.Substring(j.Length - 8)));
        }

        [Fact]
        public void Ricoh_WrongPasswordBillsNothing()
        {
            Sandbox.Use();
            Settings_MFPM.Instance.Printer_Ricoh.Login = "admin";
            Settings_MFPM.Instance.Printer_Ricoh.Password = "errada";
            Printer printer = Registered(Enum_Manufacturers.Ricoh, "127.0.0.15", "RCMPC25003", "Aficio MP C2500");
            printer.Ricoh_LastCopyIDRead = 0;
            new Billing_Ricoh(NewTrace(), printer).RunCopyAndScan();
            Assert.Empty(KbfFiles());
            Assert.Equal(0, printer.Ricoh_LastCopyIDRead);
        }

        [Fact]
        public void Epson_JobHistoryReadInTheBrowserAfterLogin()
        {
            Sandbox.Use();
            Settings_MFPM.Instance.Printer_Epson.Login = "epson";
            Settings_MFPM.Instance.Printer_Epson.Password = "epson123";
            Printer printer = Registered(Enum_Manufacturers.Epson, "127.0.0.24", "EPWFC5790001", "WF-C5790");
            new Billing_EpsonWFC5799(NewTrace(), printer).StartCollect();

            string log = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Epson", printer.ModelName, "LogBilhetagem.xml");
            Stopwatch clock = Stopwatch.StartNew();
            while (!File.Exists(log) && clock.Elapsed < TimeSpan.FromSeconds(120))
                Thread.Sleep(500);
            Assert.Equal(new[] {
                Job("debora", Enum_JobTypes.Print, 3, 0, "2026-12-08T09:40:00"),
                Job("felipe", Enum_JobTypes.Copy, 4, 0, "2026-12-08T10:05:00") }, Jobs(printer.SerialNumber));
        }

        [Fact]
        public void Sap_ReportLinesBecomeJobsOfThePrinterOfTheirQueue()
        {
            Sandbox.Use();
            Printer printer = Registered(Enum_Manufacturers.Toshiba, "127.0.0.20", "TSB5005001", "e-STUDIO5005AC");
            printer.QueueName = "ZPRT01";
            PrintersManager.Instance.Save();
            string header = "Usuário|Sufixo 2|Centro Custo|Data|Hora|Nº Páginas|Nº Cópias|Dispositivo de saída|Descrição disp Saída|Nº Ordem Spool|Nº Ordem de Impressão";
            string report = Path.Combine(Settings_MFPM.Instance.WorkFolder, "sap.txt");
            File.WriteAllLines(report, new[] { header,
                "JSILVA|01|CC100|20261210|093015|4|2|ZPRT01|Toshiba 2o andar|12345|1",
                "MSOUZA|01|CC200|20261210|101500|1|0|zprt01|Toshiba 2o andar|12346|1",
                "XPTO|01|CC200|20261210|101600|7|1|NOPRT|Outra|12347|1" });
            new Billing_SAP().Process(report, NewTrace());

            Assert.Equal(new[] {
                Job("JSILVA", Enum_JobTypes.Normal, 4, 0, "2026-12-10T09:30:15"),
                Job("MSOUZA", Enum_JobTypes.Normal, 1, 0, "2026-12-10T10:15:00") }, Jobs(printer.SerialNumber));
            XDocument kbf = XDocument.Load(KbfFiles().Single());
            Assert.Equal(new[] { "(SAP) 12345", "(SAP) 12346" }, kbf.Descendants("Title").Select(t => (string)t));
            Assert.Equal(new[] { 2, 1 }, kbf.Descendants("Sets").Select(s => (int)s));

            File.WriteAllLines(report, new[] { header });
            new Billing_SAP().Process(report, NewTrace());
            Assert.Single(KbfFiles());
        }
    }
}
