-- The kiosk's local SQLite database (SolveRen.db). The server hands this script out at
-- admin/CreateDbSqlFile_local and KioskRepositorySqlite.CreateDatabase runs it.
CREATE TABLE IF NOT EXISTS Clients (
    Id INTEGER PRIMARY KEY,
    ClientType TEXT,
    ClassroomIds TEXT,
    LocationDescription TEXT,
    DisplayName TEXT,
    SettingJson TEXT,
    UserName TEXT,
    SchoolCode TEXT,
    SchoolFullName TEXT
);
CREATE TABLE IF NOT EXISTS Classrooms (
    Id INTEGER PRIMARY KEY,
    ClassroomName TEXT
);
CREATE TABLE IF NOT EXISTS AppSettings (
    Id INTEGER PRIMARY KEY,
    Name TEXT,
    Value TEXT
);
CREATE TABLE IF NOT EXISTS ClassroomAnnouncementTimeIntervals (
    Id INTEGER PRIMARY KEY,
    ClassroomId INTEGER,
    StartTime TEXT,
    EndTime TEXT
);
CREATE TABLE IF NOT EXISTS Personnels (
    Id INTEGER PRIMARY KEY,
    FullName TEXT,
    ImageUrl TEXT,
    PersonnelType TEXT,
    CardNumber TEXT,
    Password TEXT
);
CREATE TABLE IF NOT EXISTS StudentParents (
    StudentParentId INTEGER,
    StudentId INTEGER,
    StudentFullName TEXT,
    StudentImageUrl TEXT,
    StudentSoundUrl TEXT,
    ClassroomId INTEGER,
    ParentId INTEGER,
    ParentFullName TEXT,
    ParentImageUrl TEXT,
    CardNumber TEXT,
    Password TEXT
);
CREATE INDEX IF NOT EXISTS IX_StudentParents_CardNumber ON StudentParents (CardNumber);
CREATE TABLE IF NOT EXISTS StudentAnnouncementClasses (
    Id INTEGER PRIMARY KEY,
    StudentId INTEGER,
    ClassroomId INTEGER
);
CREATE TABLE IF NOT EXISTS StudentMovements (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    GuidId TEXT NOT NULL,
    StudentParentId INTEGER,
    ClassroomId INTEGER,
    MovementType TEXT,
    IsAnnouncement INTEGER,
    ReadType TEXT,
    CardNo TEXT,
    ImageGuidId TEXT,
    WebcamImageUrl TEXT,
    Transferred INTEGER NOT NULL DEFAULT 0,
    ProcessDate TEXT
);
CREATE TABLE IF NOT EXISTS StudentMovementResponses (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    StudentMovementId INTEGER,
    ClientId INTEGER,
    GuidId TEXT,
    Transferred INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS AppReports (
    ReportName TEXT PRIMARY KEY,
    UpdateTime TEXT
);
