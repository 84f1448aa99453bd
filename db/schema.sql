-- The shop's database (POS) for the document-template page, with its users:
-- pos for the page, hq for the head-office check (HQ connection string).
CREATE DATABASE IF NOT EXISTS pos CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'pos'@'127.0.0.1' IDENTIFIED BY 'pos';
CREATE USER IF NOT EXISTS 'hq'@'127.0.0.1' IDENTIFIED BY 'hq';
GRANT ALL PRIVILEGES ON pos.* TO 'pos'@'127.0.0.1';
GRANT SELECT ON pos.* TO 'hq'@'127.0.0.1';
USE pos;

CREATE TABLE IF NOT EXISTS staffs (
  staffid INT NOT NULL PRIMARY KEY,
  stafffirstname VARCHAR(100) NOT NULL DEFAULT '',
  stafflastname VARCHAR(100) NOT NULL DEFAULT '',
  canpodocument TINYINT NOT NULL DEFAULT 0,
  canapprovedocument TINYINT NOT NULL DEFAULT 0,
  cancanceldocument TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS documenttemplatesetting (
  documenttypeid INT NOT NULL,
  langid INT NOT NULL,
  documenttypename VARCHAR(100) NOT NULL,
  usepricecolumn TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (documenttypeid, langid)
);
INSERT IGNORE INTO documenttemplatesetting VALUES
  (1, 1, 'Purchase Order', 1), (1, 2, 'ใบสั่งซื้อ', 1),
  (39, 1, 'Purchase Order (Direct)', 1), (39, 2, 'ใบสั่งซื้อ (ส่งตรง)', 1),
  (10, 1, 'Transfer Request', 0), (10, 2, 'ใบขอโอนสินค้า', 0);

CREATE TABLE IF NOT EXISTS vendorgroup (
  vendorgroupid INT NOT NULL PRIMARY KEY,
  shopid INT NOT NULL DEFAULT 1,
  vendorgroupname VARCHAR(100) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS vendors (
  vendorid INT NOT NULL PRIMARY KEY,
  vendorgroupid INT NOT NULL,
  shopid INT NOT NULL DEFAULT 1,
  vendorname VARCHAR(100) NOT NULL DEFAULT '',
  defaultvattype INT NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS materials (
  materialid INT NOT NULL PRIMARY KEY,
  materialcode VARCHAR(50) NOT NULL UNIQUE,
  materialname VARCHAR(200) NOT NULL DEFAULT '',
  vattype INT NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS materialunit (
  materialid INT NOT NULL,
  unitlargeid INT NOT NULL,
  unitlargename VARCHAR(50) NOT NULL DEFAULT '',
  defaultprice DECIMAL(18,4) NOT NULL DEFAULT 0,
  isdefault TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (materialid, unitlargeid)
);

CREATE TABLE IF NOT EXISTS documenttemplate (
  templateid INT NOT NULL,
  templateshopid INT NOT NULL,
  documenttypeid INT NOT NULL DEFAULT 0,
  templatecode VARCHAR(50) NOT NULL DEFAULT '',
  templatename VARCHAR(200) NOT NULL DEFAULT '',
  templatenote VARCHAR(500) NOT NULL DEFAULT '',
  templatestatus INT NOT NULL DEFAULT 0,
  vendorid INT NOT NULL DEFAULT 0,
  defaulttaxtype INT NOT NULL DEFAULT 0,
  fromdate DATE NULL,
  todate DATE NULL,
  insertstaffid INT NOT NULL DEFAULT 0,
  insertdate DATETIME NULL,
  updatestaffid INT NOT NULL DEFAULT 0,
  updatedate DATETIME NULL,
  cancelstaffid INT NOT NULL DEFAULT 0,
  canceldate DATETIME NULL,
  lockeditamount TINYINT NOT NULL DEFAULT 0,
  lockeditprice TINYINT NOT NULL DEFAULT 0,
  lockeditvattype TINYINT NOT NULL DEFAULT 0,
  lockaddnewdocdetail TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (templateid, templateshopid)
);

CREATE TABLE IF NOT EXISTS documenttemplatedetail (
  templatedetailid INT NOT NULL,
  templateid INT NOT NULL,
  templateshopid INT NOT NULL,
  productid INT NOT NULL,
  TemplateDetailOrdering INT NOT NULL DEFAULT 0,
  suppliermaterialcode VARCHAR(50) NOT NULL DEFAULT '',
  amount DECIMAL(18,4) NOT NULL DEFAULT 0,
  unitid INT NOT NULL DEFAULT 0,
  priceperunit DECIMAL(18,4) NOT NULL DEFAULT 0,
  discount DECIMAL(18,4) NOT NULL DEFAULT 0,
  vattype INT NOT NULL DEFAULT 0,
  netprice DECIMAL(18,4) NOT NULL DEFAULT 0,
  deliverycost DECIMAL(18,4) NOT NULL DEFAULT 0,
  deliverycost2 DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (templatedetailid, templateid, templateshopid)
);
