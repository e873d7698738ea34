-- Tables and stored procedures that the User Defined Table data provider calls.
-- {databaseOwner} and {objectQualifier} are filled in when the script is run, as the provider configuration
-- gives them (e.g. "test." and "dnn_").
-- Arguments come by position, in the order the provider passes them.
CREATE TABLE IF NOT EXISTS {databaseOwner}{objectQualifier}UserDefinedFields (
  UserDefinedFieldId INT AUTO_INCREMENT PRIMARY KEY,
  ModuleId INT NOT NULL,
  FieldTitle VARCHAR(50) NOT NULL,
  Visible BOOL NOT NULL,
  FieldType VARCHAR(20) NOT NULL,
  FieldOrder INT NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS {databaseOwner}{objectQualifier}UserDefinedRows (
  UserDefinedRowId INT AUTO_INCREMENT PRIMARY KEY,
  ModuleId INT NOT NULL
);
CREATE TABLE IF NOT EXISTS {databaseOwner}{objectQualifier}UserDefinedData (
  UserDefinedDataId INT AUTO_INCREMENT PRIMARY KEY,
  UserDefinedFieldId INT NOT NULL,
  UserDefinedRowId INT NOT NULL,
  FieldValue TEXT NULL
);

DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}AddUserDefinedData;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}AddUserDefinedField;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}AddUserDefinedRow;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}DeleteUserDefinedData;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}DeleteUserDefinedField;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}DeleteUserDefinedRow;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetUserDefinedData;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetUserDefinedField;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetUserDefinedFields;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetUserDefinedRow;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetUserDefinedRows;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}UpdateUserDefinedData;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}UpdateUserDefinedField;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}UpdateUserDefinedFieldOrder;

DELIMITER //
CREATE PROCEDURE {databaseOwner}{objectQualifier}AddUserDefinedData(pRowId INT, pFieldId INT, pFieldValue TEXT) BEGIN
  INSERT INTO {databaseOwner}{objectQualifier}UserDefinedData (UserDefinedRowId, UserDefinedFieldId, FieldValue) VALUES (pRowId, pFieldId, pFieldValue);
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE {databaseOwner}{objectQualifier}AddUserDefinedField(pModuleId INT, pFieldTitle VARCHAR(50), pVisible BOOL, pFieldType VARCHAR(20)) BEGIN
  INSERT INTO {databaseOwner}{objectQualifier}UserDefinedFields (ModuleId, FieldTitle, Visible, FieldType, FieldOrder)
  SELECT pModuleId, pFieldTitle, pVisible, pFieldType, COUNT(*) FROM {databaseOwner}{objectQualifier}UserDefinedFields WHERE ModuleId = pModuleId;
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE {databaseOwner}{objectQualifier}AddUserDefinedRow(pModuleId INT) BEGIN
  INSERT INTO {databaseOwner}{objectQualifier}UserDefinedRows (ModuleId) VALUES (pModuleId);
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE {databaseOwner}{objectQualifier}DeleteUserDefinedData(pRowId INT, pFieldId INT)
  DELETE FROM {databaseOwner}{objectQualifier}UserDefinedData WHERE UserDefinedRowId = pRowId AND UserDefinedFieldId = pFieldId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}DeleteUserDefinedField(pFieldId INT)
  DELETE f, d FROM {databaseOwner}{objectQualifier}UserDefinedFields f LEFT JOIN {databaseOwner}{objectQualifier}UserDefinedData d ON d.UserDefinedFieldId = f.UserDefinedFieldId
  WHERE f.UserDefinedFieldId = pFieldId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}DeleteUserDefinedRow(pRowId INT)
  DELETE r, d FROM {databaseOwner}{objectQualifier}UserDefinedRows r LEFT JOIN {databaseOwner}{objectQualifier}UserDefinedData d ON d.UserDefinedRowId = r.UserDefinedRowId
  WHERE r.UserDefinedRowId = pRowId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetUserDefinedData(pRowId INT, pFieldId INT)
  SELECT * FROM {databaseOwner}{objectQualifier}UserDefinedData WHERE UserDefinedRowId = pRowId AND UserDefinedFieldId = pFieldId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetUserDefinedField(pFieldId INT)
  SELECT * FROM {databaseOwner}{objectQualifier}UserDefinedFields WHERE UserDefinedFieldId = pFieldId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetUserDefinedFields(pModuleId INT)
  SELECT * FROM {databaseOwner}{objectQualifier}UserDefinedFields WHERE ModuleId = pModuleId ORDER BY FieldOrder //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetUserDefinedRow(pRowId INT, pModuleId INT)
  SELECT f.FieldTitle, d.FieldValue FROM {databaseOwner}{objectQualifier}UserDefinedRows r
    JOIN {databaseOwner}{objectQualifier}UserDefinedData d ON d.UserDefinedRowId = r.UserDefinedRowId
    JOIN {databaseOwner}{objectQualifier}UserDefinedFields f ON f.UserDefinedFieldId = d.UserDefinedFieldId
  WHERE r.UserDefinedRowId = pRowId AND r.ModuleId = pModuleId ORDER BY f.FieldOrder //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetUserDefinedRows(pModuleId INT)
  SELECT r.UserDefinedRowId, f.FieldTitle, d.FieldValue FROM {databaseOwner}{objectQualifier}UserDefinedRows r
    LEFT JOIN {databaseOwner}{objectQualifier}UserDefinedData d ON d.UserDefinedRowId = r.UserDefinedRowId
    LEFT JOIN {databaseOwner}{objectQualifier}UserDefinedFields f ON f.UserDefinedFieldId = d.UserDefinedFieldId
  WHERE r.ModuleId = pModuleId ORDER BY r.UserDefinedRowId, f.FieldOrder //

CREATE PROCEDURE {databaseOwner}{objectQualifier}UpdateUserDefinedData(pRowId INT, pFieldId INT, pFieldValue TEXT)
  UPDATE {databaseOwner}{objectQualifier}UserDefinedData SET FieldValue = pFieldValue WHERE UserDefinedRowId = pRowId AND UserDefinedFieldId = pFieldId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}UpdateUserDefinedField(pFieldId INT, pFieldTitle VARCHAR(50), pVisible BOOL, pFieldType VARCHAR(20))
  UPDATE {databaseOwner}{objectQualifier}UserDefinedFields SET FieldTitle = pFieldTitle, Visible = pVisible, FieldType = pFieldType
  WHERE UserDefinedFieldId = pFieldId //

CREATE PROCEDURE {databaseOwner}{objectQualifier}UpdateUserDefinedFieldOrder(pFieldId INT, pFieldOrder INT)
  UPDATE {databaseOwner}{objectQualifier}UserDefinedFields SET FieldOrder = pFieldOrder WHERE UserDefinedFieldId = pFieldId //
DELIMITER ;
