CREATE TABLE Users (Id INTEGER PRIMARY KEY, Username TEXT, Password TEXT, Picture TEXT, AccType TEXT);
CREATE TABLE Products (Id INTEGER PRIMARY KEY, Name TEXT, Category TEXT, Price INT, Picture TEXT);
