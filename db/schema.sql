-- The tables and columns that the sales-by-product report reads. Loading this file empties them.
DROP TABLE IF EXISTS productlevel, productlevelaccess, productgroup, productdept, products, productprice, summary_productreport;

CREATE TABLE productlevel (
    ProductLevelID INT NOT NULL PRIMARY KEY,
    ProductLevelName VARCHAR(100) NOT NULL,
    isshop TINYINT NOT NULL DEFAULT 1,
    showinreport TINYINT NOT NULL DEFAULT 1,
    deleted TINYINT NOT NULL DEFAULT 0
);

-- The shops that each staff role may see.
CREATE TABLE productlevelaccess (
    StaffRoleID INT NOT NULL,
    ProductLevelID INT NOT NULL,
    PRIMARY KEY (StaffRoleID, ProductLevelID)
);

CREATE TABLE productgroup (
    ProductGroupID INT NOT NULL PRIMARY KEY,
    ProductGroupName VARCHAR(100) NOT NULL,
    ProductLevelID INT NOT NULL,
    deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE productdept (
    ProductDeptID INT NOT NULL PRIMARY KEY,
    ProductDeptName VARCHAR(100) NOT NULL,
    ProductGroupID INT NOT NULL,
    deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE products (
    ProductID INT NOT NULL PRIMARY KEY,
    ProductName VARCHAR(100) NOT NULL,
    ProductDeptID INT NOT NULL,
    deleted TINYINT NOT NULL DEFAULT 0
);

-- A product's price from FromDate to ToDate, both days included.
CREATE TABLE productprice (
    ProductID INT NOT NULL,
    ProductPrice DECIMAL(12,2) NOT NULL,
    FromDate DATE NOT NULL,
    ToDate DATE NOT NULL
);

-- Sales already summed by product, day and shop.
CREATE TABLE summary_productreport (
    ProductGroupCode VARCHAR(20) NOT NULL,
    ProductDeptCode VARCHAR(20) NOT NULL,
    ProductID INT NOT NULL,
    ProductName VARCHAR(100) NOT NULL,
    SaleDate DATE NOT NULL,
    ShopID INT NOT NULL,
    ProductSetType INT NOT NULL DEFAULT 0,
    TransactionStatusID INT NOT NULL DEFAULT 2,
    Amount DECIMAL(12,2) NOT NULL,
    SalePrice DECIMAL(12,2) NOT NULL,
    TotalRetailPrice DECIMAL(12,2) NOT NULL
);
