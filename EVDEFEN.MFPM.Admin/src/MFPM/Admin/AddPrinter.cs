/*
 * Adds one printer to the managed list from a modal dialog, either by reading it over the network
 * from its IP address and SNMP community or from fields typed in for a USB or manually added
 * printer. The Add button shows a busy image and starts ThreadAddPrinter on a worker thread. That
 * thread validates the input, builds a Printer object and passes it to SavePrinter, which rejects
 * duplicates, stores the printer through PrintersManager and writes two files for the server.
 * Message boxes, closing and button changes made from the worker go through OnFormThread, while
 * the typed fields are read directly from the worker. The two checkboxes exclude each other and
 * decide whether the serial, manufacturer and model fields are shown.
 */
using System;
using System.Windows.Forms;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.SettingsMFPM;
using System.Threading;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.Service.Business;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.Admin
{
    public partial class AddPrinter : Form
    {
        #region Private Variables

        /// <summary>
        /// Holds the worker started by the most recent Add click. It is only assigned here and is
        /// never joined or checked.
        /// </summary>
        private Thread _thread;

        #endregion

        public AddPrinter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the form on the thread that owns it, so the worker can end the dialog after a
        /// successful save.
        /// </summary>
        private void CloseForm()
        {
            OnFormThread(() => { this.Close(); return true; });
        }

        /// <summary>
        /// Runs a step that changes the form, its controls or shows a message on the thread that
        /// owns the form, since ThreadAddPrinter runs on a worker thread, and returns its result.
        /// Once the form is disposed (closed by the user meanwhile) the step runs here, as before.
        /// </summary>
        private T OnFormThread<T>(Func<T> step)
        {
            return InvokeRequired && !IsDisposed ? (T)Invoke(step) : step();
        }

        private bool CheckIpAddress(string ipAddress)
        {
            string[] ipParts = txtAddress.Text.Split('.');
            if(ipParts.Length != 4)
            {
                OnFormThread(() => MessageBox.Show("O IP: " + txtAddress.Text + " não corresponde a um ip válido",
                    "Endereço de ip inválido",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error));

                return false;
            }

            Int32 currentIpValue = 0;
            try
            {
                currentIpValue = Convert.ToInt32(ipParts[ipParts.Length - 1].ToString());
            }
            catch
            {
                OnFormThread(() => MessageBox.Show("O IP: " + txtAddress.Text + " não corresponde a um ip válido",
                    "Endereço de ip inválido",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error));

                return false;
            }

            // The accepted range for the last part is 2 to 254 inclusive.
            if (currentIpValue >= 255 || currentIpValue <= 1)
            {
                OnFormThread(() => MessageBox.Show("Não pode adicionar impressora com o ip final " + currentIpValue,
                    "Endereço de ip inválido",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the worker thread and takes one of three paths: a USB or manual entry, a network
        /// printer that answers ping, or a ping failure. Every path that reaches the end re-enables
        /// both buttons.
        /// </summary>
        private void ThreadAddPrinter()
        {
            // Both buttons are disabled while the add runs, so the user cannot cancel or start a
            // second add meanwhile.
            OnFormThread(() => this.button2.Enabled = false);
            OnFormThread(() => this.button1.Enabled = false);

            // The address is checked up front only for network printers. On failure the buttons
            // are re-enabled and the busy image is hidden before returning.
            if (!this.checkBoxUsb.Checked && !this.ckIsManual.Checked && !CheckIpAddress(txtAddress.Text))
            {
                OnFormThread(() => this.button2.Enabled = true);
                OnFormThread(() => this.button1.Enabled = true);
                OnFormThread(() => pictureBox3.Visible = false);
                return;
            }

            Settings_MFPM thisSettings = Settings_MFPM.Instance;
            var pm = PrintersManager.Instance;

            // _trace records the printer data and errors. _traceDebugKMF only records the typed
            // address and the time of each attempt.
            Trace _trace = TraceManager.GetInstance(thisSettings.TraceFolder, "AddPrinter");
            Trace _traceDebugKMF = TraceManager.GetInstance(thisSettings.TraceFolder, "Debug_KMF");

            _traceDebugKMF.Write("arquivo - coletor2015\\Client\\MFPManager\\Current\\Admin\\AddPrinter.cs");
            _traceDebugKMF.Write("horário - " + DateTime.Now.ToString());
            _traceDebugKMF.Write("txtAddress.Text - " + txtAddress.Text);
            _traceDebugKMF.Write("");
                
        
            try
            {
                // USB and manual entries require a serial number. Without one, only an error box
                // is shown and nothing is saved.
                if (this.checkBoxUsb.Checked || this.ckIsManual.Checked)
                {
                    OnFormThread(() => textSerie.Focus());
                    if (textSerie.Text != "")
                    {

                        Printer prt = null;
                        // The dropdown index is cast straight to Enum_Manufacturers, so the order
                        // of ddlManufacturer's items must match the enum's values. For example,
                        // index 4 becomes enum value 4.
                        if (ddlManufacturer.SelectedIndex > 0)
                        {
                            prt = Printer.GetPrinterObject((Commons.Core.EnumsControl.Enum_Manufacturers)ddlManufacturer.SelectedIndex);
                        }
                        else
                        {
                            prt = Printer.GetPrinterObject((Commons.Core.EnumsControl.Enum_Manufacturers)0);
                        }
                        prt.ModelName = txtModel.Text;
                        prt.IpAddress = txtAddress.Text;
                        prt.SerialNumber = textSerie.Text;
                        prt.Community = txtCommunity.Text;
                        prt.QueueName = txtFila.Text;
                        // With nothing selected (-1) this stores enum value 0, like the lookup
                        // above.
                        prt.Manufacturer = (Commons.Core.EnumsControl.Enum_Manufacturers)Math.Max(ddlManufacturer.SelectedIndex, 0);
                        // Only one of the two flags is set, because the checkbox click handlers
                        // keep the two boxes exclusive.
                        if (ckIsManual.Checked)
                            prt.IsAddManual = true;
                        else
                            prt.IsUSB = true;

                        bool usbIsValid = false;
                        // An address is optional here. If one is given and is not "unknown" in any
                        // letter case, it must pass CheckIpAddress and answer ping. Only then is
                        // the device read over the network.
                        if (txtAddress.Text != "" && txtAddress.Text.ToLower() != "unknown")
                        {
                            usbIsValid = CheckIpAddress(txtAddress.Text);
                            if (usbIsValid)
                            {
                                // If CheckIpAddress fails, it shows its error box, but the typed
                                // data is still saved below.
                                if (!Commons.Core.Core.Instance.Network.DoPing(txtAddress.Text))
                                    usbIsValid = false;
                            }
                        }

                        // When the device is reachable, the typed Printer is replaced by one built
                        // from the collected device data. Unlike the network path, collection here
                        // passes CollectDeviceToKMF as false.
                        if (usbIsValid)
                        {
                            Device.DeviceCollectRules rules = new Device.DeviceCollectRules();
                            rules.CollectDeviceToKMF = false;
                            Device d = Device.GetDevice(txtAddress.Text, txtCommunity.Text, rules);
                            prt = Printer.GetPrinterObject(d.Manufacturer);
                            prt.IsUSB = false;
                            prt.ModelName = d.Model;
                            prt.IpAddress = d.IPAddress;
                            prt.SerialNumber = d.GetSerialNumber();
                            prt.Community = txtCommunity.Text;
                            prt.MACAddress = d.MACAddress;
                            prt.HostName = d.HostName;
                            prt.QueueName = txtFila.Text;
                            prt.Firmware = d.Firmware;
                            prt.IsColor = d.IsColor;
                            // The typed serial is used only when the device reports an empty or
                            // "unknown" serial.
                            if (prt.SerialNumber == "" || prt.SerialNumber.ToLower().Trim() == "unknown")
                                prt.SerialNumber = textSerie.Text;
                        }

                        SavePrinter(prt, _trace);

                        thisSettings.HasChanged = true;
                        CloseForm();
                    }
                    else
                        OnFormThread(() => MessageBox.Show("Impressoras USB obrigatório informar Nº de Série ", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error));
                    // The busy indicator is hidden whether or not a serial was given; set directly,
                    // since the form may be gone after CloseForm.
                    pictureBox3.Visible = false; 
                }
                else if (Commons.Core.Core.Instance.Network.DoPing(txtAddress.Text))
                {
                    // For network printers the device is collected with CollectDeviceToKMF set to
                    // true, and the manufacturer comes from the device, not from the dropdown.
                    Device.DeviceCollectRules rules = new Device.DeviceCollectRules();
                    rules.CollectDeviceToKMF = true;
                    Device device = Device.GetDevice(txtAddress.Text, txtCommunity.Text, rules);

                    Printer printer = Printer.GetPrinterObject(device.Manufacturer);
                    printer.ModelName = device.Model;
                    printer.IpAddress = device.IPAddress;

                    // The "unknown" comparison is not trimmed, while the empty check is.
                    if (device.SerialNumber.ToLower() == "unknown" || device.SerialNumber.Trim() == "")
                    {
                        // Answering Yes stores the MAC address as the serial and sets
                        // SerialEqualsMac, which SavePrinter's duplicate check relies on.
                        // Answering No re-enables the buttons and returns without saving.
                        if (OnFormThread(() => MessageBox.Show("Não foi idenficiado o número de série do equipamento, deseja utilizar o número do MAC como nº de série ?", "Impressora não possui nº de série",
                                                     MessageBoxButtons.YesNo, MessageBoxIcon.Error)) == DialogResult.Yes)
                        {
                            printer.SerialNumber = device.MACAddress;
                            printer.SerialEqualsMac = true;
                        }
                        else
                        {
                            OnFormThread(() => this.button2.Enabled = true);
                            OnFormThread(() => this.button1.Enabled = true);
                            return;
                        }
                       
                    }
                    else
                    {
                        printer.SerialNumber = device.SerialNumber;
                    }

                    printer.Community = txtCommunity.Text;
                    printer.MACAddress = device.MACAddress;
                    printer.HostName = device.HostName;
                    printer.QueueName = txtFila.Text;
                    printer.Firmware = device.Firmware;
                    printer.IsColor = device.IsColor;
                    printer.IsAddManual = ckIsManual.Checked;
                    _trace.Write("Dados da impressora:");
                    _trace.Write("ModelName: " + printer.ModelName);
                    _trace.Write("IpAddress: " + printer.IpAddress);
                    _trace.Write("HostName: " + printer.HostName);
                    _trace.Write("MACAddress: " + printer.MACAddress);
                    _trace.Write("QueueName: " + printer.QueueName);
                    _trace.Write("Firmware: " + printer.Firmware);
                    _trace.Write("Serial: " + printer.SerialNumber);
                    // The community string is written to the trace only as "***", or as empty when
                    // none was set.
                    _trace.Write("Community: " + (string.IsNullOrEmpty(printer.Community) ? "" : "***"));
                    _trace.Write("Nivel: " + device.Nivel.GetHashCode().ToString());
                    _trace.Write("Status: " + device.Status);



                    SavePrinter(printer, _trace);

                    thisSettings.HasChanged = true;
                    CloseForm();
                }
                else
                {
                    _trace.Write("Erro: sem resposta da impressora ao ping");
                    OnFormThread(() => MessageBox.Show("Conexão mal sucedida com a impressora " + txtAddress.Text, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error));
                }
            }
            catch (Exception)
            {
                // Any exception from device collection, ping, saving or file creation ends here
                // with one generic error box. The busy image is not hidden on this path.
                OnFormThread(() => MessageBox.Show("Não foi possível adicionar a impressora, favor verifar se o equipamento está online na rede.",
                                "Erro ao tentar adicionar o equipamento",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error));
            }
            // These also run after CloseForm, when the form may be gone, so they are set directly.
            this.button1.Enabled = true;
            this.button2.Enabled = true;
        }

        /// <summary>
        /// Returns false after showing a warning if the printer already exists; otherwise it stores
        /// the printer and returns true. The local list is saved before either server file is
        /// written.
        /// </summary>
        private bool SavePrinter(Printer printer, Trace trace)
        {
            var pm = PrintersManager.Instance;

            // A printer counts as a duplicate if it has the same serial, or the same MAC where the
            // existing entry's serial was taken from its MAC. Only the first match is reported.
            foreach (Printer printerAux in pm.PrintersList)
            {
                if (printerAux.SerialNumber == printer.SerialNumber ||
                    (printerAux.MACAddress == printer.MACAddress && printerAux.SerialEqualsMac) )
                {
                    trace.Write("Erro: impressora ja existe... " + printerAux.SerialNumber);
                    OnFormThread(() => MessageBox.Show("Ja existe uma impressora cadastrada com o serial " + printerAux.SerialNumber, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                    return false;
                }
            }

            // An empty or "unknown" serial is replaced by a timestamped placeholder. For example,
            // day 5, month 3 of year YYYY at 9:07:03 gives "UNKN-0503YYYY090703". The four-digit
            // year is unaffected by the two-digit padding, and two adds within the same second
            // would get the same value.
            if (printer.SerialNumber == "" || printer.SerialNumber.ToLower() == "unknown")
            {
                printer.SerialNumber = "UNKN-" +
                                   DateTime.Now.Day.ToString().PadLeft(2, '0') +
                                   DateTime.Now.Month.ToString().PadLeft(2, '0') +
                                   DateTime.Now.Year.ToString().PadLeft(2, '0') +
                                   DateTime.Now.Hour.ToString().PadLeft(2, '0') +
                                   DateTime.Now.Minute.ToString().PadLeft(2, '0') +
                                   DateTime.Now.Second.ToString().PadLeft(2, '0');
            }

            pm.AddPrinter(printer, false);
            pm.Save();


            // The first server file copies the printer's fields into a File_KMF with the Add
            // action and is queued through the protocol client for the configured server channel
            // type.
            File_KMF file = new EVDEFEN.Commons.FilesProtocol.FilesStruct.File_KMF();
            file.Action = Enum_SendActions.Add;
            file.Manufacturer = printer.Manufacturer;
            file.ModelName = printer.ModelName;
            file.IpAddress = printer.IpAddress;
            file.MACAddress = printer.MACAddress;
            file.HostName = printer.HostName;
            file.QueueName = printer.QueueName;
            file.Firmware = printer.Firmware;
            ((File_Base)file).SerialNumber = printer.SerialNumber;
            file.IsColor = printer.IsColor;

            string fileToServer = Protocol.GetInstace(Commons.SettingsMFPM.Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file, true, null);
            trace.Write("Escreveu " + fileToServer);

            // A second file for the same printer is created through Find, and its path replaces
            // the first one in fileToServer, so both paths are traced.
            Find find = new Find();
            fileToServer = find.CreateImportedPrinterFileToServer(printer, Enum_SendActions.Add, false);
            trace.Write("Escreveu " + fileToServer);
            
            return true;
        }

        /// <summary>
        /// Shows the busy image and starts a new named worker for ThreadAddPrinter. The worker then
        /// disables the buttons itself.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e)
        {
            this.pictureBox3.Visible = true;
            _thread = new Thread(ThreadAddPrinter);
            _thread.Name = "AddPrinter";
            _thread.Start();
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void AddPrinter_Load(object sender, EventArgs e)
        {
            // ThreadAddPrinter runs on a worker thread and reads the typed fields directly; its
            // messages, closing and the changes made before it can close go through OnFormThread.
            // This setting turns off the check that would otherwise throw
            // InvalidOperationException on the other cross-thread accesses.
            Control.CheckForIllegalCrossThreadCalls = false;
            // The designer leaves the dropdown visible, so it is hidden here. It reappears only
            // when one of the checkboxes is checked.
            this.ddlManufacturer.Visible = false;
        }

        private void txtPlace_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows the serial, manufacturer and model fields while either checkbox is checked, and
        /// hides them when neither is. ckManual_CheckedChanged has the same body, so both boxes
        /// give the same layout.
        /// </summary>
        private void checkBoxUsb_CheckedChanged(object sender, EventArgs e)
        {
            if (ckIsManual.Checked || checkBoxUsb.Checked)
            {
                textSerie.Focus();
                labelSerie.Show();
                textSerie.Show();
                ddlManufacturer.Show();
                lblManufacturer.Show();
                txtModel.Show();
                lblModel.Show();
            }

            else
            {
                textSerie.Focus();
                labelSerie.Hide();
                textSerie.Hide();
                ddlManufacturer.Hide();
                lblManufacturer.Hide();
                txtModel.Hide();
                lblModel.Hide();
            }
        }

        private void ckManual_CheckedChanged(object sender, EventArgs e)
        {
            if (ckIsManual.Checked || checkBoxUsb.Checked)
            {
                textSerie.Focus();
                labelSerie.Show();
                textSerie.Show();
                ddlManufacturer.Show();
                lblManufacturer.Show();
                txtModel.Show();
                lblModel.Show();
            }

            else
            {
                textSerie.Focus();
                labelSerie.Hide();
                textSerie.Hide();
                ddlManufacturer.Hide();
                lblManufacturer.Hide();
                txtModel.Hide();
                lblModel.Hide();
            }

        }

        /// <summary>
        /// Unchecking the other box keeps USB and manual exclusive. That change raises the other
        /// box's CheckedChanged, which re-evaluates which fields are shown.
        /// </summary>
        private void checkBoxUsb_MouseClick(object sender, MouseEventArgs e)
        {
            this.ckIsManual.Checked = false;
        }

        /// <summary>
        /// Handles the Click of ckIsManual. It clears the USB box for the same exclusivity.
        /// </summary>
        private void ckManual_Click(object sender, EventArgs e)
        {
            this.checkBoxUsb.Checked = false;
        }

        private void btnAdd_Validated(object sender, EventArgs e)
        {
            MessageBox.Show("TESTE");
        }
    }
}
