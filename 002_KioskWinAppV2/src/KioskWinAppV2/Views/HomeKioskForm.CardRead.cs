/*
 * Handles a card or password read at the kiosk and drives the screen from it: it checks the code,
 * optionally snapshots the webcam, records the pass, pushes it to connected clients, opens the
 * reader's door and shows the student, parent or personnel details. After each successful read, a
 * five-second timer clears the screen; every new read cancels the previous timer through the
 * shared cancelation field. Webcam frames arrive on the capture thread and are handed to the UI
 * thread, which owns currentFrame; photo code clones that frame on the UI thread before
 * compressing it. The file also keeps the reader list view in step with connect, reconnect and
 * error events.
 */
using AForge.Video;
using AForge.Video.DirectShow;
using Business.Models;
using Business.Models.Dto;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using KioskWinAppV2.Models;
using KioskWinAppV2.Repository;
using KioskWinAppV2.Services.DeviceService.Abstract;
using KioskWinAppV2.Services.DeviceService.Concretes;
using KioskWinAppV2.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using NAudio.Utils;
using NAudio.Wave;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Utilities;

namespace KioskWinAppV2.Views
{
    public partial class HomeKioskForm : Form
    {
        /// <summary>
        ///  Local Database sorgusu direk yapıyor.
        /// </summary>
        private async Task<bool> AnyKartDataLocal(string cardNumberOrPassword, IReaderConnectionService device, string readType)
        {
            // Local path: the code is first looked up, and a null payload stops processing with a
            // message on screen and false, before any photo is taken or any record is written.
            var anonsBilgisi = await clientManager.KartVeyaSifreSistemdeVarMi(cardNumberOrPassword, readType, "");
            if (anonsBilgisi.Payload == null)
            {
                DisplayMessageText(cardNumberOrPassword + " - Sistemde numarası bulunamadı");
                return false;
            }
            string cameraImagePath = "";
            byte[] imageBytes = null;
            // The new GUID is used as the photo file name and is also passed to the insert, so the
            // record and the saved image share that name even when no photo is taken.
            string photoFileName = Guid.NewGuid().ToString();
            if (GlobalSetting.AppSettings.CaptureParentWebCam)
            {
                cameraImagePath = TakePhoto(photoFileName);
                if (!string.IsNullOrWhiteSpace(cameraImagePath))
                {
                    // The photo is read back from disk so the bytes can go into the database
                    // insert and, later, into the message sent to clients.
                    imageBytes = System.IO.File.ReadAllBytes(cameraImagePath);
                }
            }
            // The insert runs even if the photo failed; in that case imageBytes stays null and the
            // photo name refers to no file.
            var resultDbInsert = await clientManager.AnonsVeyaGecisBilgileriniVeritabaninaEkle(anonsBilgisi, readType, cardNumberOrPassword, photoFileName, imageBytes);


            // Student data is shown, and the door opened, before the insert result is checked, so
            // a failed insert still updates the screen.
            if (anonsBilgisi.DataType == "Student")
            {
                var x = anonsBilgisi.Payload as AnnouncemetStudentData;
                var list = new List<AnnouncemetStudentData>() { x };
                await ShowScreenDetailV2(list, device);
            }

            // The rest of this block only runs when the insert reports success with a payload;
            // otherwise nothing is sent to clients.
            if (resultDbInsert.Success && resultDbInsert.Payload != null)
            {
                var studentAnnouncmentDto = resultDbInsert.Payload as StudentAnnouncementDto;
                if (imageBytes != null && imageBytes.Length != 0)
                {
                    // The photo is attached to the movement as Base64 so it travels inside the
                    // JSON sent over SignalR.
                    studentAnnouncmentDto.StudentMovement.FotoFileDataString = Convert.ToBase64String(imageBytes);
                }


                // Sending needs a hub connection with an assigned id; each user in ClientUserName
                // then gets a separate hub call carrying the same serialized movement.
                if (AnyConnectionKioskId())
                {
                    foreach (var userName in studentAnnouncmentDto.ClientUserName)
                    {

                        try
                        {

                            // The state is checked again for each user because the connection can
                            // drop partway through the loop; an error for one user is written to
                            // the console and the loop moves on to the next user.
                            if (GlobalSetting.connectionKiosk.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                            {

                                var messageJson = JsonConvert.SerializeObject(studentAnnouncmentDto.StudentMovement);
                                await GlobalSetting.connectionKiosk.InvokeAsync("AnonsBilgisiClientlaraGonder", messageJson, userName, CancellationToken.None);

                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"Error invoking AnonsBilgisiClientlaraGonder: {ex.Message}");
                        }
                    }
                }


                // Fire-and-forget: the read returns without waiting for the photo upload, and a
                // fault is only logged in the continuation.
                Task.Run(() => SendNotification(studentAnnouncmentDto.StudentMovement.GuidId.ToString())).ContinueWith(task =>
                {
                    // Optionally log or handle the result here
                    if (task.IsFaulted)
                        Log.Error("Error SendNotification: {Message}", task.Exception?.InnerException?.Message);
                });
            }

            // A fresh token cancels the clear timer of an earlier read, so it cannot clear this
            // screen; a later card read cancels this one in turn.
            cancelation.Cancel();
            cancelation = new CancellationTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    // After 5000 ms, unless a later read cancels the token first, the details are
                    // cleared and the wait panel comes back.
                    await Task.Delay(5000, cancelation.Token);
                    // Perform your desired action here
                    ClearScreen();
                }
                catch (TaskCanceledException)
                {
                    // Handle task cancellation
                }
            });

            // True means the code was found; it is returned whatever the insert result was.
            return true;

        }


        private bool AnyConnectionKioskId()
        {
            // Both a live connection object and a non-blank ConnectionId are required, so a
            // connection that has been created but has not yet been assigned an id counts as not
            // connected.
            if (GlobalSetting.connectionKiosk != null && !string.IsNullOrWhiteSpace(GlobalSetting.connectionKiosk.ConnectionId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private async Task<bool> AnyKartDataServer(string cardNumber, IReaderConnectionService device, string readType)
        {

            return true;
        }

        /// <summary>
        ///  ID tipinden anons bilgileri geliyordu daha önce di artık değil. V2 de kart bilgisi ile anons bilgileri geliyor
        /// </summary>

        private async Task<bool> ServerSendDataCardV1(string newReadCardNumber, IReaderConnectionService device = null, string type = "Kart")
        {
            // Every character must be a letter or digit, so "12 34" or "1234-" are rejected and
            // logged before anything reaches the server.
            if (string.IsNullOrWhiteSpace(newReadCardNumber) || !newReadCardNumber.All(char.IsLetterOrDigit))
            {
                Serilog.Log.Warning("ServerSendDataCardV1 - Invalid CardNumber: {CardNumber}", newReadCardNumber);
                return false;
            }


            Serilog.Log.Information("ServerSendDataCardV1 - CardNumber: {CardNumber}", newReadCardNumber);


            // Unless disabled in settings, the form is forced on top and shown so the result is
            // visible; ShowScreenDetail and ShowScreenDetailPersonel clear TopMost again when they
            // finish.
            if (GlobalSetting.AppSettings.IsTopmostAppDisable == false)
            {
                Invoke((MethodInvoker)delegate
                {
                    this.TopMost = true;
                    this.Show();
                });
            }


            // The stopwatch splits the read into capture/upload, API and display times for the
            // CardTiming log lines.
            var stopwatch = Stopwatch.StartNew();
            string filePath = "";
            // Without the local V2 database, the photo is saved first and its path goes to the
            // server inside the request parameter; otherwise filePath stays empty.
            if (!GlobalSetting.AppSettings.EnabledDatabaseV2)
            {
                // Local databasesi aktif değil, servise direk kaydetmek için resmi göndericez
                var newGuid = Guid.NewGuid();
                filePath = await SaveCapture_NoLocalDatabase(newGuid.ToString());
            }

            long uploadMs = stopwatch.ElapsedMilliseconds;

            // The request is a dash-joined string; for card "A1B2", school code "S1", type "Kart"
            // and an empty path it becomes "A1B2-o-S1-Kart-".
            string param = $"{newReadCardNumber.Trim()}-o-{GlobalSetting.AppSettings.Client.SchoolCode}-{type}-{filePath}";
            var getAnonsWithCardNumber = await clientManager.SendAnonsWithCardnumber(param);

            long apiMs = stopwatch.ElapsedMilliseconds - uploadMs;

            // Only a successful response with a payload opens the door; on failure, the server's
            // message is shown instead.
            if (getAnonsWithCardNumber.Success && getAnonsWithCardNumber.Payload != null)
            {
                // The payload's string form is parsed as JSON into ResponseDataDto, which holds
                // the personnel and the success and failure lists.
                var objAllItem = JsonConvert.DeserializeObject<ResponseDataDto>(getAnonsWithCardNumber.Payload.ToString());

                // The earlier read's clear timer is cancelled before the new details are drawn, so
                // it cannot blank this screen.
                cancelation.Cancel();
                cancelation = new CancellationTokenSource();


                // Both lists start empty, so the Count checks below are valid when the response
                // omits either list.
                List<ReceivedAnnouncement> statusOK = new List<ReceivedAnnouncement>();
                List<ReceivedAnnouncement> statusNOT = new List<ReceivedAnnouncement>();
                if (objAllItem.SuccessList != null && objAllItem.SuccessList.Count() > 0)
                {
                    statusOK = objAllItem.SuccessList.Select(r => r.StudentMovement).ToList();
                }
                if (objAllItem.UnSuccessList != null && objAllItem.UnSuccessList.Count() > 0)
                {
                    statusNOT = objAllItem.UnSuccessList.Select(r => r.StudentMovement).ToList();
                }


                if (device != null)
                {
                    OpenDoor(device);
                }


                // Personnel take priority over students, and the failed list is shown only when no
                // announcement succeeded.
                if (objAllItem.Personnel != null)
                {
                    // Show Detail for Personel
                    await ShowScreenDetailPersonel(objAllItem.Personnel);
                }
                else if (statusOK.Count > 0)
                {
                    // Show Detail bulunan öğrenciler
                    await ShowScreenDetail(statusOK);
                }
                else if (statusNOT.Count > 0)
                {
                    // Show Detail bulunan öğrenciler ve Siste Mevcut olmayan anonslar
                    await ShowScreenDetail(statusNOT);
                }

                // The display time is what is left of the total after the upload and API times are
                // subtracted.
                Serilog.Log.Information(
                    "CardTiming {CardNumber} upload={UploadMs}ms api={ApiMs}ms show={ShowMs}ms",
                    newReadCardNumber, uploadMs, apiMs, stopwatch.ElapsedMilliseconds - uploadMs - apiMs);

                // The clear timer starts only after the details are drawn, so they stay visible
                // for a full five seconds.
                Task.Run(async () =>
                {
                    try
                    {
                        await Task.Delay(5000, cancelation.Token);
                        // Perform your desired action here
                        ClearScreen();
                    }
                    catch (TaskCanceledException)
                    {
                        // Handle task cancellation
                    }
                });


                return true;
            }
            else
            {
                // The failure is logged with the timings measured so far; no door is opened and no
                // clear timer is started.
                Serilog.Log.Warning(
                    "CardTiming {CardNumber} upload={UploadMs}ms api={ApiMs}ms başarısız: {Message}",
                    newReadCardNumber, uploadMs, apiMs, getAnonsWithCardNumber.Message);
                DisplayMessageText(getAnonsWithCardNumber.Message);
                return false;
            }
        }

        private string TakePhoto(string fileName = "")
        {
            // The photo is saved as captureImagePath\fileName.jpg; an empty string is returned
            // when capture is off, there is no frame yet, or saving fails.
            if (GlobalSetting.AppSettings.CaptureParentWebCam)
            {
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    fileName = Guid.NewGuid().ToString();
                }

                string pathFile = captureImagePath + "\\" + fileName + ".jpg";
                try
                {
                    // A copy of the frame is made on the UI thread, where frames are swapped,
                    // painted and disposed, and compressed here.
                    if (currentFrame != null)
                    {
                        // JPEG quality 80, scaled down to fit 1280×720 with aspect kept; a
                        // 1920×1080 frame becomes 1280×720.
                        var compressionSettings = new ImageCompressor.CompressionSettings
                        {
                            Quality = 80,
                            MaxWidth = 1280,
                            MaxHeight = 720,
                            MaintainAspectRatio = true
                        };

                        try
                        {
                            // The clone is disposed at the end of this block; currentFrame itself
                            // stays owned by the UI thread.
                            using var frame = (Bitmap)picWebcamView.Invoke(new Func<object>(() => currentFrame?.Clone()));
                            ImageCompressor.CompressAndSave(frame, pathFile, compressionSettings);
                        }
                        catch (Exception ex)
                        {
                            Serilog.Log.Error("CompressAndSave hatası: " + ex.Message + " \r\n pathFile: " + pathFile);
                            return ""; // or handle the error as needed
                        }
                        return pathFile;
                    }
                    else
                    {
                        return "";
                    }
                }
                catch (Exception exc)
                {
                    Serilog.Log.Error("SaveCapture hatası: " + exc.Message + " \r\n pathFile: " + pathFile);
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        private async Task SendNotification(string guidId)
        {
            try
            {
                // SaveCapture queues an existing file with this name for upload or captures a new
                // one; any exception is swallowed because this runs fire-and-forget.
                if (GlobalSetting.AppSettings.CaptureParentWebCam)
                {
                    await SaveCapture(guidId);
                }

            }
            catch (Exception)
            {
            }
        }

        private async Task<string> ExistImageLocal(string url, string progressName)
        {
            // Downloads through a file cache in pathTemp; a blank URL or any download error falls
            // back to pathTools\noimage.jpg. It is also used for sound files, not only images.
            if (string.IsNullOrWhiteSpace(url))
            {
                return pathTools + "\\noimage.jpg";
            }
            else
            {
                // The cache key is just the last segment of the URL path, so a URL ending in
                // /img/a.jpg maps to pathTemp\a.jpg and is downloaded only once.
                var uri = new Uri(url);
                var fileName = System.IO.Path.GetFileName(uri.LocalPath);
                var filePath = System.IO.Path.Combine(pathTemp, fileName);

                try
                {
                    // A file already in the cache is returned without checking whether it is still
                    // current.
                    if (!System.IO.File.Exists(filePath))
                    {
                        var fileBytes = await _imageDownloadClient.GetByteArrayAsync(uri);
                        System.IO.File.WriteAllBytes(filePath, fileBytes);

                        return filePath;
                    }
                    else
                    {
                        return filePath;
                    }
                }
                catch (Exception ex)
                {
                    // The whole exception is serialized into the log so the download failure
                    // details are kept.
                    Log.Error("ExistFileLocal Error: {url} \r\n {Message}\r\n{ex}", url, ex.Message, JsonConvert.SerializeObject(ex));
                    return pathTools + "\\noimage.jpg";
                }
            }
        }

        private ProgressBar GetProgressControl(string progressName)
        {
            // Unknown names, including the sound and personnel names passed to ExistImageLocal,
            // map to null.
            return progressName switch
            {
                "studentImage" => progresStudentImage,
                "parentImage" => progresParentImage,
                _ => null,
            };
        }

        private void UpdateLabelText(Control label, string text)
        {
            // Called from pool threads and UI code alike, so the label is updated through Invoke
            // when off the UI thread.
            if (label.InvokeRequired)
            {
                label.Invoke(new System.Action(() => label.Text = text));
            }
            else
            {
                label.Text = text;
            }
        }

        private void UpdateImage(PictureBox pictureBox, string imagePath)
        {
            // Setting ImageLocation lets the PictureBox load the file itself; the call is
            // marshalled to the UI thread when needed.
            if (pictureBox.InvokeRequired)
            {
                pictureBox.Invoke(new System.Action(() => pictureBox.ImageLocation = imagePath));
            }
            else
            {
                pictureBox.ImageLocation = imagePath;
            }
        }

        private async Task ShowScreenDetail(List<ReceivedAnnouncement> list)
        {
            // Hiding the wait panel reveals the detail area before the pictures finish
            // downloading.
            Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                this.panelMainWait.Visible = false;
            });

            var tasks = new List<Task>();

            if (list.Count > 0)
            {
                foreach (var announcement in list)
                {
                    // All announcements write to the same labels and pictures, so with several
                    // entries the screen keeps whichever finished last; sound plays only when the
                    // list has exactly one entry.
                    tasks.Add(HandleAnnouncement(announcement, "Anons edildi", list.Count == 1));
                }
            }

            await Task.WhenAll(tasks);

            // Dropping TopMost after display hands the screen back to other windows while the
            // details stay shown.
            Invoke((MethodInvoker)delegate
            {
                this.TopMost = false;
            });
        }

        private async Task ShowScreenDetailV2(List<AnnouncemetStudentData> list, IReaderConnectionService device)
        {
            Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                this.panelMainWait.Visible = false;
            });

            // Unlike ShowScreenDetail, this version opens the door itself, before the pictures are
            // loaded.
            if (device != null)
            {
                OpenDoor(device);
            }


            var tasks = new List<Task>();
            if (list.Count > 0)
            {
                foreach (var announcement in list)
                {
                    // Same rule as ShowScreenDetail: with several entries the last writer wins,
                    // and sound plays only for a single entry.
                    tasks.Add(HandleAnnouncementV2(announcement, "Anons edildi", list.Count == 1));
                }
            }
            await Task.WhenAll(tasks);

            Invoke((MethodInvoker)delegate
            {
                this.TopMost = false;
            });
        }

        private async Task HandleAnnouncement(ReceivedAnnouncement announcement, string stateMessage, bool playSound = false)
        {
            // Text goes up at once, and pictures follow after the downloads, so names may briefly
            // appear next to empty picture boxes.
            string displayText = announcement.StudentFullName + " - " + announcement.ClassroomName;

            UpdateLabelText(lblStudentName, displayText);
            UpdateLabelText(lblParentName, announcement.ParentFullName);
            UpdateLabelText(lblAnnouncementState, stateMessage);

            // The three downloads are started together and awaited as a group, so the wait is the
            // slowest of the three, not their sum.
            var studentSoundTask = ExistImageLocal(announcement.StudentSoundUrl, "studentSound");
            var studentImageTask = ExistImageLocal(announcement.StudentImageUrl, "studentImage");
            var parentImageTask = ExistImageLocal(announcement.ParentImageUrl, "parentImage");


            // Because ExistImageLocal catches download errors and returns a fallback path, this
            // wait does not fault on a failed download.
            await Task.WhenAll(studentSoundTask, studentImageTask, parentImageTask);

            UpdateImage(imgStudent, studentImageTask.Result);
            UpdateImage(imgParent, parentImageTask.Result);



            // Sound needs both the PlaySound setting and the caller's flag; the non-short-circuit
            // & still gives plain AND on bools.
            if (GlobalSetting.AppSettings.PlaySound & playSound == true)
            {
                PlaySound(studentSoundTask.Result, announcement.StudentFullName);
            }



        }

        private async Task HandleAnnouncementV2(AnnouncemetStudentData announcement, string stateMessage, bool playSound = false)
        {
            // Same flow as HandleAnnouncement, using the V2 data model's name fields.
            string displayText = announcement.StudentNameSurname + " - " + announcement.ClassroomName;

            UpdateLabelText(lblStudentName, displayText);
            UpdateLabelText(lblParentName, announcement.ParentNameSurname);
            UpdateLabelText(lblAnnouncementState, stateMessage);

            var studentSoundTask = ExistImageLocal(announcement.StudentSoundUrl, "studentSound");
            var studentImageTask = ExistImageLocal(announcement.StudentImageUrl, "studentImage");
            var parentImageTask = ExistImageLocal(announcement.ParentImageUrl, "parentImage");


            await Task.WhenAll(studentSoundTask, studentImageTask, parentImageTask);

            UpdateImage(imgStudent, studentImageTask.Result);
            UpdateImage(imgParent, parentImageTask.Result);



            // Same sound rule as HandleAnnouncement: setting and caller flag must both be true.
            if (GlobalSetting.AppSettings.PlaySound & playSound == true)
            {
                PlaySound(studentSoundTask.Result, announcement.StudentNameSurname);
            }



        }

        private async Task ShowScreenDetailPersonel(Personnel personnel)
        {
            Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                this.panelMainWait.Visible = false;
            });


            // Personnel reuse the student picture box and the parent label; no sound is played for
            // them.
            var personnelImageLocalPath = await ExistImageLocal(personnel.ImageUrl, "personnelImage");

            Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                // An earlier read may still have its parent picture on screen here, since this
                // path does not clear it.
                imgStudent.ImageLocation = personnelImageLocalPath;
            });

            Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                this.lblParentName.Text = personnel.FullName;
            });


            Invoke((MethodInvoker)delegate
            {
                this.TopMost = false;
            });
        }

        private void ClearScreen()
        {

            // Runs from the timer's pool thread, so each control change is marshalled to the UI
            // thread.
            Invoke((MethodInvoker)delegate
            {
                imgStudent.ImageLocation = null;
            });
            Invoke((MethodInvoker)delegate
            {
                imgParent.ImageLocation = null;
            });
            Invoke((MethodInvoker)delegate
            {
                this.panelMainWait.Visible = true;
            });
            UpdateLabelText(lblStudentName, string.Empty);
            UpdateLabelText(lblParentName, string.Empty);

            // The password box is emptied and focused so the next keyboard entry lands there
            // without a click.
            if (txtPassword.InvokeRequired)
            {
                txtPassword.Invoke((MethodInvoker)delegate
                {
                    txtPassword.ResetText();

                    if (!txtPassword.Focused)
                    {
                        txtPassword.Focus();
                    }
                });
            }
            else
            {
                txtPassword.ResetText();

                if (!txtPassword.Focused)
                {
                    txtPassword.Focus();
                }
            }


        }

        private void ReaderService_OnDoorOpen(object? sender, EventArgs e)
        {
            // The sender is assumed to be the reader service that raised the event; its device
            // description is logged.
            var reader = ((IReaderConnectionService)sender).reader;
            Serilog.Log.Information("Door Opened - Reader: {CihazTanimi}", reader.CihazTanimi);
        }

        private void ReaderService_OnDoorClose(object? sender, EventArgs e)
        {
            var reader = ((IReaderConnectionService)sender).reader;
            Serilog.Log.Information("Door Closed - Reader: {CihazTanimi}", reader.CihazTanimi);
        }

        private void ReaderService_OnError(object? sender, KioskWinAppV2.Services.DeviceService.Abstract.ErrorEventArgs e)
        {
            var reader = ((IReaderConnectionService)sender).reader;
            ULog.Error("Error: " + e.ErrorMessage + " - Reader: " + reader.CihazTanimi);
        }

        private async void ReaderService_OnCardRead(object? sender, CardReadEventArgs e)
        {
            var device = (IReaderConnectionService)sender;
            var cardNumber = e.CardNumber;

            if (!IsValidCardNumber(cardNumber))
            {
                return;
            }

            // The result of TryStartCardProcess is not awaited here; invalid numbers are dropped
            // silently.
            TryStartCardProcess(cardNumber, device, "Kart");
        }

        private void ReaderService_OnConnected(object? sender, EventArgs e)
        {
            var reader = (IReaderConnectionService)sender;
            Serilog.Log.Information("Connected to device - Reader: {CihazTanimi}", reader.reader.CihazTanimi);
            // A status of "Err" has no case in UpdateListViewItem, so it shows icon 0 with the
            // unknown-state tooltip.
            UpdateReaderStatus(reader.reader, reader.IsConnected ? "Ok" : "Err");
        }

        private void ReaderService_OnDisconnected(object? sender, EventArgs e)
        {
            var reader = ((IReaderConnectionService)sender).reader;
            Serilog.Log.Information("Disconnected from device - Reader: {CihazTanimi}", reader.CihazTanimi);
            // No status is passed, so the disconnected reader also falls to the default,
            // unknown-state entry.
            UpdateReaderStatus(reader);
        }

        private void ReaderService_OnReconnect(object? sender, EventArgs e)
        {
            var reader = ((IReaderConnectionService)sender).reader;
            Serilog.Log.Information("OnReconnecting - Reader: {CihazTanimi}", reader.CihazTanimi);
            UpdateReaderStatus(reader, "Retry");
        }

        private void ReaderService_OnReaderUpdateData(object? sender, UpdateReaderEventArgs e)
        {
            var _reader = (IReaderConnectionService)sender;
            Serilog.Log.Information("New Ip Read: {ConnectionIp} - Reader: {CihazTanimi}", e.Reader.BaglantiIp, _reader.reader.CihazTanimi);
            // Settings are written only when the IP actually changes, which avoids a save on every
            // repeated report.
            if (_reader.reader.BaglantiIp != e.Reader.BaglantiIp)
            {
                _reader.reader.BaglantiIp = e.Reader.BaglantiIp;
                // The matching device in readerDevices, found by Id, gets the new IP and the whole
                // list is stored back into settings before SaveSettings persists it.
                readerDevices.Where(t => t.Id == _reader.reader.Id).FirstOrDefault().BaglantiIp = e.Reader.BaglantiIp;
                GlobalSetting.AppSettings.Devices = readerDevices;
                GlobalSetting.SaveSettings();

            }
        }

        private void UpdateReaderStatus(ReaderDevice reader, string status = "")
        {
            // Called from reader event threads, so the method re-enters itself on the UI thread
            // and stops there.
            if (listViewBagliOkuyucuListesi.InvokeRequired)
            {
                listViewBagliOkuyucuListesi.Invoke(new System.Action(() => UpdateReaderStatus(reader, status)));
                return;
            }

            // Items are matched by comparing the Tag and the reader Id as strings, since the Tag
            // holds the boxed Id.
            var listViewItem = listViewBagliOkuyucuListesi.Items
                .Cast<ListViewItem>()
                .FirstOrDefault(x => x.Tag?.ToString() == reader.Id.ToString());

            if (listViewItem != null)
            {
                UpdateListViewItem(listViewItem, reader, status);
            }
            else
            {
                // A reader not yet in the list gets a new item tagged with its Id, so later status
                // updates find it.
                var newItem = new ListViewItem { Text = reader.CihazTanimi, Tag = reader.Id };
                UpdateListViewItem(newItem, reader, status);
                listViewBagliOkuyucuListesi.Items.Add(newItem);
            }
        }

        private void UpdateListViewItem(ListViewItem listViewItem, ReaderDevice item, string status)
        {
            // "Ok", "Retry" and "Warning" have their own icons; any other value, including "" and
            // "Err", shows icon 0 and the unknown-state tooltip.
            switch (status)
            {
                case "Ok":
                    listViewItem.ImageIndex = ImageOk;
                    listViewItem.ToolTipText = "Cihaz Bağlı\n" + item.CihazTanimi;
                    break;
                case "Retry":
                    listViewItem.ImageIndex = ImageRetry;
                    listViewItem.ToolTipText = "Cihaz Bağlantı Deneniyor\n" + item.CihazTanimi;
                    break;
                case "Warning":
                    listViewItem.ImageIndex = ImageWarning;
                    listViewItem.ToolTipText = "Cihaz Bağlı Değil\n" + item.CihazTanimi;
                    break;
                default:
                    listViewItem.ImageIndex = 0;
                    listViewItem.ToolTipText = "Durum Bilinmiyor\n" + item.CihazTanimi;
                    break;
            }

        }

        private void VideoSource_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            Bitmap newFrame;

            try
            {
                // The lock is held across the synchronous Invoke, so only one frame swap can be in
                // progress at a time.
                lock (frameLock)
                {
                    // İlk Bitmap'i kopyalayın
                    newFrame = (Bitmap)eventArgs.Frame.Clone();

                    // UI thread'inde PictureBox'a frame'i ata
                    if (picWebcamView.InvokeRequired)
                    {
                        // Invoke blocks the capture thread until the UI thread has swapped the
                        // frame, so frames are not queued up behind each other.
                        picWebcamView.Invoke(new System.Action(() =>
                        {
                            try
                            {
                                // Eski frame'leri güvenli bir şekilde serbest bırakalım
                                var oldImage = picWebcamView.Image;
                                picWebcamView.Image = newFrame;
                                picWebcamView.Refresh();
                                // The old picture is disposed only if it is not currentFrame, so a
                                // bitmap shared by both is not disposed twice.
                                if (oldImage != null && oldImage != currentFrame)
                                {
                                    oldImage.Dispose();
                                }
                                // After the swap, the PictureBox and currentFrame point at the
                                // same new bitmap, which is what TakePhoto and SaveCapture clone.
                                if (currentFrame != null && currentFrame != newFrame)
                                {
                                    currentFrame.Dispose();
                                }
                                currentFrame = newFrame;
                            }
                            catch (Exception)
                            {
                                newFrame?.Dispose(); // Hata durumunda frame'i temizle
                            }


                        }));
                    }
                    else
                    {
                        // Eski frame'leri güvenli bir şekilde serbest bırakalım
                        var oldImage = picWebcamView.Image;
                        picWebcamView.Image = newFrame;
                        picWebcamView.Refresh();
                        if (oldImage != null && oldImage != currentFrame)
                        {
                            oldImage.Dispose();
                        }
                        if (currentFrame != null && currentFrame != newFrame)
                        {
                            currentFrame.Dispose();
                        }
                        currentFrame = newFrame;
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        private void btnCapture_Click(object sender, EventArgs e)
        {
            // Sadece ortalama yapmak için Camera Capture yaptım.
            currentFrame.Save(System.IO.Path.Combine(captureImagePath, "kkk.jpg"), ImageFormat.Jpeg);
            // The file saved just above already exists, so SaveCapture only queues kkk.jpg for
            // upload; the call is not awaited.
            SaveCapture("kkk");
        }
        private async Task<string> SaveCapture(string dosyaAdi)
        {
            if (GlobalSetting.AppSettings.CaptureParentWebCam)
            {

                // The path follows the same captureImagePath\name.jpg pattern as TakePhoto, so a
                // photo saved there under the same name is reused instead of being captured again.
                string pathFile = captureImagePath + "\\" + dosyaAdi + ".jpg";
                try
                {
                    // An existing file is queued as it is, and the method then returns an empty
                    // string; only a new capture returns its path.
                    if (System.IO.File.Exists(pathFile))
                    {
                        _imageUploader.EnqueueImage(pathFile);
                    }
                    else
                    {

                        // With no frame yet, nothing is saved or queued and the empty string is
                        // returned.
                        if (currentFrame != null)
                        {
                            var compressionSettings = new ImageCompressor.CompressionSettings
                            {
                                Quality = 80,
                                MaxWidth = 1280,
                                MaxHeight = 720,
                                MaintainAspectRatio = true
                            };
                            // Copied on the UI thread, where frames are swapped, painted and
                            // disposed; SendNotification calls this from a pool thread.
                            using var frame = (Bitmap)picWebcamView.Invoke(new Func<object>(() => currentFrame?.Clone()));
                            ImageCompressor.CompressAndSave(frame, pathFile, compressionSettings);
                            _imageUploader.EnqueueImage(pathFile);

                            return pathFile;
                        }
                    }
                    // Reached after an existing file has been queued, or when there is no frame to
                    // capture.
                    return "";
                }
                catch (Exception exc)
                {
                    Serilog.Log.Error("SaveCapture hatası: " + exc.Message + " \r\n pathFile: " + pathFile);
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

    }
}
