namespace KioskWinAppV2.Views
{
    partial class HomeKioskForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A blank placeholder image (the program ships no pictures of its own).
        /// </summary>
        private static System.Drawing.Bitmap Placeholder(int width, int height) => new System.Drawing.Bitmap(width, height);

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblDisplayVersion = new System.Windows.Forms.Label();
            this.lblDateDisplay = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblAppRunnigTime = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblLastSyncTime = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.picConnectionStatus = new System.Windows.Forms.PictureBox();
            this.lblConnectionSignalRBilgi = new System.Windows.Forms.Label();
            this.picConnectionStatusLocalServer = new System.Windows.Forms.PictureBox();
            this.lblKiosk = new System.Windows.Forms.Label();
            this.panelBody = new System.Windows.Forms.Panel();
            this.panelMainWait = new System.Windows.Forms.Panel();
            this.picBoxWaitLogo = new System.Windows.Forms.PictureBox();
            this.lblBodyCommand = new System.Windows.Forms.Label();
            this.layoutDisplayInfo = new System.Windows.Forms.TableLayoutPanel();
            this.layoutStudent = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.imgStudent = new System.Windows.Forms.PictureBox();
            this.progresStudentImage = new System.Windows.Forms.ProgressBar();
            this.lblStudentName = new System.Windows.Forms.Label();
            this.layoutParent = new System.Windows.Forms.TableLayoutPanel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.imgParent = new System.Windows.Forms.PictureBox();
            this.progresParentImage = new System.Windows.Forms.ProgressBar();
            this.lblParentName = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblAnnouncementState = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.picWebcamView = new System.Windows.Forms.PictureBox();
            this.LblDisplayMessage = new System.Windows.Forms.Label();
            this.panelFooter = new System.Windows.Forms.Panel();
            this.listViewSinifListesi = new System.Windows.Forms.ListView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.listViewBagliOkuyucuListesi = new System.Windows.Forms.ListView();
            this.label2 = new System.Windows.Forms.Label();
            this.lblNumHeight = new System.Windows.Forms.Label();
            this.NumHeight = new System.Windows.Forms.NumericUpDown();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblKartNoTest = new System.Windows.Forms.Label();
            this.txtKartOkutTest = new System.Windows.Forms.TextBox();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.gizleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ayarlarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuNotify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.gosterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrHour = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tmrDataSync = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.NumHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1: reader and connection states 0 unknown, 1 ok, 2 retry, 3 warning
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
            this.imageList1.Images.Add("unknown", Placeholder(32, 32));
            this.imageList1.Images.Add("ok", Placeholder(32, 32));
            this.imageList1.Images.Add("retry", Placeholder(32, 32));
            this.imageList1.Images.Add("warning", Placeholder(32, 32));
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(32, 56, 100);
            this.panelHeader.ForeColor = System.Drawing.Color.White;
            this.panelHeader.Controls.Add(this.panel3);
            this.panelHeader.Controls.Add(this.panel1);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(1280, 64);
            // 
            // panel1: version, clock, uptime, last sync
            // 
            this.panel1.Controls.Add(this.lblDisplayVersion);
            this.panel1.Controls.Add(this.lblDateDisplay);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lblAppRunnigTime);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.lblLastSyncTime);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 64);
            this.lblDisplayVersion.AutoSize = true;
            this.lblDisplayVersion.Location = new System.Drawing.Point(8, 6);
            this.lblDisplayVersion.Name = "lblDisplayVersion";
            this.lblDisplayVersion.Text = "Version:";
            this.lblDateDisplay.AutoSize = true;
            this.lblDateDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.lblDateDisplay.Location = new System.Drawing.Point(8, 30);
            this.lblDateDisplay.Name = "lblDateDisplay";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(260, 6);
            this.label1.Name = "label1";
            this.label1.Text = "Çalışma süresi:";
            this.lblAppRunnigTime.AutoSize = true;
            this.lblAppRunnigTime.Location = new System.Drawing.Point(360, 6);
            this.lblAppRunnigTime.Name = "lblAppRunnigTime";
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(260, 34);
            this.label7.Name = "label7";
            this.label7.Text = "Son senkron:";
            this.lblLastSyncTime.AutoSize = true;
            this.lblLastSyncTime.Location = new System.Drawing.Point(360, 34);
            this.lblLastSyncTime.Name = "lblLastSyncTime";
            // 
            // panel3: server hub and local kiosk hub state
            // 
            this.panel3.Controls.Add(this.picConnectionStatus);
            this.panel3.Controls.Add(this.lblConnectionSignalRBilgi);
            this.panel3.Controls.Add(this.picConnectionStatusLocalServer);
            this.panel3.Controls.Add(this.lblKiosk);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(520, 64);
            this.picConnectionStatus.Location = new System.Drawing.Point(8, 16);
            this.picConnectionStatus.Name = "picConnectionStatus";
            this.picConnectionStatus.Size = new System.Drawing.Size(32, 32);
            this.picConnectionStatus.Image = Placeholder(32, 32);
            this.lblConnectionSignalRBilgi.Location = new System.Drawing.Point(44, 8);
            this.lblConnectionSignalRBilgi.Name = "lblConnectionSignalRBilgi";
            this.lblConnectionSignalRBilgi.Size = new System.Drawing.Size(280, 48);
            this.lblConnectionSignalRBilgi.Text = "Sunucu bağlantısı bekleniyor..";
            this.lblConnectionSignalRBilgi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.picConnectionStatusLocalServer.Location = new System.Drawing.Point(330, 16);
            this.picConnectionStatusLocalServer.Name = "picConnectionStatusLocalServer";
            this.picConnectionStatusLocalServer.Size = new System.Drawing.Size(32, 32);
            this.picConnectionStatusLocalServer.Visible = false;
            this.lblKiosk.Location = new System.Drawing.Point(366, 8);
            this.lblKiosk.Name = "lblKiosk";
            this.lblKiosk.Size = new System.Drawing.Size(150, 48);
            this.lblKiosk.Text = "Yerel kiosk sunucusu";
            this.lblKiosk.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblKiosk.Visible = false;
            // 
            // panelBody
            // 
            this.panelBody.BackColor = System.Drawing.Color.White;
            this.panelBody.Controls.Add(this.panelMainWait);
            this.panelBody.Controls.Add(this.layoutDisplayInfo);
            this.panelBody.Controls.Add(this.panel6);
            this.panelBody.Controls.Add(this.LblDisplayMessage);
            this.panelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBody.Name = "panelBody";
            // 
            // panelMainWait: the wait logo and text, shown while no card is on screen
            // 
            this.panelMainWait.BackColor = System.Drawing.Color.White;
            this.panelMainWait.Controls.Add(this.picBoxWaitLogo);
            this.panelMainWait.Controls.Add(this.lblBodyCommand);
            this.panelMainWait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMainWait.Name = "panelMainWait";
            this.picBoxWaitLogo.Image = Placeholder(200, 200);
            this.picBoxWaitLogo.Location = new System.Drawing.Point(540, 40);
            this.picBoxWaitLogo.Name = "picBoxWaitLogo";
            this.picBoxWaitLogo.Size = new System.Drawing.Size(200, 200);
            this.picBoxWaitLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.lblBodyCommand.Font = new System.Drawing.Font("Microsoft Sans Serif", 28F, System.Drawing.FontStyle.Bold);
            this.lblBodyCommand.ForeColor = System.Drawing.Color.FromArgb(32, 56, 100);
            this.lblBodyCommand.Location = new System.Drawing.Point(140, 260);
            this.lblBodyCommand.Name = "lblBodyCommand";
            this.lblBodyCommand.Size = new System.Drawing.Size(1000, 120);
            this.lblBodyCommand.Text = "Lütfen kartınızı okutunuz";
            this.lblBodyCommand.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // layoutDisplayInfo: student and parent of the card on screen
            // 
            this.layoutDisplayInfo.ColumnCount = 2;
            this.layoutDisplayInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.layoutDisplayInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.layoutDisplayInfo.Controls.Add(this.layoutStudent, 0, 0);
            this.layoutDisplayInfo.Controls.Add(this.layoutParent, 1, 0);
            this.layoutDisplayInfo.Controls.Add(this.panel4, 0, 1);
            this.layoutDisplayInfo.SetColumnSpan(this.panel4, 2);
            this.layoutDisplayInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutDisplayInfo.Name = "layoutDisplayInfo";
            this.layoutDisplayInfo.RowCount = 2;
            this.layoutDisplayInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85F));
            this.layoutDisplayInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.layoutStudent.ColumnCount = 1;
            this.layoutStudent.Controls.Add(this.panel2, 0, 0);
            this.layoutStudent.Controls.Add(this.lblStudentName, 0, 1);
            this.layoutStudent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutStudent.Name = "layoutStudent";
            this.layoutStudent.RowCount = 2;
            this.layoutStudent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.layoutStudent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.panel2.Controls.Add(this.imgStudent);
            this.panel2.Controls.Add(this.progresStudentImage);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Name = "panel2";
            this.imgStudent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgStudent.Name = "imgStudent";
            this.imgStudent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.progresStudentImage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progresStudentImage.Name = "progresStudentImage";
            this.progresStudentImage.Visible = false;
            this.lblStudentName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStudentName.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold);
            this.lblStudentName.Name = "lblStudentName";
            this.lblStudentName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutParent.ColumnCount = 1;
            this.layoutParent.Controls.Add(this.panel5, 0, 0);
            this.layoutParent.Controls.Add(this.lblParentName, 0, 1);
            this.layoutParent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutParent.Name = "layoutParent";
            this.layoutParent.RowCount = 2;
            this.layoutParent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.layoutParent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.panel5.Controls.Add(this.imgParent);
            this.panel5.Controls.Add(this.progresParentImage);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Name = "panel5";
            this.imgParent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgParent.Name = "imgParent";
            this.imgParent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.progresParentImage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progresParentImage.Name = "progresParentImage";
            this.progresParentImage.Visible = false;
            this.lblParentName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblParentName.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold);
            this.lblParentName.Name = "lblParentName";
            this.lblParentName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.panel4.Controls.Add(this.lblAnnouncementState);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Name = "panel4";
            this.lblAnnouncementState.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAnnouncementState.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this.lblAnnouncementState.ForeColor = System.Drawing.Color.SeaGreen;
            this.lblAnnouncementState.Name = "lblAnnouncementState";
            this.lblAnnouncementState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel6: the live webcam view
            // 
            this.panel6.Controls.Add(this.picWebcamView);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(240, 180);
            this.picWebcamView.Dock = System.Windows.Forms.DockStyle.Top;
            this.picWebcamView.Name = "picWebcamView";
            this.picWebcamView.Size = new System.Drawing.Size(240, 180);
            this.picWebcamView.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picWebcamView.Visible = false;
            this.LblDisplayMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.LblDisplayMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.LblDisplayMessage.ForeColor = System.Drawing.Color.Firebrick;
            this.LblDisplayMessage.Name = "LblDisplayMessage";
            this.LblDisplayMessage.Size = new System.Drawing.Size(1280, 40);
            this.LblDisplayMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelFooter: classroom list, readers, password and test card entry; the list is added
            // last, so that at any height it lies behind the footer's other controls
            // 
            this.panelFooter.Controls.Add(this.listViewBagliOkuyucuListesi);
            this.panelFooter.Controls.Add(this.label2);
            this.panelFooter.Controls.Add(this.lblNumHeight);
            this.panelFooter.Controls.Add(this.NumHeight);
            this.panelFooter.Controls.Add(this.txtPassword);
            this.panelFooter.Controls.Add(this.lblKartNoTest);
            this.panelFooter.Controls.Add(this.txtKartOkutTest);
            this.panelFooter.Controls.Add(this.txtLog);
            this.panelFooter.Controls.Add(this.listViewSinifListesi);
            this.panelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFooter.Name = "panelFooter";
            this.panelFooter.Size = new System.Drawing.Size(1280, 170);
            this.listViewSinifListesi.Items.Add("...");
            this.listViewSinifListesi.LargeImageList = this.imageList1;
            this.listViewSinifListesi.Location = new System.Drawing.Point(8, 8);
            this.listViewSinifListesi.Name = "listViewSinifListesi";
            this.listViewSinifListesi.Size = new System.Drawing.Size(880, 50);
            this.listViewSinifListesi.SmallImageList = this.imageList1;
            this.listViewSinifListesi.View = System.Windows.Forms.View.SmallIcon;
            this.listViewBagliOkuyucuListesi.Location = new System.Drawing.Point(900, 8);
            this.listViewBagliOkuyucuListesi.Name = "listViewBagliOkuyucuListesi";
            this.listViewBagliOkuyucuListesi.ShowItemToolTips = true;
            this.listViewBagliOkuyucuListesi.Size = new System.Drawing.Size(370, 100);
            this.listViewBagliOkuyucuListesi.SmallImageList = this.imageList1;
            this.listViewBagliOkuyucuListesi.View = System.Windows.Forms.View.SmallIcon;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(900, 116);
            this.label2.Name = "label2";
            this.label2.Text = "Okuyucular";
            this.lblNumHeight.AutoSize = true;
            this.lblNumHeight.Location = new System.Drawing.Point(8, 140);
            this.lblNumHeight.Name = "lblNumHeight";
            this.lblNumHeight.Text = "Liste yüksekliği";
            this.NumHeight.Location = new System.Drawing.Point(100, 137);
            this.NumHeight.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
            this.NumHeight.Name = "NumHeight";
            this.NumHeight.Size = new System.Drawing.Size(70, 20);
            this.NumHeight.ValueChanged += new System.EventHandler(this.NumHeight_ValueChanged);
            this.txtPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.txtPassword.Location = new System.Drawing.Point(500, 130);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(200, 29);
            this.txtPassword.Visible = false;
            this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
            this.lblKartNoTest.AutoSize = true;
            this.lblKartNoTest.Location = new System.Drawing.Point(900, 140);
            this.lblKartNoTest.Name = "lblKartNoTest";
            this.lblKartNoTest.Text = "Kart No (test)";
            this.txtKartOkutTest.Location = new System.Drawing.Point(990, 137);
            this.txtKartOkutTest.Name = "txtKartOkutTest";
            this.txtKartOkutTest.Size = new System.Drawing.Size(150, 20);
            this.txtKartOkutTest.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtKartOkutTest_KeyDown);
            this.txtLog.Location = new System.Drawing.Point(200, 137);
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.Size = new System.Drawing.Size(280, 20);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gizleToolStripMenuItem,
            this.toolStripSeparator1,
            this.ayarlarToolStripMenuItem,
            this.toolStripSeparator2,
            this.toolStripSeparator6});
            this.contextMenu.Name = "contextMenu";
            this.gizleToolStripMenuItem.Name = "gizleToolStripMenuItem";
            this.gizleToolStripMenuItem.Text = "Gizle";
            this.gizleToolStripMenuItem.Click += new System.EventHandler(this.gizleToolStripMenuItem_Click);
            this.ayarlarToolStripMenuItem.Name = "ayarlarToolStripMenuItem";
            this.ayarlarToolStripMenuItem.Text = "Ayarlar";
            this.ayarlarToolStripMenuItem.Click += new System.EventHandler(this.ayarlarToolStripMenuItem_Click);
            // 
            // notifyIcon and its menu
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuNotify;
            this.notifyIcon.Icon = System.Drawing.SystemIcons.Application;
            this.notifyIcon.Text = "Kiosk";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.gosterToolStripMenuItem_Click);
            this.contextMenuNotify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gosterToolStripMenuItem,
            this.toolStripSeparator3,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3});
            this.contextMenuNotify.Name = "contextMenuNotify";
            this.gosterToolStripMenuItem.Name = "gosterToolStripMenuItem";
            this.gosterToolStripMenuItem.Text = "Göster";
            this.gosterToolStripMenuItem.Click += new System.EventHandler(this.gosterToolStripMenuItem_Click);
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Text = "Ayarlar";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.ayarlarToolStripMenuItem_Click);
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Text = "Çıkış";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
            // 
            // timers: clock, health check and shutdown, data sync
            // 
            this.tmrHour.Enabled = true;
            this.tmrHour.Interval = 1000;
            this.tmrHour.Tick += new System.EventHandler(this.tmrHour_Tick);
            this.timer1.Enabled = true;
            this.timer1.Interval = 30000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.tmrDataSync.Tick += new System.EventHandler(this.tmrDataSync_Tick);
            // 
            // HomeKioskForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.ContextMenuStrip = this.contextMenu;
            this.Controls.Add(this.panelBody);
            this.Controls.Add(this.panelFooter);
            this.Controls.Add(this.panelHeader);
            this.Name = "HomeKioskForm";
            this.Text = "Kiosk";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HomeKioskForm_FormClosing);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.NumHeight)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
