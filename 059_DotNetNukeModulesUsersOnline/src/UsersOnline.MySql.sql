-- Tables and stored procedures that the Users Online data provider calls.
-- {databaseOwner} and {objectQualifier} are filled in when the script is run, as the provider configuration
-- gives them (e.g. "test." and "dnn_").
-- GetOnlineUserStatistics returns its six result sets in the order the provider reads them.
CREATE TABLE IF NOT EXISTS {databaseOwner}{objectQualifier}Users (
  UserId INT AUTO_INCREMENT PRIMARY KEY,
  PortalId INT NOT NULL,
  Username VARCHAR(100) NOT NULL,
  CreatedDate DATETIME NOT NULL
);
CREATE TABLE IF NOT EXISTS {databaseOwner}{objectQualifier}UsersOnline (
  UserId INT NOT NULL,
  PortalId INT NOT NULL,
  LastActiveDate DATETIME NOT NULL,
  PRIMARY KEY (UserId, PortalId)
);
CREATE TABLE IF NOT EXISTS {databaseOwner}{objectQualifier}AnonymousUsers (
  UserId CHAR(36) NOT NULL,
  PortalId INT NOT NULL,
  LastActiveDate DATETIME NOT NULL,
  PRIMARY KEY (UserId, PortalId)
);

DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetOnlineUsers;
DROP PROCEDURE IF EXISTS {databaseOwner}{objectQualifier}GetOnlineUserStatistics;

DELIMITER //
CREATE PROCEDURE {databaseOwner}{objectQualifier}GetOnlineUsers(pPortalId INT)
  SELECT u.UserId, u.Username, o.LastActiveDate FROM {databaseOwner}{objectQualifier}UsersOnline o JOIN {databaseOwner}{objectQualifier}Users u ON u.UserId = o.UserId
  WHERE o.PortalId = pPortalId ORDER BY u.Username //

CREATE PROCEDURE {databaseOwner}{objectQualifier}GetOnlineUserStatistics(pPortalId INT) BEGIN
  SELECT COUNT(*) FROM {databaseOwner}{objectQualifier}AnonymousUsers WHERE PortalId = pPortalId;
  SELECT COUNT(*) FROM {databaseOwner}{objectQualifier}UsersOnline WHERE PortalId = pPortalId;
  SELECT Username, UserId FROM {databaseOwner}{objectQualifier}Users WHERE PortalId = pPortalId ORDER BY CreatedDate DESC, UserId DESC LIMIT 1;
  SELECT COUNT(*) FROM {databaseOwner}{objectQualifier}Users WHERE PortalId = pPortalId;
  SELECT COUNT(*) FROM {databaseOwner}{objectQualifier}Users WHERE PortalId = pPortalId AND CreatedDate >= CURDATE();
  SELECT COUNT(*) FROM {databaseOwner}{objectQualifier}Users WHERE PortalId = pPortalId AND CreatedDate >= CURDATE() - INTERVAL 1 DAY AND CreatedDate < CURDATE();
END //
DELIMITER ;
