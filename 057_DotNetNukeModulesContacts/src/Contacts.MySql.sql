-- Tables and stored procedures that the Contacts data provider calls.
-- {databaseOwner} and {objectQualifier} are filled in when the script is run, as the provider configuration
-- gives them (e.g. "test." and "dnn_").
-- Arguments come by position, in the order the provider passes them.
CREATE TABLE IF NOT EXISTS {databaseOwner}{objectQualifier}Contacts (
  ItemId INT AUTO_INCREMENT PRIMARY KEY,
  ModuleId INT NOT NULL,
  CreatedByUser VARCHAR(100),
  CreatedDate DATETIME NOT NULL,
  Name VARCHAR(50),
  Role VARCHAR(50),
  Email VARCHAR(100),
  Contact1 VARCHAR(250),
  Contact2 VARCHAR(250)
);

DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}AddContact;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}DeleteContact;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetContact;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetContacts;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}UpdateContact;

DELIMITER //
CREATE PROCEDURE {databaseOwner}{objectQualifier}AddContact(pModuleId INT, pUserName VARCHAR(100), pName VARCHAR(50), pRole VARCHAR(50),
  pEmail VARCHAR(100), pContact1 VARCHAR(250), pContact2 VARCHAR(250)) BEGIN
  INSERT INTO {databaseOwner}{objectQualifier}Contacts (ModuleId, CreatedByUser, CreatedDate, Name, Role, Email, Contact1, Contact2)
  VALUES (pModuleId, pUserName, NOW(), pName, pRole, pEmail, pContact1, pContact2);
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE {databaseOwner}{objectQualifier}DeleteContact(pItemId INT)
  DELETE FROM {databaseOwner}{objectQualifier}Contacts WHERE ItemId = pItemId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetContact(pItemId INT, pModuleId INT)
  SELECT * FROM {databaseOwner}{objectQualifier}Contacts WHERE ItemId = pItemId AND ModuleId = pModuleId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetContacts(pModuleId INT)
  SELECT * FROM {databaseOwner}{objectQualifier}Contacts WHERE ModuleId = pModuleId ORDER BY Name //

CREATE PROCEDURE {databaseOwner}{objectQualifier}UpdateContact(pItemId INT, pUserName VARCHAR(100), pName VARCHAR(50), pRole VARCHAR(50),
  pEmail VARCHAR(100), pContact1 VARCHAR(250), pContact2 VARCHAR(250))
  UPDATE {databaseOwner}{objectQualifier}Contacts SET CreatedByUser = pUserName, CreatedDate = NOW(), Name = pName, Role = pRole, Email = pEmail,
    Contact1 = pContact1, Contact2 = pContact2
  WHERE ItemId = pItemId //
DELIMITER ;
