namespace KioskWinAppV2.Views.Reader
{
    partial class ReaderCardForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReaderCardForm));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this.grControlKarekod = new DevExpress.XtraEditors.GroupControl();
            this.chOpenDoorAsync = new DevExpress.XtraEditors.CheckEdit();
            this.chOkuyucuUzerindeBeklet = new DevExpress.XtraEditors.CheckEdit();
            this.chBipActive = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.txtRoleTimeMs = new DevExpress.XtraEditors.TextEdit();
            this.chIsAnyRole = new DevExpress.XtraEditors.CheckEdit();
            this.btnDeviceSearchForTcp = new DevExpress.XtraEditors.SimpleButton();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.txtOkuyucuVersion = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtOkuyucuTip = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.lkTetikCihazi = new DevExpress.XtraEditors.LookUpEdit();
            this.chZamanKontrolAktif = new DevExpress.XtraEditors.CheckEdit();
            this.chCihazAktif = new DevExpress.XtraEditors.CheckEdit();
            this.btnKaydet = new DevExpress.XtraEditors.SimpleButton();
            this.btnKapat = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.txtCihazTimeOut = new DevExpress.XtraEditors.TextEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.txtCihazIP = new DevExpress.XtraEditors.TextEdit();
            this.txtBoudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.txtBaglantiSekli = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtIpPortNo = new DevExpress.XtraEditors.TextEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.txtCihazSifresi = new DevExpress.XtraEditors.TextEdit();
            this.txtComportNo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtCihazId = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this.txtCihazModel = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtGecisSekli = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.txtCihazTanimi = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.chKapiAcilacakKisiTip = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chAnonsAktif = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.chKapiAcmaAktif = new DevExpress.XtraEditors.CheckEdit();
            this.repositoryItemLookUpEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.repositoryItemTimeEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();
            this.repositoryItemTimeEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();
            this.repositoryItemTimeSpanEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTimeSpanEdit();
            this.repositoryItemCheckedComboBoxEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.contextGridSaat = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.silToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridViewSaat = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colStartTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEndTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colReaderDeviceId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDayName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.colGroupName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemTimeEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();
            ((System.ComponentModel.ISupportInitialize)(this.grControlKarekod)).BeginInit();
            this.grControlKarekod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chOpenDoorAsync.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chOkuyucuUzerindeBeklet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chBipActive.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRoleTimeMs.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chIsAnyRole.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtOkuyucuVersion.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtOkuyucuTip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lkTetikCihazi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chZamanKontrolAktif.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chCihazAktif.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazTimeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazIP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBoudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBaglantiSekli.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIpPortNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazSifresi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtComportNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazId.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazModel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGecisSekli.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazTanimi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chKapiAcilacakKisiTip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chAnonsAktif.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chKapiAcmaAktif.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeSpanEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            this.contextGridSaat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSaat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // grControlKarekod
            // 
            this.grControlKarekod.Controls.Add(this.chOpenDoorAsync);
            this.grControlKarekod.Controls.Add(this.chOkuyucuUzerindeBeklet);
            this.grControlKarekod.Controls.Add(this.chBipActive);
            this.grControlKarekod.Controls.Add(this.labelControl16);
            this.grControlKarekod.Controls.Add(this.txtRoleTimeMs);
            this.grControlKarekod.Controls.Add(this.chIsAnyRole);
            this.grControlKarekod.Controls.Add(this.btnDeviceSearchForTcp);
            this.grControlKarekod.Controls.Add(this.btnDelete);
            this.grControlKarekod.Controls.Add(this.labelControl15);
            this.grControlKarekod.Controls.Add(this.txtOkuyucuVersion);
            this.grControlKarekod.Controls.Add(this.txtOkuyucuTip);
            this.grControlKarekod.Controls.Add(this.labelControl13);
            this.grControlKarekod.Controls.Add(this.lkTetikCihazi);
            this.grControlKarekod.Controls.Add(this.chZamanKontrolAktif);
            this.grControlKarekod.Controls.Add(this.chCihazAktif);
            this.grControlKarekod.Controls.Add(this.btnKaydet);
            this.grControlKarekod.Controls.Add(this.btnKapat);
            this.grControlKarekod.Controls.Add(this.labelControl2);
            this.grControlKarekod.Controls.Add(this.labelControl5);
            this.grControlKarekod.Controls.Add(this.txtCihazTimeOut);
            this.grControlKarekod.Controls.Add(this.labelControl9);
            this.grControlKarekod.Controls.Add(this.labelControl6);
            this.grControlKarekod.Controls.Add(this.txtCihazIP);
            this.grControlKarekod.Controls.Add(this.txtBoudRate);
            this.grControlKarekod.Controls.Add(this.labelControl7);
            this.grControlKarekod.Controls.Add(this.txtBaglantiSekli);
            this.grControlKarekod.Controls.Add(this.txtIpPortNo);
            this.grControlKarekod.Controls.Add(this.labelControl8);
            this.grControlKarekod.Controls.Add(this.labelControl10);
            this.grControlKarekod.Controls.Add(this.labelControl12);
            this.grControlKarekod.Controls.Add(this.txtCihazSifresi);
            this.grControlKarekod.Controls.Add(this.txtComportNo);
            this.grControlKarekod.Controls.Add(this.txtCihazId);
            this.grControlKarekod.Controls.Add(this.labelControl4);
            this.grControlKarekod.Controls.Add(this.labelControl14);
            this.grControlKarekod.Controls.Add(this.txtCihazModel);
            this.grControlKarekod.Controls.Add(this.txtGecisSekli);
            this.grControlKarekod.Controls.Add(this.labelControl3);
            this.grControlKarekod.Controls.Add(this.txtCihazTanimi);
            this.grControlKarekod.Controls.Add(this.labelControl1);
            this.grControlKarekod.Controls.Add(this.chKapiAcilacakKisiTip);
            this.grControlKarekod.Controls.Add(this.chAnonsAktif);
            this.grControlKarekod.Controls.Add(this.labelControl11);
            this.grControlKarekod.Controls.Add(this.chKapiAcmaAktif);
            this.grControlKarekod.Dock = System.Windows.Forms.DockStyle.Top;
            this.grControlKarekod.Location = new System.Drawing.Point(0, 0);
            this.grControlKarekod.Name = "grControlKarekod";
            this.grControlKarekod.Size = new System.Drawing.Size(826, 289);
            this.grControlKarekod.TabIndex = 34;
            this.grControlKarekod.Text = "Karekod Okuyucu Ayarları";
            // 
            // chOpenDoorAsync
            // 
            this.chOpenDoorAsync.Enabled = false;
            this.chOpenDoorAsync.Location = new System.Drawing.Point(535, 148);
            this.chOpenDoorAsync.Name = "chOpenDoorAsync";
            this.chOpenDoorAsync.Properties.AutoWidth = true;
            this.chOpenDoorAsync.Properties.Caption = "Async";
            this.chOpenDoorAsync.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.chOpenDoorAsync.Size = new System.Drawing.Size(52, 20);
            this.chOpenDoorAsync.TabIndex = 95;
            // 
            // chOkuyucuUzerindeBeklet
            // 
            this.chOkuyucuUzerindeBeklet.Enabled = false;
            this.chOkuyucuUzerindeBeklet.Location = new System.Drawing.Point(535, 129);
            this.chOkuyucuUzerindeBeklet.Name = "chOkuyucuUzerindeBeklet";
            this.chOkuyucuUzerindeBeklet.Properties.AutoWidth = true;
            this.chOkuyucuUzerindeBeklet.Properties.Caption = "Okuyucu Üzerinde Beklet";
            this.chOkuyucuUzerindeBeklet.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.chOkuyucuUzerindeBeklet.Size = new System.Drawing.Size(142, 20);
            this.chOkuyucuUzerindeBeklet.TabIndex = 94;
            // 
            // chBipActive
            // 
            this.chBipActive.EditValue = true;
            this.chBipActive.Location = new System.Drawing.Point(368, 204);
            this.chBipActive.Name = "chBipActive";
            this.chBipActive.Properties.AutoWidth = true;
            this.chBipActive.Properties.Caption = "Bip Aktif";
            this.chBipActive.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.chBipActive.Size = new System.Drawing.Size(63, 20);
            this.chBipActive.TabIndex = 93;
            // 
            // labelControl16
            // 
            this.labelControl16.Location = new System.Drawing.Point(475, 112);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(77, 13);
            this.labelControl16.TabIndex = 92;
            this.labelControl16.Text = "Role Süresi (Ms)";
            // 
            // txtRoleTimeMs
            // 
            this.txtRoleTimeMs.EditValue = "200";
            this.txtRoleTimeMs.Location = new System.Drawing.Point(475, 129);
            this.txtRoleTimeMs.Name = "txtRoleTimeMs";
            this.txtRoleTimeMs.Size = new System.Drawing.Size(55, 20);
            this.txtRoleTimeMs.TabIndex = 91;
            // 
            // chIsAnyRole
            // 
            this.chIsAnyRole.Location = new System.Drawing.Point(479, 178);
            this.chIsAnyRole.Name = "chIsAnyRole";
            this.chIsAnyRole.Properties.AutoWidth = true;
            this.chIsAnyRole.Properties.Caption = "Kendisi";
            this.chIsAnyRole.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.chIsAnyRole.Size = new System.Drawing.Size(56, 20);
            this.chIsAnyRole.TabIndex = 90;
            this.chIsAnyRole.CheckedChanged += new System.EventHandler(this.chIsAnyRole_CheckedChanged);
            // 
            // btnDeviceSearchForTcp
            // 
            this.btnDeviceSearchForTcp.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeviceSearchForTcp.ImageOptions.Image")));
            this.btnDeviceSearchForTcp.Location = new System.Drawing.Point(236, 255);
            this.btnDeviceSearchForTcp.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnDeviceSearchForTcp.Name = "btnDeviceSearchForTcp";
            this.btnDeviceSearchForTcp.Size = new System.Drawing.Size(36, 23);
            this.btnDeviceSearchForTcp.TabIndex = 89;
            this.btnDeviceSearchForTcp.Click += new System.EventHandler(this.btnDeviceSearchForTcp_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.ImageOptions.Image")));
            this.btnDelete.Location = new System.Drawing.Point(637, 240);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 37);
            this.btnDelete.TabIndex = 88;
            this.btnDelete.Text = "Sil";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // labelControl15
            // 
            this.labelControl15.Location = new System.Drawing.Point(39, 131);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(42, 13);
            this.labelControl15.TabIndex = 87;
            this.labelControl15.Text = "Version :";
            // 
            // txtOkuyucuVersion
            // 
            this.txtOkuyucuVersion.EditValue = "V2";
            this.txtOkuyucuVersion.Location = new System.Drawing.Point(88, 129);
            this.txtOkuyucuVersion.Name = "txtOkuyucuVersion";
            this.txtOkuyucuVersion.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.txtOkuyucuVersion.Properties.Items.AddRange(new object[] {
            "V1",
            "V2"});
            this.txtOkuyucuVersion.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.txtOkuyucuVersion.Size = new System.Drawing.Size(51, 20);
            this.txtOkuyucuVersion.TabIndex = 86;
            // 
            // txtOkuyucuTip
            // 
            this.txtOkuyucuTip.EditValue = "Karekod";
            this.txtOkuyucuTip.Location = new System.Drawing.Point(88, 55);
            this.txtOkuyucuTip.Name = "txtOkuyucuTip";
            this.txtOkuyucuTip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.txtOkuyucuTip.Properties.Items.AddRange(new object[] {
            "Karekod",
            "Kart",
            "Karekod&Kart"});
            this.txtOkuyucuTip.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.txtOkuyucuTip.Size = new System.Drawing.Size(184, 20);
            this.txtOkuyucuTip.TabIndex = 85;
            // 
            // labelControl13
            // 
            this.labelControl13.Location = new System.Drawing.Point(13, 57);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(68, 13);
            this.labelControl13.TabIndex = 84;
            this.labelControl13.Text = "Okuyucu Tipi :";
            // 
            // lkTetikCihazi
            // 
            this.lkTetikCihazi.Location = new System.Drawing.Point(368, 179);
            this.lkTetikCihazi.Name = "lkTetikCihazi";
            this.lkTetikCihazi.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lkTetikCihazi.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("CihazTanimi", "Cihaz"),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Id", "Id")});
            this.lkTetikCihazi.Properties.DisplayMember = "CihazTanimi";
            this.lkTetikCihazi.Properties.NullText = "";
            this.lkTetikCihazi.Properties.ValueMember = "Id";
            this.lkTetikCihazi.Size = new System.Drawing.Size(106, 20);
            this.lkTetikCihazi.TabIndex = 83;
            // 
            // chZamanKontrolAktif
            // 
            this.chZamanKontrolAktif.Location = new System.Drawing.Point(368, 155);
            this.chZamanKontrolAktif.Name = "chZamanKontrolAktif";
            this.chZamanKontrolAktif.Properties.AutoWidth = true;
            this.chZamanKontrolAktif.Properties.Caption = "Zaman Kontrol Aktif";
            this.chZamanKontrolAktif.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.chZamanKontrolAktif.Size = new System.Drawing.Size(118, 20);
            this.chZamanKontrolAktif.TabIndex = 82;
            // 
            // chCihazAktif
            // 
            this.chCihazAktif.EditValue = true;
            this.chCihazAktif.Location = new System.Drawing.Point(368, 229);
            this.chCihazAktif.Name = "chCihazAktif";
            this.chCihazAktif.Properties.AutoWidth = true;
            this.chCihazAktif.Properties.Caption = "Cihaz Aktif";
            this.chCihazAktif.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.chCihazAktif.Size = new System.Drawing.Size(75, 20);
            this.chCihazAktif.TabIndex = 81;
            // 
            // btnKaydet
            // 
            this.btnKaydet.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnKaydet.ImageOptions.Image")));
            this.btnKaydet.Location = new System.Drawing.Point(475, 240);
            this.btnKaydet.Name = "btnKaydet";
            this.btnKaydet.Size = new System.Drawing.Size(75, 37);
            this.btnKaydet.TabIndex = 78;
            this.btnKaydet.Text = "Kaydet";
            this.btnKaydet.Click += new System.EventHandler(this.btnKaydet_Click);
            // 
            // btnKapat
            // 
            this.btnKapat.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnKapat.ImageOptions.Image")));
            this.btnKapat.Location = new System.Drawing.Point(556, 241);
            this.btnKapat.Name = "btnKapat";
            this.btnKapat.Size = new System.Drawing.Size(75, 37);
            this.btnKapat.TabIndex = 79;
            this.btnKapat.Text = "Kapat";
            this.btnKapat.Click += new System.EventHandler(this.btnKapat_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(582, 172);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(65, 13);
            this.labelControl2.TabIndex = 75;
            this.labelControl2.Text = "Geçiş Yetkisi :";
            this.labelControl2.Visible = false;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(280, 82);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(82, 13);
            this.labelControl5.TabIndex = 72;
            this.labelControl5.Text = "Time Out Süresi :";
            // 
            // txtCihazTimeOut
            // 
            this.txtCihazTimeOut.EditValue = "0";
            this.txtCihazTimeOut.Location = new System.Drawing.Point(368, 79);
            this.txtCihazTimeOut.Name = "txtCihazTimeOut";
            this.txtCihazTimeOut.Size = new System.Drawing.Size(184, 20);
            this.txtCihazTimeOut.TabIndex = 71;
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(16, 181);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(66, 13);
            this.labelControl9.TabIndex = 68;
            this.labelControl9.Text = "Bağlantı Şekli:";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(18, 207);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(64, 13);
            this.labelControl6.TabIndex = 60;
            this.labelControl6.Text = "Com Port No:";
            // 
            // txtCihazIP
            // 
            this.txtCihazIP.EditValue = "192.168.1.201";
            this.txtCihazIP.Location = new System.Drawing.Point(88, 257);
            this.txtCihazIP.Name = "txtCihazIP";
            this.txtCihazIP.Size = new System.Drawing.Size(136, 20);
            this.txtCihazIP.TabIndex = 61;
            // 
            // txtBoudRate
            // 
            this.txtBoudRate.EditValue = "115200";
            this.txtBoudRate.Location = new System.Drawing.Point(88, 231);
            this.txtBoudRate.Name = "txtBoudRate";
            this.txtBoudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.txtBoudRate.Properties.Items.AddRange(new object[] {
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "115200"});
            this.txtBoudRate.Size = new System.Drawing.Size(184, 20);
            this.txtBoudRate.TabIndex = 70;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(8, 259);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(74, 13);
            this.labelControl7.TabIndex = 62;
            this.labelControl7.Text = "Cihaz IP Adres:";
            // 
            // txtBaglantiSekli
            // 
            this.txtBaglantiSekli.EditValue = "Seriport (COM)";
            this.txtBaglantiSekli.Location = new System.Drawing.Point(88, 179);
            this.txtBaglantiSekli.Name = "txtBaglantiSekli";
            this.txtBaglantiSekli.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.txtBaglantiSekli.Properties.Items.AddRange(new object[] {
            "Seriport (COM)",
            "Network (TCP/IP)"});
            this.txtBaglantiSekli.Size = new System.Drawing.Size(184, 20);
            this.txtBaglantiSekli.TabIndex = 69;
            this.txtBaglantiSekli.SelectedIndexChanged += new System.EventHandler(this.txtBaglantiSekli_SelectedIndexChanged);
            // 
            // txtIpPortNo
            // 
            this.txtIpPortNo.EditValue = "4370";
            this.txtIpPortNo.Location = new System.Drawing.Point(368, 29);
            this.txtIpPortNo.Name = "txtIpPortNo";
            this.txtIpPortNo.Size = new System.Drawing.Size(184, 20);
            this.txtIpPortNo.TabIndex = 63;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(309, 31);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(53, 13);
            this.labelControl8.TabIndex = 64;
            this.labelControl8.Text = "Ip Port No:";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(288, 57);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(74, 13);
            this.labelControl10.TabIndex = 67;
            this.labelControl10.Text = "Bağlantı Şifresi:";
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(35, 233);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(47, 13);
            this.labelControl12.TabIndex = 65;
            this.labelControl12.Text = "BaudRate";
            // 
            // txtCihazSifresi
            // 
            this.txtCihazSifresi.EditValue = "0";
            this.txtCihazSifresi.Location = new System.Drawing.Point(368, 55);
            this.txtCihazSifresi.Name = "txtCihazSifresi";
            this.txtCihazSifresi.Size = new System.Drawing.Size(184, 20);
            this.txtCihazSifresi.TabIndex = 66;
            // 
            // txtComportNo
            // 
            this.txtComportNo.Location = new System.Drawing.Point(88, 205);
            this.txtComportNo.Name = "txtComportNo";
            this.txtComportNo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.txtComportNo.Size = new System.Drawing.Size(184, 20);
            this.txtComportNo.TabIndex = 59;
            this.txtComportNo.SelectedIndexChanged += new System.EventHandler(this.comPort_SelectedIndexChanged);
            this.txtComportNo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ComportNames_MouseDown);
            // 
            // txtCihazId
            // 
            this.txtCihazId.EditValue = "0";
            this.txtCihazId.Location = new System.Drawing.Point(88, 153);
            this.txtCihazId.Name = "txtCihazId";
            this.txtCihazId.Size = new System.Drawing.Size(184, 20);
            this.txtCihazId.TabIndex = 56;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(35, 155);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(46, 13);
            this.labelControl4.TabIndex = 55;
            this.labelControl4.Text = "Cihaz Id :";
            // 
            // labelControl14
            // 
            this.labelControl14.Location = new System.Drawing.Point(18, 107);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(64, 13);
            this.labelControl14.TabIndex = 54;
            this.labelControl14.Text = "Cihaz Model :";
            // 
            // txtCihazModel
            // 
            this.txtCihazModel.EditValue = "";
            this.txtCihazModel.Location = new System.Drawing.Point(88, 107);
            this.txtCihazModel.Name = "txtCihazModel";
            this.txtCihazModel.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.txtCihazModel.Properties.Items.AddRange(new object[] {
            "YotekTCP",
            "YotekTCPHex",
            "YotekTCPHexV3",
            "YotekTCPQuery",
            "YotekKioskQR",
            "Yotekv2sorgusuz",
            "Yotekv2sorgulu",
            "Yotekv2sorguluBipsiz",
            "Yotek",
            "İsbi",
            "acs",
            "acs_ekran",
            "88",
            "88_V2",
            "88_V3"});
            this.txtCihazModel.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.txtCihazModel.Size = new System.Drawing.Size(184, 20);
            this.txtCihazModel.TabIndex = 53;
            this.txtCihazModel.SelectedIndexChanged += new System.EventHandler(this.txtCihazModel_SelectedIndexChanged);
            // 
            // txtGecisSekli
            // 
            this.txtGecisSekli.EditValue = "Giriş";
            this.txtGecisSekli.Location = new System.Drawing.Point(88, 81);
            this.txtGecisSekli.Name = "txtGecisSekli";
            this.txtGecisSekli.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.txtGecisSekli.Properties.Items.AddRange(new object[] {
            "Giriş/Çıkış",
            "Giriş",
            "Çıkış"});
            this.txtGecisSekli.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.txtGecisSekli.Size = new System.Drawing.Size(184, 20);
            this.txtGecisSekli.TabIndex = 52;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(26, 86);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(56, 13);
            this.labelControl3.TabIndex = 51;
            this.labelControl3.Text = "Geçiş Şekli :";
            // 
            // txtCihazTanimi
            // 
            this.txtCihazTanimi.Location = new System.Drawing.Point(88, 29);
            this.txtCihazTanimi.Name = "txtCihazTanimi";
            this.txtCihazTanimi.Size = new System.Drawing.Size(184, 20);
            this.txtCihazTanimi.TabIndex = 49;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(16, 34);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(66, 13);
            this.labelControl1.TabIndex = 48;
            this.labelControl1.Text = "Cihaz Tanımı :";
            // 
            // chKapiAcilacakKisiTip
            // 
            this.chKapiAcilacakKisiTip.EditValue = "Tümü";
            this.chKapiAcilacakKisiTip.Location = new System.Drawing.Point(654, 169);
            this.chKapiAcilacakKisiTip.Name = "chKapiAcilacakKisiTip";
            this.chKapiAcilacakKisiTip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.chKapiAcilacakKisiTip.Properties.Items.AddRange(new object[] {
            "Tümü",
            "Veli",
            "Personel"});
            this.chKapiAcilacakKisiTip.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.chKapiAcilacakKisiTip.Size = new System.Drawing.Size(91, 20);
            this.chKapiAcilacakKisiTip.TabIndex = 35;
            this.chKapiAcilacakKisiTip.Visible = false;
            // 
            // chAnonsAktif
            // 
            this.chAnonsAktif.EditValue = true;
            this.chAnonsAktif.Location = new System.Drawing.Point(368, 104);
            this.chAnonsAktif.Name = "chAnonsAktif";
            this.chAnonsAktif.Properties.AutoWidth = true;
            this.chAnonsAktif.Properties.Caption = "Anons Aktif";
            this.chAnonsAktif.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.chAnonsAktif.Size = new System.Drawing.Size(79, 20);
            this.chAnonsAktif.TabIndex = 47;
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(300, 181);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(61, 13);
            this.labelControl11.TabIndex = 25;
            this.labelControl11.Text = "Tetik Cihazı :";
            // 
            // chKapiAcmaAktif
            // 
            this.chKapiAcmaAktif.Location = new System.Drawing.Point(368, 129);
            this.chKapiAcmaAktif.Name = "chKapiAcmaAktif";
            this.chKapiAcmaAktif.Properties.AutoWidth = true;
            this.chKapiAcmaAktif.Properties.Caption = "Kapı Açma Aktif";
            this.chKapiAcmaAktif.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.chKapiAcmaAktif.Size = new System.Drawing.Size(98, 20);
            this.chKapiAcmaAktif.TabIndex = 35;
            this.chKapiAcmaAktif.CheckedChanged += new System.EventHandler(this.chKapiAcmaAktif_CheckedChanged);
            // 
            // repositoryItemLookUpEdit2
            // 
            this.repositoryItemLookUpEdit2.AutoHeight = false;
            this.repositoryItemLookUpEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemLookUpEdit2.Name = "repositoryItemLookUpEdit2";
            this.repositoryItemLookUpEdit2.NullText = "";
            // 
            // repositoryItemTimeEdit3
            // 
            this.repositoryItemTimeEdit3.AutoHeight = false;
            this.repositoryItemTimeEdit3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemTimeEdit3.DisplayFormat.FormatString = "t";
            this.repositoryItemTimeEdit3.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repositoryItemTimeEdit3.EditFormat.FormatString = "t";
            this.repositoryItemTimeEdit3.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repositoryItemTimeEdit3.Mask.EditMask = "t";
            this.repositoryItemTimeEdit3.Name = "repositoryItemTimeEdit3";
            // 
            // repositoryItemTimeEdit4
            // 
            this.repositoryItemTimeEdit4.AutoHeight = false;
            this.repositoryItemTimeEdit4.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemTimeEdit4.DisplayFormat.FormatString = "t";
            this.repositoryItemTimeEdit4.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repositoryItemTimeEdit4.EditFormat.FormatString = "t";
            this.repositoryItemTimeEdit4.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repositoryItemTimeEdit4.Name = "repositoryItemTimeEdit4";
            // 
            // repositoryItemTimeSpanEdit2
            // 
            this.repositoryItemTimeSpanEdit2.AutoHeight = false;
            this.repositoryItemTimeSpanEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemTimeSpanEdit2.DisplayFormat.FormatString = "g";
            this.repositoryItemTimeSpanEdit2.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repositoryItemTimeSpanEdit2.EditFormat.FormatString = "g";
            this.repositoryItemTimeSpanEdit2.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repositoryItemTimeSpanEdit2.Mask.EditMask = "g";
            this.repositoryItemTimeSpanEdit2.Name = "repositoryItemTimeSpanEdit2";
            // 
            // repositoryItemCheckedComboBoxEdit1
            // 
            this.repositoryItemCheckedComboBoxEdit1.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit1.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((short)(1)), "Pazartesi"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((short)(2)), "Salı"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((short)(3)), "Çarşamba"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((short)(4)), "Perşembe"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((short)(5)), "Cuma"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((short)(6)), "Cumartesi"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((short)(7)), "Pazar")});
            this.repositoryItemCheckedComboBoxEdit1.Name = "repositoryItemCheckedComboBoxEdit1";
            // 
            // gridControl1
            // 
            this.gridControl1.ContextMenuStrip = this.contextGridSaat;
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Appearance.Font = new System.Drawing.Font("Tahoma", 14F);
            this.gridControl1.EmbeddedNavigator.Appearance.Options.UseFont = true;
            this.gridControl1.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.First.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Last.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Next.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.NextPage.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Prev.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.PrevPage.Visible = false;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gridControl1.EmbeddedNavigator.TextStringFormat = "";
            this.gridControl1.Font = new System.Drawing.Font("Tahoma", 12F);
            gridLevelNode1.RelationName = "Level1";
            this.gridControl1.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.gridControl1.Location = new System.Drawing.Point(0, 289);
            this.gridControl1.MainView = this.gridViewSaat;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTimeEdit1,
            this.repositoryItemComboBox1,
            this.repositoryItemComboBox2});
            this.gridControl1.Size = new System.Drawing.Size(826, 217);
            this.gridControl1.TabIndex = 88;
            this.gridControl1.UseEmbeddedNavigator = true;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewSaat});
            // 
            // contextGridSaat
            // 
            this.contextGridSaat.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextGridSaat.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.silToolStripMenuItem});
            this.contextGridSaat.Name = "contextGridSaat";
            this.contextGridSaat.Size = new System.Drawing.Size(87, 26);
            // 
            // silToolStripMenuItem
            // 
            this.silToolStripMenuItem.Name = "silToolStripMenuItem";
            this.silToolStripMenuItem.Size = new System.Drawing.Size(86, 22);
            this.silToolStripMenuItem.Text = "Sil";
            this.silToolStripMenuItem.Click += new System.EventHandler(this.silToolStripMenuItem_Click);
            // 
            // gridViewSaat
            // 
            this.gridViewSaat.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colId,
            this.colStartTime,
            this.colEndTime,
            this.colReaderDeviceId,
            this.colDayName,
            this.colGroupName});
            this.gridViewSaat.DetailHeight = 239;
            this.gridViewSaat.GridControl = this.gridControl1;
            this.gridViewSaat.Name = "gridViewSaat";
            this.gridViewSaat.OptionsView.ColumnAutoWidth = false;
            this.gridViewSaat.OptionsView.ShowGroupPanel = false;
            this.gridViewSaat.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.gridViewSaat_InitNewRow);
            // 
            // colId
            // 
            this.colId.Caption = "Id";
            this.colId.FieldName = "Id";
            this.colId.Name = "colId";
            this.colId.Visible = true;
            this.colId.VisibleIndex = 0;
            // 
            // colStartTime
            // 
            this.colStartTime.Caption = "Saat Baş.";
            this.colStartTime.DisplayFormat.FormatString = "t";
            this.colStartTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colStartTime.FieldName = "StartTime";
            this.colStartTime.Name = "colStartTime";
            this.colStartTime.Visible = true;
            this.colStartTime.VisibleIndex = 1;
            // 
            // colEndTime
            // 
            this.colEndTime.Caption = "Saat Bit.";
            this.colEndTime.DisplayFormat.FormatString = "t";
            this.colEndTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colEndTime.FieldName = "EndTime";
            this.colEndTime.Name = "colEndTime";
            this.colEndTime.Visible = true;
            this.colEndTime.VisibleIndex = 2;
            // 
            // colReaderDeviceId
            // 
            this.colReaderDeviceId.Caption = "CihazId";
            this.colReaderDeviceId.FieldName = "ReaderDeviceId";
            this.colReaderDeviceId.Name = "colReaderDeviceId";
            // 
            // colDayName
            // 
            this.colDayName.Caption = "Gunler";
            this.colDayName.ColumnEdit = this.repositoryItemComboBox1;
            this.colDayName.FieldName = "DayName";
            this.colDayName.Name = "colDayName";
            this.colDayName.Visible = true;
            this.colDayName.VisibleIndex = 3;
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Items.AddRange(new object[] {
            "Pazartesi",
            "Salı",
            "Çarşamba",
            "Perşembe",
            "Cuma",
            "Cumartesi",
            "Pazar"});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // colGroupName
            // 
            this.colGroupName.Caption = "Yetki Tipi";
            this.colGroupName.ColumnEdit = this.repositoryItemComboBox2;
            this.colGroupName.FieldName = "GroupName";
            this.colGroupName.Name = "colGroupName";
            this.colGroupName.Visible = true;
            this.colGroupName.VisibleIndex = 4;
            this.colGroupName.Width = 64;
            // 
            // repositoryItemComboBox2
            // 
            this.repositoryItemComboBox2.AutoHeight = false;
            this.repositoryItemComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox2.Items.AddRange(new object[] {
            "Tümü",
            "Veli",
            "Personel"});
            this.repositoryItemComboBox2.Name = "repositoryItemComboBox2";
            this.repositoryItemComboBox2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemTimeEdit1
            // 
            this.repositoryItemTimeEdit1.AutoHeight = false;
            this.repositoryItemTimeEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemTimeEdit1.DisplayFormat.FormatString = "t";
            this.repositoryItemTimeEdit1.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.repositoryItemTimeEdit1.EditFormat.FormatString = "t";
            this.repositoryItemTimeEdit1.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.repositoryItemTimeEdit1.MaskSettings.Set("mask", "t");
            this.repositoryItemTimeEdit1.Name = "repositoryItemTimeEdit1";
            this.repositoryItemTimeEdit1.TouchUIMaxValue = new System.DateTime(2022, 10, 9, 23, 59, 0, 0);
            // 
            // ReaderCardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(826, 506);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.grControlKarekod);
            this.IconOptions.ShowIcon = false;
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "ReaderCardForm";
            this.Text = "Cihaz İşlemleri";
            ((System.ComponentModel.ISupportInitialize)(this.grControlKarekod)).EndInit();
            this.grControlKarekod.ResumeLayout(false);
            this.grControlKarekod.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chOpenDoorAsync.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chOkuyucuUzerindeBeklet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chBipActive.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRoleTimeMs.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chIsAnyRole.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtOkuyucuVersion.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtOkuyucuTip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lkTetikCihazi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chZamanKontrolAktif.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chCihazAktif.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazTimeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazIP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBoudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBaglantiSekli.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIpPortNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazSifresi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtComportNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazId.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazModel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGecisSekli.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCihazTanimi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chKapiAcilacakKisiTip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chAnonsAktif.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chKapiAcmaAktif.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeSpanEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            this.contextGridSaat.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSaat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl grControlKarekod;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.ComboBoxEdit txtOkuyucuVersion;
        private DevExpress.XtraEditors.ComboBoxEdit txtOkuyucuTip;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraEditors.LookUpEdit lkTetikCihazi;
        private DevExpress.XtraEditors.CheckEdit chZamanKontrolAktif;
        private DevExpress.XtraEditors.CheckEdit chCihazAktif;
        private DevExpress.XtraEditors.SimpleButton btnKaydet;
        private DevExpress.XtraEditors.SimpleButton btnKapat;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.TextEdit txtCihazTimeOut;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        public DevExpress.XtraEditors.TextEdit txtCihazIP;
        private DevExpress.XtraEditors.ComboBoxEdit txtBoudRate;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.ComboBoxEdit txtBaglantiSekli;
        public DevExpress.XtraEditors.TextEdit txtIpPortNo;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.TextEdit txtCihazSifresi;
        private DevExpress.XtraEditors.ComboBoxEdit txtComportNo;
        private DevExpress.XtraEditors.TextEdit txtCihazId;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.ComboBoxEdit txtCihazModel;
        private DevExpress.XtraEditors.ComboBoxEdit txtGecisSekli;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit txtCihazTanimi;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit chKapiAcilacakKisiTip;
        private DevExpress.XtraEditors.CheckEdit chAnonsAktif;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.CheckEdit chKapiAcmaAktif;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit repositoryItemTimeEdit3;
        private DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit repositoryItemTimeEdit4;
        private DevExpress.XtraEditors.Repository.RepositoryItemTimeSpanEdit repositoryItemTimeSpanEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewSaat;
        private System.Windows.Forms.ContextMenuStrip contextGridSaat;
        private System.Windows.Forms.ToolStripMenuItem silToolStripMenuItem;
        private DevExpress.XtraGrid.Columns.GridColumn colId;
        private DevExpress.XtraGrid.Columns.GridColumn colStartTime;
        private DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit repositoryItemTimeEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn colEndTime;
        private DevExpress.XtraGrid.Columns.GridColumn colReaderDeviceId;
        private DevExpress.XtraGrid.Columns.GridColumn colDayName;
        private DevExpress.XtraEditors.SimpleButton btnDelete;
        private DevExpress.XtraEditors.SimpleButton btnDeviceSearchForTcp;
        private DevExpress.XtraEditors.CheckEdit chIsAnyRole;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        private DevExpress.XtraEditors.TextEdit txtRoleTimeMs;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraGrid.Columns.GridColumn colGroupName;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox2;
        private DevExpress.XtraEditors.CheckEdit chBipActive;
        private DevExpress.XtraEditors.CheckEdit chOkuyucuUzerindeBeklet;
        private DevExpress.XtraEditors.CheckEdit chOpenDoorAsync;
    }
}
