-- The TDS server's database, as the client's server check reads it: tables only, the rows are the server's.
CREATE DATABASE IF NOT EXISTS tdsmain;
USE tdsmain;
CREATE TABLE IF NOT EXISTS activeuser (
    id INT NOT NULL,
    computername VARCHAR(100) NOT NULL,
    IsDefaultActive TINYINT NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS bankdata (
    bankname VARCHAR(100) NOT NULL
);
