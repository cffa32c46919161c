-- The log table that GarranoLogRepository.AddLog inserts into.
CREATE TABLE dbo.Log (
    LogId           INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Timestamp       DATETIME2 NOT NULL,
    LogStatus       NVARCHAR(MAX) NULL,
    LogType         NVARCHAR(MAX) NULL,
    LogLevel        NVARCHAR(MAX) NULL,
    Source          NVARCHAR(MAX) NULL,
    FileName        NVARCHAR(MAX) NULL,
    FileLineNumber  NVARCHAR(MAX) NULL,
    Application     NVARCHAR(MAX) NULL,
    MethodName      NVARCHAR(MAX) NULL,
    Detail          NVARCHAR(MAX) NULL,
    Description     NVARCHAR(MAX) NULL,
    AdditionalData  NVARCHAR(MAX) NULL,
    SystemInfo      NVARCHAR(MAX) NULL,
    ClientInfo      NVARCHAR(MAX) NULL,
    UserInfo        NVARCHAR(MAX) NULL,
    CombinedData    NVARCHAR(MAX) NULL
);
