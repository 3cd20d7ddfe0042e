/*
 * Nested data types for the announcement form: a per-device record for reader connections, a
 * response shape that sorts results into successful and unsuccessful lists, and a record tying a
 * school code to a client id and username. The shown types only hold values and contain no logic.
 */
using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using KioskWinApp.Events;
using KioskWinApp.Helper;
using KioskWinApp.Models;
using KioskWinApp.Services;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.Eventing.Reader;
using System.IO.Ports;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Security;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace KioskWinApp.Views
{
    public partial class frmAnnouncement : Form
    {
        /// <summary>
        /// One entry per reader device, holding whichever transport it uses: serial port, TCP
        /// client with its stream, or the PRILEREN reader library objects.
        /// </summary>
        public class ActiveDevice {
            public OkuyucuCihaz Device { get; set; }
            public System.IO.Ports.SerialPort serialPort { get; set; }
            public TcpClient tcpClient { get; set; }
            public System.Net.Sockets.NetworkStream stream { get; set; }
            public bool IsConnected { get; set; }  // Bağlantı durumunu takip edin
            /// <summary>
            /// A new instance starts this count at 1, not 0.
            /// </summary>
            public int ReconnectRetryCount { get; set; } = 1; // Yeniden bağlanma denemesi sayısı
            public PRILEREN.Reader PrilerenReader { get; set; }
            public PRILEREN.ReaderManager PrilerenReaderManager { get; set; }
            public int ImageIndex { get; set; }
        }
        /// <summary>
        /// All four arrays share the SuccessList element type. The Kiosk pair is kept apart from
        /// the other pair.
        /// </summary>
        private class ResponseDataDto
        {
            public SuccessList[] SuccessList { get; set; }
            public SuccessList[] UnSuccessList { get; set; }
            public SuccessList[] SuccessListKiosk { get; set; }
            public SuccessList[] UnSuccessListKiosk { get; set; }
        }
        private class SuccessList
        {
             /// <summary>
             /// Being a list, one entry can carry several user names against a single school code
             /// and movement.
             /// </summary>
             public List<string> ClientUserName { get; set; }
            public string SchoolCode { get; set; }  
            public ReceivedAnnouncement StudentMovement { get; set; }
        }
        /// <summary>
        /// Each instance holds a single client's school code, client id and username, despite the
        /// plural type name.
        /// </summary>
        private class ConnectedList {
            public string SchoolCode { get; set; }
            public string ClientId { get; set; }
            public string Username { get; set; }
        }
    }
}
