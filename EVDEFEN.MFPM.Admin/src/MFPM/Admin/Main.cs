using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Admin.Class.SessionControl;
using EVDEFEN.MFPM.Admin.Class.Webserver;
using EVDEFEN.MFPM.Admin.DataBaseAccess;
using EVDEFEN.MFPM.Admin.DataBaseManager.Data;
using EVDEFEN.MFPM.Admin.DataBaseTables;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;

namespace EVDEFEN.MFPM.Admin
{
    /// <summary>
    /// The admin's main window: the registered printers and the way to add one, the login on the
    /// central server (the user is kept in the local SQLite store), the collector version on the
    /// server and the download of the collector package.
    /// </summary>
    public class Main : Form
    {
        private UserAccess userAccess;

        public Main()
        {
            InitializeComponent();
        }

        private void Main_Load(object sender, EventArgs e)
        {
            LoadPrinters();

            userAccess = new SqlLiteDataBase().UserAccess;
            UserTable user = userAccess.SelectActualUser();
            if (user != null)
                lblUser.Text = "Usuário: " + user.Name + " (" + user.LoginName + ")";

            try
            {
                Session.CollectorVersion = CollectorWebService.GetCollectorVersion();
                lblVersion.Text = "Versão instalada: " + Settings_MFPM.Instance.Version + " - versão do coletor no servidor: " + Session.CollectorVersion;
            }
            catch (Exception ex)
            {
                lblVersion.Text = "Versão do coletor no servidor indisponível: " + ex.Message;
            }
        }

        private void LoadPrinters()
        {
            lstPrinters.Items.Clear();
            foreach (Printer printer in PrintersManager.Instance.PrintersList)
                lstPrinters.Items.Add(printer.SerialNumber + "  " + printer.Manufacturer + "  " + printer.ModelName + "  " + printer.IpAddress);
        }

        private void btnAddPrinter_Click(object sender, EventArgs e)
        {
            using (AddPrinter addPrinter = new AddPrinter())
                addPrinter.ShowDialog(this);
            LoadPrinters();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                if (LoginWebServer.DoLogin(txtClient.Text, txtUser.Text, txtPassword.Text))
                {
                    userAccess.Insert(new UserTable(Session.UserData));
                    lblUser.Text = "Usuário: " + Session.UserData.UserName + " (" + Session.UserData.UserLogin + ")";
                }
                else
                    MessageBox.Show("Cliente, usuário ou senha inválidos.", "Login", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível fazer o login: " + ex.Message, "Login", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            btnDownload.Enabled = false;
            try
            {
                DownloadWebService.WaitRequest = true;
                DownloadWebService.DoDownload(progressBar);
                while (DownloadWebService.WaitRequest)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                lblDownload.Text = "Baixado: " + DownloadWebService.FileURI + " (" + new FileInfo(DownloadWebService.FileURI).Length + " bytes)";
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível baixar o coletor: " + ex.Message, "Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            btnDownload.Enabled = true;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lstPrinters = new System.Windows.Forms.ListBox();
            this.btnAddPrinter = new System.Windows.Forms.Button();
            this.lblClient = new System.Windows.Forms.Label();
            this.txtClient = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.lblUser = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnDownload = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblDownload = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lstPrinters
            // 
            this.lstPrinters.Location = new System.Drawing.Point(12, 12);
            this.lstPrinters.Name = "lstPrinters";
            this.lstPrinters.Size = new System.Drawing.Size(456, 108);
            this.lstPrinters.TabIndex = 0;
            // 
            // btnAddPrinter
            // 
            this.btnAddPrinter.Location = new System.Drawing.Point(12, 126);
            this.btnAddPrinter.Name = "btnAddPrinter";
            this.btnAddPrinter.Size = new System.Drawing.Size(140, 23);
            this.btnAddPrinter.TabIndex = 1;
            this.btnAddPrinter.Text = "Adicionar impressora";
            this.btnAddPrinter.Click += new System.EventHandler(this.btnAddPrinter_Click);
            // 
            // lblClient, txtClient, lblUserName, txtUser, lblPassword, txtPassword
            // 
            this.lblClient.AutoSize = true;
            this.lblClient.Location = new System.Drawing.Point(12, 165);
            this.lblClient.Text = "Cliente:";
            this.txtClient.Location = new System.Drawing.Point(70, 162);
            this.txtClient.Name = "txtClient";
            this.txtClient.Size = new System.Drawing.Size(90, 20);
            this.txtClient.TabIndex = 2;
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(166, 165);
            this.lblUserName.Text = "Usuário:";
            this.txtUser.Location = new System.Drawing.Point(220, 162);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(90, 20);
            this.txtUser.TabIndex = 3;
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(316, 165);
            this.lblPassword.Text = "Senha:";
            this.txtPassword.Location = new System.Drawing.Point(364, 162);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(104, 20);
            this.txtPassword.TabIndex = 4;
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(12, 188);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 5;
            this.btnLogin.Text = "Entrar";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new System.Drawing.Point(93, 193);
            this.lblUser.Name = "lblUser";
            this.lblUser.Text = "Nenhum usuário";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(12, 230);
            this.lblVersion.Name = "lblVersion";
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new System.Drawing.Point(12, 250);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(140, 23);
            this.btnDownload.TabIndex = 6;
            this.btnDownload.Text = "Baixar coletor";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(158, 250);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(310, 23);
            // 
            // lblDownload
            // 
            this.lblDownload.AutoSize = true;
            this.lblDownload.Location = new System.Drawing.Point(12, 280);
            this.lblDownload.Name = "lblDownload";
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 302);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lstPrinters, this.btnAddPrinter, this.lblClient, this.txtClient, this.lblUserName, this.txtUser, this.lblPassword, this.txtPassword, this.btnLogin, this.lblUser, this.lblVersion, this.btnDownload, this.progressBar, this.lblDownload });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MFPManager - Administração";
            this.Load += new System.EventHandler(this.Main_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox lstPrinters;
        private System.Windows.Forms.Button btnAddPrinter;
        private System.Windows.Forms.Label lblClient;
        private System.Windows.Forms.TextBox txtClient;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lblDownload;
    }
}
