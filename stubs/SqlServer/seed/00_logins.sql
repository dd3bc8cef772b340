-- The logins of the stand-in server. The program and the tests log in as decryptor.
CREATE LOGIN [decryptor] WITH PASSWORD = 'Decrypt0r!'
GO
