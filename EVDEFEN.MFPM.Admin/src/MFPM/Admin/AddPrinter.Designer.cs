namespace EVDEFEN.MFPM.Admin
{
    partial class AddPrinter
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPrinter));
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.txtCommunity = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.txtFila = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.checkBoxUsb = new System.Windows.Forms.CheckBox();
            this.textSerie = new System.Windows.Forms.TextBox();
            this.labelSerie = new System.Windows.Forms.Label();
            this.ddlManufacturer = new System.Windows.Forms.ComboBox();
            this.lblManufacturer = new System.Windows.Forms.Label();
            this.ckIsManual = new System.Windows.Forms.CheckBox();
            this.txtModel = new System.Windows.Forms.TextBox();
            this.lblModel = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(328, 196);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(62, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "Cancelar";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(81, 62);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Endereço IP:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(81, 88);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Comunidade SNMP:";
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(187, 59);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(204, 20);
            this.txtAddress.TabIndex = 1;
            // 
            // txtCommunity
            // 
            this.txtCommunity.Location = new System.Drawing.Point(187, 85);
            this.txtCommunity.Name = "txtCommunity";
            this.txtCommunity.Size = new System.Drawing.Size(204, 20);
            this.txtCommunity.TabIndex = 2;
            this.txtCommunity.Text = "public";
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(264, 196);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(62, 23);
            this.button2.TabIndex = 6;
            this.button2.Text = "Adicionar";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox2.InitialImage = null;
            this.pictureBox2.Location = new System.Drawing.Point(12, 12);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(50, 50);
            this.pictureBox2.TabIndex = 31;
            this.pictureBox2.TabStop = false;
            // 
            // txtFila
            // 
            this.txtFila.Location = new System.Drawing.Point(187, 111);
            this.txtFila.Name = "txtFila";
            this.txtFila.Size = new System.Drawing.Size(204, 20);
            this.txtFila.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(81, 114);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(69, 13);
            this.label5.TabIndex = 33;
            this.label5.Text = "Nome da fila:";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Location = new System.Drawing.Point(22, 94);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(40, 40);
            this.pictureBox1.TabIndex = 41;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // checkBoxUsb
            // 
            this.checkBoxUsb.AutoSize = true;
            this.checkBoxUsb.Location = new System.Drawing.Point(187, 10);
            this.checkBoxUsb.Name = "checkBoxUsb";
            this.checkBoxUsb.Size = new System.Drawing.Size(108, 17);
            this.checkBoxUsb.TabIndex = 8;
            this.checkBoxUsb.Text = "Impressora USB?";
            this.checkBoxUsb.UseVisualStyleBackColor = true;
            this.checkBoxUsb.CheckedChanged += new System.EventHandler(this.checkBoxUsb_CheckedChanged);
            this.checkBoxUsb.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxUsb_MouseClick);
            // 
            // textSerie
            // 
            this.textSerie.Location = new System.Drawing.Point(187, 33);
            this.textSerie.Name = "textSerie";
            this.textSerie.Size = new System.Drawing.Size(204, 20);
            this.textSerie.TabIndex = 0;
            this.textSerie.Visible = false;
            // 
            // labelSerie
            // 
            this.labelSerie.AutoSize = true;
            this.labelSerie.Location = new System.Drawing.Point(81, 33);
            this.labelSerie.Name = "labelSerie";
            this.labelSerie.Size = new System.Drawing.Size(49, 13);
            this.labelSerie.TabIndex = 44;
            this.labelSerie.Text = "N° Série:";
            this.labelSerie.Visible = false;
            // 
            // ddlManufacturer
            // 
            this.ddlManufacturer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlManufacturer.FormattingEnabled = true;
            this.ddlManufacturer.Items.AddRange(new object[] {
            "Unknown",
            "Toshiba",
            "Xerox",
            "Lexmark",
            "HP",
            "Ricoh",
            "Brother",
            "Canon",
            "Epson",
            "Kyocera",
            "Okidata",
            "Sharp",
            "Samsung",
            "Konica",
            "Panasonic",
            "Infoprint",
            "Pantum"});
            this.ddlManufacturer.Location = new System.Drawing.Point(187, 138);
            this.ddlManufacturer.Name = "ddlManufacturer";
            this.ddlManufacturer.Size = new System.Drawing.Size(204, 21);
            this.ddlManufacturer.TabIndex = 4;
            // 
            // lblManufacturer
            // 
            this.lblManufacturer.AutoSize = true;
            this.lblManufacturer.Location = new System.Drawing.Point(81, 140);
            this.lblManufacturer.Name = "lblManufacturer";
            this.lblManufacturer.Size = new System.Drawing.Size(60, 13);
            this.lblManufacturer.TabIndex = 48;
            this.lblManufacturer.Text = "Fabricante:";
            this.lblManufacturer.Visible = false;
            // 
            // ckIsManual
            // 
            this.ckIsManual.AutoSize = true;
            this.ckIsManual.Location = new System.Drawing.Point(315, 10);
            this.ckIsManual.Name = "ckIsManual";
            this.ckIsManual.Size = new System.Drawing.Size(83, 17);
            this.ckIsManual.TabIndex = 9;
            this.ckIsManual.Text = "Add Manual";
            this.ckIsManual.UseVisualStyleBackColor = true;
            this.ckIsManual.CheckedChanged += new System.EventHandler(this.ckManual_CheckedChanged);
            this.ckIsManual.Click += new System.EventHandler(this.ckManual_Click);
            // 
            // txtModel
            // 
            this.txtModel.Location = new System.Drawing.Point(186, 165);
            this.txtModel.Name = "txtModel";
            this.txtModel.Size = new System.Drawing.Size(204, 20);
            this.txtModel.TabIndex = 5;
            this.txtModel.Visible = false;
            // 
            // lblModel
            // 
            this.lblModel.AutoSize = true;
            this.lblModel.Location = new System.Drawing.Point(81, 168);
            this.lblModel.Name = "lblModel";
            this.lblModel.Size = new System.Drawing.Size(45, 13);
            this.lblModel.TabIndex = 51;
            this.lblModel.Text = "Modelo:";
            this.lblModel.Visible = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.ErrorImage = null;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.InitialImage = null;
            this.pictureBox3.Location = new System.Drawing.Point(22, 94);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(40, 43);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 52;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Visible = false;
            // 
            // AddPrinter
            // 
            this.AcceptButton = this.button2;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.ClientSize = new System.Drawing.Size(412, 231);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.lblModel);
            this.Controls.Add(this.txtModel);
            this.Controls.Add(this.ckIsManual);
            this.Controls.Add(this.lblManufacturer);
            this.Controls.Add(this.ddlManufacturer);
            this.Controls.Add(this.labelSerie);
            this.Controls.Add(this.textSerie);
            this.Controls.Add(this.checkBoxUsb);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.txtFila);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.txtCommunity);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddPrinter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Adicionar impressora";
            this.Load += new System.EventHandler(this.AddPrinter_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.TextBox txtCommunity;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.TextBox txtFila;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox checkBoxUsb;
        private System.Windows.Forms.TextBox textSerie;
        private System.Windows.Forms.Label labelSerie;
        private System.Windows.Forms.ComboBox ddlManufacturer;
        private System.Windows.Forms.Label lblManufacturer;
        private System.Windows.Forms.CheckBox ckIsManual;
        private System.Windows.Forms.TextBox txtModel;
        private System.Windows.Forms.Label lblModel;
        private System.Windows.Forms.PictureBox pictureBox3;
    }
}
