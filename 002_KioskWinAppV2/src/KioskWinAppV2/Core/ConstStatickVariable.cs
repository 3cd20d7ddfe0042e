/*
 * Holds the fixed client-type names; ClientManager passes ClientTypeSinif when it looks up
 * classroom clients in the local database.
 */
namespace KioskWinAppV2.Core
{
    public static class ConstStatickVariable
    {
        public const string DesktopKioskType = "DesktopKiosk";
        public const string ClassroomDesktopType = "classroomDesktop";
        public const string WebPanelType = "WebPanel";
        public const string DesktopClientType = "DesktopClient";
        public const string ClientTypeSinif = "Sınıf";
    }
}
