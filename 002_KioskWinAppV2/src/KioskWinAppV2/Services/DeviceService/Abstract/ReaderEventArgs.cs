using KioskWinAppV2.Models;
using System;

namespace KioskWinAppV2.Services.DeviceService.Abstract
{
    public class CardReadEventArgs : EventArgs
    {
        public string CardNumber { get; set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// The reader as discovery reports it now (for example at a new IP address).
    /// </summary>
    public class UpdateReaderEventArgs : EventArgs
    {
        public ReaderDevice Reader { get; set; }
    }
}
