/*
 * Wraps the kiosk's calls to two remote hosts: a REST API rooted at GlobalSetting.EndPointUrl and
 * a second host at GlobalSetting.SocketUrl used for announcement posts. Most public and internal
 * methods are one-line wrappers that pick a path and verb and hand off to the shared HttpGet,
 * HttpPost, HttpPut, HttpDelete or HttpPostSocket helpers. Those helpers build the request, attach
 * headers, serialize any body with Json.NET, and turn either the reply or a caught exception into
 * a ResultDtoV2 instead of throwing. Login, CardNumberCheck and SendAnonsWithQR build their
 * requests directly and handle results in their own way. Headers are read from
 * GlobalSetting.AppSettings.Client, so the token and school code stored there must be in place
 * before authenticated calls. The two HttpClient instances are static and shared by every instance
 * of the class.
 */
using Business.Models;
using Business.Models.Dto;
using KioskWinAppV2.Core;
using KioskWinAppV2.Models;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace KioskWinAppV2.Services
{
    public class ClientApiService
    {
        /// <summary>
        /// Client for the REST API, built over an explicit HttpClientHandler. Login,
        /// CardNumberCheck, SendAnonsWithQR and the HttpGet/Post/Put/Delete helpers use it.
        /// </summary>
        private static readonly HttpClient _httpClient;
        /// <summary>
        /// Separate client that only HttpPostSocket sends through.
        /// </summary>
        private static readonly HttpClient _socketHttpClient;

        /// <summary>
        /// Runs once, before the class is first used. Both clients get a 30-second timeout, and a
        /// request that runs past it surfaces as an exception that the callers' catch blocks turn
        /// into a failed result.
        /// </summary>
        static ClientApiService()
        {
            var handler = new HttpClientHandler();

            _httpClient = new HttpClient(handler)
            {
                Timeout = TimeSpan.FromSeconds(30)
            };

            _socketHttpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(30)
            };
        }

        /// <summary>
        /// Authenticates the kiosk without a bearer token; only the clientName header is added. The
        /// server's ResultDtoV2 is returned only on exactly HTTP 200. Any other status, including
        /// other 2xx codes, yields Success false with the status name as Message, e.g. 401 gives
        /// "Unauthorized".
        /// </summary>
        public async Task<ResultDtoV2> Login(string username, string password)
        {
            // The ExpandoObject serializes to a flat JSON object with username, password and a
            // fixed clientType of Kiosk.
            dynamic jsonContent = new ExpandoObject();
            jsonContent.username = username;
            jsonContent.password = password;
            jsonContent.clientType = "Kiosk";
            var data = JsonConvert.SerializeObject(jsonContent);

            StringContent contentData = new StringContent(data, Encoding.UTF8, "application/json");

            ResultDtoV2 resultdto = new ResultDtoV2();
            string _response = string.Empty;
            try
            {
                // EndPointUrl is joined with no separator, so it must end with its own slash for
                // the path to form.
                string _url = GlobalSetting.EndPointUrl + "Auth/loginKioskv2";
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _url)
                {
                    Content = contentData
                };
                AddClientHeaders(request);

                HttpResponseMessage response = await _httpClient.SendAsync(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    _response = await response.Content.ReadAsStringAsync();
                    resultdto = JsonConvert.DeserializeObject<ResultDtoV2>(_response);
                }
                else
                {
                    resultdto.Success = false;
                    resultdto.Message = $"{response.StatusCode}";
                }
                return resultdto;
            }
            catch (HttpRequestException exception)
            {
                // Network failures from SendAsync or the body read land here and pass their own
                // message through. Timeouts and JSON errors are not HttpRequestException, so they
                // fall to the next block.
                Log.Error("LoginService : HttpRequestException " + _response + " + --" + JsonConvert.SerializeObject(exception));
                resultdto.Success = false;
                resultdto.Message = exception.Message;
                return resultdto;
            }
            catch (Exception exception)
            {
                Log.Error(@"LoginService : Exception " + _response + " + --" + JsonConvert.SerializeObject(exception));
                resultdto.Success = false;
                // The message depends on the inner exception. When one exists and its text lacks
                // "Uzak", a fixed Turkish connectivity hint is shown. When there is no inner
                // exception (the ?. yields null, which is not equal to false), or its text
                // contains "Uzak", the outer exception's message is used.
                resultdto.Message = exception.InnerException?.Message.Contains("Uzak") == false ? "İnternet bağlantınızı kontrol ediniz !" : exception.Message;
                return resultdto;
            }
        }

        /// <summary>
        /// Looks up data for a card, sending the card number as a bare JSON string with token and
        /// client headers; e.g. 1234 is sent as "1234" with the quotes. The status code is not
        /// checked: any non-blank body is deserialized, and a blank one returns an empty ResultDto.
        /// Failures, including unparseable bodies, are reported through ErrorMessage rather than
        /// thrown.
        /// </summary>
        public async Task<ResultDto> CardNumberCheck(string cardNumber)
        {
            ResultDto resultdto = new ResultDto();

            try
            {
                string _url = GlobalSetting.EndPointUrl + "anons/studentParentDataWithCardNo";
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _url);

                AddAuthHeaders(request);
                AddClientHeaders(request);

                var data = JsonConvert.SerializeObject(cardNumber);
                request.Content = new StringContent(data, Encoding.UTF8, "application/json");

                HttpResponseMessage response = await _httpClient.SendAsync(request);
                string _response = await response.Content.ReadAsStringAsync();

                if (!string.IsNullOrWhiteSpace(_response))
                {
                    resultdto = JsonConvert.DeserializeObject<ResultDto>(_response);
                }

                return resultdto;
            }
            catch (Exception ex)
            {
                resultdto.ErrorMessage = ex.Message;
                return resultdto;
            }
        }

        /// <summary>
        /// Goes through HttpPostSocket, so the card number is posted as a JSON string to the socket
        /// host with the bearer token but without the clientName header.
        /// </summary>
        public async Task<ResultDtoV2> SendAnonsWithCardnumber(string cardNumber)
        {
            return await HttpPostSocket("api/anons/anonsCardV2", cardNumber);
        }

        /// <summary>
        /// Unlike SendAnonsWithCardnumber, this builds its own request to the socket host, sends it
        /// through the REST client, and adds both clientName and schoolCode headers. Status
        /// handling matches CardNumberCheck, so an error body that parses is returned as if it were
        /// a normal result.
        /// </summary>
        public async Task<ResultDto> SendAnonsWithQR(string qrCode)
        {
            ResultDto resultdto = new ResultDto();

            try
            {
                // The literal supplies the leading slash, so SocketUrl is expected without a
                // trailing one, matching the '/' join in HttpPostSocket.
                string _url = GlobalSetting.SocketUrl + "/api/anons/kiosk";
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _url);

                AddAuthHeaders(request);
                AddClientHeaders(request);
                // Reads Client directly, so Client must be set before this call. AddClientHeaders
                // skips its own header when SchoolCode is blank, but this line adds schoolCode
                // regardless.
                request.Headers.Add("schoolCode", GlobalSetting.AppSettings.Client.SchoolCode);

                var data = JsonConvert.SerializeObject(qrCode);
                request.Content = new StringContent(data, Encoding.UTF8, "application/json");

                HttpResponseMessage response = await _httpClient.SendAsync(request);
                string _response = await response.Content.ReadAsStringAsync();

                if (!string.IsNullOrWhiteSpace(_response))
                {
                    resultdto = JsonConvert.DeserializeObject<ResultDto>(_response);
                }

                return resultdto;
            }
            catch (Exception ex)
            {
                resultdto.ErrorMessage = ex.Message;
                return resultdto;
            }
        }

        public async Task<ResultDtoV2> GetClientList()
        {
            return await HttpGet("Client/Desktop/AllV2");
        }

        public async Task<ResultDtoV2> GetReaderDeviceList(int clientId)
        {
            // clientId is formatted straight into the path, e.g. 5 gives client/5/ReaderDevicesV2.
            return await HttpGet($"client/{clientId}/ReaderDevicesV2");
        }

        public async Task<ResultDtoV2> AddReaderDevice(ReaderDevice cihaz)
        {
            return await HttpPost("client/ReaderDeviceV2/add", cihaz);
        }

        public async Task<ResultDtoV2> UpdateReaderDevice(ReaderDevice cihaz)
        {
            return await HttpPut("client/ReaderDeviceV2/update", cihaz);
        }

        public async Task<ResultDtoV2> RemoveReaderDevice(Guid guidId)
        {
            // Guid interpolates in its default hyphenated form.
            return await HttpDelete($"client/ReaderDeviceV2/{guidId}");
        }

        public async Task<ResultDtoV2> AddReaderDeviceDoorTimes(List<ReaderDeviceDoorTime> kapiGecisSaatleri)
        {
            // The whole list is serialized as one JSON array and sent in a single POST.
            return await HttpPost("client/ReaderDeviceV2/AddDoorTimes", kapiGecisSaatleri);
        }

        public async Task<ResultDtoV2> GetReaderDeviceDoorTimes(Guid guidId)
        {
            return await HttpGet($"client/ReaderDeviceV2/{guidId}/DoorTimeAll");
        }

        /// <summary>
        /// Reports the kiosk's module name, version and user to the sync endpoint, and records the
        /// local time of the last successful check.
        /// </summary>
        public async Task<ResultDtoV2> CheckSync()
        {
            string _appVersion = GlobalSetting.AppVersion;
            string _UserName = GlobalSetting.AppSettings.Client.UserName;

            // Blank values are replaced by the word empty so both query parameters always carry a
            // value, e.g. a missing user name sends userName=empty.
            if (string.IsNullOrWhiteSpace(_appVersion)) _appVersion = "empty";
            if (string.IsNullOrWhiteSpace(_UserName)) _UserName = "empty";

            var response = await HttpGet("Sync/check-sync?startWith=Sync&moduleName=kiosk&moduleVersion=" + _appVersion + "&userName=" + _UserName);

            // LastSyncTime moves only on success, so a failed check leaves the previous timestamp
            // in place.
            if (response.Success)
            {
                GlobalSetting.LastSyncTime = DateTime.Now;
            }

            return response;
        }

        /// <summary>
        /// The sync methods below are path-only wrappers. Each GET carries the bearer token, and
        /// the shape of the payload inside ResultDtoV2 is decided by the server.
        /// </summary>
        internal async Task<ResultDtoV2> StudentDataServer()
        {
            return await HttpGet("sync/studentManager");
        }

        internal async Task<ResultDtoV2> AnnouncementDataServer()
        {
            return await HttpGet("sync/Sync-AnnouncemetData");
        }

        internal async Task<ResultDtoV2> ClassroomDataServer()
        {
            return await HttpGet("sync/Sync-Classroom");
        }

        internal async Task<ResultDtoV2> AppSettingsDataServer()
        {
            return await HttpGet("sync/Sync-AppSetting");
        }

        internal async Task<ResultDtoV2> ClassroomAnnouncementTimeIntervalsDataServer()
        {
            return await HttpGet("sync/Sync-ClassroomAnnouncementTimeIntervals");
        }

        internal async Task<ResultDtoV2> ClientsServerData()
        {
            return await HttpGet("sync/Sync-Clients");
        }

        internal async Task<ResultDtoV2> PersonnelsServerData()
        {
            return await HttpGet("sync/Sync-Personnels");
        }

        internal async Task<ResultDtoV2> StudentAnnouncementClassServerData()
        {
            return await HttpGet("sync/Sync-StudentAnnouncementClass");
        }

        /// <summary>
        /// Uploads movement records as a JSON array. The three movement posts differ only in
        /// endpoint and element type.
        /// </summary>
        internal async Task<ResultDtoV2> SyncStudentMovementSend(IEnumerable<StudentMovement> data)
        {
            return await HttpPost("sync/Sync-StudentMovement", data);
        }

        internal async Task<ResultDtoV2> SyncStudentMovementWithResponseSend(IEnumerable<StudentMovement> data)
        {
            return await HttpPost("sync/Sync-StudentMovementWithResponse", data);
        }

        internal async Task<ResultDtoV2> SyncStudentMovementResponsesSend(IEnumerable<StudentMovementResponse> data)
        {
            return await HttpPost("sync/Sync-StudentMovementResponse", data);
        }

        internal async Task<ResultDtoV2> StudentMovementUpdateCapturaImage(string guidId, string fileUrl)
        {
            // The anonymous type serializes with its property names as written, giving an object
            // with guidId and fileUrl fields.
            return await HttpPost("sync/Sync-StudentMovementUpdateCapturaImage", new
            {
                guidId,
                fileUrl
            });
        }

        internal async Task<ResultDtoV2> GetCreateDbSqlFile_Local()
        {
            return await HttpGet("admin/CreateDbSqlFile_local");
        }

        internal async Task<ResultDtoV2> DeleteReaderDeviceDoorTime(int id)
        {
            return await HttpDelete($"client/ReaderDeviceV2/DoorTime/{id}");
        }

        /// <summary>
        /// Reads Client.Token without a null check, so AppSettings.Client must be loaded first.
        /// Every caller invokes this inside its try block, so a NullReferenceException here comes
        /// back as a failed result rather than escaping.
        /// </summary>
        private static void AddAuthHeaders(HttpRequestMessage request)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", GlobalSetting.AppSettings.Client.Token);
        }

        /// <summary>
        /// Adds clientName only when a client with a non-blank SchoolCode is configured, so calls
        /// made before setup go out without it. AppSettings itself must still be non-null.
        /// </summary>
        private static void AddClientHeaders(HttpRequestMessage request)
        {
            if (GlobalSetting.AppSettings.Client != null && !string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.Client.SchoolCode))
            {
                request.Headers.Add("clientName", GlobalSetting.AppSettings.Client.SchoolCode);
            }
        }

        /// <summary>
        /// Posts to the socket host with the separate client. The clientName header is never added
        /// here, and the token is added only when useToken is true. A 2xx reply is deserialized and
        /// returned as is. Other statuses leave Success as a new ResultDtoV2 has it, with the
        /// reason phrase in Message and the raw body in Payload.
        /// </summary>
        public async Task<ResultDtoV2> HttpPostSocket(string url, object contentData, bool useToken = true)
        {
            ResultDtoV2 response = new ResultDtoV2();

            string _response = "";
            try
            {
                // Example: a SocketUrl of S and the path api/anons/anonsCardV2 give
                // S/api/anons/anonsCardV2.
                string fullUrl = GlobalSetting.SocketUrl + '/' + url;
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, fullUrl);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                if (useToken)
                {
                    AddAuthHeaders(request);
                }

                var data = JsonConvert.SerializeObject(contentData);
                request.Content = new StringContent(data, Encoding.UTF8, "application/json");

                HttpResponseMessage httpResponse = await _socketHttpClient.SendAsync(request);
                // The body is read before the status check so that it can be kept as Payload on
                // failure.
                _response = await httpResponse.Content.ReadAsStringAsync();

                if (httpResponse.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<ResultDtoV2>(_response);
                    return response;
                }
                Log.Error("HttpPostSocket IsSuccess_NO: {Url} - {Response} -> {Data}", fullUrl, $"{(int)httpResponse.StatusCode} {httpResponse.ReasonPhrase}", JsonConvert.SerializeObject(contentData));
                response.Message = httpResponse.ReasonPhrase;
                response.Payload = _response;
                return response;
            }
            catch (Exception ex)
            {
                // This log records the relative url rather than fullUrl. Payload receives the
                // exception object itself.
                Log.Error("HttpPostSocket Exception: {Url} - {Error} -> {Data}", url, JsonConvert.SerializeObject(ex), JsonConvert.SerializeObject(contentData));
                response.Message = ex.Message;
                response.Payload = ex;
                return response;
            }
        }

        /// <summary>
        /// Shared POST to the REST API with the same result contract as HttpPostSocket, plus the
        /// clientName header. The body can be any object Json.NET can serialize, including lists
        /// and anonymous types.
        /// </summary>
        public async Task<ResultDtoV2> HttpPost(string url, object contentData, bool useToken = true)
        {
            ResultDtoV2 response = new ResultDtoV2();
            // Built outside the try so that the exception log below can name the full address.
            string fullUrl = GlobalSetting.EndPointUrl + url;

            string _response = "";
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, fullUrl);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                if (useToken)
                {
                    AddAuthHeaders(request);
                }

                AddClientHeaders(request);

                var data = JsonConvert.SerializeObject(contentData);
                request.Content = new StringContent(data, Encoding.UTF8, "application/json");

                HttpResponseMessage httpResponse = await _httpClient.SendAsync(request);
                _response = await httpResponse.Content.ReadAsStringAsync();

                if (httpResponse.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<ResultDtoV2>(_response);
                    return response;
                }
                Log.Error("HttpPost IsSuccess_NO: {Url} - {Response} -> {Data}", fullUrl, $"{(int)httpResponse.StatusCode} {httpResponse.ReasonPhrase}", JsonConvert.SerializeObject(contentData));
                response.Message = httpResponse.ReasonPhrase;
                response.Payload = _response;
                return response;
            }
            catch (Exception ex)
            {
                Log.Error("HttpPost Exception: {Url} - {Error} -> {Data}", fullUrl, JsonConvert.SerializeObject(ex), JsonConvert.SerializeObject(contentData));
                response.Message = ex.Message;
                response.Payload = ex;
                return response;
            }
        }

        /// <summary>
        /// Works like HttpPost but uses PUT, and on failure it tries to surface the server's own
        /// error text.
        /// </summary>
        public async Task<ResultDtoV2> HttpPut(string url, object contentData, bool useToken = true)
        {
            ResultDtoV2 response = new ResultDtoV2();
            string fullUrl = GlobalSetting.EndPointUrl + url;

            string _response = "";
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, fullUrl);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                if (useToken)
                {
                    AddAuthHeaders(request);
                }

                AddClientHeaders(request);

                var data = JsonConvert.SerializeObject(contentData);
                request.Content = new StringContent(data, Encoding.UTF8, "application/json");

                HttpResponseMessage httpResponse = await _httpClient.SendAsync(request);
                _response = await httpResponse.Content.ReadAsStringAsync();

                if (httpResponse.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<ResultDtoV2>(_response);
                    return response;
                }

                Log.Error("HttpPut IsSuccess_NO: {Url} - {StatusCode} - {Body} -> {Data}", fullUrl, (int)httpResponse.StatusCode, _response, JsonConvert.SerializeObject(contentData));

                // Example: a 400 whose body parses to a ResultDtoV2 with a non-blank Message is
                // returned with Success forced to false. A plain-text body such as bad throws a
                // JsonException, which is swallowed, and the method falls through to produce "400
                // Bad Request: bad".
                if (!string.IsNullOrWhiteSpace(_response))
                {
                    try
                    {
                        var parsed = JsonConvert.DeserializeObject<ResultDtoV2>(_response);
                        if (parsed != null && !string.IsNullOrWhiteSpace(parsed.Message))
                        {
                            parsed.Success = false;
                            return parsed;
                        }
                    }
                    catch (JsonException) { }
                }

                // Reached when the body is blank, unparseable, or parses without a Message. The
                // status code, reason phrase and raw body are all folded into Message.
                response.Message = $"{(int)httpResponse.StatusCode} {httpResponse.ReasonPhrase}: {_response}";
                response.Payload = _response;
                return response;
            }
            catch (Exception ex)
            {
                Log.Error("HttpPut Exception: {Url} - {Error} -> {Data}", fullUrl, JsonConvert.SerializeObject(ex), JsonConvert.SerializeObject(contentData));
                response.Message = ex.Message;
                response.Payload = ex;
                return response;
            }
        }

        /// <summary>
        /// Every GET sends the bearer token; there is no useToken switch. The body is read only on
        /// success, so a failed status yields just the reason phrase with no Payload.
        /// </summary>
        public async Task<ResultDtoV2> HttpGet(string url)
        {
            ResultDtoV2 response = new ResultDtoV2();
            string fullUrl = GlobalSetting.EndPointUrl + url;

            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, fullUrl);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                AddAuthHeaders(request);
                AddClientHeaders(request);

                HttpResponseMessage httpResponse = await _httpClient.SendAsync(request);

                if (httpResponse.IsSuccessStatusCode)
                {
                    var content = await httpResponse.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<ResultDtoV2>(content);
                    return response;
                }

                Log.Error("HttpGet IsSuccess_NO: {Url} - {Response}", fullUrl, $"{(int)httpResponse.StatusCode} {httpResponse.ReasonPhrase}");
                response.Message = httpResponse.ReasonPhrase;
                return response;
            }
            catch (Exception ex)
            {
                Log.Error("HttpGet Exception: {Url} - {Error}", fullUrl, JsonConvert.SerializeObject(ex));
                response.Message = ex.Message;
                response.Payload = ex;
                return response;
            }
        }

        /// <summary>
        /// Private DELETE used by RemoveReaderDevice and DeleteReaderDeviceDoorTime. On failure it
        /// keeps the raw body as Payload, as HttpPost does.
        /// </summary>
        private async Task<ResultDtoV2> HttpDelete(string url, bool useToken = true)
        {
            ResultDtoV2 response = new ResultDtoV2();
            string fullUrl = GlobalSetting.EndPointUrl + url;

            string _response = "";
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, fullUrl);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                if (useToken)
                {
                    AddAuthHeaders(request);
                }

                AddClientHeaders(request);

                HttpResponseMessage httpResponse = await _httpClient.SendAsync(request);
                _response = await httpResponse.Content.ReadAsStringAsync();

                if (httpResponse.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<ResultDtoV2>(_response);
                    return response;
                }

                Log.Error("HttpDelete IsSuccess_NO: {Url} - {Response}", fullUrl, $"{(int)httpResponse.StatusCode} {httpResponse.ReasonPhrase}");
                response.Message = httpResponse.ReasonPhrase;
                response.Payload = _response;
                return response;
            }
            catch (Exception ex)
            {
                Log.Error("HttpDelete Exception: {Url} - {Error}", fullUrl, JsonConvert.SerializeObject(ex));
                response.Message = ex.Message;
                response.Payload = ex;
                return response;
            }
        }

    }
}
