/*
 * Processes a card read against the local database and keeps the kiosk's SignalR connection up.
 * LocalDbSendDataCard takes a photo, sends the card number to the local store, then plays the
 * reader sound, opens the door, syncs the movement, and shows personnel or student details. It
 * also starts a notification in the background and forwards each movement to connected hub
 * clients. The cancelation token source is shared with ScheduleClearScreen, so a new read cancels
 * a pending screen clear. ConnectSignalrServerasync serializes reconnects through
 * _signalServerSemaphore and releases it in finally.
 */
using Business.Abstract;
using Business.Models;
using Business.Models.Dto;
using IWshRuntimeLibrary;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using KioskWinAppV2.Modals;
using KioskWinAppV2.Services.DeviceService.Abstract;
using KioskWinAppV2.Services.Notification.Abstract;
using Microsoft.AspNetCore.SignalR.Client;
using NAudio.Wave;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Serilog;
using System.Diagnostics;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using static KioskWinAppV2.Managers.ClientManager;
using File = System.IO.File;
using Timer = System.Windows.Forms.Timer;

namespace KioskWinAppV2.Views;

public partial class HomeKioskForm : Form
{
    /// <summary>
    /// Waits 5000 ms on the current shared token, then clears the screen. When a later read cancels
    /// that token, the delay throws TaskCanceledException and the screen is left alone.
    /// </summary>
    private async Task ScheduleClearScreen()
    {
        try
        {
            // 5 saniye bekle
            await Task.Delay(5000, cancelation.Token);

            // Eğer iptal edilmemişse çalıştır
            ClearScreen();
        }
        catch (TaskCanceledException)
        {
            // İşlem iptal edildiyse sessizce geç
        }
    }

    private void CopyBodyCommandToLog()
    {
        txtLog.Text = lblBodyCommand.Text;
    }

    private async Task ConnectSignalrServerasync()
    {
        try
        {
            await _signalServerSemaphore.WaitAsync();
            GlobalSetting.ErrorLine = "ConnectSignalrServer";
            // Reconnects only when there is no connection id. When an id is present, the method
            // just releases the semaphore and returns.
            if (string.IsNullOrWhiteSpace(connectionServer.ConnectionId))
            {
                // A hub that reports Connected but has no id is torn down first, so
                // ConnectWithRetry starts from a fresh connection.
                if (connectionServer?.State == HubConnectionState.Connected)
                {
                    await DisconnectAndReinitialize();
                }
                await ConnectWithRetry(3);
                await UpdateConnectionStatus();
                return;
            }

        }
        catch (HttpRequestException ex)
        {
            Log.Error("Sunucu bağlantı hatası: {Message}", ex.Message);
            await UpdateUIForError("Sunucu bağlantısı kurulamadı");
        }
        catch (Exception ex)
        {
            // Exception fields, including inner exception text and Data, are packed into one JSON
            // string so the log gets a single structured entry.
            var errorJson = System.Text.Json.JsonSerializer.Serialize(new
            {
                ex.Message,
                ex.StackTrace,
                ex.Source,
                ex.HResult,
                InnerException = ex.InnerException?.ToString(),
                Data = ex.Data
            });

            Log.Error("Beklenmeyen hata: {ErrorJson}", errorJson);
            await UpdateUIForError("Bağlantı sırasında hata oluştu");
        }
        finally
        {
            _signalServerSemaphore.Release();
        }
    }

    public async Task<bool> LocalDbSendDataCard(string cardNumber, string readType, IReaderConnectionService? device)
    {
        try
        {
            var newPath = TakePhoto("");
            var getAnonsWithCardNumber = await clientManager.SendAnonsWithCardnumber_LocalDb(cardNumber, readType, newPath);
            // Both Success and a non-null Payload are required. Otherwise the store's message is
            // shown and false is returned.
            if (getAnonsWithCardNumber.Success && getAnonsWithCardNumber.Payload != null)
            {
                ResponseDataDto localdataResponse;
                #region Anons Bilgilerini Bul
                // The payload goes through a JSON round trip to map its untyped shape onto
                // ResponseDataDto.
                var strData = JsonConvert.SerializeObject(getAnonsWithCardNumber.Payload);
                // Cancelling and replacing the source stops any clear-screen delay still pending
                // from an earlier read.
                cancelation.Cancel();
                cancelation = new CancellationTokenSource();
                localdataResponse = JsonConvert.DeserializeObject<ResponseDataDto>(strData);
                cancelation.Cancel();
                cancelation = new CancellationTokenSource();
                List<ReceivedAnnouncement> statusOK = new List<ReceivedAnnouncement>();
                // If SuccessList is null or empty, statusOK stays an empty list.
                if (localdataResponse.SuccessList != null && localdataResponse.SuccessList.Count() > 0)
                {
                    statusOK = localdataResponse.SuccessList.Select(r => r.StudentMovement).ToList();
                }

                #endregion
                // Sound and door opening happen only when a reader device is passed in.
                if (device != null)
                {
                    CardReaderSound(device, 1);
                    OpenDoor(device);
                }
                try
                {
                    // A sync failure is only logged, so the details are still shown and true is
                    // still returned.
                    await clientManager.SyncStudentMovementSendNoCapture(localdataResponse.GuidId.ToString());
                }
                catch (Exception ex)
                {
                    Log.Error("First clientManager.SyncStudentMovementSendNoCapture Err " + JsonConvert.SerializeObject(ex));
                }
                // Personnel data takes precedence. Student movements are shown only when Personnel
                // is null.
                await (localdataResponse.Personnel != null ? ShowScreenDetailPersonel(localdataResponse.Personnel) : ShowScreenDetail(statusOK));

                // Runs without being awaited. A fault is only logged and never reaches the caller.
                _ = Task.Run(() => SendNotification(localdataResponse.GuidId.ToString())).ContinueWith(task =>
                {
                    if (task.IsFaulted)
                    {
                        Log.Error("Error SendNotification: {Message}", task.Exception?.InnerException?.Message);
                    }
                });
                #region Mobildeki Athentic olan clientlara Bu Bilgileri Sessend
                var clientname = localdataResponse.SuccessList?.FirstOrDefault()?.ClientUserName.First();
                // There are no braces here, so the whole foreach is the if body and nothing is
                // sent unless AnyConnectionKioskId is true.
                if (AnyConnectionKioskId())
                foreach (var item in localdataResponse.SuccessList ?? Array.Empty<SuccessList>())
                {
                    await HubConnectionExtensions.InvokeAsync(GlobalSetting.connectionKiosk, "AnonsBilgisiClientlaraGonder", JsonConvert.SerializeObject(item.StudentMovement), clientname, default(CancellationToken));
                }
                #endregion
                // Started after the token was replaced, so it waits on the fresh token.
                _ = Task.Run(ScheduleClearScreen);
                return true;
            }
            else
            {
                DisplayMessageText(getAnonsWithCardNumber.Message);
                return false;
            }
        }
        catch (Exception ex)
        {
            // Any exception in the flow, including one from the hub invoke, is logged and yields
            // false.
            Log.Error("LocalDbSendDataCard Error: {Message}\r\n{ex}", ex.Message, ex);
            DisplayMessageText("İşlem sırasında hata oluştu.");
            return false;
        }
    }
}
