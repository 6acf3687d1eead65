using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EVDEFEN.Commons.Core.CriptographyControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Admin;
using EVDEFEN.MFPM.Admin.Class.SessionControl;
using EVDEFEN.MFPM.Admin.Class.Webserver;
using EVDEFEN.MFPM.Admin.DataBaseManager.Data;
using EVDEFEN.MFPM.Admin.DataBaseTables;
using EVDEFEN.MFPM.Class;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// The admin program's jobs, through its own classes, against the stand-ins (the forms need
    /// the display tests/run gives them).
    /// </summary>
    public class AdminTests
    {
        private static readonly string Served = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/central/www/Downloads/MFPManager/Setups/Normal/1.1.0/");

        private readonly Settings_MFPM s = Settings_MFPM.Instance;

        /// <summary>
        /// A fresh install whose SOAP clients point at the central stand-in; here, since they
        /// keep the address they read first, which may be when a test method is compiled.
        /// </summary>
        public AdminTests()
        {
            Sandbox.Use();
            s.WebServer_HTTP_Address = "127.0.0.1";
            s.WebServer_HTTP_Port = 80;
            PrintersManager.Instance.Load(true);
        }

        /// <summary>
        /// Types into AddPrinter's fields, shows it as a dialog and clicks "Adicionar", which adds
        /// on a worker thread; each message box it shows is read ("caption: text") and answered
        /// with its first button, and a form left open when the worker ends is closed.
        /// </summary>
        private static List<string> Add(string address, bool usb = false)
        {
            List<string> messages = new List<string>();
            using (AddPrinter form = new AddPrinter())
            using (System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                FieldInfo worker = typeof(AddPrinter).GetField("_thread", BindingFlags.NonPublic | BindingFlags.Instance);
                form.Controls["txtAddress"].Text = address;
                ((CheckBox)form.Controls["checkBoxUsb"]).Checked = usb;
                answer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        messages.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.Controls.OfType<Button>().First().PerformClick();
                    }
                    if (!((Thread)worker.GetValue(form)).IsAlive) form.Close();
                };
                form.Shown += delegate
                {
                    typeof(AddPrinter).GetMethod("button2_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                    answer.Start();
                };
                form.ShowDialog();
                ((Thread)worker.GetValue(form)).Join();
            }
            PrintersManager.Instance.Load(true);
            return messages;
        }

        [Fact]
        public void AddPrinter_StoresTheStandInAndQueuesItsKmf_TheSameSerialAgainIsRefused()
        {
            s.HasChanged = false;
            Assert.Empty(Add("127.0.0.11"));
            Printer printer = Assert.Single(PrintersManager.Instance.PrintersList);
            Assert.Equal(new object[] { "CNB1234567", "127.0.0.11", "LaserJet M3035 MFP" }, new object[] { printer.SerialNumber, printer.IpAddress, printer.ModelName });
            string[] kmf = Directory.GetFiles(s.WorkFolder, "*.kmf");
            Assert.Equal(2, kmf.Length);
            Assert.All(kmf, file => Assert.Contains("<SerialNumber>CNB1234567</SerialNumber>", File.ReadAllText(file)));
            Assert.True(s.HasChanged);

            Assert.Equal(new[] { "Erro: Ja existe uma impressora cadastrada com o serial CNB1234567" }, Add("127.0.0.11"));
            Assert.Single(PrintersManager.Instance.PrintersList);
            Assert.Equal(2, Directory.GetFiles(s.WorkFolder, "*.kmf").Length);
        }

        [Theory]
        [InlineData("127.0.0.99", false, "Erro ao tentar adicionar o equipamento: Não foi possível adicionar a impressora, favor verifar se o equipamento está online na rede.")]
        [InlineData("127.0.0.255", false, "Endereço de ip inválido: Não pode adicionar impressora com o ip final 255")]
        [InlineData("127.0.11", false, "Endereço de ip inválido: O IP: 127.0.11 não corresponde a um ip válido")]
        [InlineData("", true, "Erro: Impressoras USB obrigatório informar Nº de Série ")]
        public void AddPrinter_AnAddressThatDoesNotAnswerOrIsInvalidOrAUsbPrinterWithoutSerial_GetsTheMessageAndNothingIsStored(string address, bool usb, string message)
        {
            Assert.Equal(new[] { message }, Add(address, usb));
            Assert.Empty(PrintersManager.Instance.PrintersList);
            Assert.Empty(Directory.GetFiles(s.WorkFolder, "*.kmf"));
        }

        [Fact]
        public void Login_KeepsTheUserInTheSqliteStore_AWrongPasswordIsRefused()
        {
            Assert.False(LoginWebServer.DoLogin("CLIENTE01", "tecnico", "errada"));
            Assert.True(LoginWebServer.DoLogin("CLIENTE01", "tecnico", "senha-tecnico"));
            new SqlLiteDataBase().UserAccess.Insert(new UserTable(Session.UserData));

            UserTable kept = new SqlLiteDataBase().UserAccess.SelectActualUser();
            Assert.True(File.Exists(Path.Combine(s.ConfigFolder, "ClientDbSystem.sqlite")));
            Assert.Equal(new object[] { "Técnico de Campo", "tecnico", "tecnico@cliente01.example", 3 }, new object[] { kept.Name, kept.LoginName, kept.Email, kept.SubClientId });
            Assert.Equal(Criptography.Instance().Encrypt("senha-tecnico"), kept.Password);
        }

        [Fact]
        public void CollectorVersion_IsTheServersLastVersion()
        {
            Assert.Equal("1.1.0", CollectorWebService.GetCollectorVersion());
        }

        [Fact]
        public void Download_SavesTheServedPackage_TheBarReachesTheEnd()
        {
            using (ProgressBar bar = new ProgressBar())
            {
                DownloadWebService.WaitRequest = true;
                DownloadWebService.DoDownload(bar);
                for (int i = 0; DownloadWebService.WaitRequest && i < 1000; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.Equal(100, bar.Value);
            }
            Assert.Equal(Path.Combine(s.PathInstall, "MFPManager_1.0.0.0.zip"), DownloadWebService.FileURI);
            Assert.Equal(File.ReadAllBytes(Served + "MFPManager_1.1.0.zip"), File.ReadAllBytes(DownloadWebService.FileURI));
        }

        [Fact]
        public void UpdateCheckAtStart_SavesTheNewerCollector_NothingWhenCurrentOrTheServerDoesNotAnswer()
        {
            s.RemoteSocketPort = 8050;
            string exe = Path.Combine(s.WorkFolder, "Update.exe");
            Assert.True(new UpdateColetor().HasNewUpdateInitial(new TcpClient("127.0.0.1", 80), "1.0.0.0", exe, "127.0.0.1"));
            Assert.Equal(File.ReadAllBytes(Served + "MFPManager 1.1.0.exe"), File.ReadAllBytes(exe));

            File.Delete(exe);
            Assert.False(new UpdateColetor().HasNewUpdateInitial(new TcpClient("127.0.0.1", 80), "1.1.0", exe, "127.0.0.1"));
            s.RemoteSocketPort = 9;
            Assert.False(new UpdateColetor().HasNewUpdateInitial(new TcpClient("127.0.0.1", 80), "1.0.0.0", exe, "127.0.0.1"));
            Assert.False(File.Exists(exe));
        }
    }
}
