create table products (productid int not null, productname nvarchar(40) not null, unitsinstock smallint);
insert into products values
(1, 'Chai', 39), (2, 'Chang', 17), (3, 'Aniseed Syrup', 13),
(4, 'Chef Anton''s Cajun Seasoning', 53), (5, 'Chef Anton''s Gumbo Mix', 0),
(6, 'Grandma''s Boysenberry Spread', 120), (7, 'Uncle Bob''s Organic Dried Pears', 15),
(8, 'Northwoods Cranberry Sauce', 6), (9, 'Mishi Kobe Niku', 29), (10, 'Ikura', 31),
(11, 'Queso Cabrales', 22), (12, 'Queso Manchego La Pastora', 86), (13, 'Konbu', 24),
(14, 'Tofu', 35), (15, 'Genen Shouyu', 39), (16, 'Pavlova', 29), (17, 'Alice Mutton', 0),
(18, 'Carnarvon Tigers', 42), (19, 'Teatime Chocolate Biscuits', 25),
(20, 'Sir Rodney''s Marmalade', 40), (21, 'Sir Rodney''s Scones', 3),
(22, 'Gustaf''s Knäckebröd', 104), (23, 'Tunnbröd', 61), (24, 'Guaraná Fantástica', 20),
(25, 'NuNuCa Nuß-Nougat-Creme', 76);
