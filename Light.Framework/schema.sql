-- Tables of Light.Framework's entities on MariaDB (setup-mariadb.sh loads this file).
CREATE TABLE IF NOT EXISTS `Organization` (
  `ID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `FName` VARCHAR(255), `FullName` VARCHAR(255), `Address` VARCHAR(255), `Delegate` VARCHAR(255),
  `Phone` VARCHAR(255), `IsSystem` TINYINT(1), `TimePaid` DATETIME, `TimeExpire` DATETIME,
  `Amount` DECIMAL(19,5), `MessageBalance` INT, `Province` VARCHAR(255), `City` VARCHAR(255),
  `District` VARCHAR(255), `IsFree` TINYINT(1),
  `TimeCreated` DATETIME, `TimeUpdated` DATETIME,
  `Organization_ID` INT REFERENCES `Organization` (`ID`)
);

CREATE TABLE IF NOT EXISTS `Users` (
  `ID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `FName` VARCHAR(255), `RealName` VARCHAR(255), `Sex` VARCHAR(255), `Phone` VARCHAR(255),
  `IsSystem` TINYINT(1), `IsSuper` TINYINT(1), `Address` VARCHAR(255), `Email` VARCHAR(255),
  `EmailPassword` VARCHAR(255), `FPassword` VARCHAR(255), `LoginTimes` INT, `TimeLastLogin` DATETIME,
  `TimeCreated` DATETIME, `TimeUpdated` DATETIME,
  `Organization_ID` INT REFERENCES `Organization` (`ID`)
);

CREATE TABLE IF NOT EXISTS `Roles` (
  `ID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `FName` VARCHAR(255), `Remark` VARCHAR(255), `IsSystem` TINYINT(1), `IsSuper` TINYINT(1),
  `TimeCreated` DATETIME, `TimeUpdated` DATETIME,
  `Organization_ID` INT REFERENCES `Organization` (`ID`)
);

CREATE TABLE IF NOT EXISTS `Task` (
  `ID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `Code` VARCHAR(255), `FName` VARCHAR(255), `GroupName` VARCHAR(255), `Remark` VARCHAR(255), `Status` INT,
  `TimeCreated` DATETIME, `TimeUpdated` DATETIME,
  `Organization_ID` INT REFERENCES `Organization` (`ID`)
);

CREATE TABLE IF NOT EXISTS `Logs` (
  `ID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `FType` INT, `FContent` TEXT,
  `TimeCreated` DATETIME, `TimeUpdated` DATETIME,
  `Organization_ID` INT REFERENCES `Organization` (`ID`)
);

CREATE TABLE IF NOT EXISTS `SysParameter` (
  `FKey` VARCHAR(255) NOT NULL PRIMARY KEY,
  `FValue` TEXT, `Description` VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS `Dictionary` (
  `Code` VARCHAR(255) NOT NULL PRIMARY KEY,
  `Name` VARCHAR(255), `DisplayIndex` VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS `R_User_Role` (
  `User_ID` INT NOT NULL REFERENCES `Users` (`ID`),
  `Role_ID` INT NOT NULL REFERENCES `Roles` (`ID`)
);

CREATE TABLE IF NOT EXISTS `R_Role_Task` (
  `Role_ID` INT NOT NULL REFERENCES `Roles` (`ID`),
  `Task_ID` INT NOT NULL REFERENCES `Task` (`ID`)
);
