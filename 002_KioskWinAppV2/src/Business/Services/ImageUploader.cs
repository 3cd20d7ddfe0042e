using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Business.Models.Dto;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using Newtonsoft.Json;
using Serilog;

namespace Business.Services
{
    /// <summary>
    /// Uploads captured photos in the background: each file goes to the web API's upload
    /// (POST EndPointUrl + "upload", multipart "file", answering the file's address), then the
    /// movement named by the file (its name is the movement's guid) gets that address.
    /// </summary>
    public class ImageUploader
    {
        private const int Attempts = 3;
        /// <summary>
        /// One HttpClient is shared by all workers; each request gives up after 30 s.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        /// <summary>
        /// Unbounded, so EnqueueImage never blocks.
        /// </summary>
        private readonly BlockingCollection<string> _queue = new BlockingCollection<string>();
        private readonly ClientManager _clientManager = new ClientManager();

        /// <summary>
        /// A workerCount of 0 or less starts no worker, and queued files are not taken.
        /// </summary>
        public ImageUploader(int workerCount)
        {
            for (int i = 0; i < workerCount; i++)
                new Thread(Work) { IsBackground = true, Name = "ImageUploader " + i }.Start();
        }

        public void EnqueueImage(string filePath) => _queue.Add(filePath);

        private void Work()
        {
            foreach (var path in _queue.GetConsumingEnumerable())
            {
                // Up to 3 tries per file, waiting 2, 4 and 6 s after each failure. After the last
                // try the file is only logged and the worker moves on.
                for (int attempt = 1; attempt <= Attempts; attempt++)
                {
                    try
                    {
                        var url = Upload(path).GetAwaiter().GetResult();
                        // A failure here repeats the upload too, so the same file can be sent more
                        // than once.
                        _clientManager.SyncStudentMovementSendServer(url).GetAwaiter().GetResult();
                        Log.Information("ImageUploader: {Path} -> {Url}", path, url);
                        break;
                    }
                    catch (Exception ex)
                    {
                        Log.Warning("ImageUploader {Attempt}/{Attempts} {Path}: {Message}", attempt, Attempts, path, ex.Message);
                        Thread.Sleep(2000 * attempt);
                    }
                }
            }
        }

        /// <summary>
        /// The file name is what follows the last '\' or '/'. For example, C:\Kiosk\Images\abc.jpg
        /// gives abc.jpg; a path with no separator is used whole.
        /// </summary>
        private static async Task<string> Upload(string path)
        {
            // The program writes the path with backslashes; the name is what follows the last one.
            var name = path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            using (var content = new MultipartFormDataContent())
            using (var file = new ByteArrayContent(File.ReadAllBytes(path)))
            {
                file.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                content.Add(file, "file", name);
                var request = new HttpRequestMessage(HttpMethod.Post, GlobalSetting.EndPointUrl + "upload") { Content = content };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", GlobalSetting.AppSettings.Client.Token);
                var response = await Http.SendAsync(request);
                var result = JsonConvert.DeserializeObject<ResultDtoV2>(await response.Content.ReadAsStringAsync());
                // A failed status, or an answer without Success and a Payload, throws, and Work
                // counts that as a failed attempt.
                if (!response.IsSuccessStatusCode || result == null || !result.Success || result.Payload == null)
                    throw new IOException($"{(int)response.StatusCode} {result?.Message}");
                // The Payload is the uploaded file's address as the server returns it.
                return result.Payload.ToString();
            }
        }
    }
}
