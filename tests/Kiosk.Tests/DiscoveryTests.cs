using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using KioskWinAppV2.Services.DeviceService.Discovery;
using KioskWinAppV2.Views.Reader;
using Xunit;

namespace Kiosk.Tests
{
    /// <summary>
    /// A test that sends UDP broadcast: it runs only where loopback is the only network, in the
    /// network namespace the README's test command makes, and is skipped elsewhere.
    /// </summary>
    public sealed class LoopbackOnlyFactAttribute : FactAttribute
    {
        public LoopbackOnlyFactAttribute()
        {
            if (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up))
                Skip = "sends UDP broadcast: runs only inside the loopback-only network namespace of the test command";
        }
    }

    /// <summary>
    /// stubs/ReaderSimulator with UDP discovery, its output kept.
    /// </summary>
    public sealed class ReaderSimulatorProcess : IDisposable
    {
        private readonly Process _process;
        private readonly List<string> _lines = new List<string>();

        public ReaderSimulatorProcess()
        {
            var dll = Path.Combine(KioskServerFixture.RepositoryRoot(), "stubs", "ReaderSimulator", "bin", "Debug", "net10.0", "ReaderSimulator.dll");
            _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port 55555 --udp")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            });
            _process.OutputDataReceived += (s, e) => { lock (_lines) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
            Assert.True(Ui.WaitFor(() => Printed("discovery on UDP 55550"), 15000));
        }

        public bool Printed(string text)
        {
            lock (_lines)
                return _lines.Any(l => l != null && l.Contains(text));
        }

        public void Dispose()
        {
            try { _process.Kill(); } catch (InvalidOperationException) { }
        }
    }

    public class DiscoveryTests
    {
        [Fact]
        public void Device_announcements_are_parsed_and_others_rejected()
        {
            var info = RfidNetworkConfigurator.ParseDeviceInfo("SOLVEREN_INFO|mac=02:aa:bb:cc:dd:ee|ip=10.0.0.7|sn=255.255.255.0|dhcp=1|active=STATIC|name=KAPI|id=4|hb=5");
            Assert.Equal(("02AABBCCDDEE", "10.0.0.7", "DHCP", "KAPI", "4", 5), (info.MacAddress, info.IpAddress, info.Mode, info.DeviceName, info.Id, info.HeartbeatSec));
            Assert.True(info.IsDhcpFallbackToStatic);
            var config = RfidNetworkConfigurator.ParseDeviceInfo("cfg|MAC=112233445566|dhcp=0|hb=x");
            Assert.Equal(("STATIC", 0), (config.Mode, config.HeartbeatSec));
            Assert.False(config.IsDhcpFallbackToStatic);
            Assert.Null(RfidNetworkConfigurator.ParseDeviceInfo("SOLVEREN_SETACK|mac=112233445566"));
            Assert.Null(RfidNetworkConfigurator.ParseDeviceInfo("SOLVEREN_INFO"));
            Assert.Equal("10.0.0.9", RfidNetworkConfigurator.ParseDiscoveryMessage("SOLVEREN_INFO|mac=112233445566", IPAddress.Parse("10.0.0.9")).IpAddress);
        }

        [LoopbackOnlyFact]
        public void Discovery_keeps_a_reply_that_comes_after_a_quiet_poll()
        {
            var found = RfidNetworkConfigurator.DiscoverAsync(2000);
            Thread.Sleep(800);
            using (var device = new UdpClient())
            {
                var info = System.Text.Encoding.ASCII.GetBytes("SOLVEREN_INFO|mac=02AABBCCDDEE|ip=127.0.0.1|name=KAPI");
                device.Send(info, info.Length, "127.0.0.1", RfidNetworkConfigurator.UdpPort);
            }
            Assert.Equal("02AABBCCDDEE", Assert.Single(found.Result).MacAddress);
        }

        [Fact]
        public void The_search_screen_reports_an_address_that_does_not_answer_and_connects_and_disconnects_with_its_button()
        {
            var peer = new TcpListener(IPAddress.Loopback, 55555);
            peer.Start();
            // Not shown, so it starts no mDNS search.
            var form = Ui.Run(() => { var f = new SearchReaderForm(); _ = f.Handle; return f; });
            T Field<T>(string name) => (T)typeof(SearchReaderForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            void Connect(string ip) => Ui.Run(() =>
            {
                Field<TextBox>("txtIpAddress").Text = ip;
                typeof(SearchReaderForm).GetMethod("btnBaglan_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                return 0;
            });
            try
            {
                Connect("127.0.0.2");
                Assert.Equal(("Bağlan", true), Ui.Run(() => (Field<Button>("btnBaglan").Text, Field<TextBox>("txtIpAddress").Enabled)));

                Connect("127.0.0.1");
                using var device = peer.AcceptTcpClient();
                device.GetStream().Write(new byte[] { (byte)'O', (byte)'K' }, 0, 2);
                Assert.True(Ui.WaitFor(() => Ui.Run(() => Field<RichTextBox>("richTextBox1").Text).Contains("OK")));
                Connect("127.0.0.1");
                Assert.Equal("Bağlan", Ui.Run(() => Field<Button>("btnBaglan").Text));
                // The reader thread ends on its own: the run goes on.
                Thread.Sleep(500);
                Assert.Null(Field<TcpClient>("client"));
            }
            finally
            {
                peer.Stop();
                Ui.Run(() => { form.Dispose(); return 0; });
            }
        }

        [LoopbackOnlyFact]
        public void Configuration_is_answered_by_UDP_and_by_TCP()
        {
            using var reader = new ReaderSimulatorProcess();
            Assert.Equal("ok", RfidNetworkConfigurator.SetStaticViaUdpAsync("02:AA:BB:CC:DD:EE", "127.0.0.1", "255.0.0.0", "127.0.0.1", "127.0.0.1", "", "KA|PI", "", "", 4000).Result);
            Assert.True(Ui.WaitFor(() => reader.Printed("SOLVEREN_SET|mac=02AABBCCDDEE|dhcp=0|ip=127.0.0.1|sn=255.0.0.0|gw=127.0.0.1|dns=127.0.0.1|dns2=0.0.0.0|name=KA_PI|id=0 ->")));
            Assert.Equal("ok", RfidNetworkConfigurator.SetDhcpViaUdpAsync("02AABBCCDDEE", "KAPI", "3", "", 4000).Result);
            Assert.Equal("ok", RfidNetworkConfigurator.ResetViaUdpAsync("02AABBCCDDEE", "", 4000).Result);
            Assert.Equal("TIMEOUT", RfidNetworkConfigurator.ResetViaUdpAsync("112233445566", "", 500).Result);

            Assert.Equal("OK", RfidNetworkConfigurator.SetStaticAsync("127.0.0.1", "127.0.0.1", "255.0.0.0", "127.0.0.1", "127.0.0.1", "", "GIRIS", "8").Result);
            var read = RfidNetworkConfigurator.ParseDeviceInfo(RfidNetworkConfigurator.ReadConfigAsync("127.0.0.1").Result);
            Assert.Equal(("STATIC", "GIRIS", "8"), (read.Mode, read.DeviceName, read.Id));
            Assert.Equal("OK", RfidNetworkConfigurator.SetDhcpAsync("127.0.0.1", "GIRIS", "8").Result);
            Assert.Equal("OK", RfidNetworkConfigurator.ClearConfigAsync("127.0.0.1").Result);
            Assert.Equal("DHCP", RfidNetworkConfigurator.ParseDeviceInfo(RfidNetworkConfigurator.ReadConfigAsync("127.0.0.1").Result).Mode);
        }

        [LoopbackOnlyFact]
        public void The_discovery_screen_finds_the_reader_tests_it_and_hands_back_its_address()
        {
            using var reader = new ReaderSimulatorProcess();
            var form = Ui.Run(() =>
            {
                var f = new DeviceDiscoveryForm("127.0.0.1", 55555);
                f.Show();
                return f;
            });
            T Field<T>(string name) => (T)typeof(DeviceDiscoveryForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            void Click(string button) => Ui.Run(() => { Field<Button>(button).PerformClick(); return 0; });

            Assert.True(Ui.WaitFor(() => Ui.Run(() => Field<ListBox>("lstDevices").Items.Count) > 0));
            Click("btnConnect");
            Assert.True(Ui.WaitFor(() => reader.Printed("connected")));
            Click("btnPlaySound");
            Click("btnRelayOn");
            Click("btnRelayOff");
            Assert.True(Ui.WaitFor(() => reader.Printed("0x71 beep") && reader.Printed("0x40 relay on") && reader.Printed("0x41 relay off")));
            Ui.Run(() => { Field<NumericUpDown>("numHandshakeInterval").Value = 100; return 0; });
            Click("btnHandshake");
            Assert.True(Ui.WaitFor(() => reader.Printed("0x99 handshake")));
            Click("btnHandshake");

            Ui.Run(() => { Field<ListBox>("lstDevices").SelectedIndex = 0; return 0; });
            Click("btnSelectDevice");
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(("127.0.0.1", 55555), (form.SelectedIp, form.SelectedPort));
        }
    }
}
