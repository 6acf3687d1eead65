using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.RegistryControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.FilesProtocol.ProcessServerSide;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.Commons.SettingsServer;
using Xunit;

namespace EVDEFEN.Tests
{
    public class SettingsAndTraceTests
    {
        [Fact]
        public void SettingWrittenIsReadBack_AndDefaultIsWrittenBackOnFirstRead()
        {
            Sandbox.Use();
            Settings_MFPM settings = Settings_MFPM.Instance;
            settings.IpAddressesRange = "127.0.0.11;10.0.0.1";
            settings.CollectBillingInfo = true;
            settings.ServerChannelType = Enum_ServerChannelTypes.Socket;
            Assert.Equal("127.0.0.11;10.0.0.1", new Settings_MFPM().IpAddressesRange);
            Assert.True(new Settings_MFPM().CollectBillingInfo);
            Assert.Equal(Enum_ServerChannelTypes.Socket, new Settings_MFPM().ServerChannelType);
            settings.ServerChannelType = Enum_ServerChannelTypes.HTTP;

            Registry root = new Registry(@"SOFTWARE\EVDEFEN\MFPM");
            root.DeleteRegValue("TimeSendToDCInfo");
            Assert.Equal(60, settings.TimeSendToDCInfo);
            Assert.Equal(60, root.ReadRegistryInt("TimeSendToDCInfo", -1));
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), settings.WorkFolder);
            Assert.True(Directory.Exists(settings.WorkFolder));

            // A printer's password is kept encrypted.
            settings.Printer_Samsung.CsvPassword = "segredo";
            Assert.NotEqual("segredo", new Registry(@"SOFTWARE\EVDEFEN\MFPM\Brother").ReadRegistryString("CsvPassword", ""));
            Assert.Equal("segredo", settings.Printer_Samsung.CsvPassword);
        }

        [Fact]
        public void TraceLineLandsInTheDatedTraceFolder()
        {
            Sandbox.Use();
            Trace trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "CoreTest-" + Guid.NewGuid().ToString("N"));
            trace.Write("linha de teste");
            string dated = Path.Combine(trace.Folder, DateTime.Now.ToString("dd-MM-yyyy"));
            string file = Directory.GetFiles(dated).Single();
            Assert.Contains("linha de teste", File.ReadAllText(file));
        }
    }

    public class FilesProtocolTests
    {
        private static File_KCF Counters(string serial)
        {
            return new File_KCF { SerialNumber = serial, TotalPagesMono = 1200, TotalPagesColor = 300, ReadTime = new DateTime(2026, 12, 1, 10, 0, 0) };
        }

        [Fact]
        public void KsfIsQueuedInWorkFolder_AndAnIdenticalKcfIsReportedAsSent()
        {
            Sandbox.Use();
            var client = Protocol.GetInstace(Enum_ServerChannelTypes.HTTP, false).ClientSide;
            File_KSF ksf = new File_KSF { SerialNumber = "KSF-" + Guid.NewGuid().ToString("N"), AlertLevel = Enum_AlertsLevels.Warning };
            string path = client.AddTempFile(ksf);
            Assert.StartsWith(Settings_MFPM.Instance.WorkFolder, path);
            Assert.EndsWith(".ksf", path);
            XElement block = XDocument.Load(path).Root.Element("PrinterStatus");
            Assert.Equal(ksf.SerialNumber, (string)block.Element("SerialNumber"));
            Assert.Equal("Alerta", (string)block.Element("Status"));

            string serial = "KCF-" + Guid.NewGuid().ToString("N");
            Assert.EndsWith(".kcf", client.AddTempFile(Counters(serial)));
            Assert.Equal("hasSended", client.AddTempFile(Counters(serial)));
        }

        [Fact]
        public void PackedFileIsUnpackedBackIntoItsFiles()
        {
            Sandbox.Use();
            Settings_MFPM settings = Settings_MFPM.Instance;
            settings.RemoteHTTPServer = "127.0.0.1";
            settings.RemoteHTTPPort = 9;
            var client = Protocol.GetInstace(Enum_ServerChannelTypes.HTTP, false).ClientSide;
            File_KBF kbf = new File_KBF();
            kbf.AddJob(new File_KBF.Job("SN-1") { User = "maria", PagesMono = 3, Type = Enum_JobTypes.Print });
            client.AddTempFile(kbf);
            client.AddTempFile(Counters("SN-1"), false);

            bool running = true;
            client.CompressAndSendFiles(ref running, TraceManager.GetInstance(settings.TraceFolder, "CoreTest-Send"));
            string bin = Directory.GetFiles(settings.WorkFolder, "*.bin").Single();
            Assert.Empty(Directory.GetFiles(settings.WorkFolder, "*.k*"));

            FilesServerSide server = new FilesServerSide();
            int count = 0;
            Assert.True(server.DeCompressFile(bin, ref count));
            string folder = Settings_Server.Instance.FilesToProcess;
            Assert.Single(Directory.GetFiles(folder, "*.kcf"));
            server.ExtractFilesFromTempFiles(folder, "*.kbf");
            File_KBF back = (File_KBF)server.GetFiles(Enum_FilesTypes.KBF, folder, "*.kbf").Single();
            Assert.Equal("maria", back.JobsList.Single().User);
            Assert.Equal(3, back.JobsList.Single().PagesMono);
        }
    }
}
