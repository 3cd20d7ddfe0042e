using System.Drawing;
using System.Windows.Forms;

namespace KioskWinAppV2.Views;

partial class SyncForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        btnSync = new System.Windows.Forms.Button();
        chAllData = new System.Windows.Forms.CheckBox();
        richTextBox1 = new RichTextBox();
        SuspendLayout();
        // 
        // btnSync
        // 
        btnSync.Location = new System.Drawing.Point(18, 18);
        btnSync.Name = "btnSync";
        btnSync.Size = new Size(594, 64);
        btnSync.TabIndex = 0;
        btnSync.Text = "Veri Eşitlemeyi Başlat";
        btnSync.UseVisualStyleBackColor = true;
        btnSync.Click += btnSync_Click;
        // 
        // chAllData
        // 
        chAllData.AutoSize = true;
        chAllData.Location = new Point(18, 88);
        chAllData.Name = "chAllData";
        chAllData.Size = new Size(242, 29);
        chAllData.TabIndex = 1;
        chAllData.Text = "Tüm Dataları Baştan Yükle";
        chAllData.UseVisualStyleBackColor = true;
        // 
        // richTextBox1
        // 
        richTextBox1.Location = new Point(18, 123);
        richTextBox1.Name = "richTextBox1";
        richTextBox1.Size = new Size(594, 262);
        richTextBox1.TabIndex = 2;
        richTextBox1.Text = "";
        // 
        // SyncForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(624, 397);
        Controls.Add(richTextBox1);
        Controls.Add(chAllData);
        Controls.Add(btnSync);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "SyncForm";
        StartPosition = FormStartPosition.Manual;
        Text = "Veri Eşitle";
        FormClosing += SyncForm_FormClosing;
        Shown += SyncForm_Shown;
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private Button btnSync;
    private CheckBox chAllData;
    private RichTextBox richTextBox1;
}
