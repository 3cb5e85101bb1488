-- Schema of the Rentara base tables (PostgreSQL), as the SQL of the repositories (src/Rentara/Repository) uses them.
-- The code was written for SQL Server; what its dialect needs is at the end of this file.

CREATE TABLE BASE_Users (
    userId           SERIAL PRIMARY KEY,
    userLoginName    VARCHAR(255) NOT NULL,
    userPassWord     VARCHAR(255),
    userEmailAddress VARCHAR(255),
    userDisplayName  VARCHAR(255),
    userFirstName    VARCHAR(255),
    userLastName     VARCHAR(255),
    userCreateDate   TIMESTAMP,
    userIsActive     TIMESTAMP,
    userDeleteDate   TIMESTAMP,
    userLdapID       INT
);

CREATE TABLE BASE_Roles (
    roleId   SERIAL PRIMARY KEY,
    roleName VARCHAR(255) NOT NULL UNIQUE
);

CREATE TABLE BASE_Users_Roles (
    userId INT NOT NULL,
    roleId INT NOT NULL,
    PRIMARY KEY (userId, roleId)
);

CREATE TABLE BASE_UserGroupTypes (
    userGroupTypeId   INT PRIMARY KEY,
    userGroupTypeName VARCHAR(255)
);

-- userGroupId is given by the code (MAX + 1); the root group has id 0 and a parent that does not exist.
CREATE TABLE BASE_UserGroups (
    userGroupId        INT PRIMARY KEY,
    userGroupName      VARCHAR(255),
    userGroupDesc      VARCHAR(1000),
    userGroupType      INT NOT NULL,
    userGroupParent    INT NOT NULL,
    userGroupSortOrder INT NOT NULL DEFAULT 0,
    userGroupValidTo   TIMESTAMP
);

CREATE TABLE BASE_UserGroups_Roles (
    userGroupId INT NOT NULL,
    roleId      INT NOT NULL,
    PRIMARY KEY (userGroupId, roleId)
);

CREATE TABLE BASE_Users_UserGroups (
    userId      INT NOT NULL,
    userGroupId INT NOT NULL,
    PRIMARY KEY (userId, userGroupId)
);

CREATE TABLE BASE_Attributes (
    attributeId          SERIAL PRIMARY KEY,
    attributeTypeId      INT NOT NULL DEFAULT 1,
    attributeName        VARCHAR(255),
    attributeDescription VARCHAR(1000),
    attributeOrder       INT NOT NULL DEFAULT 0
);

CREATE TABLE BASE_UserAttributes (
    userId         INT NOT NULL,
    attributeId    INT NOT NULL,
    attributeValue VARCHAR(4000),
    PRIMARY KEY (userId, attributeId)
);

CREATE TABLE BASE_Resources (
    ResourceClass    VARCHAR(255) NOT NULL,
    ResourceName     VARCHAR(255) NOT NULL,
    ResourceLanguage VARCHAR(20) NOT NULL DEFAULT '',
    ResourceValue    VARCHAR(4000),
    PRIMARY KEY (ResourceClass, ResourceName, ResourceLanguage)
);

CREATE TABLE BASE_LargeResources (
    ResourceClass    VARCHAR(255) NOT NULL,
    ResourceName     VARCHAR(255) NOT NULL,
    ResourceLanguage VARCHAR(20) NOT NULL DEFAULT '',
    ResourceValue    TEXT,
    PRIMARY KEY (ResourceClass, ResourceName, ResourceLanguage)
);

CREATE TABLE BASE_ResourceGroups (
    resourceGroupId INT PRIMARY KEY,
    appName         VARCHAR(255),
    groupType       INT NOT NULL DEFAULT 0,
    sortOrder       INT NOT NULL DEFAULT 0
);

CREATE TABLE BASE_ResourceGroups_Names (
    resourceGroupId   INT NOT NULL,
    resourceLanguage  VARCHAR(20) NOT NULL DEFAULT '',
    resourceGroupName VARCHAR(255),
    PRIMARY KEY (resourceGroupId, resourceLanguage)
);

CREATE TABLE BASE_ResourceTables (
    resourceTableId       INT PRIMARY KEY,
    tableName             VARCHAR(255) NOT NULL,
    keyFields             VARCHAR(255) NOT NULL,
    languageField         VARCHAR(255) NOT NULL,
    textField             VARCHAR(255) NOT NULL,
    filter                VARCHAR(1000),
    isEditable            INT NOT NULL DEFAULT 1,
    textMaxLength         INT NOT NULL DEFAULT 0,
    dataModifiedField     VARCHAR(255),
    dataModifiedDateField VARCHAR(255)
);

CREATE TABLE BASE_ResourceGroups_ResourceTables (
    resourceGroupId INT NOT NULL,
    resourceTableId INT NOT NULL,
    PRIMARY KEY (resourceGroupId, resourceTableId)
);

-- The file manager (Rentara.FileManager): its folders, the files of its archive by content hash, their meta information (EXIF),
-- the applications that lock files, and the file extensions it edits (fileType 1 image, 2 video, 3 other).
CREATE TABLE BASE_FileManager (
    Id            INT PRIMARY KEY,
    ManagerName   VARCHAR(100) NOT NULL,
    StorageFolder VARCHAR(255) NOT NULL,
    WorkingFolder VARCHAR(255) NOT NULL
);

CREATE TABLE BASE_FileItems (
    fileId          INT PRIMARY KEY,
    mngrId          INT NOT NULL,
    fileHash        VARCHAR(64) NOT NULL,
    fileName        VARCHAR(255),
    fileStorageName VARCHAR(1000),
    fileLength      BIGINT NOT NULL DEFAULT 0,
    fileCreateDate  TIMESTAMP,
    fileChangeDate  TIMESTAMP,
    fileParentId    INT NOT NULL DEFAULT 0,
    imgWidth        INT,
    imgHeight       INT
);

CREATE TABLE BASE_FileItems_MetaInfo (
    fileId    INT NOT NULL,
    metaName  VARCHAR(100) NOT NULL,
    metaValue VARCHAR(4000)
);

CREATE TABLE BASE_FileApplications (
    appId   INT PRIMARY KEY,
    appName VARCHAR(100) NOT NULL
);

CREATE TABLE BASE_FileItems_Locks (
    fileId          INT NOT NULL,
    appId           INT NOT NULL,
    lockDescription VARCHAR(1000) NOT NULL DEFAULT '',
    lockDate        TIMESTAMP NOT NULL,
    lockUser        VARCHAR(255) NOT NULL DEFAULT '',
    PRIMARY KEY (fileId, appId)
);

CREATE TABLE BASE_FileExtensions (
    fileExtension VARCHAR(20) PRIMARY KEY,
    fileType      INT NOT NULL
);

INSERT INTO BASE_FileManager VALUES (1, 'Files', '~/App_Data/NBFileManager/Storage', '~/App_Data/NBFileManager/Working');
INSERT INTO BASE_FileApplications VALUES (1, 'Help texts');
INSERT INTO BASE_FileExtensions VALUES ('.jpg', 1), ('.jpeg', 1), ('.gif', 1), ('.png', 1), ('.bmp', 1), ('.tif', 1), ('.tiff', 1),
    ('.swf', 2), ('.flv', 2), ('.mp4', 2), ('.wmv', 2), ('.avi', 2), ('.mpg', 2),
    ('.txt', 3), ('.pdf', 3), ('.doc', 3), ('.docx', 3), ('.xls', 3), ('.xlsx', 3), ('.zip', 3);

INSERT INTO BASE_UserGroupTypes (userGroupTypeId, userGroupTypeName) VALUES (1, 'Group');
INSERT INTO BASE_UserGroups (userGroupId, userGroupName, userGroupDesc, userGroupType, userGroupParent, userGroupSortOrder)
    VALUES (0, 'Root', '', 1, -1, 0);

-- The first administrator (signed in through /login/ as admin): Users.aspx and the file manager.
INSERT INTO BASE_Users (userLoginName, userDisplayName, userCreateDate) VALUES ('admin', 'Administrator', now());
INSERT INTO BASE_Roles (roleName) VALUES ('Administrators'), ('NBFMMayEdit');
INSERT INTO BASE_Users_Roles (userId, roleId) SELECT u.userId, r.roleId FROM BASE_Users u, BASE_Roles r WHERE u.userLoginName = 'admin';

-- SQL Server dialect: '+' joins text ('%'+?+'%', userLoginName+'-...').
CREATE FUNCTION sqlserver_text_plus(a TEXT, b TEXT) RETURNS TEXT
    LANGUAGE sql IMMUTABLE AS $$ SELECT a || b $$;
CREATE OPERATOR + (LEFTARG = TEXT, RIGHTARG = TEXT, FUNCTION = sqlserver_text_plus);

-- The stored procedures of RoleproviderRepository.
CREATE FUNCTION sp_BASE_RoleProvider_AddUserToRole(p_userName VARCHAR, p_roleName VARCHAR) RETURNS VOID
    LANGUAGE sql AS $$
    INSERT INTO BASE_Users_Roles (userId, roleId)
        SELECT u.userId, r.roleId FROM BASE_Users u, BASE_Roles r
        WHERE u.userLoginName = p_userName AND r.roleName = p_roleName
          AND NOT EXISTS (SELECT 1 FROM BASE_Users_Roles ur WHERE ur.userId = u.userId AND ur.roleId = r.roleId) $$;

CREATE FUNCTION sp_BASE_RoleProvider_CreateRole(p_roleName VARCHAR) RETURNS VOID
    LANGUAGE sql AS $$ INSERT INTO BASE_Roles (roleName) VALUES (p_roleName) $$;

CREATE FUNCTION sp_BASE_RoleProvider_DeleteRole(p_roleName VARCHAR) RETURNS INT
    LANGUAGE sql AS $$
    DELETE FROM BASE_Users_Roles WHERE roleId IN (SELECT roleId FROM BASE_Roles WHERE roleName = p_roleName);
    DELETE FROM BASE_UserGroups_Roles WHERE roleId IN (SELECT roleId FROM BASE_Roles WHERE roleName = p_roleName);
    WITH d AS (DELETE FROM BASE_Roles WHERE roleName = p_roleName RETURNING 1) SELECT COUNT(*)::INT FROM d $$;

-- A role given to a user group counts for its members (as NBUserRepositoryNew.IsUserInRole has it).
CREATE FUNCTION sp_BASE_RoleProvider_GetUsersInRole(p_roleName VARCHAR) RETURNS SETOF VARCHAR
    LANGUAGE sql AS $$
    SELECT u.userLoginName FROM BASE_Users u WHERE u.userId IN (
        SELECT ur.userId FROM BASE_Users_Roles ur, BASE_Roles r WHERE ur.roleId = r.roleId AND r.roleName = p_roleName
        UNION SELECT ug.userId FROM BASE_Users_UserGroups ug, BASE_UserGroups_Roles gr, BASE_Roles r
        WHERE ug.userGroupId = gr.userGroupId AND gr.roleId = r.roleId AND r.roleName = p_roleName)
    ORDER BY u.userLoginName $$;

CREATE FUNCTION sp_BASE_RoleProvider_GetAllRoles() RETURNS SETOF VARCHAR
    LANGUAGE sql AS $$ SELECT roleName FROM BASE_Roles ORDER BY roleName $$;

CREATE FUNCTION sp_BASE_RoleProvider_GetRolesForUser(p_userName VARCHAR) RETURNS SETOF VARCHAR
    LANGUAGE sql AS $$
    SELECT r.roleName FROM BASE_Roles r WHERE r.roleId IN (
        SELECT ur.roleId FROM BASE_Users_Roles ur, BASE_Users u WHERE ur.userId = u.userId AND u.userLoginName = p_userName
        UNION SELECT gr.roleId FROM BASE_UserGroups_Roles gr, BASE_Users_UserGroups ug, BASE_Users u
        WHERE gr.userGroupId = ug.userGroupId AND ug.userId = u.userId AND u.userLoginName = p_userName)
    ORDER BY r.roleName $$;

CREATE FUNCTION sp_BASE_RoleProvider_RemoveUserFromRole(p_userName VARCHAR, p_roleName VARCHAR) RETURNS VOID
    LANGUAGE sql AS $$
    DELETE FROM BASE_Users_Roles
    WHERE userId IN (SELECT userId FROM BASE_Users WHERE userLoginName = p_userName)
      AND roleId IN (SELECT roleId FROM BASE_Roles WHERE roleName = p_roleName) $$;

CREATE FUNCTION sp_BASE_RoleProvider_RoleExists(p_roleName VARCHAR) RETURNS INT
    LANGUAGE sql AS $$ SELECT COUNT(*)::INT FROM BASE_Roles WHERE roleName = p_roleName $$;

-- The TELVIRIX / PM tables (project manager, time and salary), as the SQL of PM.SalaryModule (PMRepository) uses them.
-- LanguageID values are codes such as 'UK' or 'SE'.
CREATE TABLE TELVIRIX_Languages (
    LanguageID VARCHAR(10) PRIMARY KEY,
    Is_Active  INT NOT NULL DEFAULT 1,
    Is_Default INT NOT NULL DEFAULT 0
);

CREATE TABLE TELVIRIX_Users (
    UserID               SERIAL PRIMARY KEY,
    UserName             VARCHAR(100) NOT NULL,
    Password             VARCHAR(100),
    User_FName           VARCHAR(100),
    User_LName           VARCHAR(100),
    Address              VARCHAR(255),
    Zipcode              VARCHAR(20),
    City                 VARCHAR(100),
    Country              VARCHAR(100),
    Phonenumber          VARCHAR(50),
    Cellphonenumber      VARCHAR(50),
    Fax                  VARCHAR(50),
    Email                VARCHAR(255),
    Active_Status        INT NOT NULL DEFAULT 1,
    Language             VARCHAR(10),
    Personal_Code_Number VARCHAR(20),
    CompID               INT NOT NULL DEFAULT 0
);

CREATE TABLE TELVIRIX_UserSessions (
    SessionID VARCHAR(100) PRIMARY KEY,
    UserID    INT NOT NULL,
    IPAddress VARCHAR(50)
);

CREATE TABLE PM_Users (
    UserID        INT PRIMARY KEY,
    UserRole      INT NOT NULL DEFAULT 3,
    Active_Status INT NOT NULL DEFAULT 1,
    ProjectOrder  INT NOT NULL DEFAULT 0,
    DepartmentID  INT NOT NULL DEFAULT -1,
    ResultUnit    VARCHAR(50),
    CostPerHour   FLOAT8 NOT NULL DEFAULT 0,
    PricePerHour  FLOAT8 NOT NULL DEFAULT 0,
    UserRights    INT NOT NULL DEFAULT 0,
    EmployeNumber VARCHAR(20)
);

CREATE TABLE PM_Settings (
    SettingName  VARCHAR(100) PRIMARY KEY,
    SettingValue VARCHAR(1000)
);

CREATE TABLE PM_TimeTypes (
    TimeTypeID  SERIAL PRIMARY KEY,
    SalaryType  VARCHAR(20),
    CostPercent FLOAT8 NOT NULL DEFAULT 0,
    CostPerHour FLOAT8 NOT NULL DEFAULT 0,
    IsDebitable INT NOT NULL DEFAULT 1,
    OnSalary    INT NOT NULL DEFAULT 0
);

CREATE TABLE PM_TimeTypeNames (
    TimeTypeID   INT NOT NULL,
    LanguageID   VARCHAR(10) NOT NULL,
    TimeTypeName VARCHAR(100),
    PRIMARY KEY (TimeTypeID, LanguageID)
);

-- Absences.
CREATE TABLE PM_UserHolidays (
    UserID     INT NOT NULL,
    DateFrom   TIMESTAMP NOT NULL,
    DateTo     TIMESTAMP NOT NULL,
    UserText   VARCHAR(255),
    TimeTypeID INT NOT NULL
);

-- RegTime is in minutes. Transferred: sent by the sync service (GetTimeRecordings).
CREATE TABLE PM_TimeRegistrations (
    UserID      INT NOT NULL,
    RegDate     TIMESTAMP NOT NULL,
    RegTime     INT NOT NULL,
    TimeTypeID  INT NOT NULL,
    ProjectID   INT,
    PhaseID     INT NOT NULL DEFAULT 0,
    Phase       VARCHAR(100),
    Comment     VARCHAR(1000),
    TransType   INT NOT NULL DEFAULT 0,
    Transferred INT NOT NULL DEFAULT 0,
    TimeRegID   SERIAL PRIMARY KEY
);

CREATE TABLE PM_Articles (
    ArtID      SERIAL PRIMARY KEY,
    SalaryType VARCHAR(20),
    Unit       VARCHAR(20),
    OnSalary   INT NOT NULL DEFAULT 0
);

CREATE TABLE PM_ArticleRegistrations (
    UserID   INT NOT NULL,
    RegDate  TIMESTAMP NOT NULL,
    Article  VARCHAR(255),
    Quantity NUMERIC(12, 2) NOT NULL DEFAULT 1,
    Unit     VARCHAR(20),
    Cost     FLOAT8 NOT NULL DEFAULT 0,
    VatCost  FLOAT8 NOT NULL DEFAULT 0,
    ArtID    INT NOT NULL
);

-- The tables of the EcoSync module's PMRepository (PM.EcoSyncModule): customers, projects, result units, invoices, vouchers.
CREATE TABLE PM_Customers (
    CustomerID     SERIAL PRIMARY KEY,
    CustomerNo     VARCHAR(50) NOT NULL UNIQUE,
    Name           VARCHAR(255),
    OrganisationNo VARCHAR(50),
    AddressLine1   VARCHAR(255),
    AddressLine2   VARCHAR(255),
    AddressLine3   VARCHAR(255),
    ZipCode        VARCHAR(20),
    City           VARCHAR(100),
    Country        VARCHAR(100),
    Phone          VARCHAR(50),
    Fax            VARCHAR(50),
    CellPhone      VARCHAR(50),
    EMail          VARCHAR(255),
    WWW            VARCHAR(255),
    Export         INT NOT NULL DEFAULT 0,
    FolderName     VARCHAR(255),
    Department     VARCHAR(100),
    CountryGroup   INT NOT NULL DEFAULT 0,
    PricePerHour   FLOAT8 NOT NULL DEFAULT 0,
    CostPerHour    FLOAT8 NOT NULL DEFAULT 0,
    Info           VARCHAR(1000)
);

CREATE TABLE PM_Contacts (
    CustomerID INT NOT NULL,
    Title      VARCHAR(100),
    FirstName  VARCHAR(100),
    LastName   VARCHAR(100)
);

CREATE TABLE PM_ResultUnits (
    ResultUnitID VARCHAR(50) PRIMARY KEY,
    Name         VARCHAR(255)
);

CREATE TABLE PM_ResultUnitNames (
    ResultUnitID VARCHAR(50) NOT NULL,
    LanguageID   VARCHAR(10) NOT NULL,
    Name         VARCHAR(255),
    PRIMARY KEY (ResultUnitID, LanguageID)
);

-- Status: 1 planned, 2 active, 3 finished (TELVIRIXProjectStatus). ProjectExtID is the id the sync service uses.
CREATE TABLE PM_Projects (
    ProjectID     SERIAL PRIMARY KEY,
    ProjectExtID  VARCHAR(50) NOT NULL UNIQUE,
    Title         VARCHAR(255),
    OrderNo       VARCHAR(50),
    StartDate     TIMESTAMP,
    EndDate       TIMESTAMP,
    Status        INT NOT NULL DEFAULT 1,
    CustomerID    INT,
    ManagerID     INT,
    ResultUnitID  VARCHAR(50),
    ProjectGroup  VARCHAR(100),
    ProjectType   VARCHAR(100),
    SuperDirector VARCHAR(100),
    CostModel     INT NOT NULL DEFAULT 0,
    PriceModel    INT NOT NULL DEFAULT 0,
    FixedPrice    FLOAT8 NOT NULL DEFAULT 0,
    NoOfPayment   INT NOT NULL DEFAULT 0,
    Probability   FLOAT8 NOT NULL DEFAULT 0,
    IsInternal    INT NOT NULL DEFAULT 0
);

-- ExportedInvoiceNo is set when the invoice has been exported (SetExportedInvoiceNo); until then it is pending.
CREATE TABLE PM_Invoices (
    InvoiceID         SERIAL PRIMARY KEY,
    Prefix            VARCHAR(10),
    InvoiceNo         INT NOT NULL,
    Created           TIMESTAMP NOT NULL,
    OurReference      VARCHAR(100),
    YourReference     VARCHAR(100),
    ProjectID         INT,
    ResultUnitID      VARCHAR(50),
    OrderNo           VARCHAR(50),
    YourOrderNo       VARCHAR(50),
    CustomerNo        VARCHAR(50),
    AddressLine1      VARCHAR(255),
    AddressLine2      VARCHAR(255),
    AddressLine3      VARCHAR(255),
    ZipCode           VARCHAR(20),
    City              VARCHAR(100),
    Country           VARCHAR(100),
    VATPercent        FLOAT8 NOT NULL DEFAULT 0,
    ListFormat        INT NOT NULL DEFAULT 1,
    ExportedInvoiceNo INT
);

-- LineType: PMLineType.
CREATE TABLE PM_InvoiceRows (
    InvoiceID    INT NOT NULL,
    RowNo        INT NOT NULL,
    LineType     INT NOT NULL DEFAULT 5,
    ArticleID    INT,
    ArticleNo    VARCHAR(50),
    ArticleName  VARCHAR(255),
    AccountNo    VARCHAR(50),
    Unit         VARCHAR(20),
    Amount       FLOAT8 NOT NULL DEFAULT 0,
    Price        FLOAT8 NOT NULL DEFAULT 0,
    Discount     FLOAT8 NOT NULL DEFAULT 0,
    ProjectID    INT,
    ResultUnitID VARCHAR(50),
    Text         VARCHAR(1000),
    PRIMARY KEY (InvoiceID, RowNo)
);

CREATE TABLE PM_Vouchers (
    VoucherID   INT PRIMARY KEY,
    TransNo     INT NOT NULL,
    VoucherDate TIMESTAMP NOT NULL,
    Name        VARCHAR(255),
    ProjectID   INT NOT NULL,
    Amount      FLOAT8 NOT NULL DEFAULT 0,
    Price       FLOAT8 NOT NULL DEFAULT 0,
    Unit        VARCHAR(20)
);

-- Names of the TELVIRIX languages, in each UI language.
CREATE TABLE TELVIRIX_LanguageNames (
    LanguageID   VARCHAR(10) NOT NULL,
    UILanguageID VARCHAR(10) NOT NULL,
    Name         VARCHAR(100) NOT NULL,
    PRIMARY KEY (LanguageID, UILanguageID)
);

INSERT INTO TELVIRIX_Languages (LanguageID, Is_Active, Is_Default) VALUES ('UK', 1, 1), ('SE', 1, 0);
INSERT INTO TELVIRIX_LanguageNames VALUES ('UK', 'UK', 'English'), ('SE', 'UK', 'Swedish'), ('UK', 'SE', 'Engelska'), ('SE', 'SE', 'Svenska');

-- Help texts (TELVIRIX.HelpModule, PM.HelpModule): the published texts, their drafts by version, and their headings (the help menu).
CREATE TABLE BASE_HelpTexts (
    AppPrefix VARCHAR(10) NOT NULL,
    HelpKey   VARCHAR(100) NOT NULL,
    Language  VARCHAR(10) NOT NULL,
    HelpText  TEXT,
    PRIMARY KEY (AppPrefix, HelpKey, Language)
);

CREATE TABLE BASE_HelpTextDrafts (
    AppPrefix   VARCHAR(10) NOT NULL,
    HelpKey     VARCHAR(100) NOT NULL,
    Language    VARCHAR(10) NOT NULL,
    Version     INT NOT NULL,
    HelpText    TEXT,
    CreateDate  TIMESTAMP NOT NULL,
    ChangeDate  TIMESTAMP,
    PublishDate TIMESTAMP,
    IsCurrent   INT NOT NULL DEFAULT 0,
    PRIMARY KEY (AppPrefix, HelpKey, Language, Version)
);

CREATE TABLE BASE_HelpMenuItems (
    AppPrefix     VARCHAR(10) NOT NULL,
    MenuKey       VARCHAR(110) NOT NULL,
    ParentKey     VARCHAR(100) NOT NULL,
    Language      VARCHAR(10) NOT NULL,
    Title         VARCHAR(500),
    MenuLevel     INT NOT NULL DEFAULT 1,
    SortOrderLvl1 INT NOT NULL DEFAULT 0,
    SortOrderLvl2 INT NOT NULL DEFAULT 0,
    PRIMARY KEY (AppPrefix, MenuKey, Language)
);

-- The texts of the NBEditor control (Resources.NBEditor): its tooltips and its paragraph/heading list, in English.
INSERT INTO BASE_Resources (ResourceClass, ResourceName, ResourceLanguage, ResourceValue) VALUES
    ('NBEditor', 'toolUndo', '', 'Undo'), ('NBEditor', 'toolRedo', '', 'Redo'),
    ('NBEditor', 'toolFontColor', '', 'Font color'), ('NBEditor', 'toolBackColor', '', 'Background color'),
    ('NBEditor', 'toolBold', '', 'Bold'), ('NBEditor', 'toolItalic', '', 'Italic'), ('NBEditor', 'toolUnderline', '', 'Underline'),
    ('NBEditor', 'toolJustifyLeft', '', 'Align left'), ('NBEditor', 'toolJustifyCenter', '', 'Center'),
    ('NBEditor', 'toolJustifyRight', '', 'Align right'), ('NBEditor', 'toolJustifyFull', '', 'Justify'),
    ('NBEditor', 'toolIndentInc', '', 'Increase indent'), ('NBEditor', 'toolIndentDec', '', 'Decrease indent'),
    ('NBEditor', 'toolInsertHR', '', 'Insert horizontal line'), ('NBEditor', 'toolInsertOrderedList', '', 'Numbered list'),
    ('NBEditor', 'toolInsertUnorderedList', '', 'Bulleted list'), ('NBEditor', 'toolImageManager', '', 'Insert image'),
    ('NBEditor', 'ToolDocumentManager', '', 'Insert document'), ('NBEditor', 'toolLinkManager', '', 'Insert link'),
    ('NBEditor', 'toolUnlink', '', 'Remove link'), ('NBEditor', 'ToolFontFormat', '', 'Format'),
    ('NBEditor', 'toolFont', '', 'Font'), ('NBEditor', 'toolFontSize', '', 'Font size'),
    ('NBEditor', 'toolFormatP', '', 'Paragraph'), ('NBEditor', 'toolFormatH1', '', 'Heading 1'),
    ('NBEditor', 'toolFormatH2', '', 'Heading 2'), ('NBEditor', 'toolFormatH3', '', 'Heading 3'),
    ('NBEditor', 'toolFormatH4', '', 'Heading 4'), ('NBEditor', 'ToolFormatH5', '', 'Heading 5'),
    ('NBEditor', 'ToolFormatH6', '', 'Heading 6');

-- The texts of the file manager page (NBFileManager.GetResourceString, RES(...) of NBFileManagerPage), in English.
INSERT INTO BASE_Resources (ResourceClass, ResourceName, ResourceLanguage, ResourceValue) VALUES
    ('NBFileManager', 'CopyNameFormatString', '', '{0}-Copy{1}'),
    ('NBFileManager', 'ErrorFileAlreadyExist', '', 'A file with this name already exists.'),
    ('NBFileManager', 'ErrorFileTypeNotHandled', '', 'This file type can not be shown here.'),
    ('NBFileManager', 'ErrorFolderAlreadyExist', '', 'A folder with this name already exists.'),
    ('NBFileManager', 'ErrorFolderNameAlreadyExists', '', 'A folder with this name already exists.'),
    ('NBFileManager', 'FileTarget', '', 'Open in'),
    ('NBFileManager', 'FileTargetBrowserWindow', '', 'Browser window'),
    ('NBFileManager', 'FileTargetMediaPane', '', 'Media pane'),
    ('NBFileManager', 'FileTargetNewWindow', '', 'New window'), ('NBFileManager', 'FileTargetNone', '', 'None'),
    ('NBFileManager', 'FileTargetParentWindow', '', 'Parent window'),
    ('NBFileManager', 'FileTargetSameWindow', '', 'Same window'),
    ('NBFileManager', 'FileTargetSearchPane', '', 'Search pane'), ('NBFileManager', 'FileText', '', 'Text'),
    ('NBFileManager', 'FileTooltip', '', 'Tooltip'), ('NBFileManager', 'GlossaryAlt', '', 'Alternative text'),
    ('NBFileManager', 'GlossaryBorderColor', '', 'Border color'),
    ('NBFileManager', 'GlossaryBorderWidth', '', 'Border width'),
    ('NBFileManager', 'GlossaryCSSClass', '', 'CSS class'),
    ('NBFileManager', 'GlossaryCameraManufacturer', '', 'Camera manufacturer'),
    ('NBFileManager', 'GlossaryCameraModel', '', 'Camera model'), ('NBFileManager', 'GlossaryCancel', '', 'Cancel'),
    ('NBFileManager', 'GlossaryChangeDate', '', 'Changed'), ('NBFileManager', 'GlossaryComment', '', 'Comment'),
    ('NBFileManager', 'GlossaryCreatedDate', '', 'Created'), ('NBFileManager', 'GlossaryHeight', '', 'Height'),
    ('NBFileManager', 'GlossaryImageFormat', '', 'Image format'),
    ('NBFileManager', 'GlossaryKeywords', '', 'Keywords'),
    ('NBFileManager', 'GlossaryLongdescAlt', '', 'Long description'), ('NBFileManager', 'GlossaryNo', '', 'No'),
    ('NBFileManager', 'GlossaryPhotoDate', '', 'Date taken'), ('NBFileManager', 'GlossarySave', '', 'Save'),
    ('NBFileManager', 'GlossarySearch', '', 'Search'), ('NBFileManager', 'GlossarySize', '', 'Size'),
    ('NBFileManager', 'GlossarySubject', '', 'Subject'), ('NBFileManager', 'GlossaryTitle', '', 'Title'),
    ('NBFileManager', 'GlossaryWidth', '', 'Width'), ('NBFileManager', 'GlossaryYes', '', 'Yes'),
    ('NBFileManager', 'ManagerFlipClockwise', '', 'Rotate clockwise'),
    ('NBFileManager', 'ManagerFlipCounterClockwise', '', 'Rotate counterclockwise'),
    ('NBFileManager', 'ManagerFlipHorizontal', '', 'Flip horizontally'),
    ('NBFileManager', 'ManagerFlipVertical', '', 'Flip vertically'),
    ('NBFileManager', 'ManagerTextBegin', '', 'Edit'), ('NBFileManager', 'ManagerTextEnd', '', 'Stop editing'),
    ('NBFileManager', 'ManagerTitle', '', 'Edit the image'), ('NBFileManager', 'MetaSaveText', '', 'Save'),
    ('NBFileManager', 'ReplaceFileSourceFileToReplace', '', 'File to replace'),
    ('NBFileManager', 'ReplaceFileTargetReplaceWith', '', 'Replace with'),
    ('NBFileManager', 'VideoAlign', '', 'Align'), ('NBFileManager', 'VideoAlignBaseline', '', 'Baseline'),
    ('NBFileManager', 'VideoAlignBottom', '', 'Bottom'), ('NBFileManager', 'VideoAlignLeft', '', 'Left'),
    ('NBFileManager', 'VideoAlignMiddle', '', 'Middle'), ('NBFileManager', 'VideoAlignRight', '', 'Right'),
    ('NBFileManager', 'VideoAlignTextTop', '', 'Text top'), ('NBFileManager', 'VideoAlignTop', '', 'Top'),
    ('NBFileManager', 'VideoFlashAlign', '', 'Flash align'),
    ('NBFileManager', 'VideoFlashAlignCenterBottom', '', 'Center bottom'),
    ('NBFileManager', 'VideoFlashAlignCenterCenter', '', 'Center'),
    ('NBFileManager', 'VideoFlashAlignCenterTop', '', 'Center top'),
    ('NBFileManager', 'VideoFlashAlignLeftBottom', '', 'Left bottom'),
    ('NBFileManager', 'VideoFlashAlignLeftCenter', '', 'Left center'),
    ('NBFileManager', 'VideoFlashAlignLeftTop', '', 'Left top'),
    ('NBFileManager', 'VideoFlashAlignRightBottom', '', 'Right bottom'),
    ('NBFileManager', 'VideoFlashAlignRightCenter', '', 'Right center'),
    ('NBFileManager', 'VideoFlashAlignRightTop', '', 'Right top'), ('NBFileManager', 'VideoLoop', '', 'Loop'),
    ('NBFileManager', 'VideoMenu', '', 'Menu'), ('NBFileManager', 'VideoPlay', '', 'Play'),
    ('NBFileManager', 'VideoQuality', '', 'Quality'), ('NBFileManager', 'VideoQualityHigh', '', 'High'),
    ('NBFileManager', 'VideoQualityLow', '', 'Low'), ('NBFileManager', 'VideoQualityMedium', '', 'Medium'),
    ('NBFileManager', 'VideoTransparent', '', 'Transparent');
