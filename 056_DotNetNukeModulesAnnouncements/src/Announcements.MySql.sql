-- Tables and stored procedures that the Announcements data provider calls.
-- {databaseOwner} and {objectQualifier} are filled in when the script is run, as the provider configuration
-- gives them (e.g. "test." and "dnn_").
-- Arguments come by position, in the order the provider passes them.
CREATE TABLE IF NOT EXISTS {databaseOwner}{objectQualifier}Announcements (
  ItemId INT AUTO_INCREMENT PRIMARY KEY,
  ModuleId INT NOT NULL,
  CreatedByUser VARCHAR(100),
  CreatedDate DATETIME NOT NULL,
  Title VARCHAR(150),
  URL VARCHAR(150),
  ExpireDate DATETIME NULL,
  Description TEXT,
  ViewOrder INT NULL
);

DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}AddAnnouncement;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}DeleteAnnouncement;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetAnnouncement;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetAnnouncements;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}UpdateAnnouncement;

DELIMITER //
CREATE PROCEDURE {databaseOwner}{objectQualifier}AddAnnouncement(pModuleId INT, pUserName VARCHAR(100), pTitle VARCHAR(150), pURL VARCHAR(150),
  pExpireDate DATETIME, pDescription TEXT, pViewOrder INT) BEGIN
  INSERT INTO {databaseOwner}{objectQualifier}Announcements (ModuleId, CreatedByUser, CreatedDate, Title, URL, ExpireDate, Description, ViewOrder)
  VALUES (pModuleId, pUserName, NOW(), pTitle, pURL, pExpireDate, pDescription, pViewOrder);
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE {databaseOwner}{objectQualifier}DeleteAnnouncement(pItemId INT)
  DELETE FROM {databaseOwner}{objectQualifier}Announcements WHERE ItemId = pItemId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetAnnouncement(pItemId INT, pModuleId INT)
  SELECT * FROM {databaseOwner}{objectQualifier}Announcements WHERE ItemId = pItemId AND ModuleId = pModuleId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetAnnouncements(pModuleId INT)
  SELECT * FROM {databaseOwner}{objectQualifier}Announcements WHERE ModuleId = pModuleId AND (ExpireDate IS NULL OR ExpireDate > NOW())
  ORDER BY ViewOrder, CreatedDate DESC //

CREATE PROCEDURE {databaseOwner}{objectQualifier}UpdateAnnouncement(pItemId INT, pUserName VARCHAR(100), pTitle VARCHAR(150), pURL VARCHAR(150),
  pExpireDate DATETIME, pDescription TEXT, pViewOrder INT)
  UPDATE {databaseOwner}{objectQualifier}Announcements SET CreatedByUser = pUserName, CreatedDate = NOW(), Title = pTitle, URL = pURL,
    ExpireDate = pExpireDate, Description = pDescription, ViewOrder = pViewOrder
  WHERE ItemId = pItemId //
DELIMITER ;
