CREATE DATABASE [Sales]
GO
USE [Sales]
GO
CREATE USER [decryptor] FOR LOGIN [decryptor]
GO
CREATE TABLE [Orders] (OrderID INT PRIMARY KEY, CustomerID INT NOT NULL, OrderDate DATETIME NOT NULL, Total MONEY NOT NULL)
GO
CREATE PROCEDURE [usp_GetCustomerOrders] @CustomerID INT, @Since DATETIME = NULL
WITH ENCRYPTION
AS
BEGIN
    SET NOCOUNT ON;
    /* Every order of one customer, newest first; @Since limits the list to recent orders. */
    SELECT o.OrderID, o.OrderDate, o.Total
    FROM Orders o
    WHERE o.CustomerID = @CustomerID
      AND (@Since IS NULL OR o.OrderDate >= @Since)
    ORDER BY o.OrderDate DESC;
    RETURN @@ROWCOUNT;
END
GO
CREATE VIEW [vw_MonthlyTotals]
WITH ENCRYPTION
AS
-- One row a month with the number of orders and their total value.
SELECT DATEPART(year, OrderDate) AS OrderYear,
       DATEPART(month, OrderDate) AS OrderMonth,
       COUNT(*) AS OrderCount,
       SUM(Total) AS MonthTotal
FROM dbo.Orders
GROUP BY DATEPART(year, OrderDate), DATEPART(month, OrderDate)
GO
CREATE TRIGGER [trg_Orders_NoFutureDates] ON [Orders]
WITH ENCRYPTION
FOR INSERT, UPDATE
AS
IF EXISTS (SELECT * FROM inserted WHERE OrderDate > GETDATE())
BEGIN
    RAISERROR('An order cannot be dated in the future.', 16, 1);
    ROLLBACK TRANSACTION;
END
GO
CREATE FUNCTION [fn_OrderTax] (@Total MONEY, @Rate DECIMAL(5, 4))
RETURNS MONEY
WITH ENCRYPTION
AS
BEGIN
    -- Tax is rounded to the cent, and a missing rate counts as no tax at all.
    RETURN ROUND(@Total * ISNULL(@Rate, 0), 2);
END
GO
