/*
 * Runs one synchronisation pass against a ClientManager, showing timestamped progress lines in the
 * form's rich text box and in the Serilog log. A pass can start from the button, from the Shown
 * event when the form is auto-started, or directly from the constructor when it is hidden. The
 * static GlobalSetting.IsRunnigSync flag stops passes from overlapping, across every SyncForm
 * instance. Each pass reads the server report list, compares each named report's UpdateTime with
 * the local copy, and calls the matching ClientManager sync method when the local copy is missing
 * or older, or when a full reload is requested. It then sends movement records, stores the new
 * report times, may launch Updater.exe, and finally invokes the onProgresEnd callback.
 */
using Business.Models.Dto;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using Serilog;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace KioskWinAppV2.Views;

/// <summary>
/// Lets any thread append a line to a RichTextBox by marshalling the write onto the control's
/// owning thread.
/// </summary>
public static class RichTextBoxExtensions
{
    public static void AppendLine(this RichTextBox richTextBox, string text)
    {
        // Writes are dropped, not queued, while the control has no window handle or is disposed,
        // because Invoke needs a live handle.
        if (richTextBox == null || richTextBox.IsDisposed || !richTextBox.IsHandleCreated)
            return;

        richTextBox.Invoke((MethodInvoker)delegate
        {
            richTextBox.AppendText(text + Environment.NewLine);
        });
    }
}

public partial class SyncForm : Form
{
    private bool autoStart;
    private bool allData;
    /// <summary>
    /// Invoked with two nulls from LoadSync's finally block, so it fires after every pass,
    /// including one that returns at once because another pass is already running.
    /// </summary>
    internal Action<object, object> onProgresEnd;
    private ClientManager clientManager = new();
    /// <summary>
    /// Set in FormClosing so that later progress writes from a pass still running stop touching the
    /// closing form.
    /// </summary>
    private bool isFormClosing = false;


    /// <summary>
    /// When autoStart is set, the form disables its button and syncs on Shown, then closes itself.
    /// When hide is set without autoStart, the form is centred. In both hide cases the constructor
    /// starts a pass itself.
    /// </summary>
    public SyncForm(bool autoStart = false, bool allData = false, bool hide = false)
    {
        // The hide values are set before InitializeComponent, which sets its own sizes and start
        // position afterwards.
        if (hide)
        {
            WindowState = FormWindowState.Minimized;
            Width = 2;
            Height = 2;
        }
        InitializeComponent();
        this.autoStart = autoStart;
        this.allData = allData;
        if (autoStart)
        {
            TopMost = true;
            // The x coordinate is the working-area width minus the form width, and the y
            // coordinate is the working-area height minus the form height, so the form sits in the
            // lower-right corner when the working area starts at 0,0.
            int bottom = Screen.PrimaryScreen.WorkingArea.Width - Width;
            int right = Screen.PrimaryScreen.WorkingArea.Height - Height;
            Location = new Point(bottom, right);

            // Handles pending window messages before the button is disabled and relabelled.
            Application.DoEvents();
            btnSync.Enabled = false;
            btnSync.Text = "Veriler eşitleniyor..";
        }
        else if (hide)
        {
            StartPosition = FormStartPosition.CenterScreen;
        }

        if (hide)
        {
            // The Task is not awaited, so the pass runs while construction finishes. Progress
            // writes are skipped until the text box has a handle.
            LoadSync();
        }
    }

    private async void btnSync_Click(object sender, EventArgs e)
    {
        await LoadSync();
    }

    /// <summary>
    /// Only the auto-start path acts here. It disables both the checkbox and the button so the user
    /// cannot start a second pass, and it closes the form once the pass ends.
    /// </summary>
    private async void SyncForm_Shown(object sender, EventArgs e)
    {
        if (autoStart)
        {
            chAllData.Enabled = btnSync.Enabled = false;
            await LoadSync();
            // The pause leaves the final progress lines on screen for 1.5 seconds before the form
            // closes.
            await Task.Delay(1500);
            Close();
        }
    }

    private void DebugWriteLine(string text)
    {
        Log.Information(text);
    }

    /// <summary>
    /// Can be called from any thread. Off the UI thread it re-enters itself through Invoke, so the
    /// timestamp is taken and the text is appended and logged on the UI thread only.
    /// </summary>
    private void WriteDisplayLog(string text)
    {
        // Form henüz kullanılamıyorsa kapalıysa işlem yapmadan çık
        if (isFormClosing) return;
        // Direct richTextBox1.AppendLine calls elsewhere in LoadSync skip the isFormClosing check
        // and rely only on the extension's own handle check.
        if (richTextBox1.IsDisposed || !richTextBox1.IsHandleCreated) return;

        // Metin boş ise işlem yapma
        if (string.IsNullOrEmpty(text)) return;

        if (richTextBox1.InvokeRequired)
        {
            // UI thread'inde Invoke parametre olarak Action kullanıyoruz
            richTextBox1.Invoke(new Action(() =>
            {
                WriteDisplayLog(text);  // Burada metni güncelleyen metod
            }));
        }
        else
        {
            richTextBox1.AppendLine($"{DateTime.Now:HH:mm:ss:fff}: " + text);
            DebugWriteLine(text);
        }
    }

    /// <summary>
    /// Each report section below follows the same rule. It runs when the server lists the report or
    /// when allData is set. It then syncs when the local record is missing, when the local
    /// UpdateTime is earlier than the server's, or when allData is set. For example, local 10:00
    /// and server 10:05 syncs, while local 10:05 and server 10:05 skips. An exception anywhere
    /// stops the remaining steps and is shown as its message.
    /// </summary>
    private async Task LoadSync()
    {
        // Set by the pass that runs; a call that finds a pass running leaves the flag to it.
        bool running = false;
        try
        {
            // A second call while a pass is active only prints a notice. Its finally block leaves
            // the flag alone but still invokes onProgresEnd.
            if (GlobalSetting.IsRunnigSync)
            {
                richTextBox1.AppendLine($"{DateTime.Now:HH:mm:ss:fff}: Syncing is already running...");
                return;
            }
            GlobalSetting.IsRunnigSync = running = true;
            // Clearing comes after the running check, so the "already running" notice is added to
            // the current pass's output and does not wipe it.
            richTextBox1.Clear();
            WriteDisplayLog("EnabledDatabase: " + GlobalSetting.AppSettings.EnabledDatabase.ToString());

            DebugWriteLine("Syncing Start...");


            // A null result means the server report list could not be obtained and leads to the
            // "Error" line further down.
            var anySync = await clientManager.CheckSync();
            DebugWriteLine("CheckSync end");

            // The full reader sync runs before the null check on anySync, so it happens even when
            // CheckSync returned nothing.
            if (allData)
            {
                DebugWriteLine("allData SyncReaders");
                // Hepsine okutulur
                WriteDisplayLog((await clientManager.SyncReaders()).Message);
            }



            if (anySync != null)
            {

                // With the local database disabled, the pass does nothing beyond CheckSync and the
                // optional reader sync.
                if (GlobalSetting.AppSettings.EnabledDatabase)
                {
                    if (!clientManager.DatabaseExists())
                    {
                        clientManager.CreateDatabase();
                    }
                    DebugWriteLine("SyncForm EnabledDatabase ...");
                    // This snapshot is taken before UpdateSyncReportTime runs, so every comparison
                    // in this pass, the update check included, uses the local times from before
                    // this pass.
                    var localSyncList = await clientManager.GetSyncReportLocal();


                    #region AnnouncemetData

                    var serverAnnouncemetData = anySync.FirstOrDefault(x => x.ReportName == "Sync-AnnouncemetData");
                    if (serverAnnouncemetData != null || allData)
                    {
                        var localAnnouncemetData = localSyncList.FirstOrDefault(x => x.ReportName == "Sync-AnnouncemetData");
                        // When allData is set but the server has no such report, the lifted
                        // comparison with a null server time is false, so only the allData term
                        // makes the sync run.
                        if (localAnnouncemetData == null || localAnnouncemetData.UpdateTime < serverAnnouncemetData?.UpdateTime || allData)
                        {
                            WriteDisplayLog("Syncing Student...");
                            var syncAnnouncemetData = await clientManager.SyncAnnouncemetData();
                            WriteDisplayLog("-> " + syncAnnouncemetData.Message);
                            WriteDisplayLog("Syncing Student End...");
                        }
                    }
                    #endregion

                    #region AppSettings 

                    var serverAppSettings = anySync.FirstOrDefault(x => x.ReportName == "Sync-AppSettings");
                    if (serverAppSettings != null || allData)
                    {
                        var localAppSettings = localSyncList.FirstOrDefault(x => x.ReportName == "Sync-AppSettings");
                        if (localAppSettings == null || localAppSettings.UpdateTime < serverAppSettings?.UpdateTime || allData)
                        {
                            WriteDisplayLog("Syncing AppSettings...");
                            var syncAppSettings = await clientManager.SyncAppSettingsData();
                            WriteDisplayLog("-> " + syncAppSettings.Message);
                            WriteDisplayLog("Syncing AppSettings End...");
                        }
                    }
                    #endregion

                    #region Classrooms 

                    var serverClassrooms = anySync.FirstOrDefault(x => x.ReportName == "Sync-Classrooms");
                    if (serverClassrooms != null || allData)
                    {
                        var localClassrooms = localSyncList.FirstOrDefault(x => x.ReportName == "Sync-Classrooms");
                        if (localClassrooms == null || localClassrooms.UpdateTime < serverClassrooms?.UpdateTime || allData)
                        {
                            WriteDisplayLog("Syncing Classrooms...");
                            var syncClassrooms = await clientManager.SyncClassroomData();
                            WriteDisplayLog("-> " + syncClassrooms.Message);
                            WriteDisplayLog("Syncing Classrooms End...");
                        }
                    }
                    #endregion

                    #region ClassroomAnnouncementTimeIntervals 

                    var serverClassroomAnnouncementTimeIntervals = anySync.FirstOrDefault(x => x.ReportName == "Sync-ClassroomAnnouncementTimeIntervals");
                    if (serverClassroomAnnouncementTimeIntervals != null || allData)
                    {
                        var localClassroomAnnouncementTimeIntervals = localSyncList.FirstOrDefault(x => x.ReportName == "Sync-ClassroomAnnouncementTimeIntervals");
                        if (localClassroomAnnouncementTimeIntervals == null || localClassroomAnnouncementTimeIntervals.UpdateTime < serverClassroomAnnouncementTimeIntervals?.UpdateTime || allData)
                        {
                            WriteDisplayLog("Syncing ClassroomAnnouncementTimeIntervals...");
                            var syncClassroomAnnouncementTimeIntervals = await clientManager.SyncClassroomAnnouncementTimeIntervalsData();
                            WriteDisplayLog("-> " + syncClassroomAnnouncementTimeIntervals.Message);
                            WriteDisplayLog("Syncing ClassroomAnnouncementTimeIntervals End...");
                        }
                    }
                    #endregion

                    #region Clients 

                    var serverClients = anySync.FirstOrDefault(x => x.ReportName == "Sync-Clients");
                    if (serverClients != null || allData)
                    {
                        var localClients = localSyncList.FirstOrDefault(x => x.ReportName == "Sync-Clients");
                        if (localClients == null || localClients.UpdateTime < serverClients?.UpdateTime || allData)
                        {
                            WriteDisplayLog("Syncing Clients...");
                            var syncClients = await clientManager.SyncClientsServerData();
                            WriteDisplayLog("-> " + syncClients.Message);
                            WriteDisplayLog("Syncing Clients End...");
                        }
                    }
                    #endregion

                    #region Personnels 

                    var serverPersonnels = anySync.FirstOrDefault(x => x.ReportName == "Sync-Personnels");
                    if (serverPersonnels != null || allData)
                    {
                        var localPersonnels = localSyncList.FirstOrDefault(x => x.ReportName == "Sync-Personnels");
                        if (localPersonnels == null || localPersonnels.UpdateTime < serverPersonnels?.UpdateTime || allData)
                        {
                            WriteDisplayLog("Syncing Personnels...");
                            var syncPersonnels = await clientManager.SyncPersonnelsServerData();
                            WriteDisplayLog("-> " + syncPersonnels.Message);
                            WriteDisplayLog("Syncing Personnels End...");
                        }
                    }
                    #endregion

                    #region StudentAnnouncementClass 

                    var serverStudentAnnouncementClass = anySync.FirstOrDefault(x => x.ReportName == "Sync-StudentAnnouncementClass");
                    if (serverStudentAnnouncementClass != null || allData)
                    {
                        var localStudentAnnouncementClass = localSyncList.FirstOrDefault(x => x.ReportName == "Sync-StudentAnnouncementClass");
                        if (localStudentAnnouncementClass == null || localStudentAnnouncementClass.UpdateTime < serverStudentAnnouncementClass?.UpdateTime || allData)
                        {
                            WriteDisplayLog("Syncing StudentAnnouncementClass...");
                            var syncStudentAnnouncementClass = await clientManager.SyncStudentAnnouncementClassServerData();
                            WriteDisplayLog("-> " + syncStudentAnnouncementClass.Message);
                            WriteDisplayLog("Syncing StudentAnnouncementClass End...");
                        }
                    }
                    #endregion

                    #region StudentMovements Send 
                    // Öğrenci geçiş hareketlerini log server a gönder
                    WriteDisplayLog("Syncing StudentMovements Send...");
                    // Movement records and movement responses are sent on every pass that reaches
                    // this point, whatever the report timestamps say.
                    var syncStudentMovementsSend = await clientManager.SyncStudentMovementsSend();
                    WriteDisplayLog("-> " + syncStudentMovementsSend.Message);
                    WriteDisplayLog("Syncing StudentMovements Send End...");

                    WriteDisplayLog("Syncing StudentMovementResponses Send...");
                    var syncStudentMovementResponsesSend = await clientManager.SyncStudentMovementResponsesSend();
                    WriteDisplayLog("-> " + syncStudentMovementResponsesSend.Message);
                    WriteDisplayLog("Syncing StudentMovementResponses Send End...");

                    #endregion

                    // Burası en son çalışacak
                    clientManager.UpdateSyncReportTime(anySync);

                    #region Kiosk.NewUpdate Update 
                    // The update check runs after the report times are stored and compares against
                    // the earlier local snapshot. A newer or first-seen "Sync-Kiosk.NewUpdate"
                    // report launches the updater.
                    var serverNewUpdate = anySync.FirstOrDefault(x => x.ReportName == "Sync-Kiosk.NewUpdate");

                    var localNewUpdate = localSyncList.FirstOrDefault(x => x.ReportName == "Sync-Kiosk.NewUpdate");
                    if (serverNewUpdate != null)
                    {
                        if (localNewUpdate == null || localNewUpdate.UpdateTime < serverNewUpdate.UpdateTime)
                        {
                            Log.Information($"{DateTime.Now:HH:mm:ss:fff}: ** Syncing Sync-Kiosk.NewUpdate Application Restarting...");
                            WriteDisplayLog($"{DateTime.Now:HH:mm:ss:fff}: ** Syncing Sync-Kiosk.NewUpdate Application Restarting...");

                            // With UseShellExecute false, Updater.exe is started as a process
                            // directly from the application folder path.
                            ProcessStartInfo processInfo = new()
                            {
                                CreateNoWindow = false,
                                UseShellExecute = false,
                                FileName = GlobalSetting.AppFolderPath_WithoutSeparator + "\\Updater.exe",
                            };

                            try
                            {
                                Log.Information("Sync-Kiosk.NewUpdate Application Restarting" + processInfo);

                                Process.Start(processInfo);
                                // Both outcomes return without logging "No new update found". The
                                // finally block still clears the flag and fires onProgresEnd.
                                return;
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, "Error in Sync-Kiosk.NewUpdate Application Restarting");
                                return;
                            }
                        }
                    }
                    #endregion

                    Log.Information("No new update found");
                }
            }
            else
            {
                richTextBox1.AppendLine($"{DateTime.Now:HH:mm:ss:fff}: Error");
            }
        }
        catch (Exception ex)
        {
            WriteDisplayLog(ex.Message);
            DebugWriteLine("SyncForm Exception ..." + ex.Message);
        }
        finally
        {
            // Only the call that set the flag clears it, so a call rejected as "already running"
            // cannot release a pass that is still active.
            if (running)
                GlobalSetting.IsRunnigSync = false;
            // The ":l" format specifier makes Serilog render the string argument without quotes.
            Log.Information("Syncing end... {test:l}", "test");
            DebugWriteLine("Syncing end ...");
            WriteDisplayLog(DateTime.Now.ToString("HH:mm:ss:fff") + " Syncing End...");

            onProgresEnd?.Invoke(null, null);
        }
    }

    /// <summary>
    /// Only raises the flag. Closing is never cancelled, even while a pass is still running.
    /// </summary>
    private void SyncForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        isFormClosing = true;
    }
}
