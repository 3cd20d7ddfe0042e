/*
 * Finds readers that advertise the "_raltevex._tcp.local." mDNS service, lets the user pick one,
 * optionally opens a raw TCP connection to watch its output, and closes with the chosen address.
 * Discovery runs when the form is shown and on the search button. Each host is logged in the rich
 * text box and listed as "IP / name", and picking an entry copies the IP into the text box. The
 * connect button toggles the TcpClient held in the client field. A background thread reads from
 * that connection and shows the text through AddMessage, which hands work to the UI thread.
 * Callers read selectedIp and selectedDeviceId after the form has closed.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using KioskWinAppV2.Services.DeviceService.Discovery;
using Zeroconf;

namespace KioskWinAppV2.Views.Reader
{
    public partial class SearchReaderForm : Form
    {

        /// <summary>
        /// Shared by the UI thread and the reader thread; the reader loop stops once this field is
        /// null.
        /// </summary>
        TcpClient client = null;
        NetworkStream stream = null;

        /// <summary>
        /// Set only in btnClose_Click: the IP from the text box, and the text after '/' in the
        /// selected list entry, which is the display name, or empty.
        /// </summary>
        public string selectedIp = "";
        public string selectedDeviceId = "";
        public SearchReaderForm()
        {
            InitializeComponent();
        }

        private async Task SearchReaderAsync()
        {
            try
            {
                btnCihazAra.Enabled = false;
                listBox1.Items.Clear();
                // The await resumes on the UI thread, so the list and button below are changed on
                // that thread.
                var discoveredRaltevexHosts = await ZeroconfResolver.ResolveAsync("_raltevex._tcp.local.", retries: 2, retryDelayMilliseconds: 2000);

                btnCihazAra.Enabled = false;


                foreach (var resp in discoveredRaltevexHosts)
                {
                    AddMessage(resp.Id + System.Environment.NewLine);
                    AddMessage(resp.DisplayName + System.Environment.NewLine);
                    AddMessage(resp.IPAddress + System.Environment.NewLine);

                    string text = resp.IPAddress + " / " + resp.DisplayName;
                    listBox1.Items.Add(text);

                    foreach (var svc in resp.Services)
                    {
                        AddMessage(svc.Key + " -- " + svc.Value + System.Environment.NewLine);
                    }

                    AddMessage("-----item end------" + System.Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                AddMessage(ex.Message);
            }
            finally
            {
                // Re-enables search whether discovery finished or threw.
                btnCihazAra.Enabled = true;
            }


        }

        private void AddMessage(string message)
        {
            // Calls from the reader thread are sent to the UI thread, where this method runs again
            // and takes the else branch.
            if (richTextBox1.InvokeRequired)
            {
                richTextBox1.Invoke((Action<string>)AddMessage, message);
            }
            else
            {
                richTextBox1.AppendText(message + Environment.NewLine);
            }
        }

        private void btnCihazAra_Click(object sender, EventArgs e)
        {
            // Not awaited; SearchReaderAsync catches its own exceptions and logs them.
            SearchReaderAsync();
        }

        private void btnBaglan_Click(object sender, EventArgs e)
        {
            // A second press disconnects. The client field becomes null, which ends the reader
            // thread's loop.
            if (client != null && client.Connected)
            {
                client.Close();
                Thread.Sleep(150);// bağlantının kapanmasını bekletiyoruz
                client = null;
                stream.Close();
                btnBaglan.Text = "Bağlan";
                txtIpAddress.Enabled = true;
                return;
            }

            int port = RfidNetworkConfigurator.TcpPort;

            client = new TcpClient();
            try
            {
                // Connect blocks the UI thread until it connects or throws.
                client.Connect(txtIpAddress.Text.Trim(), port);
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
            Thread receiveThread = new Thread(new ParameterizedThreadStart(ReadResponse)) { IsBackground = true };
            // The thread receives this connection's client, so it checks its own connection rather
            // than a later one stored in the field.
            receiveThread.Start(client);
            AddMessage($"Connected to:  {txtIpAddress.Text}:{port}\r\n");
            btnBaglan.Text = "Bağlantıyı Kapat";
            txtIpAddress.Enabled = false;
        }

        private void ReadResponse(object arg)
        {
            StringBuilder sb = new StringBuilder();
            bool timeOutEventCheck = false;
            DateTime lastDataTime = DateTime.Now;

            // The thread's own client is read; the field turning null (the connect button closed
            // the connection, or the form closed) ends the loop as well.
            TcpClient readClient = (TcpClient)arg;
            // The loop runs while the field is set, and while the connection is open or no timeout
            // has been flagged; when connected with no data it spins without sleeping.
            while (client != null && (readClient.Connected || !timeOutEventCheck))
            {
                if (!readClient.Connected)
                {
                    // After 5 seconds with no data on a dropped connection, the typed address is
                    // pinged. A failed ping flags a timeout and ends the loop; a reply restarts
                    // the 5-second wait.
                    if (DateTime.Now > lastDataTime.AddSeconds(5))
                    {
                        Ping x = new Ping();
                        PingReply reply = x.Send(txtIpAddress.Text);
                        if (reply.Status != IPStatus.Success)
                        {
                            AddMessage("Connection refused\n");
                            timeOutEventCheck = true;
                        }
                        else
                        {
                            lastDataTime = DateTime.Now;
                        }
                    }
                }
                else
                {
                    if (!stream.DataAvailable) continue;
                    // The short pause lets more of a burst arrive before the stream is drained.
                    Thread.Sleep(50);
                    lastDataTime = DateTime.Now;

                    while (stream.DataAvailable)
                    {
                        byte[] readBuffer = new byte[1024];
                        int count = stream.Read(readBuffer, 0, 1024);

                        char[] charBuffer = new char[1024];
                        ASCIIEncoding ascii = new ASCIIEncoding();
                        // ASCII maps each byte to one char, so the first count chars of charBuffer
                        // match the bytes read.
                        ascii.GetDecoder().GetChars(readBuffer, 0, count, charBuffer, 0);

                        sb.Append(charBuffer, 0, count);

                        //Update GUI:
                        AddMessage(sb.ToString());
                        sb.Clear();
                    }
                }
            }

            if (timeOutEventCheck)
            {
                AddMessage("A timeout occured\n");
                stream.Close();
                readClient.Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            selectedIp = txtIpAddress.Text.Trim();

            string selectedItem = listBox1.SelectedItem?.ToString() ?? "";
            // With no selection or no '/' in the entry, the device id stays empty, but the form
            // can still close with a typed IP.
            selectedDeviceId = selectedItem.Contains('/') ? selectedItem.Split('/')[1].Trim() : "";

            if (string.IsNullOrWhiteSpace(selectedIp))
            {
                MessageBox.Show("İp seçimi yapmadınız ");
                return;
            }
            this.Close();
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With an empty list there is no SelectedItem to read.
            if (listBox1.Items.Count == 0)
            {
                return;
            }
            if (listBox1.SelectedItem.ToString().Contains('/'))
            {
                txtIpAddress.Text = listBox1.SelectedItem.ToString().Split('/')[0].Trim();
                return;
            }
            // Entries without '/' are used whole as the address.
            txtIpAddress.Text = listBox1.SelectedItem.ToString().Trim();
        }

        private void SearchReaderForm_Shown(object sender, EventArgs e)
        {
            // Discovery starts each time the form is shown.
            SearchReaderAsync();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Closing the connection ends the reader thread.
            client?.Close();
            // Setting the field to null also ends the reader loop if the thread is still running.
            client = null;
            base.OnFormClosed(e);
        }
    }
}
