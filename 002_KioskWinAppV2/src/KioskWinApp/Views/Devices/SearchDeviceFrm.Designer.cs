namespace KioskWinApp.Views.Devices
{
    partial class SearchDeviceFrm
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

        private void InitializeComponent()
        {
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.btnKartOku = new DevExpress.XtraEditors.SimpleButton();
            this.btnRoleCekBirak = new DevExpress.XtraEditors.SimpleButton();
            this.btnRoleBirak = new DevExpress.XtraEditors.SimpleButton();
            this.btnRoleCek = new DevExpress.XtraEditors.SimpleButton();
            this.btnSesCal = new DevExpress.XtraEditors.SimpleButton();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.btnBaglan = new DevExpress.XtraEditors.SimpleButton();
            this.lblIp = new DevExpress.XtraEditors.LabelControl();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.btnCihazAra = new DevExpress.XtraEditors.SimpleButton();
            this.txtSesSayisi = new DevExpress.XtraEditors.TextEdit();
            this.comCihazTip = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtIpAddress = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSesSayisi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comCihazTip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIpAddress.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(691, 453);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(195, 81);
            this.btnClose.TabIndex = 24;
            this.btnClose.Text = "Seç ve Kapat";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnKartOku
            // 
            this.btnKartOku.Location = new System.Drawing.Point(691, 270);
            this.btnKartOku.Name = "btnKartOku";
            this.btnKartOku.Size = new System.Drawing.Size(133, 39);
            this.btnKartOku.TabIndex = 18;
            this.btnKartOku.Text = "Kart Oku";
            // 
            // btnRoleCekBirak
            // 
            this.btnRoleCekBirak.Location = new System.Drawing.Point(691, 225);
            this.btnRoleCekBirak.Name = "btnRoleCekBirak";
            this.btnRoleCekBirak.Size = new System.Drawing.Size(133, 39);
            this.btnRoleCekBirak.TabIndex = 19;
            this.btnRoleCekBirak.Text = "Röle Çek - Bırak";
            // 
            // btnRoleBirak
            // 
            this.btnRoleBirak.Location = new System.Drawing.Point(691, 180);
            this.btnRoleBirak.Name = "btnRoleBirak";
            this.btnRoleBirak.Size = new System.Drawing.Size(133, 39);
            this.btnRoleBirak.TabIndex = 20;
            this.btnRoleBirak.Text = "Röle Bırak";
            // 
            // btnRoleCek
            // 
            this.btnRoleCek.Location = new System.Drawing.Point(691, 135);
            this.btnRoleCek.Name = "btnRoleCek";
            this.btnRoleCek.Size = new System.Drawing.Size(133, 39);
            this.btnRoleCek.TabIndex = 21;
            this.btnRoleCek.Text = "Röle Çek";
            // 
            // btnSesCal
            // 
            this.btnSesCal.Location = new System.Drawing.Point(691, 90);
            this.btnSesCal.Name = "btnSesCal";
            this.btnSesCal.Size = new System.Drawing.Size(133, 39);
            this.btnSesCal.TabIndex = 22;
            this.btnSesCal.Text = "Ses Çal";
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 19;
            this.listBox1.Location = new System.Drawing.Point(403, 90);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(282, 441);
            this.listBox1.TabIndex = 16;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // btnBaglan
            // 
            this.btnBaglan.Location = new System.Drawing.Point(403, 12);
            this.btnBaglan.Name = "btnBaglan";
            this.btnBaglan.Size = new System.Drawing.Size(203, 52);
            this.btnBaglan.TabIndex = 15;
            this.btnBaglan.Text = "Bağlan";
            this.btnBaglan.Click += new System.EventHandler(this.btnBaglan_Click);
            // 
            // lblIp
            // 
            this.lblIp.Location = new System.Drawing.Point(12, 12);
            this.lblIp.Name = "lblIp";
            this.lblIp.Size = new System.Drawing.Size(118, 19);
            this.lblIp.TabIndex = 13;
            this.lblIp.Text = "İp / DNS / Port :";
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(12, 92);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(385, 442);
            this.richTextBox1.TabIndex = 12;
            this.richTextBox1.Text = "";
            // 
            // btnCihazAra
            // 
            this.btnCihazAra.Location = new System.Drawing.Point(12, 50);
            this.btnCihazAra.Name = "btnCihazAra";
            this.btnCihazAra.Size = new System.Drawing.Size(112, 34);
            this.btnCihazAra.TabIndex = 11;
            this.btnCihazAra.Text = "Cihaz Ara";
            this.btnCihazAra.Click += new System.EventHandler(this.btnCihazAra_Click);
            // 
            // txtSesSayisi
            // 
            this.txtSesSayisi.EditValue = "1";
            this.txtSesSayisi.Location = new System.Drawing.Point(830, 96);
            this.txtSesSayisi.Name = "txtSesSayisi";
            this.txtSesSayisi.Size = new System.Drawing.Size(56, 26);
            this.txtSesSayisi.TabIndex = 23;
            // 
            // comCihazTip
            // 
            this.comCihazTip.Location = new System.Drawing.Point(137, 45);
            this.comCihazTip.Name = "comCihazTip";
            this.comCihazTip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comCihazTip.Properties.Items.AddRange(new object[] {
            "Kart",
            "Karekod",
            "RaltevexSorgusuzTcp"});
            this.comCihazTip.Size = new System.Drawing.Size(260, 26);
            this.comCihazTip.TabIndex = 17;
            // 
            // txtIpAddress
            // 
            this.txtIpAddress.Location = new System.Drawing.Point(137, 12);
            this.txtIpAddress.Name = "txtIpAddress";
            this.txtIpAddress.Size = new System.Drawing.Size(260, 26);
            this.txtIpAddress.TabIndex = 14;
            // 
            // SearchDeviceFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(899, 552);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.txtSesSayisi);
            this.Controls.Add(this.btnKartOku);
            this.Controls.Add(this.btnRoleCekBirak);
            this.Controls.Add(this.btnRoleBirak);
            this.Controls.Add(this.btnRoleCek);
            this.Controls.Add(this.btnSesCal);
            this.Controls.Add(this.comCihazTip);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.btnBaglan);
            this.Controls.Add(this.txtIpAddress);
            this.Controls.Add(this.lblIp);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.btnCihazAra);
            this.IconOptions.ShowIcon = false;
            this.Name = "SearchDeviceFrm";
            this.Text = "Cihaz Ara";
            this.Shown += new System.EventHandler(this.SearchDeviceFrm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.txtSesSayisi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comCihazTip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIpAddress.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.TextEdit txtSesSayisi;
        private DevExpress.XtraEditors.SimpleButton btnKartOku;
        private DevExpress.XtraEditors.SimpleButton btnRoleCekBirak;
        private DevExpress.XtraEditors.SimpleButton btnRoleBirak;
        private DevExpress.XtraEditors.SimpleButton btnRoleCek;
        private DevExpress.XtraEditors.SimpleButton btnSesCal;
        private DevExpress.XtraEditors.ComboBoxEdit comCihazTip;
        private System.Windows.Forms.ListBox listBox1;
        private DevExpress.XtraEditors.SimpleButton btnBaglan;
        private DevExpress.XtraEditors.TextEdit txtIpAddress;
        private DevExpress.XtraEditors.LabelControl lblIp;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private DevExpress.XtraEditors.SimpleButton btnCihazAra;
    }
}
