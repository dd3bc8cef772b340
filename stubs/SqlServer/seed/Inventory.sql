CREATE DATABASE [Inventory]
GO
USE [Inventory]
GO
CREATE USER [decryptor] FOR LOGIN [decryptor]
GO
CREATE TABLE [Stock] (ItemID INT PRIMARY KEY, Warehouse NVARCHAR(20) NOT NULL, Quantity INT NOT NULL)
GO
CREATE VIEW [vw_Stock] AS SELECT ItemID, Warehouse, Quantity FROM dbo.Stock
GO
CREATE PROCEDURE [usp_MoveStock] @ItemID INT, @From NVARCHAR(20), @To NVARCHAR(20), @Quantity INT
WITH ENCRYPTION
AS
BEGIN
    SET NOCOUNT ON;
    BEGIN TRANSACTION;
    UPDATE Stock SET Quantity = Quantity - @Quantity WHERE ItemID = @ItemID AND Warehouse = @From;
    UPDATE Stock SET Quantity = Quantity + @Quantity WHERE ItemID = @ItemID AND Warehouse = @To;
    COMMIT TRANSACTION;
END
GO
CREATE VIEW [vw_LowStock]
WITH ENCRYPTION
AS
/* Items that have fewer than ten left in any warehouse. */
SELECT s.ItemID, s.Warehouse, s.Quantity
FROM dbo.Stock s
WHERE s.Quantity < 10
GO
CREATE TRIGGER [trg_vw_Stock_Insert] ON [vw_Stock]
WITH ENCRYPTION
INSTEAD OF INSERT
AS
BEGIN
    -- Rows added through the view go to the table, and negative stock is refused.
    INSERT INTO Stock (ItemID, Warehouse, Quantity)
    SELECT ItemID, Warehouse, Quantity FROM inserted WHERE Quantity >= 0;
END
GO
CREATE FUNCTION [fn_StockByWarehouse] (@Warehouse NVARCHAR(20))
RETURNS TABLE
WITH ENCRYPTION
AS
RETURN (
    SELECT ItemID, Quantity
    FROM dbo.Stock
    WHERE Warehouse = @Warehouse
)
GO
