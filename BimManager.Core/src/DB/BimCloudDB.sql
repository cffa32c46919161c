-- Tables of the BIM cloud databases that the repositories read and write.
-- Project and Document keep CustomData in the column ViExtendedProperties.
CREATE TABLE dbo.Customer (
    CustomerId          INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name                NVARCHAR(100) NOT NULL,
    DefaultBimCircleId  INT NULL,
    PartyGUID           UNIQUEIDENTIFIER NULL
);

CREATE TABLE dbo.BimCircle (
    BimCircleId    INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name           NVARCHAR(100) NOT NULL,
    CustomerId     INT NOT NULL,
    PlanId         INT NOT NULL,
    IsActive       BIT NOT NULL DEFAULT 1,
    BimCircleGUID  UNIQUEIDENTIFIER NULL
);

CREATE TABLE dbo.AppUser (
    UserId             INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PasswordHash       NVARCHAR(200) NOT NULL,
    Email              NVARCHAR(200) NULL,
    IsActive           BIT NOT NULL DEFAULT 1,
    CustomerId         INT NOT NULL,
    PhoneNumber        NVARCHAR(20) NOT NULL,
    DisplayName        NVARCHAR(200) NOT NULL,
    SecurityClearance  INT NULL,
    PartyGUID          UNIQUEIDENTIFIER NOT NULL
);

CREATE TABLE dbo.Project (
    ProjectGUID                     UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    ProjectOriginId                 INT NOT NULL,
    ProjectTypeId                   INT NOT NULL,
    ProjectStatusId                 INT NOT NULL,
    Name                            NVARCHAR(100) NOT NULL,
    Number                          NVARCHAR(50) NOT NULL,
    BimCircleId                     INT NOT NULL,
    BuildingName                    NVARCHAR(200) NULL,
    ClientName                      NVARCHAR(200) NULL,
    RevitProject_Document_CreationGUID  UNIQUEIDENTIFIER NULL,
    RevitProject_NumberOfSaves          INT NULL,
    RevitProject_CreationTimeUtc        DATETIME2 NULL,
    RevitProject_LastWriteTimeUtc       DATETIME2 NULL,
    RevitProject_BuildingName           NVARCHAR(200) NULL,
    RevitProject_ClientName             NVARCHAR(200) NULL,
    RevitProject_Name                   NVARCHAR(200) NULL,
    RevitProject_Number                 NVARCHAR(50) NULL,
    RevitProject_ForgeCreationTimeUtc   DATETIME2 NULL,
    RevitProject_ForgeLastWriteTimeUtc  DATETIME2 NULL,
    RevitProject_Document_WorksharingCentralGUID                    UNIQUEIDENTIFIER NULL,
    RevitProject_Document_ProjectInformation_Document_CreationGUID  UNIQUEIDENTIFIER NULL,
    RevitProject_Document_ProjectInformation_VersionGuid            UNIQUEIDENTIFIER NULL,
    ViExtendedProperties            NVARCHAR(MAX) NULL,
    SourceIdentificationKeys        NVARCHAR(MAX) NULL
);

CREATE TABLE dbo.Document (
    DocumentGUID         UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name                 NVARCHAR(100) NULL,
    FileName             NVARCHAR(200) NULL,
    PredecessorGUID      UNIQUEIDENTIFIER NULL,
    VersionNumber        NVARCHAR(50) NULL,
    VersionNote          NVARCHAR(500) NULL,
    FileSizeBytes        BIGINT NULL,
    FileData             VARBINARY(MAX) NULL,
    BimCircleId          INT NOT NULL,
    DocumentTypeId       INT NULL,
    DocumentStatusId     INT NULL,
    DisciplineId         INT NULL,
    CreatedByPartyGUID   UNIQUEIDENTIFIER NULL,
    CreatedDateUtc       DATETIME2 NULL,
    ModifiedByPartyGUID  UNIQUEIDENTIFIER NULL,
    ModifiedDateUtc      DATETIME2 NULL,
    IsCurrentVersion     BIT NOT NULL DEFAULT 1,
    StoragePath          NVARCHAR(500) NULL,
    ChecksumSHA256       VARBINARY(50) NULL,
    MimeType             NVARCHAR(100) NULL,
    ViExtendedProperties NVARCHAR(MAX) NULL,
    Description          NVARCHAR(500) NULL
);
