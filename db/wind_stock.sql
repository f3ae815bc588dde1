-- Schema for the wind_stock database that the tests read quotes from and write strategy logs to.
CREATE DATABASE IF NOT EXISTS wind_stock DEFAULT CHARACTER SET utf8;
USE wind_stock;

CREATE TABLE IF NOT EXISTS sphq
(
    wind_code VARCHAR(20) NOT NULL,
    trade_dt  CHAR(8)     NOT NULL,
    volume    DOUBLE      NOT NULL,
    PRIMARY KEY (wind_code, trade_dt)
);

CREATE TABLE IF NOT EXISTS stgy_log_stock_factor
(
    engineId   VARCHAR(64) NOT NULL,
    stgyName   VARCHAR(64) NOT NULL,
    accountID  VARCHAR(64) NOT NULL,
    factorName VARCHAR(64) NOT NULL,
    factorInfo LONGBLOB,
    beginTime  TEXT,
    endTime    TEXT,
    PRIMARY KEY (engineId, stgyName, accountID, factorName)
);

CREATE USER IF NOT EXISTS 'slt_user'@'localhost' IDENTIFIED BY '<password>';
GRANT ALL PRIVILEGES ON wind_stock.* TO 'slt_user'@'localhost';
FLUSH PRIVILEGES;
