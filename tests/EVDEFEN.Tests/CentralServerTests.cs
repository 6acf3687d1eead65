using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.FilesProtocol.ProcessClientSide;
using EVDEFEN.Commons.FilesProtocol.RemoteActions;
using EVDEFEN.Commons.SettingsMFPM;
using Ionic.Zip;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// The collector's channels to the central server, against the central stand-in (stubs/central.py).
    /// </summary>
    public class CentralServerTests : IDisposable
    {
        public static readonly string StubsRun = Environment.GetEnvironmentVariable("EVDEFEN_STUBS_RUN") ?? "/tmp/evdefen-stubs";
        private static readonly string Received = Path.Combine(StubsRun, "central", "received");
        private Trace trace;

        /// <summary>A fresh install pointed at the stand-in, through the given channel.</summary>
        private FilesClientSide Channel(Enum_ServerChannelTypes type)
        {
            Sandbox.Use();
            Settings_MFPM s = Settings_MFPM.Instance;
            s.RemoteHTTPServer = "127.0.0.1";
            s.RemoteHTTPPort = 80;
            s.RemoteSocketServer = "127.0.0.1";
            s.RemoteSocketPort = 8050;
            s.SubClient = "CLIENTE01";
            s.Version = "1.0.0.0";
            s.ServerChannelType = type;
            trace = TraceManager.GetInstance(s.TraceFolder, "CentralTest");
            return Protocol.GetInstace(type, true).ClientSide;
        }

        /// <summary>Queues a KSF, packs and sends; returns the KSF's file name.</summary>
        private string QueueAndSend(FilesClientSide client)
        {
            string ksf = Path.GetFileName(client.AddTempFile(new File_KSF { SerialNumber = "SN-" + Guid.NewGuid().ToString("N") }));
            bool running = true;
            client.CompressAndSendFiles(ref running, trace);
            return ksf;
        }

        private static bool WasReceived(string ksf)
        {
            return Directory.GetFiles(Received, "CLIENTE01-3-*.bin").Any(bin => { using (ZipFile zip = ZipFile.Read(bin)) return zip.EntryFileNames.Contains(ksf); });
        }

        public void Dispose()
        {
            Protocol.GetInstace(Enum_ServerChannelTypes.HTTP, true);
        }

        [Fact]
        public void HttpSend_FilesPackedAreReceivedAndDeleted_AnUnknownClientsFileStays()
        {
            FilesClientSide client = Channel(Enum_ServerChannelTypes.HTTP);
            Assert.True(WasReceived(QueueAndSend(client)));
            Assert.Empty(Directory.GetFiles(Settings_MFPM.Instance.WorkFolder));

            Settings_MFPM.Instance.SubClient = "DESCONHECIDO";
            QueueAndSend(client);
            Assert.Single(Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "DESCONHECIDO-3-*.bin"));
        }

        [Fact]
        public void SocketSend_FilesAreReceivedWhole_ARefusedConnectionKeepsThem()
        {
            FilesClientSide client = Channel(Enum_ServerChannelTypes.Socket);
            Assert.True(WasReceived(QueueAndSend(client)));
            Assert.Empty(Directory.GetFiles(Settings_MFPM.Instance.WorkFolder));

            Settings_MFPM.Instance.RemoteSocketPort = 9;
            string ksf = QueueAndSend(client);
            Assert.Single(Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "*.bin"));
            Assert.False(WasReceived(ksf));
        }

        [Fact]
        public void HttpUpdateCheck_DownloadsTheNewerInstaller_WhoseRunFailsOffWindows()
        {
            FilesClientSide client = Channel(Enum_ServerChannelTypes.HTTP);
            bool stopped = false;
            Assert.False(client.CheckUpdates(() => stopped = true));
            Assert.False(stopped);
            string setup = Path.Combine(Settings_MFPM.Instance.WorkFolder, "MFPManager 1.1.0.exe");
            string served = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/central/www/Downloads/MFPManager/Setups/Normal/1.1.0/MFPManager 1.1.0.exe");
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(setup));

            File.Delete(setup);
            Settings_MFPM.Instance.Version = "1.1.0";
            Assert.False(client.CheckUpdates(() => stopped = true));
            Assert.False(File.Exists(setup));
        }

        [Fact]
        public void SocketUpdateCheck_SavesTheNewerInstaller_WhoseRunFailsOffWindows()
        {
            FilesClientSide client = Channel(Enum_ServerChannelTypes.Socket);
            bool stopped = false;
            Assert.False(client.CheckUpdates(() => stopped = true));
            Assert.False(stopped);
            string update = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Update.exe");
            string served = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/central/www/Downloads/MFPManager/Setups/Normal/1.1.0/MFPManager 1.1.0.exe");
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(update));

            File.Delete(update);
            Settings_MFPM.Instance.Version = "1.1.0";
            Assert.False(client.CheckUpdates(() => stopped = true));
            Assert.False(File.Exists(update));
        }

        [Theory]
        [InlineData(Enum_ServerChannelTypes.HTTP)]
        [InlineData(Enum_ServerChannelTypes.Socket)]
        public void VerifyServerAddresses_WritesTheServedAddressesIntoTheSettings(Enum_ServerChannelTypes type)
        {
            FilesClientSide client = Channel(type);
            Settings_MFPM s = Settings_MFPM.Instance;
            s.RemoteHTTPServer = "antigo.example";
            s.RemoteHTTPPort = 1;
            if (type == Enum_ServerChannelTypes.HTTP)
            {
                s.RemoteSocketServer = "antigo.example";
                s.RemoteSocketPort = 1;
            }
            client.VerifyServerAddresses(trace);
            Assert.Equal(new object[] { "127.0.0.1", 8050, "127.0.0.1", 80 }, new object[] { s.RemoteSocketServer, s.RemoteSocketPort, s.RemoteHTTPServer, s.RemoteHTTPPort });
        }

        [Theory]
        [InlineData(Enum_ServerChannelTypes.HTTP)]
        [InlineData(Enum_ServerChannelTypes.Socket)]
        public void GetRemoteActions_ReturnsTheCollectorsActions_NoneForAnUnknownCollector(Enum_ServerChannelTypes type)
        {
            FilesClientSide client = Channel(type);
            List<RemoteAction> actions = client.GetRemoteActions("639000000000000001", trace);
            Assert.Equal("101 1 127.0.0.11", actions.Select(a => a.DatabaseActionId + " " + a.ActionType + " " + a.NewValue).First());
            Assert.Equal("126 2 XAB01234", actions.Select(a => a.DatabaseActionId + " " + a.ActionType + " " + a.NewValue).Last());
            Assert.Equal((int)Enum_RemoteActionTypes.RemovePrinter, actions.Last().ActionType);
            Assert.Empty(client.GetRemoteActions("1", trace));
        }
    }

    public class MailTests
    {
        [Fact]
        public void TonerAlert_IsReceivedByTheMailServer()
        {
            Sandbox.Use();
            string subClient = "Cliente" + Guid.NewGuid().ToString("N");
            string error;
            Assert.True(EVDEFEN.Commons.Core.Core.Instance.Mail.SendMail_Toner("compras@cliente01.example", "Modelo X", "127.0.0.11", "SN-1", "Preto", 5, subClient, "Sala 1", out error), error);
            string mail = Directory.GetFiles(Path.Combine(CentralServerTests.StubsRun, "mail"), "*.eml").Select(File.ReadAllText).Single(m => m.Contains(subClient));
            Assert.Contains("Status de Toner - " + subClient, mail);
            Assert.Contains("compras@cliente01.example", mail);
        }
    }
}
