/*
 * Stands between the callers and two stores: the web API, reached through ClientApiService, and
 * the local SQLite repository. Pull syncs fetch a list from the server, deserialize it and pass it
 * to a repository method, reporting the outcome in ResultDtoV2.Message and Success. Push syncs
 * read the rows not yet sent, post them and mark their ids as sent only after the server accepts
 * them. Reader devices are kept in GlobalSetting.AppSettings and persisted to settings.json, not
 * to the database. Several methods read shared GlobalSetting state: the client id, EnabledDatabase
 * and the hub connection.
 */
using Business.Models;
using Business.Models.Dto;
using Business.Repository;
using KioskWinAppV2.Core;
using KioskWinAppV2.Models;
using KioskWinAppV2.Services;
using KioskWinAppV2.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace KioskWinAppV2.Managers
{
    public class ClientManager
    {
        /// <summary>
        /// Each ClientManager creates its own API service and repository; instances do not share
        /// them.
        /// </summary>
        private readonly ClientApiService clientApiService = new();
        private readonly KioskRepositorySqlite kioskDapperRepository = new();

        public ClientManager()
        {
        }

        /// <summary>
        /// Returns null when the API call fails; it uses the same ReaderDeviceJson settings as
        /// SyncReaders.
        /// </summary>
        public async Task<List<KioskWinAppV2.Models.ReaderDevice>> GetReaderDeviceList()
        {
             var response = await clientApiService.GetReaderDeviceList(GlobalSetting.AppSettings.Client.Id);
             if (response.Success)
             {
                 return JsonConvert.DeserializeObject<List<KioskWinAppV2.Models.ReaderDevice>>(response.Payload.ToString(), ReaderDeviceJson.Settings);
             }
             else
             {
                 Log.Error("GetReaderDeviceList() Manager : " + response.Message + " - " + response.Payload?.ToString());
                 return null;
             }
        }

        /// <summary>
        /// Replaces the local device list only when the server returns at least one reader. An
        /// empty list or a parse error keeps the current list, and a parse error returns Success
        /// false. A null payload leaves Success as the API set it.
        /// </summary>
        public async Task<ResultDtoV2> SyncReaders()
        {
            var response = await clientApiService.GetReaderDeviceList(GlobalSetting.AppSettings.Client.Id);
            if (response.Success)
            {
                response.Message = "Sunucu haberleşme başarılı";
                if (response.Payload != null)
                {
                    List<KioskWinAppV2.Models.ReaderDevice> readerConvertList;
                    try
                    {
                        readerConvertList = ReaderDeviceJson.DeserializeList(response.Payload.ToString());
                    }
                    catch (JsonException ex)
                    {
                        Log.Error(ex, "SyncReaders() okuyucu listesi çözümlenemedi. Payload: {Payload}", response.Payload.ToString());
                        response.Success = false;
                        response.Message = "Okuyucu listesi çözümlenemedi, local liste korundu: " + ex.Message;
                        return response;
                    }
                    response.Message = "Sunucudan veri convert edildi";

                    if (readerConvertList != null && readerConvertList.Count > 0)
                    {
                        response.Message = "Veri var ve db işlemleri başladı";
                        // The whole list is replaced and then the whole settings object is
                        // rewritten to settings.json, not only the devices.
                        GlobalSetting.AppSettings.Devices = readerConvertList;
                        GlobalSetting.SaveSettings();
                        response.Message = "Sunucudan veri alındı ve local'e işlendi";
                        response.Success = true;
                    }
                    else
                    {
                        response.Message = "Sunucudan haberleşti ama veri yok";
                        response.Success = true;
                    }
                }
                else
                {
                    response.Message = "Sunucudan haberleşti ama veri yok";
                }
            }
            else
            {
                response.Message = "Sunucu haberleşme başarısız : " + response.Message;
            }

            Log.Information("SyncReaders() Manager : " + JsonConvert.SerializeObject(response.Message));
            return response;
        }

        /// <summary>
        /// Returns the server's sync report entries, or null after logging a failed call.
        /// </summary>
        internal async Task<IEnumerable<AppReport>> CheckSync()
        {
            var response = await clientApiService.CheckSync();
            if (response.Success)
            {
                return JsonConvert.DeserializeObject<IEnumerable<AppReport>>(response.Payload.ToString());
            }
            else
            {
                Log.Error("CheckSync() Manager : " + response.Message + " - " + response.Payload?.ToString());
                return null;
            }
        }

        /// <summary>
        /// EnabledDatabase chooses the source: the API when false, the local repository when true.
        /// A failed API call returns null.
        /// </summary>
        public async Task<IEnumerable<Client>> GetClientList()
        {
            var response = new ResultDtoV2();
            if (GlobalSetting.AppSettings.EnabledDatabase == false)
            {
                response = await clientApiService.GetClientList();
                if (response.Success)
                {
                    // Removes every "{{" and "}}" in the payload text before it is parsed as a
                    // Client array.
                    var result = response.Payload.ToString().Replace("{{", string.Empty).Replace("}}", string.Empty);
                    return JsonConvert.DeserializeObject<Client[]>(result);
                }
            }
            else
            {
                return kioskDapperRepository.GetClientList();

            }
            return null;
        }
        internal async Task<ResultDtoV2> SendAnonsWithCardnumber(string cardNumber)
        {
            return await clientApiService.SendAnonsWithCardnumber(cardNumber);
        }

        public async Task<List<AppReport>> GetSyncReportLocal()
        {
            return await kioskDapperRepository.GetSyncReport();
        }

        /// <summary>
        /// Success is set only if every item is stored (the single-item call returns null for one
        /// it could not store); a partial run leaves Success false.
        /// </summary>
        internal ResultDtoV2 UpdateSyncReportTime(IEnumerable<AppReport> syncList)
        {
            var result = new ResultDtoV2();
            try
            {
                bool stored = true;
                foreach (var item in syncList)
                {
                    // Uses &= rather than stopping at the first failure, so every item is still
                    // attempted. For example, three items with the second failing gives Success
                    // false, but all three were tried.
                    stored &= UpdateSyncReportTime(item) != null;
                }
                result.Success = stored;
                return result;
            }
            catch (Exception)
            {
                // An exception while enumerating returns the result without Success having been
                // set.
                return result;
            }
        }

        /// <summary>
        /// Upserts by ReportName: it updates when a report with that name exists and inserts
        /// otherwise. Any exception returns null, which the list overload counts as a failure.
        /// </summary>
        public AppReport UpdateSyncReportTime(AppReport item)
        {
            try
            {
                if (kioskDapperRepository.FindSyncReport(item.ReportName) != null)
                {
                    kioskDapperRepository.UpdateSyncReportTime(item);
                }
                else
                {
                    kioskDapperRepository.InsertSyncReportTime(item);
                }
                return item;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Shared pull pipeline for repository methods that return bool. A failed fetch is returned
        /// untouched. A null payload or an empty list reports "no data", and the empty case forces
        /// Success true. Otherwise Success equals the local result; for example, 3 Classroom rows
        /// that the repository fails to store give Success false and the local-error message.
        /// </summary>
        private async Task<ResultDtoV2> SyncDataAsync<T>(
            Func<Task<ResultDtoV2>> fetchFromServer,
            Func<List<T>, bool> syncToLocal)
        {
            var response = await fetchFromServer();
            if (!response.Success) return response;

            response.Message = "Sunucu haberleşme başarılı";

            if (response.Payload == null)
            {
                response.Message = "Sunucudan haberleşti ama veri yok";
                return response;
            }

            var dataViewModel = JsonConvert.DeserializeObject<List<T>>(response.Payload.ToString());

            if (dataViewModel == null || dataViewModel.Count == 0)
            {
                response.Message = "Sunucudan haberleşti ama veri yok";
                response.Success = true;
                return response;
            }

            var localSucceeded = syncToLocal(dataViewModel);

            response.Message = localSucceeded
                ? "Sunucudan veri alındı ve local'e işlendi"
                : "Sunucudan veri alındı ama local'e işlenirken hata oluştu";
            response.Success = localSucceeded;
            return response;
        }

        /// <summary>
        /// The same pipeline for repository methods that return Task&lt;bool&gt;. C# picks this
        /// overload or the one above by the return type of the method group passed in.
        /// </summary>
        private async Task<ResultDtoV2> SyncDataAsync<T>(
            Func<Task<ResultDtoV2>> fetchFromServer,
            Func<List<T>, Task<bool>> syncToLocal)
        {
            var response = await fetchFromServer();
            if (!response.Success) return response;

            response.Message = "Sunucu haberleşme başarılı";

            if (response.Payload == null)
            {
                response.Message = "Sunucudan haberleşti ama veri yok";
                return response;
            }

            var dataViewModel = JsonConvert.DeserializeObject<List<T>>(response.Payload.ToString());

            if (dataViewModel == null || dataViewModel.Count == 0)
            {
                response.Message = "Sunucudan haberleşti ama veri yok";
                response.Success = true;
                return response;
            }

            var localSucceeded = await syncToLocal(dataViewModel);

            response.Message = localSucceeded
                ? "Sunucudan veri alındı ve local'e işlendi"
                : "Sunucudan veri alındı ama local'e işlenirken hata oluştu";
            response.Success = localSucceeded;
            return response;
        }

        /// <summary>
        /// Announcement rows are deserialized as SyncStudentDto and stored by SyncAnnouncmentLocal;
        /// the other pull syncs below follow the same pattern with their own types.
        /// </summary>
        public Task<ResultDtoV2> SyncAnnouncemetData() =>
            SyncDataAsync<SyncStudentDto>(
                clientApiService.AnnouncementDataServer,
                kioskDapperRepository.SyncAnnouncmentLocal);

        public Task<ResultDtoV2> SyncClassroomData() =>
            SyncDataAsync<Classroom>(
                clientApiService.ClassroomDataServer,
                kioskDapperRepository.SyncClassroomLocal);

        public Task<ResultDtoV2> SyncAppSettingsData() =>
            SyncDataAsync<AppSetting>(
                clientApiService.AppSettingsDataServer,
                kioskDapperRepository.SyncAppSettingLocal);

        public Task<ResultDtoV2> SyncClassroomAnnouncementTimeIntervalsData() =>
            SyncDataAsync<ClassroomAnnouncementTimeInterval>(
                clientApiService.ClassroomAnnouncementTimeIntervalsDataServer,
                kioskDapperRepository.SyncAnnouncementTimeIntervalLocal);

        public Task<ResultDtoV2> SyncClientsServerData() =>
            SyncDataAsync<Client>(
                clientApiService.ClientsServerData,
                kioskDapperRepository.SyncClientLocal);

        public Task<ResultDtoV2> SyncPersonnelsServerData() =>
            SyncDataAsync<Personnel>(
                clientApiService.PersonnelsServerData,
                kioskDapperRepository.SyncPersonnelLocal);

        public Task<ResultDtoV2> SyncStudentAnnouncementClassServerData() =>
            SyncDataAsync<StudentAnnouncementClass>(
                clientApiService.StudentAnnouncementClassServerData,
                kioskDapperRepository.SyncStudentAnnouncementClassLocal);

        /// <summary>
        /// Pushes unsent student movements. With nothing to send, Success is true. When the server
        /// accepts the rows but marking them locally fails, Success keeps the server's value and
        /// only the message shows the local error.
        /// </summary>
        public async Task<ResultDtoV2> SyncStudentMovementsSend()
        {
            var response = new ResultDtoV2();
            try
            {
                var data = await kioskDapperRepository.StudentMovementsNotSenkron();
                if (data != null && data.Any())
                {
                    response = await clientApiService.SyncStudentMovementSend(data);
                    if (response.Success)
                    {
                        response.Message = "Sunucuya gönderildi";
                        // The ids come from the same rows that were posted, so only rows the
                        // server received are marked as sent.
                        var ids = data.Select(t => t.Id).ToList();
                        if (await kioskDapperRepository.StudentMovementsSendedUpdate(ids))
                        {
                            response.Message = "Sunucuya gönderildi ve işlendi bilgisi eklendi";
                            response.Success = true;
                        }
                        else
                        {
                            response.Message = "Sunucuya gönderildi ve local de hata";
                        }
                    }
                    else
                    {
                        response.Message = "Sunucuya gönderilirken veya kayıtta hata oluştu.";
                    }

                    // Writes the first posted row to the console as JSON.
                    Console.WriteLine(JsonConvert.SerializeObject(data.FirstOrDefault()));
                }
                else
                {
                    response.Message = "Gönderilecek veri yok";
                    response.Success = true;
                }
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Same flow as SyncStudentMovementsSend, for movement responses and their sent flags.
        /// </summary>
        public async Task<ResultDtoV2> SyncStudentMovementResponsesSend()
        {
            var response = new ResultDtoV2();
            try
            {
                var data = await kioskDapperRepository.StudentMovementResponsesNotSenkron();
                if (data != null && data.Any())
                {
                    response = await clientApiService.SyncStudentMovementResponsesSend(data);
                    if (response.Success)
                    {
                        response.Message = "Sunucuya gönderildi";
                        var ids = data.Select(t => t.Id).ToList();
                        if (await kioskDapperRepository.StudentMovementResponsesSendedUpdate(ids))
                        {
                            response.Message = "Sunucuya gönderildi ve işlendi bilgisi eklendi";
                            response.Success = true;
                        }
                        else
                        {
                            response.Message = "Sunucuya gönderildi ve local de hata";
                        }
                    }
                    else
                    {
                        response.Message = "Sunucuya gönderilirken veya kayıtta hata oluştu.";
                    }

                    Console.WriteLine(JsonConvert.SerializeObject(data.FirstOrDefault()));
                }
                else
                {
                    response.Message = "Gönderilecek veri yok";
                    response.Success = true;
                }
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Returns the classroom-type clients as JSON, or "" after logging when the lookup throws.
        /// </summary>
        public string LocalClassroomList()
        {
            try
            {
                var values = kioskDapperRepository.FindByClientType(ConstStatickVariable.ClientTypeSinif);
                return JsonConvert.SerializeObject(values);
            }
            catch (Exception ex)
            {
                Log.Error("OnlineClientList() Manager : " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Only the card number or password and readType reach the repository lookup.
        /// </summary>
        public async Task<ReadedData> KartVeyaSifreSistemdeVarMi(string cardNumberOrPassword,string readType,string fotoPath="" )
        {
            return await kioskDapperRepository.FindCardNumberManagerV2(cardNumberOrPassword, readType);
        }

        /// <summary>
        /// Looks up a card in the local database and builds the announcement reply. The payload is
        /// rendered as JSON with reference loops ignored, then parsed again into either a personnel
        /// DTO or a student DTO. For students it also emits the movement to the hub before
        /// returning.
        /// </summary>
        internal async Task<ResultDtoV2> SendAnonsWithCardnumber_LocalDb(string cardNumber, string readType, string fotoPath = "")
        {
            var resultDto = new ResultDtoV2();
            try
            {
                //Local Db den kişini olup olmadığını sorgula
                resultDto = await kioskDapperRepository.FindCardNumberManager(cardNumber, readType);
                if (resultDto.Success)
                {

                    var successList = new List<StudentAnnouncementDto>();
                    var settings = new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                    };
                    var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(resultDto.Payload, settings);
                    // The branch rests on a plain text search of the serialized payload: any
                    // occurrence of "personnelType", as a key or inside a value, selects the
                    // personnel path.
                    if (jsonString.Contains("personnelType"))   //eğer personel için anons atılıyorsa
                    {
                        var personnelDto = Newtonsoft.Json.JsonConvert.DeserializeObject<PersonnelDto>(jsonString);

                        var anonsCevapDto = new StudentAnnouncementDto();
                        anonsCevapDto.StudentMovement.StudentImageUrl = personnelDto.ImageUrl;
                        anonsCevapDto.StudentMovement.StudentFullName = personnelDto.FullName;

                        var guidId = anonsCevapDto.StudentMovement.GuidId;
                        // The photo is attached only when the file exists, and it is read into
                        // memory in full; an empty or missing path skips this step.
                        if (File.Exists(fotoPath))
                        {
                        using (FileStream fs = File.Open(fotoPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            byte[] data = new byte[fs.Length];
                            fs.Read(data, 0, (int)fs.Length);
                            fs.Close();
                            anonsCevapDto.StudentMovement.FotoFileData = data;
                            }
                        }
                        successList.Add(anonsCevapDto);
                        resultDto.Success = true;
                        resultDto.Message = "İşlem başarılı";
                        // Callers read anonsCevap, a one-item list, and anonsGuid from this
                        // anonymous payload.
                        resultDto.Payload = new
                        {
                            anonsCevap = successList,
                            anonsGuid = guidId
                        };
                        return resultDto;
                    }
                    else   //eğer öğrenci için anons atılıyorsa
                    {
                        // Dates in the emitted movement JSON are written as "dd.MM.yyyy HH:mm:ss"
                        // using the current culture.
                        var settingJson = new Newtonsoft.Json.JsonSerializerSettings
                        {
                            DateFormatString = "dd.MM.yyyy HH:mm:ss",
                            Culture = System.Globalization.CultureInfo.CurrentCulture
                        };

                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<StudentAnnouncementDto>(jsonString);
                        var guidId = result.StudentMovement.GuidId;

                        //Seçilmiş Clientlara sırayla emit gönder
                        if (GlobalSetting.connectionKiosk?.State == HubConnectionState.Connected)
                        foreach (var connectionId in result.ClientUserName)
                        {
                            // Each call waits for the hub's reply before the next client is sent.
                            var emitResult = await GlobalSetting.connectionKiosk.InvokeAsync<string>("AnonsBilgisiClientlaraGonder", Newtonsoft.Json.JsonConvert.SerializeObject(result.StudentMovement, settingJson), connectionId);
                        }
                        successList.Add(result);
                        resultDto.Success = true;
                        resultDto.Message = "İşlem başarılı";
                        resultDto.Payload = new
                        {
                            anonsCevap = successList,
                            anonsGuid = guidId
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the message is replaced, but Success keeps whatever the lookup
                // had set.
                resultDto.Message = ex.Message;
            }
            return resultDto;
        }

        /// <summary>
        /// The movement's GuidId is the file name without its extension; for example,
        /// "C:\img\abc123.jpg" gives "abc123". The webcam URL is saved locally first, then that
        /// single row is posted and marked as sent only if the server accepts it.
        /// </summary>
        public async Task SyncStudentMovementSend(string fileUrl)
        {
            var guidId = Path.GetFileNameWithoutExtension(fileUrl);
            var entity = kioskDapperRepository.FindStudentMovements(guidId);
            if (entity != null)
            {
                entity.WebcamImageUrl = fileUrl;
                entity.Transferred = false;
                kioskDapperRepository.UpdateStudentMovementWebcamUrl(entity.GuidId, entity.WebcamImageUrl);
                var ids = new List<int> { entity.Id };
                var data = new List<StudentMovement> { entity };
                var result = await clientApiService.SyncStudentMovementSend(data);
                if (result.Success)
                {
                    await kioskDapperRepository.StudentMovementsSendedUpdate(ids);
                }
            }
        }

        /// <summary>
        /// Posts one movement that has no photo. After the server accepts it, this builds one
        /// response for each classroom client whose ClassroomIds list contains the movement's
        /// ClassroomId, and posts those responses.
        /// </summary>
        public async Task SyncStudentMovementSendNoCapture(string guidId)
        {
            var studentMovementData = kioskDapperRepository.FindStudentMovements(guidId);
            if (studentMovementData != null)
            {
                var ids = new List<int> { studentMovementData.Id };
                var data = new List<StudentMovement> { studentMovementData };
                var resultStudentMovement = await clientApiService.SyncStudentMovementSend(data);
                if (resultStudentMovement.Success)
                {
                    await kioskDapperRepository.StudentMovementsSendedUpdate(ids);
                    var clientsListDb = kioskDapperRepository.FindByClientType(ConstStatickVariable.ClientTypeSinif);
                    if (clientsListDb != null && clientsListDb.Any())
                    {
                        var studentMovementResponses = new List<StudentMovementResponse>();
                        // Matching compares exact comma-separated pieces: "3,7" matches
                        // ClassroomId 7, but "3, 7" does not, because of the space.
                        var clients = clientsListDb.Where(t => t.ClassroomIds.Split(',').Where(r => r == studentMovementData.ClassroomId.ToString()).Any()).ToList();
                        if (clients.Any())
                        {
                            var studentMovementResponse = new StudentMovementResponse();
                            foreach (var client in clients)
                            {
                                studentMovementResponse = new StudentMovementResponse
                                {
                                    StudentMovementId = studentMovementData.Id,
                                    ClientId = client.Id,
                                    GuidId = studentMovementData.GuidId,
                                };
                                studentMovementResponses.Add(studentMovementResponse);
                            }

                            var resultStudentMovementResponse = await clientApiService.SyncStudentMovementResponsesSend(studentMovementResponses);
                            if (resultStudentMovementResponse.Success)
                            {
                                var sendedStudentMovementResponsesIds = studentMovementResponses.Select(t => t.Id).ToList();
                                await kioskDapperRepository.StudentMovementResponsesSendedUpdate(sendedStudentMovementResponsesIds);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Only sends the GuidId taken from the file name, together with the URL, to the server;
        /// nothing is changed locally.
        /// </summary>
        internal async Task SyncStudentMovementSendServer(string fileUrl)
        {
            
            var guidId= Path.GetFileNameWithoutExtension(fileUrl); 
            await clientApiService.StudentMovementUpdateCapturaImage(guidId,fileUrl);
        }
        /// <summary>
        /// Posts the list it is given, then marks those ids as sent locally. The message tells
        /// apart a server failure from a local marking failure.
        /// </summary>
        public async Task<ResultDtoV2> SyncStudentMovementResponsesSend(List<StudentMovementResponse> datas)
        {
            var response = new ResultDtoV2();
            try
            {
                response = await clientApiService.SyncStudentMovementResponsesSend(datas);
                if (response.Success)
                {
                    response.Message = "Sunucuya gönderildi";
                    var ids = datas.Select(t => t.Id).ToList();
                    if (await kioskDapperRepository.StudentMovementResponsesSendedUpdate(ids))
                    {
                        response.Message = "Sunucuya gönderildi ve işlendi bilgisi eklendi";
                        response.Success = true;
                    }
                    else
                    {
                        response.Message = "Sunucuya gönderildi ve local de hata";
                    }
                }
                else
                {
                    response.Message = "Sunucuya gönderilirken veya kayıtta hata oluştu.";
                }
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

      

             /// <summary>
             /// Writes a record only when DataType is "Student"; any other type returns a new,
             /// empty ResultDtoV2. The payload is cast with "as", so a payload of another type
             /// arrives as null.
             /// </summary>
             internal async Task<ResultDtoV2> AnonsVeyaGecisBilgileriniVeritabaninaEkle(ReadedData anonsBilgisi, string readType, string cardNo, string imageGuidId , byte[] imageBytes)
        {
            var resultDto = new ResultDtoV2();
            if (anonsBilgisi.DataType == "Student")
            {
                var announcemetStudentData = anonsBilgisi.Payload as AnnouncemetStudentData;
                resultDto = await kioskDapperRepository.AddStudentAnnouncementV2(
                                announcemetStudentData.StudentParentId,
                                "Anons", true,
                                readType,
                                cardNo,
                                string.Empty,
                                imageGuidId);
            }
            return resultDto;
        }

        /// <summary>
        /// Creates the local database from the script the server hands out (as SettingForm does).
        /// It returns when the tables exist, since its caller reads them next; the server call
        /// runs on the thread pool so a UI-thread caller cannot deadlock on it.
        /// </summary>
        internal bool CreateDatabase()
        {
            var response = Task.Run(() => clientApiService.GetCreateDbSqlFile_Local()).Result;
            if (!response.Success || string.IsNullOrWhiteSpace(response.Payload?.ToString()))
            {
                Log.Error("CreateDatabase() Manager : " + response.Message);
                return false;
            }
            // Runs the script text from the server exactly as received.
            kioskDapperRepository.CreateDatabase(response.Payload.ToString());
            return true;
        }

        /// <summary>
        /// Any exception from the repository check counts as "no database" and returns false.
        /// </summary>
        internal bool DatabaseExists()
        {
            try
            {
                return kioskDapperRepository.DatabaseExists();
            }
            catch (Exception ex)
            {
                Log.Error("DatabaseExists() Manager : " + ex.Message);
                return false; ;
            }
        }
    }
}
