/*
 * Contract for a card-reader and door-controller connection. It raises events for card reads, door
 * state, errors, connection changes and reader updates. Door commands return bool, and widgedId
 * selects the target, defaulting to 0.
 */
using KioskWinAppV2.Models;
using System;
using System.Threading.Tasks;

namespace KioskWinAppV2.Services.DeviceService.Abstract
{
    public interface IReaderConnectionService
    {
        ReaderDevice reader { get; }
        bool IsConnected { get; set; }

        event EventHandler<CardReadEventArgs> OnCardRead;
        event EventHandler OnDoorOpen;
        event EventHandler OnDoorClose;
        event EventHandler<ErrorEventArgs> OnError;
        event EventHandler OnConnected;
        event EventHandler OnDisconnected;
        event EventHandler OnReconnect;
        event EventHandler<UpdateReaderEventArgs> OnReaderUpdate;

        bool OpenDoor(byte widgedId = 0);
        bool CloseDoor(byte widgedId = 0);
        /// <summary>
        /// Opens the door and closes it again after miliSecond, which is 150 milliseconds by
        /// default.
        /// </summary>
        bool DoorOpenAndClose(int miliSecond = 150, byte widgedId = 0);

        Task<bool> DoorOpenAndCloseAsync(int miliSecond = 150, byte widgedId = 0);

        void Connect();
        void Disconnect();
        void PlaySound(byte replayCount = 1, byte widgedId = 0);
    }
}
