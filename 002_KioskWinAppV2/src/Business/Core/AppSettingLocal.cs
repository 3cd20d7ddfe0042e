namespace Business.Core
{
    /// <summary>
    /// The values the data layer works with, set by the program at start and after the settings
    /// change.
    /// </summary>
    public static class AppSettingLocal
    {
        /// <summary>
        /// The SQLite connection string of the local database ("Data Source=...SolveRen.db;").
        /// </summary>
        public static string ConnectionString { get; set; }
        public static string SchoolCode { get; set; }
        public static string ProductVersion { get; set; }
    }
}
