/*
 * Reads a JSON array into ReaderDevice objects, ignoring JSON nulls so those properties keep their
 * default values.
 */
using System.Collections.Generic;
using KioskWinAppV2.Models;
using Newtonsoft.Json;

namespace KioskWinAppV2.Utils
{
    public static class ReaderDeviceJson
    {
        public static readonly JsonSerializerSettings Settings = new()
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        public static List<ReaderDevice>? DeserializeList(string json) =>
            JsonConvert.DeserializeObject<List<ReaderDevice>>(json, Settings);
    }
}
