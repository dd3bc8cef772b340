-- The decryptor login has no user here, so it cannot use this database.
CREATE DATABASE [Payroll]
GO
USE [Payroll]
GO
CREATE TABLE [Salaries] (EmployeeID INT PRIMARY KEY, Amount MONEY NOT NULL)
GO
CREATE PROCEDURE [usp_RaiseSalary] @EmployeeID INT, @Percent DECIMAL(5, 2)
WITH ENCRYPTION
AS
UPDATE Salaries SET Amount = Amount * (1 + @Percent / 100) WHERE EmployeeID = @EmployeeID
GO
