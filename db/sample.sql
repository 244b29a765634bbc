-- A small sample: shops 1 and 2 are open to staff role 1, shop 3 is not; sales in March and April 2025.
INSERT INTO productlevel (ProductLevelID, ProductLevelName, isshop, showinreport, deleted) VALUES
(1, 'สาขาสยาม', 1, 1, 0),
(2, 'Silom Branch', 1, 1, 0),
(3, 'Head Office Shop', 1, 1, 0);

INSERT INTO productlevelaccess (StaffRoleID, ProductLevelID) VALUES
(1, 1), (1, 2), (2, 3);

INSERT INTO productgroup (ProductGroupID, ProductGroupName, ProductLevelID) VALUES
(1, 'เครื่องดื่ม', 1),
(2, 'Bakery', 2);

INSERT INTO productdept (ProductDeptID, ProductDeptName, ProductGroupID) VALUES
(1, 'กาแฟ', 1),
(2, 'Tea', 1),
(3, 'เค้กและขนมปัง', 2);

INSERT INTO products (ProductID, ProductName, ProductDeptID) VALUES
(1, 'Espresso', 1),
(2, 'ลาเต้', 1),
(3, 'ชาเขียว', 2),
(4, 'Earl Grey', 2),
(5, 'Croissant', 3),
(6, 'เค้กช็อกโกแลต', 3);

INSERT INTO productprice (ProductID, ProductPrice, FromDate, ToDate) VALUES
(1, 50.00, '2025-01-01', '2025-03-31'),
(1, 55.00, '2025-04-01', '2025-12-31'),
(2, 60.00, '2025-01-01', '2025-12-31'),
(3, 50.00, '2025-01-01', '2025-12-31'),
(4, 40.00, '2025-01-01', '2025-12-31'),
(5, 40.00, '2025-01-01', '2025-12-31'),
(6, 120.00, '2025-01-01', '2025-12-31');

INSERT INTO summary_productreport (ProductGroupCode, ProductDeptCode, ProductID, ProductName, SaleDate, ShopID, ProductSetType, TransactionStatusID, Amount, SalePrice, TotalRetailPrice) VALUES
('G1', 'D1', 1, 'Espresso', '2025-03-05', 1, 0, 2, 2, 100.00, 100.00),
('G1', 'D1', 2, 'ลาเต้', '2025-03-05', 1, 0, 2, 1, 60.00, 60.00),
('G1', 'D2', 3, 'ชาเขียว', '2025-03-12', 1, 0, 2, 3, 135.00, 150.00),
('G2', 'D3', 5, 'Croissant', '2025-03-20', 1, 0, 2, 4, 160.00, 160.00),
('G1', 'D1', 1, 'Espresso', '2025-03-28', 1, 0, 2, 1, 50.00, 50.00),
('G1', 'D2', 4, 'Earl Grey', '2025-03-07', 2, 0, 2, 2, 80.00, 80.00),
('G2', 'D3', 6, 'เค้กช็อกโกแลต', '2025-03-15', 2, 0, 2, 1, 120.00, 120.00),
('G1', 'D1', 1, 'Espresso', '2025-04-02', 1, 0, 2, 3, 165.00, 165.00),
('G2', 'D3', 6, 'เค้กช็อกโกแลต', '2025-04-10', 1, 0, 2, 2, 220.00, 240.00),
('G1', 'D1', 2, 'ลาเต้', '2025-04-03', 2, 0, 2, 2, 120.00, 120.00),
('G2', 'D3', 5, 'Croissant', '2025-04-18', 2, 0, 2, 1, 40.00, 40.00);
