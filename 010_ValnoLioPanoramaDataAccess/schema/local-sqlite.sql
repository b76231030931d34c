-- Local database (alias sqliteFactory, SQLite): the tables of the mappings in 009
-- (ValnoLio.Panorama.DataEntity.Sqlite), as NHibernate 4.0.1's schema export writes them with the
-- SQLite dialect. Recreates the tables: run it on the local database file (README, setup).
DROP TABLE IF EXISTS MAPPOSITION;
DROP TABLE IF EXISTS PANORAMAINFO;
DROP TABLE IF EXISTS PANOPOSITION;
DROP TABLE IF EXISTS REGISTINFO;
create table MAPPOSITION (Id  integer primary key autoincrement, ParentId BIGINT, Name TEXT, XmlUrl TEXT, PanoName TEXT, ImageUrl TEXT, Description TEXT, Lon DOUBLE, Lat DOUBLE);
create table PANORAMAINFO (PanoramaInfoId  integer primary key autoincrement, ShootWorkId BIGINT, Version BIGINT, PanoramaNumber TEXT, Name TEXT, XmlUrl TEXT, Longitude DOUBLE, Latitude DOUBLE, Altitude DOUBLE, Horizontal DOUBLE, Vertical DOUBLE, Yaw DOUBLE, Pitch DOUBLE, Roll DOUBLE, ShootTime DATETIME, Status INT, Remark TEXT, Xh BIGINT, IsDelete INT);
create table PANOPOSITION (Id  integer primary key autoincrement, ParentId BIGINT, Name TEXT, PanoName TEXT, OnSelect TEXT);
create table REGISTINFO (Id  integer primary key autoincrement, Name TEXT, Message TEXT, OtherFav TEXT, Email TEXT, Favorite TEXT, Mobile TEXT, AuthCode TEXT, RegistTime DATETIME);
