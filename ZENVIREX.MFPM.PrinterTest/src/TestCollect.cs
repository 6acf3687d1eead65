/*
 * A Windows Forms tool that reads a printer over SNMP, using the IP address in textBox1 and the
 * community in txtCommunity, through four actions. button1 runs GetInformations on a worker
 * thread; it builds a Device and hands it back through UpdateInformation, and WriteResult then
 * lists the device's properties, toner, supplies and counters in textBox2 and in a trace. button2
 * reads the single OID in textBox3 into textBox4 on another worker thread. button3 runs
 * StartCollect on the UI thread, which turns the device state into a File_KSF and passes it to the
 * protocol client side. button4 takes a list of OIDs from the file picked through textBox5, or
 * from textBox1; passo2 normalizes the list, GetOID_passo3 queries each OID and SaveFile writes
 * the rows, with _content carrying the text between these steps. Worker threads update existing
 * controls through SetSpinning, UpdateInformation, UpdateButton, UpdateOID and BeginInvoke calls,
 * each of which marshals to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Class;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;

namespace ZENVIREX.MFPM.PrinterTest
{
    public class TestCollect : Form
    {
        /// <summary>
        /// Set by textBox5_Click only after the picked file could be opened. button4_Click reads
        /// that file whenever this is non-null, and nothing here resets it, so later batch runs
        /// reuse the last picked file.
        /// </summary>
        string _fileName = null;
        /// <summary>
        /// Text passed between the batch steps: first the raw input, then passo2's list of
        /// "line;\n" entries, then GetOID_passo3's "oid; value;\n" rows, which SaveFile writes. It
        /// is set to null before each rebuild, and concatenating onto null yields just the appended
        /// text.
        /// </summary>
        private string _content = null;
        public TestCollect()
        {
            this.InitializeComponent();

            textBox1.Focus();
            // The designer creates ckDebug hidden, so this line is what lets button1_Click take
            // its debug branch.
            ckDebug.Visible = true;
        }
        /// <summary>
        /// This field shares its name with its type, so Utils.GetVersion in Form1_Load reads
        /// through this instance.
        /// </summary>
        Utils Utils = new Utils();
        /// <summary>
        /// This marshals to the UI thread when needed. Every call, showing or hiding, also clears
        /// textBox2 and toggles button1 opposite to the spinner. The form is asked, not the hidden
        /// pictureBox1: before its handle exists Mono answers false and would create it on the
        /// worker thread, whose end then leaves every later Invoke waiting.
        /// </summary>
        private void SetSpinning(bool visible)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.SetSpinning(visible);
                }));
            }
            else
            {
                this.button1.Enabled = !visible;
                this.textBox2.Text = "";
                this.pictureBox1.Visible = visible;
            }
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            this.Text += " - " + this.Utils.GetVersion; 
            this.textBox1.Focus();
            // pictureBox3 is the busy image for button1. It starts disabled, and button1_Click
            // enables and shows it when a query starts.
            pictureBox3.Enabled = false;
        }
        /// <summary>
        /// GetInformations calls this from the worker thread. It re-invokes itself on the UI
        /// thread, and Invoke blocks the worker until the report is written.
        /// </summary>
        private void UpdateInformation(Device dev)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    // Exceptions are swallowed inside the delegate so that Invoke does not rethrow
                    // them into the worker thread, where GetInformations would treat them as a
                    // failed collection.
                    this.UpdateInformation(dev);
                }
                catch
                {

                }
            }));
            }
            else
            {
                try
                {
                    this.WriteResult(dev);
                }
                catch
                {
                }
                // pictureBox1 is hidden directly rather than through SetSpinning(false), which
                // would also empty textBox2 and erase the report that was just written.
                this.pictureBox1.Visible = false;
                // This undoes what button1_Click set: it re-enables button1, hides pictureBox3 and
                // makes textBox1 editable again, even when WriteResult threw part way.
                DefaultButtons(true,false,false);
            }

        }
        /// <summary>
        /// Runs on the UI thread. An exception among the plain property lines ends the method;
        /// UpdateInformation's catch swallows it. The toner, supply and counter sections each have
        /// their own try, so a failure there only cuts that section short and the next one still
        /// runs.
        /// </summary>
        private void WriteResult(Device dev)
        {
            this.textBox2.Clear();
            this.textBox2.AppendText("Manufacturer: " + dev.Manufacturer.ToString() + Environment.NewLine);
            this.textBox2.AppendText("ModelName: " + dev.Model + Environment.NewLine);
            this.textBox2.AppendText("IpAddress: " + dev.IPAddress + Environment.NewLine);
            this.textBox2.AppendText("SerialNumber: " + dev.SerialNumber + Environment.NewLine);
            this.textBox2.AppendText("Firmware : " + dev.Firmware + Environment.NewLine);
            this.textBox2.AppendText("Colorida: " + dev.IsColor.ToString() + Environment.NewLine);
            this.textBox2.AppendText("HostName: " + dev.HostName + Environment.NewLine);
            this.textBox2.AppendText("Status: " + dev.Status + Environment.NewLine);
            this.textBox2.AppendText("Nivel: " + dev.Nivel.ToString() + Environment.NewLine);
            this.textBox2.AppendText("MACAddress: " + dev.MACAddress + Environment.NewLine);
            this.textBox2.AppendText("MP Life: " + dev.MPLife.ToString() + Environment.NewLine);
            this.textBox2.AppendText("DrumUnit: " + dev.DrumUnit.ToString() + Environment.NewLine);
            this.textBox2.AppendText("FuserUnit: " + dev.FuserUnit.ToString() + Environment.NewLine);
            this.textBox2.AppendText("LaserUnit: " + dev.LaserUnit.ToString() + Environment.NewLine);
            // Toner levels are fetched here, just before they are printed; the later trace block
            // reads the same dev.Toner values without fetching them again.
            try
            {
                dev.GetTonerLevels();
                this.textBox2.AppendText("LevelTonerBlack: " + dev.Toner.LevelTonerBlack.ToString() + Environment.NewLine);
                this.textBox2.AppendText("LevelTonerCyan: " + dev.Toner.LevelTonerCyan.ToString() + Environment.NewLine);
                this.textBox2.AppendText("LevelTonerMagenta: " + dev.Toner.LevelTonerMagenta.ToString() + Environment.NewLine);
                this.textBox2.AppendText("LevelTonerYellow: " + dev.Toner.LevelTonerYellow.ToString() + Environment.NewLine);
            }
            catch
            {
            }

            // The header lines are appended only after GetSuppliesList returns, so a failing call
            // leaves no empty "Suprimentos" section.
            try
            {
                List<Supply> supplies = dev.GetSuppliesList();

                this.textBox2.AppendText("------------------------------------" + Environment.NewLine);
                this.textBox2.AppendText("Suprimentos:" + Environment.NewLine);
                this.textBox2.AppendText("------------------------------------" + Environment.NewLine);
                foreach (Supply supply in supplies)
                {
                    this.textBox2.AppendText("Valor: " + supply.ColorantValue + Environment.NewLine);
                    this.textBox2.AppendText("Descrição: " + supply.Description + Environment.NewLine);
                    this.textBox2.AppendText("Tipo: " + supply.Type + Environment.NewLine);
                    this.textBox2.AppendText("Porcento: " + supply.Percent + Environment.NewLine);
                    this.textBox2.AppendText("------------------------------------" + Environment.NewLine);
                }
            }
            catch
            {
            }

            // Counters come from the CountersList property, not from a fetch call. An exception
            // while reading it skips the whole section, headers included.
            try
            {
                List<Counter> counters = dev.CountersList;

                this.textBox2.AppendText("------------------------------------" + Environment.NewLine);
                this.textBox2.AppendText("Contadores:" + Environment.NewLine);
                this.textBox2.AppendText("------------------------------------" + Environment.NewLine);
                foreach (Counter counter in counters)
                {
                    this.textBox2.AppendText("Type: " + counter.Type + Environment.NewLine);
                    this.textBox2.AppendText("Mono: " + counter.Mono + Environment.NewLine);
                    this.textBox2.AppendText("Color: " + counter.Color + Environment.NewLine);
                    this.textBox2.AppendText("Total: " + counter.Total + Environment.NewLine);
                    this.textBox2.AppendText("------------------------------------" + Environment.NewLine);
                }
            }
            catch
            {
            }

            // A second trace, named "PrinterTestModificado", gets a copy of the main fields.
            // Firmware, supplies and counters are not written to it. Exceptions from these lines
            // propagate to UpdateInformation's catch.
            TraceManager.Initialize("SOFTWARE\\EVDEFEN\\MFPM");
            Trace trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "PrinterTestModificado");
            trace.Write("Manufacturer: " + dev.Manufacturer.ToString());
            trace.Write("ModelName: " + dev.Model);
            trace.Write("IpAddress: " + dev.IPAddress);
            trace.Write("SerialNumber: " + dev.SerialNumber);
            trace.Write("Colorida: " + dev.IsColor.ToString());
            trace.Write("HostName: " + dev.HostName);
            trace.Write("Status: " + dev.Status);
            trace.Write("Nivel: " + dev.Nivel.ToString());
            trace.Write("MACAddress: " + dev.MACAddress);
            trace.Write("MP Life: " + dev.MPLife.ToString());
            trace.Write("DrumUnit: " + dev.DrumUnit.ToString());
            trace.Write("FuserUnit: " + dev.FuserUnit.ToString());
            trace.Write("LaserUnit: " + dev.LaserUnit.ToString());
            // Like the display section, the toner lines are guarded so that a failing Toner read
            // does not escape the method.
            try
            {
                trace.Write("LevelTonerBlack: " + dev.Toner.LevelTonerBlack.ToString());
                trace.Write("LevelTonerCyan: " + dev.Toner.LevelTonerCyan.ToString());
                trace.Write("LevelTonerMagenta: " + dev.Toner.LevelTonerMagenta.ToString());
                trace.Write("LevelTonerYellow: " + dev.Toner.LevelTonerYellow.ToString());
            }
            catch
            {
            }
        }
        /// <summary>
        /// Runs on the STA thread started by button1_Click. Every exception from the collection is
        /// caught here, shown and traced, and the controls are then restored through BeginInvoke.
        /// </summary>
        private void GetInformations()
        {
            TraceManager.Initialize("SOFTWARE\\EVDEFEN\\MFPM");
            Trace trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "PrinterTestTESTE");
            try
            {
                this.SetSpinning(true);
                // All four Collect flags are set, so GetDevice receives rules for every kind of
                // file, unlike StartCollect, which sets only CollectDeviceToKSF.
                Device.DeviceCollectRules regras = new Device.DeviceCollectRules();
                regras.CollectDeviceToKBF = true;
                regras.CollectDeviceToKCF = true;
                regras.CollectDeviceToKMF = true;
                regras.CollectDeviceToKSF = true;

                // The IP and community are read straight from the text boxes on this worker
                // thread; textBox1 is read-only at this point, set by button1_Click.
                Device dev = Device.GetDevice(this.textBox1.Text, this.txtCommunity.Text, regras, trace);

                this.UpdateInformation(dev);
            }
            catch (Exception ex)
            {
                // A new TopMost form is used as the owner so the error box is shown above other
                // windows, even though it is raised from the worker thread.
                MessageBox.Show(new Form { TopMost = true }, "Não foi possível coletar os dados do equipamento", "Ocorreu um erro ao ler o equipamento", MessageBoxButtons.OK, MessageBoxIcon.Error);
                trace.Write("Erro ao tentar obter os dados do equipamento....");
                trace.Write(ex.Message);
                trace.Write(ex.StackTrace);
                // BeginInvoke posts each restore to the UI thread without waiting, so the worker
                // thread can end at once. The three posts restore the same three controls that
                // DefaultButtons sets on the success path.
                this.button1.BeginInvoke(new Action(() =>
                {
                    button1.Enabled = true;
                }));
                this.pictureBox3.BeginInvoke(new Action(() =>
                {
                    pictureBox3.Visible = false;
                }));
                this.textBox1.BeginInvoke(new Action(() =>
                {
                    textBox1.ReadOnly = false;
                    textBox1.Focus();
                }));
            }
        }

        /// <summary>
        /// Sets the three controls that mark a button1 query as running or idle: btn enables
        /// button1, pic shows pictureBox3 and txt makes textBox1 read-only. It does not marshal, so
        /// it must be called on the UI thread.
        /// </summary>
        private void DefaultButtons(bool btn, bool pic, bool txt)
        {
            button1.Enabled = btn;
            pictureBox3.Visible = pic;
            textBox1.ReadOnly = txt;
        }

        /// <summary>
        /// With debug off, the collection runs on a new thread and the UI is locked until
        /// UpdateInformation or GetInformations' error path restores it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (!ckDebug.Checked)
            {
                Thread oThread = new System.Threading.Thread(this.GetInformations);
                // The apartment state can only be set before Start; setting it after the thread
                // has started throws.
                oThread.SetApartmentState(System.Threading.ApartmentState.STA);
                oThread.Start();
                pictureBox3.Enabled = true;
                pictureBox3.Visible = true;
                textBox1.ReadOnly = true;
            }
            else
            {
                // Debug branch: this builds a Lexmark device with a fixed localhost address and
                // model and fetches its counters synchronously on the UI thread; the list is not
                // shown.
                Device device = new Lexmark()
                {
                    IPAddress = "localhost",
                    Model = "x790 series"
                };
                device.GetCountersList();
                pictureBox3.Enabled = true;
                pictureBox3.Visible = true;
                textBox1.ReadOnly = true;
            }
        }

        /// <summary>
        /// Starts GetOID on a worker thread with the default apartment state, so the ping and SNMP
        /// read do not block the form.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Thread oThreadOid = new System.Threading.Thread(this.GetOID);
            oThreadOid.Start();
        }

        /// <summary>
        /// Every exit path shown, including both catches, ends with SetSpinning(false) and
        /// UpdateButton(true), so button2 and button1 come back enabled. A new path must do the
        /// same.
        /// </summary>
        private void GetOID()
        {

            try
            {
                UpdateButton(false);
                UpdateOID("");

                this.SetSpinning(true);
                // An empty IP stops the run here with a prompt in textBox4, before any network
                // call.
                if (string.IsNullOrEmpty(this.textBox1.Text))
                {
                    UpdateOID("Digitar o endereço IP...");
                    this.SetSpinning(false);
                    UpdateButton(true);
                    return;
                }
                Thread.Sleep(500);
                // Each network step is preceded by a 500 ms pause on the worker thread. If the
                // ping gets no reply, the OID is not read at all.
                if (!Core.Instance.Network.DoPing(textBox1.Text))
                {
                    UpdateOID("Não respondeu...");
                    this.SetSpinning(false);
                    UpdateButton(true);
                    return;
                }
                Thread.Sleep(500);
                try
                {
                    var check = new System.Security.Cryptography.Oid(this.textBox3.Text);
                    // The OID text is passed exactly as typed. A null or empty result is shown as
                    // "Nenhum valor", and an exception from the read is shown as "Erro: " plus its
                    // message.
                    var value = Snmp.ReadOID(this.textBox1.Text, this.txtCommunity.Text, this.textBox3.Text);
                    if (string.IsNullOrEmpty(value))
                    {
                        UpdateOID("Nenhum valor");
                    }
                    else
                    {
                        UpdateOID(value);
                    }
                }
                catch (Exception ex)
                {
                    UpdateOID("Erro: " + ex.Message);
                }
                this.SetSpinning(false);
                UpdateButton(true);

            }
            catch (Exception e)
            {
                UpdateOID("Erro: " + e.Message);
                this.SetSpinning(false);
                UpdateButton(true);
            }

        }

        /// <summary>
        /// Enables or disables button2 from any thread. Invoke is synchronous, so the calling
        /// worker waits until the change has been applied.
        /// </summary>
        private void UpdateButton(bool value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.button2.Enabled = value;
                }));
            }
            else
            {
                this.button2.Enabled = value;
            }
        }

        /// <summary>
        /// Writes textBox4 from any thread, in the same way as UpdateButton. GetOID calls it with
        /// "" first, so an earlier result is cleared before a new query.
        /// </summary>
        private void UpdateOID(string value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.textBox4.Text = value;
                }));
            }
            else
            {
                this.textBox4.Text = value;
            }
        }

        /// <summary>
        /// StartCollect runs synchronously on the UI thread between the two message boxes. Errors
        /// while building and adding the KSF file are caught and traced inside StartCollect, so
        /// only earlier failures, such as GetDevice, reach this catch.
        /// </summary>
        private void button3_Click_1(object sender, EventArgs e)
        {
            try
            {
                MessageBox.Show("Vai entrar no Gera KSF");
                StartCollect();
                MessageBox.Show("Arquivo gerado");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds one File_KSF for the device at textBox1. A device that does not answer the ping
        /// gets a network-unavailability record; otherwise toner and unit data are gathered per
        /// manufacturer before the file is added. The message boxes in between block until they are
        /// dismissed.
        /// </summary>
        private void StartCollect()
        {
            string returnFileName = string.Empty;



            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace Trace = TraceManager.GetInstance(settings.TraceFolder,
                "CollectStatuesAndToners - " + textBox1.Text);

            Trace.Write("Início");
            bool tonerMagentaEmpty = false, tonerYellowEmpty = false, tonerBlackEmpty = false, tonerCyanEmpty = false;

            // Only the KSF rule is set for this collection.
            Device.DeviceCollectRules rules = new Device.DeviceCollectRules() { CollectDeviceToKSF = true };
            Device device = Device.GetDevice(textBox1.Text, txtCommunity.Text, rules, Trace);



            // Find returns null when no counter has CounterType.Total; the page totals are then
            // left out of the file.
            Counter counter = device.GetCountersList()
                .Find(c => c.Type == CounterType.Total);

            // GetDevice and GetCountersList have already run at this point, so the
            // unreachable-device record still carries the serial number read from the device.
            if (!Core.Instance.Network.DoPing(textBox1.Text))
            {
                File_KSF file_ksf = new File_KSF()
                {
                    SerialNumber = device.SerialNumber,
                    AlertLevel = Enum_AlertsLevels.Monitor,
                    AlertDescription = "Indisponibilidade de Rede",
                    ReadTime = DateTime.Now,

                    IsTonerBlackEmpty = tonerBlackEmpty,
                    IsTonerMagentaEmpty = tonerMagentaEmpty,
                    IsTonerCyanEmpty = tonerCyanEmpty,
                    IsTonerYellowEmpty = tonerYellowEmpty,
                    LevelTonerBlack = 0,
                    LevelTonerMagenta = 0,
                    LevelTonerCyan = 0,
                    LevelTonerYellow = 0
                };

            // AddTempFile is given the file through the client side of the protocol chosen by
            // ServerChannelType, and the name it returns is traced.
            returnFileName = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide
                .AddTempFile(file_ksf, true);
                Trace.Write("Escreveu: " + returnFileName);

            }
            else
            {
            // Toshiba devices get unit status first and toner second; the other branch reverses
            // this order and also calls GetIsScan.
            if (device.Manufacturer == Enum_Manufacturers.Toshiba)
                {
                device.GetGenericUnitsStatus();
                MessageBox.Show("Drum: " + device.DrumUnit + " Fuser:" + device.FuserUnit + " Laser: " + device.LaserUnit);
                Trace.Write("Iniciando Get Units...");
                System.Threading.Thread.Sleep(1);
                // A unit value of -1 after the generic read triggers that unit's specific getter;
                // any other value is kept.
                if (device.DrumUnit == -1)
                    device.GetDrumUnit();
                System.Threading.Thread.Sleep(1);
                if (device.FuserUnit == -1)
                    device.GetFuserUnit();
                System.Threading.Thread.Sleep(1);
                if (device.LaserUnit == -1)
                    device.GetLaserUnit();

                device.GetGenericTonerLevels();
                MessageBox.Show("device.Toner.LevelTonerBlack: " + device.Toner.LevelTonerBlack);
                // A fallback is needed when black is -1, or when the device is color and any of
                // cyan, magenta or yellow is -1. A mono device with only color at -1 skips it.
                if (device.Toner.LevelTonerBlack == -1 || (device.IsColor && (device.Toner.LevelTonerCyan == -1
                        || device.Toner.LevelTonerMagenta == -1
                        || device.Toner.LevelTonerYellow == -1)))
                {
                    Trace.Write("Enum_Manufacturers.Toshiba");
                    // Spaces are stripped and the text uppercased before matching, so a model such
                    // as "e-Studio 3500c" becomes "E-STUDIO3500C", contains "STUDIO3500" and gets
                    // GetTonerLevels. Other models fall back to parsing Status.
                    if (device.Model.Replace(" ", "").ToUpper().Contains(("STUDIO3500".Replace(" ", "")).ToUpper()))
                    {
                        Trace.Write("Modelo: " + device.Model);
                        Trace.Write("Iniciando GetTonerLevels()");
                        try
                        {
                            device.GetTonerLevels();
                        }
                        catch { }
                    }
                    else
                    {
                        Trace.Write("Modelo: " + device.Model);
                        // The match ignores case. A status naming specific colors can set several
                        // flags, for example "Magenta Toner Empty, Black Toner Empty" sets both.
                        // Only when no color phrase matches does the generic chain below run.
                        if (device.Status.ToLower().Contains(("Magenta Toner Empty").ToLower())
                                || device.Status.ToLower().Contains(("Cyan Toner Empty").ToLower())
                                || device.Status.ToLower().Contains(("Yellow Toner Empty").ToLower())
                                || device.Status.ToLower().Contains(("Black Toner Empty").ToLower()))
                        {
                            if (device.Status.ToLower().Contains(("Magenta Toner Empty").ToLower()))
                            {
                                tonerMagentaEmpty = true;
                            }
                            if (device.Status.ToLower().Contains(("Cyan Toner Empty").ToLower()))
                            {
                                tonerCyanEmpty = true;
                            }
                            if (device.Status.ToLower().Contains(("Yellow Toner Empty").ToLower()))
                            {
                                tonerYellowEmpty = true;
                            }
                            if (device.Status.ToLower().Contains(("Black Toner Empty").ToLower()))
                            {
                                tonerBlackEmpty = true;
                            }

                        }
                        else
                        {
                            // In this chain the first match wins: "toner low" or "toner empty"
                            // sets only the yellow flag, and "toner is low" or "toner near empty"
                            // sets only the black flag.
                            if (device.Status.ToLower().Contains(("Toner low").ToLower()))
                            {
                                tonerYellowEmpty = true;
                            }
                            else if (device.Status.ToLower().Contains(("Toner Empty").ToLower()))
                            {
                                tonerYellowEmpty = true;
                            }
                            else if (device.Status.ToLower().Contains(("Toner is low").ToLower()))
                            {
                                tonerBlackEmpty = true;
                            }
                            else if (device.Status.ToLower().Contains(("Toner near empty").ToLower()))
                            {
                                tonerBlackEmpty = true;
                            }
                        }
                    }
                    }

                }
                else
                {
                    // Non-Toshiba path: GetTonerLevels is called only when the generic levels
                    // leave black, or on a color device any color, at -1. The empty flags are
                    // never set on this path and stay false.
                    device.GetGenericTonerLevels();
                    device.GetIsScan();
                    Trace.Write("Iniciando GetTonerLevels()");
                    System.Threading.Thread.Sleep(1);
                    MessageBox.Show("device.Toner.LevelTonerBlack: " + device.Toner.LevelTonerBlack);
                    if (device.Toner.LevelTonerBlack == -1 || (device.IsColor && (device.Toner.LevelTonerCyan == -1
                        || device.Toner.LevelTonerMagenta == -1
                        || device.Toner.LevelTonerYellow == -1)))
                    {
                        try
                        {
                            device.GetTonerLevels();
                        }
                        catch { }
                    }
                    device.GetGenericUnitsStatus();
                    MessageBox.Show("Drum: " + device.DrumUnit + " Fuser:" + device.FuserUnit + " Laser: " + device.LaserUnit);
                    Trace.Write("Iniciando Get Units...");
                    System.Threading.Thread.Sleep(1);
                    if (device.DrumUnit == -1)
                        device.GetDrumUnit();
                    System.Threading.Thread.Sleep(1);
                    if (device.FuserUnit == -1)
                        device.GetFuserUnit();
                    System.Threading.Thread.Sleep(1);
                    if (device.LaserUnit == -1)
                        device.GetLaserUnit();

                }
                // Failures while building or adding the file are traced here and not rethrown, so
                // button3_Click still reports success.
                try {
                    File_KSF file_ksf = new File_KSF()
                    {
                        SerialNumber = device.SerialNumber,
                        AlertLevel = device.Nivel,
                        AlertDescription = device.Status,
                        ReadTime = DateTime.Now,

                        IsTonerBlackEmpty = tonerBlackEmpty,
                        IsTonerMagentaEmpty = tonerMagentaEmpty,
                        IsTonerCyanEmpty = tonerCyanEmpty,
                        IsTonerYellowEmpty = tonerYellowEmpty
                    };
                    try
                    {
                        file_ksf.LevelTonerBlack = device.Toner.LevelTonerBlack;
                        file_ksf.LevelTonerMagenta = device.Toner.LevelTonerMagenta;
                        file_ksf.LevelTonerCyan = device.Toner.LevelTonerCyan;
                        file_ksf.LevelTonerYellow = device.Toner.LevelTonerYellow;
                    }
                    catch { }
                    // The Total counter's mono and color pages go into the Toshiba_TotalPages
                    // fields for every manufacturer, whenever such a counter was found.
                    if (counter != null)
                    {
                        file_ksf.Toshiba_TotalPagesMono = counter.Mono;
                        file_ksf.Toshiba_TotalPagesColor = counter.Color;
                    }

                    // Maintenance takes MPLife, and the unit values are copied as they stand after
                    // the -1 fallbacks, so a unit still at -1 is written as -1.
                    file_ksf.Maintenance = device.MPLife;
                    file_ksf.DrumUnit = device.DrumUnit;
                    file_ksf.FuserUnit = device.FuserUnit;
                    file_ksf.LaserUnit = device.LaserUnit;
                    returnFileName = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide
                        .AddTempFile(file_ksf, true);
                    Trace.Write("Escreveu: " + returnFileName);
                }
                catch(Exception e)
                {
                    Trace.Write("Erro ao escrever o arquivo: " + e.ToString());
                }
                

            }
        }

        private void button5_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clicking the text box opens the picker. The file is opened only to confirm it can be
        /// read, and it is closed at once by the using block. Its path is then shown and kept in
        /// _fileName.
        /// </summary>
        private void textBox5_Click(object sender, EventArgs e)
        {
            Stream myStream = null;
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.InitialDirectory = "c:\\";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // When OpenFile throws, the path and _fileName stay unchanged and the message
                    // box shows the error.
                    if ((myStream = openFileDialog1.OpenFile()) != null)
                    {
                        using (myStream)
                        {
                            textBox5.Text = openFileDialog1.FileName;
                            _fileName = textBox5.Text;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// With no picked file, the text of textBox1 becomes the batch input, and GetOID_passo3
        /// also uses that same text as the IP address to query.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            if (_fileName != null)
            {
               _content = File.ReadAllText(_fileName);
            }
            else
            {
                _content = textBox1.Text;
            }
            passo2();
        }
        /// <summary>
        /// Splits on any of the separators and drops empty pieces. For example, "a\n\nb" split on
        /// "\n" gives ["a","b"], so blank lines disappear.
        /// </summary>
        private string[] Lines(string value, string[] separators)
        {
            string[] recado = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            return recado;
        }
        private void passo2()
        {
            string[] linhas = Lines(_content, new string[] { "\n" });
            List<string> listaIP = new List<string>();

            textBox2.Clear();
            _content = null;
            int i = 0;
            foreach (string value in linhas)
            {
                // Splitting on "\r" and keeping the first piece strips a Windows line ending. A
                // line that is only "\r" yields no pieces and is skipped.
                string[] valores = Lines(value, new string[] { "\r" });
                if (valores.Length > 0)
                {
                    _content += valores[0] + ";\n";
                }
                i++;
            }
            GetOID_passo3();
        }

      
        /// <summary>
        /// Called from passo2, so it runs on the UI thread: the helpers update directly, and the
        /// two 500 ms sleeps freeze the form. SaveFile runs after the try, whether or not the
        /// queries succeeded, but it is skipped on the two early returns.
        /// </summary>
        private void GetOID_passo3()
        {

            try
            {
                UpdateButton(false);
                UpdateOID("");

                this.SetSpinning(true);
                if (string.IsNullOrEmpty(this.textBox1.Text))
                {
                    UpdateOID("Digitar o endereço IP...");
                    this.SetSpinning(false);
                    UpdateButton(true);
                    return;
                }
                // If passo2 produced no lines, _content is null, the Split below throws, the
                // message appears in textBox4, and SaveFile writes only a line break.
                Thread.Sleep(500);
                if (!Core.Instance.Network.DoPing(this.textBox1.Text))
                {
                    UpdateOID("Não respondeu...");
                    this.SetSpinning(false);
                    UpdateButton(true);
                    return;
                }
                Thread.Sleep(500);
                try
                {
                    string[] linhas = Lines(_content, new string[] { "\n" });
                    textBox2.Clear();
                    _content = null;
                    string value = null;
                    string oid = null;
                    // A line whose read throws is skipped silently and leaves no row. If every
                    // line fails, _content stays null.
                    foreach (string linha in linhas)
                    {
                        try
                        {
                            string[] valor = Lines(linha, new string[] { ";" });
                            oid = PrepareOID(valor[0].Replace("Name/OID: ", ""));
                            value = Snmp.ReadOID(this.textBox1.Text, this.txtCommunity.Text, oid);
                            if (string.IsNullOrEmpty(value))
                            {
                                value = "Nenhuma informação";
                            }
                            // Each row is "oid; value;" followed by "\n". Empty replies are
                            // recorded as "Nenhuma informação".
                            _content += oid + "; " + value + ";\n";
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                catch (Exception ex)
                {
                    UpdateOID("Erro: " + ex.Message);
                }
                this.SetSpinning(false);
                UpdateButton(true);

            }
            catch (Exception e)
            {
                UpdateOID("Erro: " + e.Message);
                this.SetSpinning(false);
                UpdateButton(true);
            }
            // When the dialog is cancelled, the results are not kept anywhere except in _content.
            SaveFile();
        }
        private string PrepareOID(string oid)
        {
            string[] x = oid.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            string oidValue = string.Join(".", x).Replace(";", "");
            return oidValue;
        }
        /// <summary>
        /// The chosen file is overwritten with the UTF-8 text of _content.
        /// </summary>
        private void SaveFile()
        {
            using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
            {
                saveFileDialog1.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    using (StreamWriter streamWriter = new StreamWriter(saveFileDialog1.FileName))
                    {
                        // WriteLine adds one more line break after content that already ends with
                        // "\n", so the file ends with a blank line.
                        streamWriter.WriteLine(_content);
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The designer wires this handler to btnCancel, which is also the form's CancelButton, so
        /// pressing Escape closes the form as well.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; base.Dispose disposes the
            // child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestCollect));
            this.button1 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCommunity = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.button4 = new System.Windows.Forms.Button();
            this.ckDebug = new System.Windows.Forms.CheckBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(501, 13);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(130, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Buscar informações";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(48, 16);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(159, 20);
            this.textBox1.TabIndex = 0;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(13, 42);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox2.Size = new System.Drawing.Size(618, 352);
            this.textBox2.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "IP:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(222, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Comunidade:";
            // 
            // txtCommunity
            // 
            this.txtCommunity.Location = new System.Drawing.Point(297, 16);
            this.txtCommunity.Name = "txtCommunity";
            this.txtCommunity.Size = new System.Drawing.Size(129, 20);
            this.txtCommunity.TabIndex = 5;
            this.txtCommunity.Text = "public";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Location = new System.Drawing.Point(452, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(30, 30);
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(48, 411);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(447, 20);
            this.textBox3.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 414);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "OID:";
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(240, 437);
            this.textBox4.Name = "textBox4";
            this.textBox4.ReadOnly = true;
            this.textBox4.Size = new System.Drawing.Size(255, 20);
            this.textBox4.TabIndex = 10;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(501, 409);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(130, 23);
            this.button2.TabIndex = 11;
            this.button2.Text = "Consultar";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(501, 433);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(130, 27);
            this.button3.TabIndex = 12;
            this.button3.Text = "Gerar KSF";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click_1);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 466);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Open File:";
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(13, 484);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(482, 20);
            this.textBox5.TabIndex = 14;
            this.textBox5.Click += new System.EventHandler(this.textBox5_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(501, 482);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(130, 23);
            this.button4.TabIndex = 15;
            this.button4.Text = "Start Process";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // ckDebug
            // 
            this.ckDebug.AutoSize = true;
            this.ckDebug.Location = new System.Drawing.Point(116, 440);
            this.ckDebug.Name = "ckDebug";
            this.ckDebug.Size = new System.Drawing.Size(88, 17);
            this.ckDebug.TabIndex = 16;
            this.ckDebug.Text = "Modo Debug";
            this.ckDebug.UseVisualStyleBackColor = true;
            this.ckDebug.Visible = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.ErrorImage = null;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.InitialImage = null;
            this.pictureBox3.Location = new System.Drawing.Point(452, 6);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(32, 32);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 50;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(501, 435);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(130, 23);
            this.btnCancel.TabIndex = 51;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click_1);
            // 
            // TestCollect
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(643, 520);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.ckDebug);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.textBox5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtCommunity);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "TestCollect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Teste de coleta de dados";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// IP address read by every query path; button1_Click makes it read-only while a collection
        /// runs.
        /// </summary>
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtCommunity;
        /// <summary>
        /// SetSpinning's indicator. It has no image in the designer and sits at the same location
        /// as pictureBox3.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.CheckBox ckDebug;
        /// <summary>
        /// button1's busy image, loaded from the form resources and toggled by button1_Click and
        /// DefaultButtons.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
