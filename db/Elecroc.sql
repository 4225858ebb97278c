-- Schema of the database "Elecroc" for SQLite, made from the LINQ to SQL mappings in 022_Common
-- (ElecrocDataContext and its entities; Resource and Job in src/Beldevo/Brabetra/DB).
-- Applied by the SQL Server stand-in (stubs/Beldevo/Brabetra/DB/ElecrocConnection.cs) when the database file is new.
-- Types: "Int NOT NULL IDENTITY" keys are INTEGER PRIMARY KEY AUTOINCREMENT; Int is INT, so that it reads back as Int32;
-- text columns compare case-insensitively, like SQL Server's default collation.
-- Foreign keys: those the associations mark IsForeignKey, with ON DELETE CASCADE / SET NULL where their DeleteRule says so.

CREATE TABLE Jobs (
    JobID INTEGER PRIMARY KEY AUTOINCREMENT,
    JobName NCHAR(128) COLLATE NOCASE NOT NULL,
    brdStatus INT NOT NULL DEFAULT 0
);

CREATE TABLE JTPs (
    JTPID INTEGER PRIMARY KEY AUTOINCREMENT,
    JTPName NCHAR(128) COLLATE NOCASE NOT NULL,
    JTPType TINYINT NOT NULL,
    JTPVersion NCHAR(64) COLLATE NOCASE NOT NULL,
    MachineName NCHAR(128) COLLATE NOCASE NOT NULL,
    WorkCLSID UNIQUEIDENTIFIER NOT NULL,
    SetUpCLSID UNIQUEIDENTIFIER NOT NULL,
    JTPStatus TINYINT NOT NULL,
    ErrDes NCHAR(1024) COLLATE NOCASE,
    XMLName NCHAR(128) COLLATE NOCASE NOT NULL,
    XMLLoc NCHAR(256) COLLATE NOCASE NOT NULL,
    Reserved INT NOT NULL,
    UnitDes NCHAR(1024) COLLATE NOCASE,
    Users NCHAR(1024) COLLATE NOCASE,
    usebalance INT,
    BalanceID INT
);

CREATE TABLE Nodes (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    JobID INT NOT NULL REFERENCES Jobs (JobID) ON DELETE CASCADE,
    NodeID INT NOT NULL,
    Alias NVARCHAR(150) COLLATE NOCASE NOT NULL,
    JtpID INT REFERENCES JTPs (JTPID) ON DELETE SET NULL,
    NodeType INT NOT NULL,
    BBox NCHAR(30) COLLATE NOCASE NOT NULL,
    Status INT NOT NULL,
    Tag NTEXT
);
CREATE INDEX IX_Nodes_JobID ON Nodes (JobID);

CREATE TABLE NodeChain (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Parent INT NOT NULL REFERENCES Nodes (ID),
    Child INT NOT NULL REFERENCES Nodes (ID) ON DELETE CASCADE
);
CREATE INDEX IX_NodeChain_Parent ON NodeChain (Parent);
CREATE INDEX IX_NodeChain_Child ON NodeChain (Child);

-- NodeID has no constraint: resources outside any node carry NodeID 0 or -1 (057 restore, 005 stores, 023).
CREATE TABLE Resources (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(512) COLLATE NOCASE NOT NULL,
    Type TINYINT NOT NULL,
    NodeID INT NOT NULL,
    JobID INT NOT NULL,
    Inx INT NOT NULL,
    Status INT NOT NULL,
    UpdateStamp BIGINT,
    DisplayInfo NVARCHAR(1024) COLLATE NOCASE,
    Tag NTEXT
);
CREATE INDEX IX_Resources_NodeID ON Resources (NodeID);
CREATE INDEX IX_Resources_JobID ON Resources (JobID);
CREATE INDEX IX_Resources_Name ON Resources (Name);

CREATE TABLE NodeResIn (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NodeID INT NOT NULL REFERENCES Nodes (ID),
    ResID INT NOT NULL REFERENCES Resources (ID) ON DELETE CASCADE,
    Inx INT NOT NULL,
    ResStamp BIGINT
);
CREATE INDEX IX_NodeResIn_NodeID ON NodeResIn (NodeID);
CREATE INDEX IX_NodeResIn_ResID ON NodeResIn (ResID);

CREATE TABLE Depends (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Source INT NOT NULL REFERENCES Resources (ID),
    Destination INT NOT NULL REFERENCES Resources (ID) ON DELETE CASCADE,
    SourceStamp BIGINT
);
CREATE INDEX IX_Depends_Source ON Depends (Source);
CREATE INDEX IX_Depends_Destination ON Depends (Destination);

CREATE TABLE Process (
    ProcessID INTEGER PRIMARY KEY AUTOINCREMENT,
    JobID INT NOT NULL,
    SubmitTime DATETIME NOT NULL,
    EndTime DATETIME,
    Priority TINYINT NOT NULL,
    UpdatePrioTime DATETIME NOT NULL,
    OpsCount INT NOT NULL,
    CancelTag TINYINT NOT NULL,
    ErrorTag TINYINT NOT NULL,
    FinishTag TINYINT NOT NULL,
    Reserved INT NOT NULL,
    FromWhich INT NOT NULL,
    ParentProcID INT REFERENCES Process (ProcessID)
);

CREATE TABLE Oper (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    JobID INT NOT NULL,
    ProcessID INT NOT NULL REFERENCES Process (ProcessID),
    OperID INT NOT NULL,
    JTPID INT NOT NULL,
    SubmitTime DATETIME NOT NULL,
    Progress CHAR(64) COLLATE NOCASE,
    Status TINYINT NOT NULL,
    Priority TINYINT NOT NULL,
    UpdatePrioTime DATETIME NOT NULL,
    Reserved INT NOT NULL,
    OverTime DATETIME
);

CREATE TABLE Account (
    UserID INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName NVARCHAR(60) COLLATE NOCASE NOT NULL,
    UserPassword NCHAR(80) NOT NULL,
    UserRole NVARCHAR(256) COLLATE NOCASE NOT NULL,
    UserComment NVARCHAR(1024) COLLATE NOCASE,
    UserCreateTime DATETIME NOT NULL,
    UserLastModifyTime DATETIME,
    UserOnline TINYINT NOT NULL,
    UserPermission NVARCHAR(512) COLLATE NOCASE
);

-- FontID is an identity that is not the key: the trigger numbers it.
CREATE TABLE Fonts (
    FontID INT,
    FontName CHAR(128) COLLATE NOCASE NOT NULL,
    FontType CHAR(32) COLLATE NOCASE NOT NULL,
    PRIMARY KEY (FontName, FontType)
);
CREATE TRIGGER Fonts_FontID AFTER INSERT ON Fonts WHEN NEW.FontID IS NULL
BEGIN
    UPDATE Fonts SET FontID = (SELECT IFNULL(MAX(FontID), 0) + 1 FROM Fonts) WHERE rowid = NEW.rowid;
END;

-- The fonts a normaliser found missing (IFontEvent.AddLackFont), oldest first, and how many of them are
-- kept (LackFontSetup.MaxNum; 021's LimitAbsentFont deletes the oldest beyond it). Read with plain SQL.
CREATE TABLE LackFonts (
    LackFont INTEGER PRIMARY KEY AUTOINCREMENT,
    LackFontName NCHAR(128) COLLATE NOCASE NOT NULL
);
CREATE TABLE LackFontSetup (
    MaxNum INT NOT NULL
);
INSERT INTO LackFontSetup (MaxNum) VALUES (1000);

CREATE TABLE Store (
    StoreID INTEGER PRIMARY KEY AUTOINCREMENT,
    JobID INT NOT NULL,
    Path NVARCHAR(256) COLLATE NOCASE NOT NULL,
    Name NVARCHAR(256) COLLATE NOCASE NOT NULL,
    Creator NVARCHAR(256) COLLATE NOCASE NOT NULL,
    CreateTime DATETIME NOT NULL,
    Description NVARCHAR(1024) COLLATE NOCASE,
    [Index] TINYINT NOT NULL
);

CREATE TABLE StoreResource (
    StoreResourceID INTEGER PRIMARY KEY AUTOINCREMENT,
    JobID INT NOT NULL,
    StoreID INT NOT NULL REFERENCES Store (StoreID),
    ResID INT NOT NULL REFERENCES Resources (ID),
    StoredUser NVARCHAR(256) COLLATE NOCASE NOT NULL,
    StoredTime DATETIME NOT NULL,
    StoredCount SMALLINT NOT NULL
);

-- The run information of a process that 055's support bundle (RunInfo.xml) takes; in no LINQ to SQL
-- mapping; the coordinator stand-in writes it (the columns besides ProcessID are chosen: when and where it ran).
CREATE TABLE RunInfo (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    ProcessID INT NOT NULL,
    MachineName NCHAR(128) COLLATE NOCASE,
    StartTime DATETIME,
    EndTime DATETIME,
    Info NTEXT
);
CREATE INDEX IX_RunInfo_ProcessID ON RunInfo (ProcessID);
-- the ink-saving report of a page (033's InkSaveProc): ink coverage of each process colour with and without ink saving
CREATE TABLE InkSaveReport (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    ResID NVARCHAR(256) COLLATE NOCASE,
    SrcResID NVARCHAR(64) COLLATE NOCASE,
    ResName NVARCHAR(512) COLLATE NOCASE,
    FileName NVARCHAR(512) COLLATE NOCASE,
    OPTime NVARCHAR(32) COLLATE NOCASE,
    Ink_C FLOAT, Ink_M FLOAT, Ink_Y FLOAT, Ink_K FLOAT,
    NoInk_C FLOAT, NoInk_M FLOAT, NoInk_Y FLOAT, NoInk_K FLOAT
);
