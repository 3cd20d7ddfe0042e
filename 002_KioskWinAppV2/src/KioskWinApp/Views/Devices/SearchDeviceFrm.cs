/*
 * Finds devices that advertise the "_raltevex._tcp.local." service over multicast DNS and lists
 * each one as "IP / name". It can also open a raw TCP connection on port 55555 to the entered host
 * and log what the device sends. A search starts when the form is first shown, and picking an
 * entry copies its address into the IP box. Connecting starts a background thread that shares the
 * client and stream fields and writes decoded text to the log through AddMessage. The select
 * button copies the address and entry name into public fields before closing.
 */
using Zeroconf;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace KioskWinApp.Views.Devices
{
    public partial class SearchDeviceFrm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// This form fills it only in btnClose_Click; it stays empty if the form is closed any
        /// other way.
        /// </summary>
        public string selectedIp = "";
        /// <summary>
        /// Holds the text after the first '/' of the selected entry, which for discovered devices
        /// is the display name, not resp.Id.
        /// </summary>
        public string selectedDeviceId = "";
        public SearchDeviceFrm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The button stays disabled while the resolve is awaited so a second search cannot
        /// overlap, and finally re-enables it even when resolution throws.
        /// </summary>
        private async void btnCihazAra_Click(object sender, EventArgs e)
        {
            try
            {
                this.btnCihazAra.Enabled = false;
                // Each search replaces the list rather than appending to it; the log box is not
                // cleared.
                this.listBox1.Items.Clear();
                this.btnCihazAra.Enabled = false;

                // The loop starts only after the whole resolve completes; if no host answers, the
                // list stays empty and nothing is logged.
                foreach (var resp in await ZeroconfResolver.ResolveAsync("_raltevex._tcp.local."))
                {
                    AddMessage(resp.Id + Environment.NewLine);
                    AddMessage(resp.DisplayName + Environment.NewLine);
                    AddMessage(resp.IPAddress + Environment.NewLine);
                    string item = resp.IPAddress + " / " + resp.DisplayName;
                    this.listBox1.Items.Add(item);
                    foreach (var service in resp.Services)
                    {

                        AddMessage(service.Key + " -- " + service.Value + Environment.NewLine);
                    }

                    AddMessage("-----item end------" + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                AddMessage(ex.Message);
            }
            finally
            {
                this.btnCihazAra.Enabled = true;
            }

        }

        /// <summary>
        /// Callable from the reader thread as well as the UI thread; every message gets a trailing
        /// newline, so callers that add their own produce blank lines.
        /// </summary>
        private void AddMessage(string message)
        {
            if (this.richTextBox1.InvokeRequired)
            {

                // Invoke re-enters this method on the UI thread, which adds the newline.
                richTextBox1.Invoke(new Action<string>(AddMessage), message);
            }
            else
            {
                richTextBox1.AppendText(message + Environment.NewLine);
                richTextBox1.ScrollToCaret();
            }
        }

        private void SearchDeviceFrm_Shown(object sender, EventArgs e)
        {
            // PerformClick raises the search button's Click handler, so discovery begins as soon
            // as the form appears.
            btnCihazAra.PerformClick();
        }

        /// <summary>
        /// Toggles the link: when connected it closes it and unlocks the inputs, otherwise it
        /// connects.
        /// </summary>
        private void btnBaglan_Click(object sender, EventArgs e)
        {
            if (client != null && client.Connected)
            {
                client.Close();
                Thread.Sleep(150);
                // The reader thread's loop ends once this field is null.
                client = null;
                stream.Close();
                this.btnBaglan.Text = "Bağlan";
                this.txtIpAddress.Enabled = comCihazTip.Enabled = true;
                return;
            }
            // The port is fixed; Connect(string, int) resolves host names, so the box may hold an
            // IP or a DNS name.
            Int32 port = 55555;
            client = new TcpClient();
            try
            {
                // Connect is synchronous and blocks the UI thread until it succeeds or fails.
                client.Connect(this.txtIpAddress.Text.Trim(), port);
            }
            catch (SocketException ex)
            {
                // An address that does not answer leaves the form as it was, not connected.
                client.Close();
                client = null;
                AddMessage(ex.Message);
                return;
            }
            stream = client.GetStream();
            stream.ReadTimeout = 2000;
            // The thread gets this connection's client as its argument, so a later reconnect
            // starts a fresh thread with its own client; as a background thread it does not keep
            // the process alive.
            Thread t = new Thread(new ParameterizedThreadStart(ReadResponse)) { IsBackground = true };
            t.Start(client);
            AddMessage(String.Format("Connected to: {0}-{1}:{2}\r\n", comCihazTip.Text, this.txtIpAddress.Text, port));
            this.btnBaglan.Text = "Bağlantıyı Kapat";
            // The address and device type are locked while connected, so the logged target matches
            // the open link.
            this.txtIpAddress.Enabled = comCihazTip.Enabled = false;
        }

        void ReadResponse(object arg)
        {

            StringBuilder response = new StringBuilder();
            Boolean ContinueLooping = false;
            DateTime StartTime = DateTime.Now;
            // Runs while the client is connected, and also keeps looping after a disconnect until
            // a failed ping sets ContinueLooping, so a dropped link is retried by ping every five
            // seconds. The thread's own client is read; the field turning null (the connect
            // button closed the link, or the form closed) ends the loop.
            TcpClient readClient = (TcpClient)arg;
            while (client != null && (readClient.Connected || ContinueLooping == false))
            {
                if (readClient.Connected == true)
                {
                    if (stream.DataAvailable == true)
                    {
                        // The short pause lets more of a reply arrive, so a message split across
                        // packets is more likely read in one pass.
                        Thread.Sleep(50);
                        // Resetting StartTime makes the ping schedule count from the last data
                        // received.
                        StartTime = DateTime.Now;
                        while (stream.DataAvailable == true)
                        {
                            Byte[] bytesToRead = new Byte[1024];
                            int count = stream.Read(bytesToRead, 0, 1024);
                            Char[] chars = new Char[1024];
                            // ASCII gives one char per byte, so count chars match count bytes;
                            // bytes above 127 decode as '?'.
                            System.Text.Decoder d = System.Text.Encoding.ASCII.GetDecoder();
                            // Only the bytes Read returned are decoded and appended.
                            d.GetChars(bytesToRead, 0, count, chars, 0);
                            response.Append(chars, 0, count);
                            // Each chunk of up to 1024 bytes is logged as its own message before
                            // the builder is cleared.
                            AddMessage(response.ToString());
                            response.Clear();
                        }
                    }
                }
                else
                {
                    // 5 second break between ping attempts
                    if (DateTime.Now > StartTime.AddSeconds(5))
                    {
                        Ping pingSender = new Ping();
                        PingReply reply = pingSender.Send(txtIpAddress.Text);
                        if (reply.Status != IPStatus.Success)
                        {
                            AddMessage("Connection refused\n");
                            // The link is already down here, so setting this flag ends the loop.
                            ContinueLooping = true;
                        }
                        else
                            StartTime = DateTime.Now;
                    }
                }
            }
            // This cleanup runs only after a failed ping; a loop ended by the field turning null
            // skips it.
            if (ContinueLooping == true)
            {
                AddMessage("A timeout occured\n");
                stream.Close();
                readClient.Close();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Closing the connection ends the reader thread.
            client?.Close();
            client = null;
            base.OnFormClosed(e);
        }

        TcpClient client;
        NetworkStream stream;
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listBox1.SelectedItem == null)
            {
                return;
            }
            // Discovered entries contain '/', so only the IP before it is copied; any other entry
            // is used whole.
            if (this.listBox1.SelectedItem.ToString().Contains('/'))
            {
                this.txtIpAddress.Text = this.listBox1.SelectedItem.ToString().Split('/')[0].Trim();
            }
            else
            {
                this.txtIpAddress.Text = this.listBox1.SelectedItem.ToString().Trim();
            }

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            selectedIp = this.txtIpAddress.Text.Trim();
            // With nothing selected this is an empty string; otherwise it is the text after the
            // first '/'.
            selectedDeviceId = this.listBox1.SelectedItem != null ? this.listBox1.SelectedItem.ToString().Split('/')[1].Trim() : "";

            // Both fields are assigned before this check, so an empty IP leaves them set while the
            // form stays open.
            if (string.IsNullOrWhiteSpace(selectedIp))
            {
                MessageBox.Show("İp seçimi yapmadınız ");
                return;
            }
            // Closing runs OnFormClosed, which closes any open connection.
            this.Close();
        }
    }
}
