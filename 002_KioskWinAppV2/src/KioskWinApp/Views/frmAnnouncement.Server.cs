/*
 * Lets the announcement kiosk form talk to the announcement server. ServerSendDataQR sends a
 * scanned code, shows the result and clears the screen after a countdown. InitSignalR builds the
 * SignalR hub connection and registers its status handlers and message handlers: classroom online
 * lists, door opening and restart requests. ConnectSignalrServer starts that connection,
 * rebuilding it first when needed. Two timers keep it alive: one reconnects when there is no
 * ConnectionId, and one asks the hub to confirm the link. They share connection,
 * isSuccessConnection, uuId and the status picture, and InitSignalR must run before a connection
 * is started.
 */
using PrilerenReader.Library.Helpers;
using DevExpress.Data.ExpressionEditor;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using KioskWinApp.Dto;
using KioskWinApp.Helpers;
using KioskWinApp.Core;
using KioskWinApp.Properties;
using KioskWinApp.Services;
using KioskWinApp.Static;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using KioskWinApp.Models;
using FluentFTP.Helpers;
using Microsoft.AspNetCore.Http.Connections.Client;
using System.Net.Http;
using System.Security.Claims;
using SocketIOClient;
using System.Timers;
using System.Net.Sockets;
using System.Net;
using KioskWinApp.SQL;
using SocketIOClient.Transport.WebSockets;
using System.Runtime.Remoting.Contexts;
using System.Windows.Media;
using static DevExpress.Utils.Frames.FrameHelper;
using Color = System.Drawing.Color;
using FontFamily = System.Drawing.FontFamily;
using Bitmap = System.Drawing.Bitmap;
using Label = System.Windows.Forms.Label;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using Point = System.Drawing.Point;
using DevExpress.CodeParser;
using KioskWinApp.Models.Enums;
using KioskWinApp.Models.QModels;
using System.ComponentModel.DataAnnotations;
using DevExpress.XtraEditors.Repository;
using System.Security.Policy;
using DevExpress.XtraBars.Docking;
using System.Net.NetworkInformation;
using System.Threading.Channels;
using System.Net.Mail;
using DevExpress.XtraBars.Docking2010.Customization;
using DevExpress.Data.Mask;
using DevExpress.Utils.Html.Internal.TextParsers;
using System.Net.WebSockets;
using FluentFTP;


namespace KioskWinApp.Views
{
    public partial class frmAnnouncement : Form
    {

        /// <summary>
        /// Sends a scanned code to the server and shows the students it returns. The result is true
        /// only when the server reports success with data; otherwise the error is shown and logged,
        /// and the result is false.
        /// </summary>
        private async Task<bool> ServerSendDataQR(string qrCode)
        {

            DisplayMessage(string.Format("İşlem yapılıyor.."));
            var result = new ResultDto();
            // The code's shape picks the endpoint. Text starting with "QR" goes to anonsQrPrint.
            // Any other text shorter than 12 characters counts as a card number, so "12345678"
            // goes to SendAnonsWithCardnumber. Anything longer goes to SendAnonsWithQR.
            if (qrCode.StartsWith("QR")) { result = await clientService.anonsQrPrint(qrCode); }
            else if (qrCode.Length < 12) { result = await clientService.SendAnonsWithCardnumber(qrCode); }
            else result = await clientService.SendAnonsWithQR(qrCode);
            if (result.Success & result.ReturnData != null)
            {
                // ReturnData is turned into text and parsed as a JSON object before it becomes a
                // ResponseDataDto, so it must hold a single JSON object.
                var returnData = JsonConvert.DeserializeObject<ResponseDataDto>((JObject.Parse(result.ReturnData.ToString())).ToString());
                // Cancelling the previous token stops the delay of an earlier scan's countdown.
                // Its ClearScreen is then skipped and cannot wipe the screen showing this new
                // result.
                cancelation.Cancel();


                // The old source is cancelled and replaced before this scan's countdown starts.
                // The countdown then waits only on the fresh token.
                cancelation = new CancellationTokenSource();
                // Only the StudentMovement of each entry is kept, for both the success list and
                // the failure list.
                var successData = returnData.SuccessListKiosk.Select(r => r.StudentMovement).ToList();
                var unsuccessData = returnData.UnSuccessListKiosk.Select(r => r.StudentMovement).ToList();

                if (!successData.Any() && !unsuccessData.Any())
                {
                    DisplayMessage("Anons Listesi alınamadı");
                }
                else
                {
                    await ShowScreenDetail(successData, unsuccessData);
                }

                // The outer task only starts the inner async countdown and returns it. The 5000 ms
                // delay and the clear therefore run in the background after this method returns.
                var tsk = Task.Factory.StartNew(() =>
                {
                    return Task.Factory.StartNew(async () =>
                    {
                        // geriSayim and sayim mark the countdown as running while the result stays
                        // on screen.
                        geriSayim = true;
                        sayim = 1;
                        // If a later scan cancels the token, Task.Delay throws inside the async
                        // lambda. The flags are then not reset here and ClearScreen is not called.
                        await Task.Delay(5000, cancelation.Token);
                        geriSayim = false;
                        sayim = 1;
                        ClearScreen();

                    });
                });
                // This waits only until the inner task has been scheduled, not for the five
                // seconds to pass.
                tsk.Wait();
                return true;
            }
            else
            {
                DisplayMessage(result.ErrorMessage);
                Log.HataLoguYaz("Hata : " + JsonConvert.SerializeObject(result), "", "");
                return false;
            }

        }
        /// <summary>
        /// Builds a new hub connection but does not start it; ConnectSignalrServer calls
        /// StartAsync. Any exception is logged and leaves connection as it was before the builder
        /// ran.
        /// </summary>
        private void InitSignalR()
        {
            try
            {

                Log.CalismaLogu("1", "InitSocket", uuId);
                // The client model is sent as escaped JSON in the query string, so the server can
                // identify the kiosk from the URL.
                var headerClientModelString = JsonConvert.SerializeObject(_clientModel);
                Log.CalismaLogu("headerClientModelString-" + headerClientModelString, "InitSocket", uuId);
                string _url = GlobalSettings.SocketUrl + "/prosocket" + "?client=" + Uri.EscapeDataString(headerClientModelString);
                Log.CalismaLogu("_url-" + _url, "InitSocket", uuId);
                connection = new HubConnectionBuilder()
                    .WithUrl(_url, options =>
                    {
                        // The provider delegate reads the current token each time it is called.
                        // The Authorization header below holds the token value captured when the
                        // connection is built.
                        options.AccessTokenProvider = () =>
                        {
                            return System.Threading.Tasks.Task.FromResult(AppVariable.Client.Token);
                        };
                        options.Headers.Add("Authorization", $"Bearer {AppVariable.Client.Token}");
                    })
                    .Build();


                Log.CalismaLogu("new HubConnectionBuilder", "InitSignalR", uuId);
                // When the connection closes, the status picture and label show the loss,
                // isSuccessConnection is cleared, and the reconnect timer starts;
                // tmrReConnectServer_Tick then takes over.
                connection.Closed += async (error) =>
                {
                    WriteServerStatus("Bağlantı kesildi.");
                    picConnectionStatus.Image = Resources.alert;
                    ConnectionLabelMessage(1, "Anons Sistemi Server Bağlantısı Yok !", true);
                    isSuccessConnection = false;
                    tmrReConnectServer.Start();
                };

                connection.Reconnecting += (error) =>
                {
                    WriteServerStatus("Yeniden bağlanıyor. " + connectedRetyCount);
                    picConnectionStatus.Image = Resources.retry;
                    ConnectionLabelMessage(2, "Anons Sistemi Server Bağlantısı Deneniyor.. ", true);

                    return System.Threading.Tasks.Task.CompletedTask;
                };

                // After a reconnect the reconnect timer is stopped, so it does not try to open a
                // connection that already works.
                connection.Reconnected += (connectionId) =>
                {
                    tmrReConnectServer.Stop();
                    WriteServerStatus("Bağlantı kuruldu.");
                    picConnectionStatus.Image = imageCollection32.Images[0];
                    ConnectionLabelMessage(0, "Anons Sistemi Server Bağlantısı Sağlandı", false);

                    isSuccessConnection = true;

                    return System.Threading.Tasks.Task.CompletedTask;

                };
                // The message carries the currently connected users as JSON. The full client list
                // is fetched again each time, and every classroom-type client is listed with image
                // 0 if its UserName is online and image 1 if not.
                HubConnectionExtensions.On<string>(connection, "receiveOnlineListClassroom", async (data) =>
                {
                    try
                    {
                        var onlineListClient = JsonConvert.DeserializeObject<List<ConnectedList>>(data,
                        new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        });

                        ResultDto result = await clientService.GetClientList();

                        if (result.Success)
                        {
                            // The doubled braces are removed from the ReturnData text before it is
                            // deserialized as a Client array.
                            Client[] clients = JsonConvert.DeserializeObject<Client[]>(
                            (result.ReturnData).ToString().Replace("{{", string.Empty).Replace("}}", string.Empty)
                            );

                            // Handlers run off the UI thread, so list items are changed through
                            // Invoke.
                            imageListBoxControl1.Invoke(new Action(() => { imageListBoxControl1.Items.Clear(); }));

                            foreach (var item in clients.Where(t => t.ClientType == "Sınıf"))
                            {
                                if (onlineListClient.Find(t => t.Username == item.UserName) != null)
                                    imageListBoxControl1.Invoke(new Action(() => imageListBoxControl1.Items.Add(item.DisplayName, 0)));
                                else
                                    imageListBoxControl1.Invoke(new Action(() => imageListBoxControl1.Items.Add(item.DisplayName, 1)));
                            }

                            // The longest DisplayName among all clients, not only classrooms, sets
                            // the measured width. With an empty client array First() throws, and
                            // the catch below logs it.
                            string longestWord = clients.OrderByDescending(t => t.DisplayName.Length).First().DisplayName;

                            using var bitmap = new Bitmap(1, 1);
                            using (Graphics graphics = Graphics.FromImage(bitmap))
                            {
                                SizeF size = graphics.MeasureString(longestWord, imageListBoxControl1.Font);

                                // A configured OnlineListColumnWidth above zero wins; otherwise
                                // the column width comes from the measured text plus padding.
                                if (GlobalSettings.AppSettingGlobal.OnlineListColumnWidth > 0)
                                {
                                    if (imageListBoxControl1.InvokeRequired)
                                        imageListBoxControl1.Invoke(new Action(() => { imageListBoxControl1.ColumnWidth = GlobalSettings.AppSettingGlobal.OnlineListColumnWidth; }));
                                    else
                                        imageListBoxControl1.ColumnWidth = GlobalSettings.AppSettingGlobal.OnlineListColumnWidth;
                                }
                                else
                                {
                                    if (imageListBoxControl1.InvokeRequired)
                                        imageListBoxControl1.Invoke(new Action(() => imageListBoxControl1.ColumnWidth = Convert.ToInt32(size.Width) + 20));
                                    else
                                        imageListBoxControl1.ColumnWidth = (int)(size.Width + 40);
                                }

                                // The numeric editors mirror the width and height actually
                                // applied, so the settings controls show the current values.
                                NumColumnWidth.Value = imageListBoxControl1.ColumnWidth;

                                int totalCount = clients.Where(t => t.ClientType == "Sınıf").Count();
                                // This estimates the number of rows with integer division. For
                                // example, 20 classrooms with ColumnWidth 200 in a list 800 wide
                                // give 4000 / 800 = 5, so Height becomes 40 * 6 = 240. Any
                                // estimate below 4 becomes 1, which gives a height of 80.
                                int height = imageListBoxControl1.ColumnWidth * totalCount / imageListBoxControl1.Width;
                                if (height < 4) height = 1;
                                else if (height == 0) height = imageListBoxControl1.Width / (imageListBoxControl1.ColumnWidth * totalCount);

                                if (imageListBoxControl1.InvokeRequired)
                                    imageListBoxControl1.Invoke(new Action(() => { imageListBoxControl1.Height = 40 * (height + 1); }));
                                else
                                    imageListBoxControl1.Height = 40 * (height + 1);

                                // A configured OnlineListHeight above zero replaces the computed
                                // height.
                                if (GlobalSettings.AppSettingGlobal.OnlineListHeight > 0)
                                    if (imageListBoxControl1.InvokeRequired)
                                        imageListBoxControl1.Invoke(new Action(() => { imageListBoxControl1.Height = GlobalSettings.AppSettingGlobal.OnlineListHeight; }));
                                    else
                                        imageListBoxControl1.Height = GlobalSettings.AppSettingGlobal.OnlineListHeight;

                                NumHeight.Value = imageListBoxControl1.Height;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure in this handler, including a failed parse or an empty client
                        // list, is only logged; the list keeps whatever was already added.
                        Log.HataLoguYaz(JsonConvert.SerializeObject(e), "receiveOnlineListClassroom", "");
                    }
                });
                // Uses the same list-filling logic as receiveOnlineListClassroom, but always uses
                // the measured column width, ignores the configured sizes and has no exception
                // handling of its own.
                HubConnectionExtensions.On<string>(connection, "receiveClient", async (data) =>
                {
                    var onlineListClient = JsonConvert.DeserializeObject<List<ConnectedList>>(data,
                      new JsonSerializerSettings
                      {
                          NullValueHandling = NullValueHandling.Ignore
                      });

                    ResultDto result = await clientService.GetClientList();

                    if (result.Success)
                    {
                        Client[] clients = JsonConvert.DeserializeObject<Client[]>(
                            (result.ReturnData).ToString().Replace("{{", string.Empty).Replace("}}", string.Empty)
                            );

                        imageListBoxControl1.Invoke(new Action(() => { imageListBoxControl1.Items.Clear(); }));

                        foreach (var item in clients.Where(t => t.ClientType == "Sınıf"))
                        {
                            if (onlineListClient.Find(t => t.Username == item.UserName) != null)
                                imageListBoxControl1.Invoke(new Action(() => imageListBoxControl1.Items.Add(item.DisplayName, 0)));
                            else
                                imageListBoxControl1.Invoke(new Action(() => imageListBoxControl1.Items.Add(item.DisplayName, 1)));

                        }

                        string longestWord = clients.OrderByDescending(t => t.DisplayName.Length).First().DisplayName;

                        using var bitmap = new Bitmap(1, 1);
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            SizeF size = graphics.MeasureString(longestWord, imageListBoxControl1.Font);

                            // The handler runs on the hub's thread, so the list's size is set on
                            // the UI thread.
                            imageListBoxControl1.Invoke(new Action(() => imageListBoxControl1.ColumnWidth = (int)(size.Width + 40)));

                            int totalCount = clients.Where(t => t.ClientType == "Sınıf").Count();
                            // For example, ColumnWidth 150, 3 classrooms and Width 900 give 450 /
                            // 900 = 0. The fallback then gives 900 / 450 = 2, so Height becomes 40
                            // * 3 = 120.
                            int height = imageListBoxControl1.ColumnWidth * totalCount / imageListBoxControl1.Width;
                            // With no classroom clients, totalCount is 0 and the estimate stays 0.
                            if (height == 0 && totalCount > 0) height = imageListBoxControl1.Width / (imageListBoxControl1.ColumnWidth * totalCount);

                            imageListBoxControl1.Invoke(new Action(() => imageListBoxControl1.Height = 40 * (height + 1)));
                        }
                    }
                });
                HubConnectionExtensions.On<string>(connection, "settings", (data) =>
                {

                });

                // The server asks for a door by its device Id. Only a device in ActiveDevices with
                // IsConnected set is opened; the OpenDoorAsync call is not awaited.
                HubConnectionExtensions.On<int>(connection, "openDoor", async (doorId) =>
                {
                    Log.CalismaLogu($"Gelen Kapı : {doorId} kapı açma isteği", "", "");
                    ActiveDevice device = ActiveDevices
                    .Where(t => t.Device.Id == doorId)
                    .FirstOrDefault();
                    if (device != null)
                    {
                        Log.CalismaLogu($"{doorId} numaralı kapı bulundu", "", "");
                        if (device.IsConnected)
                        {
                            Log.CalismaLogu($"{doorId} numaralı kapı bağlı {device.Device.Id} - Tanım: {device.Device.CihazTanimi}", "", "");
                            OpenDoorAsync(device);
                        }
                        else
                        {
                            Log.CalismaLogu($"{doorId} numaralı kapı bağlı değil {device.Device.Id} - Tanım: {device.Device.CihazTanimi}", "", "");
                            // A device that is not connected is marked disconnected both through
                            // the list lookup and through the found reference.
                            ActiveDevices.Where(t => t.Device.Id == doorId).FirstOrDefault().IsConnected = false;
                            device.IsConnected = false;
                        }
                    }
                    else
                    {
                        Log.CalismaLogu($"{doorId} Id'li kapı bulunamadı", "", "");
                        // When no device matches, the whole ActiveDevices list is logged so the
                        // available Ids can be compared.
                        Log.CalismaLogu(JsonConvert.SerializeObject(ActiveDevices) + " Id'li kapı bulunamadı", "", "");
                    }

                });

                Log.CalismaLogu("new HubConnectionBuilder on restart", "InitSignalR", uuId);
                // A restart request with false is ignored; only true restarts the kiosk module.
                HubConnectionExtensions.On<bool>(connection, "restartApp", (data) =>
                {
                    if (data)
                    {
                        StartKioskModule("restartApp");
                    }
                });
                Log.CalismaLogu("new HubConnectionBuilder End", "InitSignalR", uuId);


            }
            catch (Exception ex)
            {
                GlobalSettings.ErrorLine = "Exception initSignalR";
                Log.HataLoguYaz(JsonConvert.SerializeObject(ex), "InitSignalR-ex", "");

            }

        }

        /// <summary>
        /// Starts the hub connection and returns true once StartAsync succeeds, even if the state
        /// is not Connected afterwards. Any exception, including a failed start, is logged, shows
        /// the alert picture and returns false.
        /// </summary>
        private async Task<bool> ConnectSignalrServer()
        {
            try
            {
                GlobalSettings.ErrorLine = "ConnectSignalrServer";
                // A connection that is gone (its rebuild failed) is built again first.
                if (connection == null)
                    InitSignalR();
                Log.CalismaLogu("Bağlantı kurulma deneniyor  state :" + connection.State.ToString(), "ConnectSignalrServer", uuId);
                // A connection that reports Connected but has no ConnectionId is disposed and
                // rebuilt with fresh handlers before StartAsync.
                if (string.IsNullOrWhiteSpace(connection.ConnectionId))
                {
                    if (connection.State == HubConnectionState.Connected)
                    {
                        Log.CalismaLogu("connection Disposing", "ConnectSignalrServer", uuId);
                        await connection.DisposeAsync();
                        connection = null;
                        Log.CalismaLogu("InitSignalR", "ConnectSignalrServer", uuId);
                        InitSignalR();
                        Log.CalismaLogu("InitSignalR End", "ConnectSignalrServer", uuId);
                    }
                }

                await connection.StartAsync();
                GlobalSettings.ErrorLine = "connection.Start";
                ConnectionLabelMessage(0, "Anons Sistemi Server Bağlantısı Sağlandı", false);
                if (connection.State == HubConnectionState.Connected)
                {
                    isSuccessConnection = true;
                    Log.CalismaLogu("Bağlantı kuruldu.", "ConnectSignalrServer", uuId);
                }
                else
                {
                    Log.CalismaLogu("Bağlantı kurulamadı. state :" + connection.State.ToString(), "ConnectSignalrServer", uuId);
                }
                picConnectionStatus.Image = imageCollection32.Images[0];
                return true;
            }
            catch (Exception ex)
            {

                Log.HataLoguYaz(JsonConvert.SerializeObject(ex), "ConnectSignalrServer ", uuId);
                picConnectionStatus.Image = Resources.alert;
                // DoEvents lets the form repaint the alert picture before the method returns.
                Application.DoEvents();
                return false;
            }

        }
        /// <summary>
        /// Status text goes only to the console, with the current time.
        /// </summary>
        private void WriteServerStatus(string message) => Console.WriteLine($"==> {DateTime.Now} : {message}");

        /// <summary>
        /// The timer is stopped while a tick runs and restarted in finally, so slow awaits never
        /// overlap with the next tick. Each tick logs under one uuId, which is cleared at the end
        /// so the next tick makes a new one.
        /// </summary>
        private async void tmrReConnectServer_Tick(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(uuId))
                uuId = Guid.NewGuid().ToString();

            tmrReConnectServer.Stop();
            Log.CalismaLogu("Sunucuya tekrar bağlantı için kontrol ediliyor Id: " + connection?.ToString(), "tmrReConnectServer", uuId);
            try
            {
                // Reading ConnectionId throws when connection is null; this inner catch logs that
                // and lets the check below handle the missing connection.
                try
                {
                    Log.EventLogu("Id: " + connection.ConnectionId, "tmrCheckServerConnectionState", uuId);
                }
                catch (Exception serverEx)
                {
                    Log.EventLogu("Id: hatası :" + JsonConvert.SerializeObject(serverEx), "tmrCheckServerConnectionState", uuId);


                }

                // No connection at all, or one without a ConnectionId, is connected again.
                if ((connection == null) || String.IsNullOrWhiteSpace(connection.ConnectionId))
                {

                    // Images[1] shows that a reconnect is in progress; Images[0] shows a
                    // connection with an Id.
                    picConnectionStatus.Image = imageCollection32.Images[1];

                    Log.CalismaLogu("Bağlantı Id 'si yok : " + connection?.ConnectionId, "tmrReConnectServer", uuId);
                    await ConnectSignalrServer();
                    Log.CalismaLogu("Sunucuya tekrar bağlandı", "tmrReConnectServer", uuId);

                }
                else
                {
                    Log.CalismaLogu("Bağlantı Id 'si var : " + connection.ConnectionId, "tmrReConnectServer", uuId);
                    picConnectionStatus.Image = imageCollection32.Images[0];
                }
            }
            catch (Exception ex)
            {
                Log.CalismaLogu("Sunucu ile haberleşemedi  " + JsonConvert.SerializeObject(ex), "tmrReConnectServer", uuId);
            }
            finally
            {
                uuId = "";
                tmrReConnectServer.Start();
            }

        }

        /// <summary>
        /// Checks the link with the hub by calling CheckConnectionSignalState. If the first call
        /// returns false, it tries once more after 3000 ms. As with the reconnect timer, the timer
        /// is stopped while the check runs and restarted in finally.
        /// </summary>
        private async void tmrCheckServerConnectionState_Tick(object sender, EventArgs e)
        {
            GlobalSettings.ErrorLine = "tmrCheckServerConnectionState_Tick";
            tmrCheckServerConnectionState.Stop();
            try
            {
                if ((connection != null) && (!String.IsNullOrWhiteSpace(connection.ConnectionId)))
                {
                    Log.CalismaLogu("connection Id: " + connection.ConnectionId, "tmrCheckServerConnectionState", uuId);
                    string connId = connection.ConnectionId;
                    Log.CalismaLogu("Sunucu ile haberleşme deneniyor id: " + connId, "tmrCheckServerConnectionState", uuId);

                    // pingPongServer stays true while a check is running, and startTimePingPong
                    // records when it began. isSuccessConnection is cleared first, so an exception
                    // from InvokeAsync leaves it false.
                    pingPongServer = true;
                    startTimePingPong = DateTime.Now;
                    isSuccessConnection = false;

                    GlobalSettings.ErrorLine = "InvokeAsync CheckConnectionSignalState";

                    if (!await connection.InvokeAsync<bool>("CheckConnectionSignalState"))
                    {
                        Log.CalismaLogu("Sunucu ile haberleşemedi tekrar deneniyor", "tmrCheckServerConnectionState", uuId);
                        await Task.Delay(3000);
                        if (!await connection.InvokeAsync<bool>("CheckConnectionSignalState"))
                        {
                            Log.CalismaLogu("Sunucu ile haberleşemedi 2. deneme ", "tmrCheckServerConnectionState", uuId);
                            isSuccessConnection = false;
                        }
                        else
                        {
                            isSuccessConnection = true;
                            Log.CalismaLogu("Sunucu ile haberleşme başarılı " + connection.ConnectionId, "tmrCheckServerConnectionState", uuId);
                        }
                    }
                    else
                    {
                        Log.CalismaLogu("Sunucu ile haberleşme başarılı Id: " + connection.ConnectionId, "tmrCheckServerConnectionState", uuId);
                        isSuccessConnection = true;
                    }

                }
                else
                {
                    // A null connection reaches the restart check too.
                    Log.CalismaLogu("connection Id: Yok : " + connection?.ConnectionId, "tmrCheckServerConnectionState", "");
                    // When there is still no ConnectionId more than 120 seconds after startTime,
                    // the kiosk module is restarted; at 130 seconds this branch fires on every
                    // tick.
                    if ((DateTime.Now - startTime).TotalSeconds > 120)
                        StartKioskModule("Connection Id Yok");
                }
            }
            catch (Exception ex)
            {
                Log.CalismaLogu("Sunucu ile haberleşme hatası: " + connection?.ConnectionId + " -- " + JsonConvert.SerializeObject(ex), "tmrCheckServerConnectionState", uuId);
            }
            finally
            {
                // The check flag is reset whatever the outcome, including after an exception.
                pingPongServer = false;
                tmrCheckServerConnectionState.Start();
            }

        }
    }
}
