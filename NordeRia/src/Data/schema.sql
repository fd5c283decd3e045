-- 本地数据库结构，每次启动执行，只建缺少的表和索引
CREATE TABLE IF NOT EXISTS sysparms (
    Storeid INTEGER NOT NULL DEFAULT 0,
    Type VARCHAR(32),
    Keyid VARCHAR(64) NOT NULL,
    Keyvalue TEXT,
    PRIMARY KEY (Storeid, Keyid)
);

CREATE TABLE IF NOT EXISTS goods (
    Id INTEGER PRIMARY KEY,
    Storeid INTEGER NOT NULL DEFAULT 0,
    Code VARCHAR(64),
    Name VARCHAR(128),
    Helpcode VARCHAR(64),
    Shortname VARCHAR(64),
    Unitid INTEGER DEFAULT 0,
    Unitname VARCHAR(32),
    Selltype VARCHAR(16),
    Inventory INTEGER DEFAULT 0,
    Valuationtype VARCHAR(16),
    Typeid INTEGER DEFAULT 0,
    Brandid INTEGER DEFAULT 0,
    Importprice DECIMAL DEFAULT 0,
    Sellprice DECIMAL DEFAULT 0,
    Vipprice DECIMAL DEFAULT 0,
    Minprice DECIMAL DEFAULT 0,
    State INTEGER DEFAULT 0,
    Venderid INTEGER DEFAULT 0,
    Packcode VARCHAR(64),
    ChangePrice VARCHAR(16),
    Packminprice DECIMAL DEFAULT 0,
    PackVipprice DECIMAL DEFAULT 0,
    PackSellprice DECIMAL DEFAULT 0,
    Specification INTEGER DEFAULT 0,
    Image VARCHAR(256),
    Size VARCHAR(32),
    PluCode VARCHAR(32),
    promo BOOLEAN NOT NULL DEFAULT 0
);

CREATE INDEX IF NOT EXISTS ix_goods_code ON goods(Code);

CREATE TABLE IF NOT EXISTS categories (
    Id INTEGER PRIMARY KEY,
    Storeid INTEGER,
    Name VARCHAR(64),
    Code VARCHAR(32),
    Pid INTEGER DEFAULT 0,
    Level INTEGER DEFAULT 1
);

CREATE TABLE IF NOT EXISTS goodsmultcodes (
    Id INTEGER PRIMARY KEY,
    Storeid INTEGER,
    Code VARCHAR(64),
    Goodsid INTEGER
);

CREATE INDEX IF NOT EXISTS ix_goodsmultcodes_code ON goodsmultcodes(Code);

CREATE TABLE IF NOT EXISTS cashier (
    Id INTEGER PRIMARY KEY,
    Userid INTEGER,
    Storeid INTEGER,
    Name VARCHAR(64),
    Account VARCHAR(64),
    Mobile VARCHAR(32),
    Password VARCHAR(64),
    Sex VARCHAR(8),
    Qq VARCHAR(32),
    Email VARCHAR(64),
    Mindiscount INTEGER DEFAULT 0
);

CREATE TABLE IF NOT EXISTS memberinfo (
    Id INTEGER PRIMARY KEY,
    userid INTEGER,
    Storeid INTEGER,
    ParentStoreid INTEGER,
    code VARCHAR(64),
    name VARCHAR(64),
    level VARCHAR(32),
    levelcode VARCHAR(32),
    mobile VARCHAR(32),
    sex VARCHAR(8),
    birthday VARCHAR(32),
    email VARCHAR(64),
    totalpoint INTEGER DEFAULT 0,
    useablepoint INTEGER DEFAULT 0,
    pwd VARCHAR(64),
    nowmoney DECIMAL DEFAULT 0,
    paycount INTEGER DEFAULT 0,
    paymoney DECIMAL DEFAULT 0,
    status INTEGER DEFAULT 0,
    devicecode VARCHAR(32),
    usercode VARCHAR(32),
    prefetype INTEGER,
    percent INTEGER,
    Rechargetotal DECIMAL
);

CREATE INDEX IF NOT EXISTS ix_memberinfo_code ON memberinfo(code);

CREATE TABLE IF NOT EXISTS employeeinfo (
    id INTEGER PRIMARY KEY,
    internalid VARCHAR(64),
    userid INTEGER,
    storeid INTEGER,
    code VARCHAR(32),
    name VARCHAR(64),
    createtime VARCHAR(32),
    updatetime VARCHAR(32),
    status INTEGER DEFAULT 1,
    bak VARCHAR(128),
    remark VARCHAR(256),
    deletestatus INTEGER DEFAULT 0
);

CREATE TABLE IF NOT EXISTS paymethod (
    id INTEGER PRIMARY KEY,
    storeid INTEGER,
    code INTEGER,
    name VARCHAR(64),
    seq INTEGER DEFAULT 0,
    shortkey VARCHAR(16)
);

CREATE TABLE IF NOT EXISTS goodsbranchinfo (
    Id INTEGER PRIMARY KEY,
    branch_no VARCHAR(32),
    partno VARCHAR(32),
    branchid VARCHAR(32),
    item_no VARCHAR(64),
    weighing VARCHAR(8),
    usedate VARCHAR(32),
    bartype VARCHAR(16),
    unit VARCHAR(32),
    tare DECIMAL DEFAULT 0,
    packtype VARCHAR(16),
    packweight DECIMAL DEFAULT 0,
    packerror VARCHAR(16),
    account VARCHAR(64),
    other1 VARCHAR(64),
    other2 VARCHAR(64),
    other3 VARCHAR(64),
    other4 VARCHAR(64),
    other5 VARCHAR(64),
    other6 VARCHAR(64),
    other7 VARCHAR(64),
    other8 VARCHAR(64),
    name VARCHAR(128),
    shortname VARCHAR(64),
    sellprice DECIMAL DEFAULT 0,
    importprice VARCHAR(32),
    helpcode VARCHAR(64)
);

CREATE TABLE IF NOT EXISTS withdrawinfo (
    Id INTEGER PRIMARY KEY,
    userid INTEGER,
    storeid INTEGER,
    amount DECIMAL NOT NULL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT (datetime('now','localtime'))
);

CREATE TABLE IF NOT EXISTS billinfo (
    Id INTEGER PRIMARY KEY,
    Storeid INTEGER,
    Branchid INTEGER DEFAULT 0,
    Billno VARCHAR(32),
    Salemoney DECIMAL DEFAULT 0,
    membercode VARCHAR(64),
    CreateTime DATETIME NOT NULL DEFAULT (datetime('now','localtime'))
);

CREATE TABLE IF NOT EXISTS saleflows (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    BranchId INTEGER DEFAULT 0,
    DataFlag INTEGER DEFAULT 0,
    BillNo VARCHAR(32),
    RowNo INTEGER DEFAULT 0,
    ItemId INTEGER,
    ItemCode VARCHAR(64),
    ColorSizeNo VARCHAR(32),
    OriginalPrice DECIMAL DEFAULT 0,
    SalePrice DECIMAL DEFAULT 0,
    SaleQty DECIMAL DEFAULT 0,
    SaleMoney DECIMAL DEFAULT 0,
    DiscountType INTEGER DEFAULT 0,
    DeductType VARCHAR(16),
    DeductValue DECIMAL DEFAULT 0,
    SalesmanId INTEGER DEFAULT 0,
    SalesmanCode VARCHAR(32),
    SalesmanAmt DECIMAL DEFAULT 0,
    ItemName VARCHAR(128),
    ColorSizeName VARCHAR(64),
    IsDiscount VARCHAR(8),
    VipPrice DECIMAL DEFAULT 0,
    MinPrice DECIMAL DEFAULT 0,
    Specification VARCHAR(64),
    UnitName VARCHAR(32),
    CategoryId INTEGER DEFAULT 0,
    BrandId INTEGER DEFAULT 0,
    BakDiscountType INTEGER DEFAULT 0,
    BakSalePrice DECIMAL DEFAULT 0,
    BakSaleMoney DECIMAL DEFAULT 0,
    BakDiscountType2 INTEGER DEFAULT 0,
    BakSalePrice2 DECIMAL DEFAULT 0,
    BakSaleMoney2 DECIMAL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    PriceChange VARCHAR(16),
    Promo BOOLEAN NOT NULL DEFAULT 0,
    ShortName VARCHAR(64)
);

CREATE INDEX IF NOT EXISTS ix_saleflows_billno ON saleflows(BillNo);

CREATE TABLE IF NOT EXISTS PaymentInfo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    note VARCHAR(32),
    RelaNote VARCHAR(32),
    paymethod INTEGER NOT NULL DEFAULT 0,
    total DECIMAL DEFAULT 0,
    original DECIMAL DEFAULT 0,
    received DECIMAL DEFAULT 0,
    change DECIMAL DEFAULT 0,
    duein DECIMAL DEFAULT 0,
    userid INTEGER,
    storeid INTEGER,
    parentstoreid INTEGER,
    employee INTEGER DEFAULT 0,
    cashier INTEGER,
    membercode VARCHAR(64),
    bak VARCHAR(256),
    IsUpdate INTEGER NOT NULL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT (datetime('now','localtime'))
);

CREATE INDEX IF NOT EXISTS ix_paymentinfo_note ON PaymentInfo(note);

CREATE TABLE IF NOT EXISTS PaymentRelaInfo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PaymentId INTEGER NOT NULL,
    rowno INTEGER DEFAULT 0,
    productid INTEGER,
    shopcode VARCHAR(64),
    goodsname VARCHAR(128),
    count DECIMAL DEFAULT 0,
    Rcount DECIMAL DEFAULT 0,
    price DECIMAL DEFAULT 0,
    original DECIMAL DEFAULT 0,
    total DECIMAL DEFAULT 0,
    IsPromo BOOLEAN NOT NULL DEFAULT 0,
    PromoId INTEGER DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT (datetime('now','localtime'))
);

CREATE INDEX IF NOT EXISTS ix_paymentrelainfo_pid ON PaymentRelaInfo(PaymentId);

CREATE TABLE IF NOT EXISTS PaymentDetail (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PaymentId INTEGER NOT NULL,
    rowno INTEGER DEFAULT 0,
    paymethod INTEGER NOT NULL DEFAULT 0,
    total DECIMAL DEFAULT 0,
    rate DECIMAL NOT NULL DEFAULT 1,
    bak VARCHAR(64),
    CreateTime DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    wx_trade VARCHAR(30),
    wx_refund VARCHAR(30),
    wx_client_sn VARCHAR(64)
);

CREATE INDEX IF NOT EXISTS ix_paymentdetail_pid ON PaymentDetail(PaymentId);
