-- Stand-in for the national registry's SQL Server database AMFIL2, for tests on this machine:
-- the two tables the library reads, kept in MariaDB and served over TDS by stubs/thjodskra (127.0.0.1:14330).
CREATE DATABASE IF NOT EXISTS AMFIL2 CHARACTER SET utf8mb4 COLLATE utf8mb4_icelandic_ci;
CREATE TABLE IF NOT EXISTS AMFIL2.TJODARSYN (
  ATKENN varchar(10) NOT NULL PRIMARY KEY,  -- kennitala
  ATNAFN varchar(100),                      -- nafn
  ATHEIM varchar(100),                      -- heimilisfang
  ATPONR varchar(3),                        -- póstnúmer
  ATEINK char(1)                            -- 'E' einstaklingur, 'F' fyrirtæki
) DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_icelandic_ci;
CREATE TABLE IF NOT EXISTS AMFIL2.AM0005P (
  APPONR varchar(3) NOT NULL PRIMARY KEY,   -- póstnúmer
  APPOST varchar(100)                       -- staður
) DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_icelandic_ci;
