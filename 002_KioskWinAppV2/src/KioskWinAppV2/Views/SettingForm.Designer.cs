namespace KioskWinAppV2.Views
{
    partial class SettingForm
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
            panel1 = new System.Windows.Forms.Panel();
            lblSchoolName = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            lblKalanSure = new System.Windows.Forms.Label();
            txtBilgisayariKapatSaat = new System.Windows.Forms.MaskedTextBox();
            chBilgisayariKapat = new System.Windows.Forms.CheckBox();
            txtLocalServerKioskIpAdres = new System.Windows.Forms.TextBox();
            chSignalServerLocal = new System.Windows.Forms.CheckBox();
            cmWebcamList = new System.Windows.Forms.ComboBox();
            chAutoStartWindows = new System.Windows.Forms.CheckBox();
            chCaptureWebcam = new System.Windows.Forms.CheckBox();
            chPasswordEntryActive = new System.Windows.Forms.CheckBox();
            chTopmostApp = new System.Windows.Forms.CheckBox();
            chPlaySound = new System.Windows.Forms.CheckBox();
            chEnableDatabase = new System.Windows.Forms.CheckBox();
            panelDatabase = new System.Windows.Forms.Panel();
            btnDatabaseSave = new System.Windows.Forms.Button();
            btnGetLocalIp = new System.Windows.Forms.Button();
            txtPass = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            txtUser = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            txtServerIp = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            btnDataSyncAll = new System.Windows.Forms.Button();
            btnLogout = new System.Windows.Forms.Button();
            btnRestartApp = new System.Windows.Forms.Button();
            panel3 = new System.Windows.Forms.Panel();
            labelGridInfo = new System.Windows.Forms.Label();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            panel4 = new System.Windows.Forms.Panel();
            btnAddReader = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            panelDatabase.SuspendLayout();
            panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            panel4.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.Controls.Add(lblSchoolName);
            panel1.Controls.Add(panel2);
            panel1.Controls.Add(chEnableDatabase);
            panel1.Controls.Add(panelDatabase);
            panel1.Controls.Add(btnDataSyncAll);
            panel1.Controls.Add(btnLogout);
            panel1.Controls.Add(btnRestartApp);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Margin = new System.Windows.Forms.Padding(2);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(918, 162);
            panel1.TabIndex = 0;
            // 
            // lblSchoolName
            // 
            lblSchoolName.AutoSize = true;
            lblSchoolName.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            lblSchoolName.ForeColor = System.Drawing.Color.Red;
            lblSchoolName.Location = new System.Drawing.Point(22, 5);
            lblSchoolName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            lblSchoolName.Name = "lblSchoolName";
            lblSchoolName.Size = new System.Drawing.Size(60, 15);
            lblSchoolName.TabIndex = 9;
            lblSchoolName.Text = "Okul Adı: ";
            // 
            // panel2
            // 
            panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel2.Controls.Add(lblKalanSure);
            panel2.Controls.Add(txtBilgisayariKapatSaat);
            panel2.Controls.Add(chBilgisayariKapat);
            panel2.Controls.Add(txtLocalServerKioskIpAdres);
            panel2.Controls.Add(chSignalServerLocal);
            panel2.Controls.Add(cmWebcamList);
            panel2.Controls.Add(chAutoStartWindows);
            panel2.Controls.Add(chCaptureWebcam);
            panel2.Controls.Add(chPasswordEntryActive);
            panel2.Controls.Add(chTopmostApp);
            panel2.Controls.Add(chPlaySound);
            panel2.Location = new System.Drawing.Point(228, 32);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(454, 123);
            panel2.TabIndex = 7;
            panel2.Paint += panel2_Paint;
            // 
            // lblKalanSure
            // 
            lblKalanSure.AutoSize = true;
            lblKalanSure.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Italic);
            lblKalanSure.ForeColor = System.Drawing.Color.Green;
            lblKalanSure.Location = new System.Drawing.Point(269, 81);
            lblKalanSure.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            lblKalanSure.Name = "lblKalanSure";
            lblKalanSure.Size = new System.Drawing.Size(15, 13);
            lblKalanSure.TabIndex = 7;
            lblKalanSure.Text = "....";
            // 
            // txtBilgisayariKapatSaat
            // 
            txtBilgisayariKapatSaat.Enabled = false;
            txtBilgisayariKapatSaat.Location = new System.Drawing.Point(385, 54);
            txtBilgisayariKapatSaat.Margin = new System.Windows.Forms.Padding(2);
            txtBilgisayariKapatSaat.Mask = "00:00";
            txtBilgisayariKapatSaat.Name = "txtBilgisayariKapatSaat";
            txtBilgisayariKapatSaat.Size = new System.Drawing.Size(53, 23);
            txtBilgisayariKapatSaat.TabIndex = 3;
            txtBilgisayariKapatSaat.Text = "1930";
            txtBilgisayariKapatSaat.TextChanged += txtBilgisayariKapatSaat_TextChanged;
            // 
            // chBilgisayariKapat
            // 
            chBilgisayariKapat.AutoSize = true;
            chBilgisayariKapat.Location = new System.Drawing.Point(269, 57);
            chBilgisayariKapat.Margin = new System.Windows.Forms.Padding(2);
            chBilgisayariKapat.Name = "chBilgisayariKapat";
            chBilgisayariKapat.Size = new System.Drawing.Size(112, 19);
            chBilgisayariKapat.TabIndex = 6;
            chBilgisayariKapat.Text = "Bilgisayarı Kapat";
            chBilgisayariKapat.UseVisualStyleBackColor = true;
            chBilgisayariKapat.CheckedChanged += chBilgisayariKapat_CheckedChanged;
            // 
            // txtLocalServerKioskIpAdres
            // 
            txtLocalServerKioskIpAdres.Location = new System.Drawing.Point(269, 30);
            txtLocalServerKioskIpAdres.Margin = new System.Windows.Forms.Padding(2);
            txtLocalServerKioskIpAdres.Name = "txtLocalServerKioskIpAdres";
            txtLocalServerKioskIpAdres.Size = new System.Drawing.Size(154, 23);
            txtLocalServerKioskIpAdres.TabIndex = 3;
            txtLocalServerKioskIpAdres.Text = "192.168.";
            txtLocalServerKioskIpAdres.Visible = false;
            txtLocalServerKioskIpAdres.TextChanged += txtLocalServerKioskIpAdres_TextChanged;
            txtLocalServerKioskIpAdres.DoubleClick += txtLocalServerKioskIpAdres_DoubleClick;
            // 
            // chSignalServerLocal
            // 
            chSignalServerLocal.AutoSize = true;
            chSignalServerLocal.Location = new System.Drawing.Point(269, 11);
            chSignalServerLocal.Margin = new System.Windows.Forms.Padding(2);
            chSignalServerLocal.Name = "chSignalServerLocal";
            chSignalServerLocal.Size = new System.Drawing.Size(154, 19);
            chSignalServerLocal.TabIndex = 5;
            chSignalServerLocal.Text = "Local Server Olarak Çalış";
            chSignalServerLocal.UseVisualStyleBackColor = true;
            chSignalServerLocal.CheckedChanged += chSignalServerLocal_CheckedChanged;
            // 
            // cmWebcamList
            // 
            cmWebcamList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmWebcamList.FormattingEnabled = true;
            cmWebcamList.Location = new System.Drawing.Point(133, 30);
            cmWebcamList.Name = "cmWebcamList";
            cmWebcamList.Size = new System.Drawing.Size(121, 23);
            cmWebcamList.TabIndex = 4;
            cmWebcamList.SelectedIndexChanged += cmWebcamList_SelectedIndexChanged;
            cmWebcamList.MouseUp += cmWebcamList_MouseUp;
            // 
            // chAutoStartWindows
            // 
            chAutoStartWindows.AutoSize = true;
            chAutoStartWindows.Location = new System.Drawing.Point(14, 11);
            chAutoStartWindows.Margin = new System.Windows.Forms.Padding(2);
            chAutoStartWindows.Name = "chAutoStartWindows";
            chAutoStartWindows.Size = new System.Drawing.Size(215, 19);
            chAutoStartWindows.TabIndex = 1;
            chAutoStartWindows.Text = "Bilgisayar açılınca otomatik başlasın";
            chAutoStartWindows.UseVisualStyleBackColor = true;
            chAutoStartWindows.CheckedChanged += chAutoStartWindows_CheckedChanged;
            // 
            // chCaptureWebcam
            // 
            chCaptureWebcam.AutoSize = true;
            chCaptureWebcam.Location = new System.Drawing.Point(14, 32);
            chCaptureWebcam.Margin = new System.Windows.Forms.Padding(2);
            chCaptureWebcam.Name = "chCaptureWebcam";
            chCaptureWebcam.Size = new System.Drawing.Size(204, 19);
            chCaptureWebcam.TabIndex = 0;
            chCaptureWebcam.Text = "Webcam Fotoğraf      Çekme Aktif";
            chCaptureWebcam.UseVisualStyleBackColor = true;
            chCaptureWebcam.CheckedChanged += chCaptureWebcam_CheckedChanged;
            // 
            // chPasswordEntryActive
            // 
            chPasswordEntryActive.AutoSize = true;
            chPasswordEntryActive.Location = new System.Drawing.Point(14, 93);
            chPasswordEntryActive.Margin = new System.Windows.Forms.Padding(2);
            chPasswordEntryActive.Name = "chPasswordEntryActive";
            chPasswordEntryActive.Size = new System.Drawing.Size(102, 19);
            chPasswordEntryActive.TabIndex = 2;
            chPasswordEntryActive.Text = "Şifre Kullanımı";
            chPasswordEntryActive.UseVisualStyleBackColor = true;
            chPasswordEntryActive.CheckedChanged += chPasswordEntryActive_CheckedChanged;
            // 
            // chTopmostApp
            // 
            chTopmostApp.AutoSize = true;
            chTopmostApp.Location = new System.Drawing.Point(14, 74);
            chTopmostApp.Margin = new System.Windows.Forms.Padding(2);
            chTopmostApp.Name = "chTopmostApp";
            chTopmostApp.Size = new System.Drawing.Size(203, 19);
            chTopmostApp.TabIndex = 2;
            chTopmostApp.Text = "Sistem Okutulunca Öne Gelmesin";
            chTopmostApp.UseVisualStyleBackColor = true;
            chTopmostApp.CheckedChanged += chTopmostApp_CheckedChanged;
            // 
            // chPlaySound
            // 
            chPlaySound.AutoSize = true;
            chPlaySound.Location = new System.Drawing.Point(14, 53);
            chPlaySound.Margin = new System.Windows.Forms.Padding(2);
            chPlaySound.Name = "chPlaySound";
            chPlaySound.Size = new System.Drawing.Size(181, 19);
            chPlaySound.TabIndex = 3;
            chPlaySound.Text = "Sistem Okutulunca Ses Çalsın";
            chPlaySound.UseVisualStyleBackColor = true;
            chPlaySound.CheckedChanged += chPlaySound_CheckedChanged;
            // 
            // chEnableDatabase
            // 
            chEnableDatabase.AutoSize = true;
            chEnableDatabase.Location = new System.Drawing.Point(22, 25);
            chEnableDatabase.Margin = new System.Windows.Forms.Padding(2);
            chEnableDatabase.Name = "chEnableDatabase";
            chEnableDatabase.Size = new System.Drawing.Size(144, 19);
            chEnableDatabase.TabIndex = 6;
            chEnableDatabase.Text = "Sistem Veritabanı Aktif";
            chEnableDatabase.UseVisualStyleBackColor = true;
            chEnableDatabase.CheckedChanged += chEnableDatabase_CheckedChanged;
            // 
            // panelDatabase
            // 
            panelDatabase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelDatabase.Controls.Add(btnDatabaseSave);
            panelDatabase.Controls.Add(btnGetLocalIp);
            panelDatabase.Controls.Add(txtPass);
            panelDatabase.Controls.Add(label3);
            panelDatabase.Controls.Add(txtUser);
            panelDatabase.Controls.Add(label2);
            panelDatabase.Controls.Add(txtServerIp);
            panelDatabase.Controls.Add(label1);
            panelDatabase.Location = new System.Drawing.Point(12, 32);
            panelDatabase.Margin = new System.Windows.Forms.Padding(2);
            panelDatabase.Name = "panelDatabase";
            panelDatabase.Size = new System.Drawing.Size(210, 123);
            panelDatabase.TabIndex = 5;
            // 
            // btnDatabaseSave
            // 
            btnDatabaseSave.Enabled = false;
            btnDatabaseSave.Location = new System.Drawing.Point(69, 93);
            btnDatabaseSave.Margin = new System.Windows.Forms.Padding(2);
            btnDatabaseSave.Name = "btnDatabaseSave";
            btnDatabaseSave.Size = new System.Drawing.Size(105, 23);
            btnDatabaseSave.TabIndex = 2;
            btnDatabaseSave.Text = "Kaydet";
            btnDatabaseSave.UseVisualStyleBackColor = true;
            btnDatabaseSave.Click += btnDatabaseSave_Click;
            // 
            // btnGetLocalIp
            // 
            btnGetLocalIp.Enabled = false;
            btnGetLocalIp.Location = new System.Drawing.Point(175, 11);
            btnGetLocalIp.Margin = new System.Windows.Forms.Padding(2);
            btnGetLocalIp.Name = "btnGetLocalIp";
            btnGetLocalIp.Size = new System.Drawing.Size(31, 23);
            btnGetLocalIp.TabIndex = 2;
            btnGetLocalIp.Text = "Ip";
            btnGetLocalIp.UseVisualStyleBackColor = true;
            btnGetLocalIp.Click += btnGetLocalIp_Click;
            // 
            // txtPass
            // 
            txtPass.Enabled = false;
            txtPass.Location = new System.Drawing.Point(69, 64);
            txtPass.Margin = new System.Windows.Forms.Padding(2);
            txtPass.Name = "txtPass";
            txtPass.PasswordChar = '*';
            txtPass.Size = new System.Drawing.Size(106, 23);
            txtPass.TabIndex = 1;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Enabled = false;
            label3.Location = new System.Drawing.Point(27, 67);
            label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(36, 15);
            label3.TabIndex = 0;
            label3.Text = "Şifre :";
            // 
            // txtUser
            // 
            txtUser.Enabled = false;
            txtUser.Location = new System.Drawing.Point(69, 37);
            txtUser.Margin = new System.Windows.Forms.Padding(2);
            txtUser.Name = "txtUser";
            txtUser.Size = new System.Drawing.Size(106, 23);
            txtUser.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Enabled = false;
            label2.Location = new System.Drawing.Point(7, 41);
            label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(58, 15);
            label2.TabIndex = 0;
            label2.Text = "Kullanıcı :";
            // 
            // txtServerIp
            // 
            txtServerIp.Enabled = false;
            txtServerIp.Location = new System.Drawing.Point(69, 11);
            txtServerIp.Margin = new System.Windows.Forms.Padding(2);
            txtServerIp.Name = "txtServerIp";
            txtServerIp.Size = new System.Drawing.Size(106, 23);
            txtServerIp.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Enabled = false;
            label1.Location = new System.Drawing.Point(17, 14);
            label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(45, 15);
            label1.TabIndex = 0;
            label1.Text = "Server :";
            // 
            // btnDataSyncAll
            // 
            btnDataSyncAll.Location = new System.Drawing.Point(783, 32);
            btnDataSyncAll.Margin = new System.Windows.Forms.Padding(2);
            btnDataSyncAll.Name = "btnDataSyncAll";
            btnDataSyncAll.Size = new System.Drawing.Size(92, 41);
            btnDataSyncAll.TabIndex = 4;
            btnDataSyncAll.Text = "Data Sync";
            btnDataSyncAll.UseVisualStyleBackColor = true;
            btnDataSyncAll.Click += btnDataSyncAll_Click;
            // 
            // btnLogout
            // 
            btnLogout.Location = new System.Drawing.Point(687, 32);
            btnLogout.Margin = new System.Windows.Forms.Padding(2);
            btnLogout.Name = "btnLogout";
            btnLogout.Size = new System.Drawing.Size(92, 41);
            btnLogout.TabIndex = 4;
            btnLogout.Text = "Giriş Yap";
            btnLogout.UseVisualStyleBackColor = true;
            btnLogout.Click += btnLogout_Click;
            // 
            // btnRestartApp
            // 
            btnRestartApp.Location = new System.Drawing.Point(784, 109);
            btnRestartApp.Margin = new System.Windows.Forms.Padding(2);
            btnRestartApp.Name = "btnRestartApp";
            btnRestartApp.Size = new System.Drawing.Size(101, 40);
            btnRestartApp.TabIndex = 4;
            btnRestartApp.Text = "Programı Yeniden Başlat";
            btnRestartApp.UseVisualStyleBackColor = true;
            btnRestartApp.Click += btnRestartApp_Click;
            // 
            // panel3
            // 
            panel3.Controls.Add(labelGridInfo);
            panel3.Controls.Add(dataGridView1);
            panel3.Controls.Add(panel4);
            panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(0, 162);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(918, 350);
            panel3.TabIndex = 1;
            // 
            // labelGridInfo
            // 
            labelGridInfo.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            labelGridInfo.BackColor = System.Drawing.Color.Transparent;
            labelGridInfo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            labelGridInfo.ForeColor = System.Drawing.Color.Red;
            labelGridInfo.Location = new System.Drawing.Point(153, 170);
            labelGridInfo.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            labelGridInfo.Name = "labelGridInfo";
            labelGridInfo.Size = new System.Drawing.Size(573, 44);
            labelGridInfo.TabIndex = 3;
            labelGridInfo.Text = "Liste online yükleniyor bekleyiniz..";
            labelGridInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            labelGridInfo.Visible = false;
            // 
            // dataGridView1
            // 
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridView1.Location = new System.Drawing.Point(0, 61);
            dataGridView1.Margin = new System.Windows.Forms.Padding(2);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersWidth = 62;
            dataGridView1.Size = new System.Drawing.Size(918, 289);
            dataGridView1.TabIndex = 2;
            dataGridView1.CellDoubleClick += dataGridView1_CellDoubleClick;
            dataGridView1.Paint += dataGridView1_Paint;
            // 
            // panel4
            // 
            panel4.Controls.Add(btnAddReader);
            panel4.Dock = System.Windows.Forms.DockStyle.Top;
            panel4.Location = new System.Drawing.Point(0, 0);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(918, 61);
            panel4.TabIndex = 0;
            // 
            // btnAddReader
            // 
            btnAddReader.Location = new System.Drawing.Point(23, 10);
            btnAddReader.Margin = new System.Windows.Forms.Padding(2);
            btnAddReader.Name = "btnAddReader";
            btnAddReader.Size = new System.Drawing.Size(118, 39);
            btnAddReader.TabIndex = 4;
            btnAddReader.Text = "Okuyucu Ekle";
            btnAddReader.UseVisualStyleBackColor = true;
            btnAddReader.Click += btnAddReader_Click;
            // 
            // SettingForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(918, 512);
            Controls.Add(panel3);
            Controls.Add(panel1);
            Margin = new System.Windows.Forms.Padding(2);
            MinimizeBox = false;
            Name = "SettingForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Ayarlar";
            FormClosing += SettingForm_FormClosing;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panelDatabase.ResumeLayout(false);
            panelDatabase.PerformLayout();
            panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            panel4.ResumeLayout(false);
            ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chPlaySound;
        private System.Windows.Forms.CheckBox chTopmostApp;
        private System.Windows.Forms.CheckBox chAutoStartWindows;
        private System.Windows.Forms.CheckBox chCaptureWebcam;
        private System.Windows.Forms.Button btnRestartApp;
        private System.Windows.Forms.CheckBox chEnableDatabase;
        private System.Windows.Forms.Panel panelDatabase;
        private System.Windows.Forms.Button btnGetLocalIp;
        private System.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtServerIp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnDatabaseSave;
        private System.Windows.Forms.Button btnDataSyncAll;
        private System.Windows.Forms.Button btnLogout;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Button btnAddReader;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label labelGridInfo;
        private System.Windows.Forms.CheckBox chPasswordEntryActive;
        private System.Windows.Forms.ComboBox cmWebcamList;
        private System.Windows.Forms.CheckBox chSignalServerLocal;
        private System.Windows.Forms.TextBox txtLocalServerKioskIpAdres;
        private System.Windows.Forms.Label lblSchoolName;
        private System.Windows.Forms.MaskedTextBox txtBilgisayariKapatSaat;
        private System.Windows.Forms.CheckBox chBilgisayariKapat;
        private System.Windows.Forms.Label lblKalanSure;
    }
}
