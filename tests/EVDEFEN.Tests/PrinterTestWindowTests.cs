using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using ZENVIREX.MFPM.PrinterTest;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// The printer test window's four jobs, run through its own buttons and handlers against the HP
    /// stand-in printer (127.0.0.11), under the Xvfb display tests/run gives.
    /// </summary>
    public class PrinterTestWindowTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private static T Get<T>(TestCollect window, string field) { return (T)typeof(TestCollect).GetField(field, Private).GetValue(window); }

        /// <summary>The window shown, with the HP stand-in's address typed in.</summary>
        private static TestCollect Open()
        {
            Sandbox.Use();
            TestCollect window = new TestCollect();
            window.Show();
            Get<TextBox>(window, "textBox1").Text = "127.0.0.11";
            return window;
        }

        /// <summary>Lets the window run until done() holds (its jobs report from worker threads).</summary>
        private static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "the window gave no result");
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs act while answering each modal box the window opens, as a user would: a message box
        /// is read and closed with OK; a file dialog gets fileName typed and its Open/Save button.
        /// Returns the messages shown.
        /// </summary>
        private static List<string> Answering(TestCollect window, string fileName, Action act)
        {
            List<string> messages = new List<string>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != window && f.Modal).ToList())
                    {
                        FieldInfo text = box.GetType().GetField("msgbox_text", Private);
                        if (text != null)
                            messages.Add((string)text.GetValue(box));
                        else
                            box.ActiveControl.Text = fileName;
                        // Clicked after this tick, so a box the click opens is answered too; a
                        // file dialog that keeps refusing is cancelled rather than left open.
                        Button button = (Button)(text == null && messages.Count > 3 ? box.CancelButton : box.AcceptButton);
                        box.BeginInvoke((MethodInvoker)button.PerformClick);
                    }
                };
                timer.Start();
                act();
            }
            return messages;
        }

        [Fact]
        public void FetchShowsThePrintersIdentityStatusTonerSuppliesAndCounters()
        {
            using (TestCollect window = Open())
            {
                Get<Button>(window, "button1").PerformClick();
                // The fetch runs on a worker thread; the window unlocks the address box when done.
                WaitFor(() => !Get<TextBox>(window, "textBox1").ReadOnly);
                string shown = Get<TextBox>(window, "textBox2").Text;
                Assert.Contains("Manufacturer: HP", shown);
                Assert.Contains("ModelName: LaserJet M3035 MFP", shown);
                Assert.Contains("SerialNumber: CNB1234567", shown);
                Assert.Contains("Status: Ready", shown);
                Assert.Contains("LevelTonerBlack: 60", shown);
                Assert.Contains("Suprimentos:", shown);
                Assert.Contains("Descrição: Black Cartridge", shown);
                Assert.Contains("Contadores:", shown);
                Assert.Contains("Mono: 123456", shown);
            }
        }

        [Fact]
        public void QueryGivesOneOidsValueAndSaysWhenThePrinterLacksIt()
        {
            using (TestCollect window = Open())
            {
                TextBox oid = Get<TextBox>(window, "textBox3"), value = Get<TextBox>(window, "textBox4");
                Button query = Get<Button>(window, "button2");
                Func<string, string> ask = o =>
                {
                    oid.Text = o;
                    value.Text = "";
                    query.PerformClick();
                    WaitFor(() => value.Text != "" && query.Enabled);
                    return value.Text;
                };
                Assert.Equal("HP LaserJet M3035 MFP", ask("1.3.6.1.2.1.25.3.2.1.3.1"));
                // A second query, after the first one's thread has ended.
                Assert.Equal("Nenhum valor", ask("1.3.6.1.4.1.99999.1.0"));
            }
        }

        [Fact]
        public void StartProcessTurnsAnOidListFileIntoACsv()
        {
            using (TestCollect window = Open())
            {
                // Mono's file dialog refuses to open in a folder that does not exist, such as a
                // remembered Desktop.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
                string list = Path.Combine(Sandbox.Settings.PathInstall, "oids.txt");
                string csv = Path.Combine(Sandbox.Settings.PathInstall, "oids.csv");
                File.WriteAllText(list, "Name/OID: .1.3.6.1.2.1.1.5.0;\r\n\r\n1.3.6.1.2.1.43.5.1.1.17.1\r\n1.3.6.1.4.1.99999.1.0\r\n");
                Answering(window, list, () => typeof(TestCollect).GetMethod("textBox5_Click", Private).Invoke(window, new object[] { null, EventArgs.Empty }));
                Answering(window, csv, () => Get<Button>(window, "button4").PerformClick());
                Assert.Equal(new[] { "1.3.6.1.2.1.1.5.0; NPI1A2B3C;", "1.3.6.1.2.1.43.5.1.1.17.1; CNB1234567;", "1.3.6.1.4.1.99999.1.0; Nenhuma informação;", "", "" },
                    File.ReadAllText(csv).Split('\n').Select(l => l.TrimEnd('\r')));
            }
        }

        [Fact]
        public void GenerateKsfQueuesTheFileWithThePrintersStatusTonerAndTotal()
        {
            using (TestCollect window = Open())
            {
                List<string> messages = Answering(window, null, () => Get<Button>(window, "button3").PerformClick());
                Assert.Equal("Arquivo gerado", messages.Last());
                XElement status = XElement.Load(Assert.Single(Directory.GetFiles(Sandbox.Settings.WorkFolder, "*.ksf"))).Element("PrinterStatus");
                Assert.Equal("CNB1234567", (string)status.Element("SerialNumber"));
                Assert.Equal("Ready", (string)status.Element("Status"));
                Assert.Equal(60, (int)status.Element("LevelTonerBlack"));
                Assert.Equal(123456, (int)status.Element("TotalPagesMono"));
            }
        }
    }
}
