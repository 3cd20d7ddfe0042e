namespace KioskWinAppV2.Services.DeviceService.Discovery
{
    /// <summary>
    /// A reader as it describes itself (SOLVEREN_INFO or CFG fields). Mode is the configured
    /// addressing, "DHCP" or "STATIC"; Active is the addressing it runs on now.
    /// </summary>
    public class RfidDeviceInfo
    {
        public string MacAddress { get; set; }
        public string IpAddress { get; set; }
        public string Subnet { get; set; }
        public string Gateway { get; set; }
        public string Dns { get; set; }
        public string Dns2 { get; set; }
        public string Mode { get; set; }
        public string Active { get; set; }
        public string DeviceName { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
        public string Model { get; set; }
        public int HeartbeatSec { get; set; }

        /// <summary>
        /// Set to DHCP but running on its fallback static address (no lease was had).
        /// </summary>
        public bool IsDhcpFallbackToStatic =>
            Mode == "DHCP" && string.Equals(Active, "STATIC", StringComparison.OrdinalIgnoreCase);
    }
}
