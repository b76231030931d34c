-- Editor database (alias nh.facility.default; MariaDB standing in for Oracle): the tables of the
-- mappings in 008 (ValnoLio.Panorama.DataEntity), as NHibernate 4.0.1's schema export writes them
-- with the MySQL5 dialect. Recreates the tables: run it on the editor database (README, setup).
SET FOREIGN_KEY_CHECKS=0;
DROP TABLE IF EXISTS ALBUMINFO, CLOUDWORK, PANOHOTSPOT, PANORAMABROWSE, PANORAMAPOINT, PANORAMAREGION, PANORAMATASK, PANORAMATEMPLATE, USERSINFO, BBSINFO, BBSREPLY, CAMPUSACTIVITY, EXPRESSINGWALL, MESSAGE, SYSCOMMONTOOL, SYSMANAGER;
SET FOREIGN_KEY_CHECKS=1;
create table ALBUMINFO (AlbumId BIGINT NOT NULL AUTO_INCREMENT, AlbumContent VARCHAR(255), BrowseId BIGINT, primary key (AlbumId));
create table CLOUDWORK (CloudWorkId BIGINT NOT NULL AUTO_INCREMENT, CloudWorkName VARCHAR(255), CloudWorkNo INTEGER, CloudWorkIP VARCHAR(255), CloudWorkState TINYINT(1), primary key (CloudWorkId));
create table PANOHOTSPOT (PanoHotspotId BIGINT NOT NULL AUTO_INCREMENT, PanoramaPointId BIGINT, LinkedPanoramaPointId BIGINT, PANORAMATASKID BIGINT, Name VARCHAR(255), LinkedPanoramaPointUrl TEXT, Direction DOUBLE, OldDirection DOUBLE, Style VARCHAR(255), IPanoramaInfoId BIGINT, ILinkedPanoramaInfoId BIGINT, MasterSlave TINYINT(1), primary key (PanoHotspotId));
create table PANORAMABROWSE (Id BIGINT NOT NULL AUTO_INCREMENT, ProjectName VARCHAR(255), CreateTime DATETIME, `Describe` VARCHAR(255), FirstPano VARCHAR(255), MapType VARCHAR(255), FirstMap BIGINT, TemplateType VARCHAR(255), ArrowsType VARCHAR(255), ShowThumbnails TINYINT(1), ShowTimeLonLat TINYINT(1), ThumbnailsLocation VARCHAR(255), IsDelete TINYINT(1), primary key (Id));
create table PANORAMAPOINT (PanoramaPointId BIGINT NOT NULL AUTO_INCREMENT, Name TEXT, Alias TEXT, Xh BIGINT, Version BIGINT, Longitude DOUBLE, Latitude DOUBLE, IsDelete TINYINT(1), PanoramaRegionId BIGINT, PanoramaTaskId BIGINT, IPanoramaInfoId BIGINT, IShootWorkId BIGINT, Url TEXT, ShootTime DATETIME, Yaw DOUBLE, Pitch DOUBLE, Roll DOUBLE, IsRemove TINYINT(1), EditerUrl TEXT, primary key (PanoramaPointId));
create table PANORAMAREGION (PanoramaRegionId BIGINT NOT NULL AUTO_INCREMENT, RoomSort BIGINT, Name VARCHAR(255), CreateTime DATETIME, PanoramaLayerUrl TEXT, LayerRotateAngle DOUBLE, PanoramaJson MEDIUMTEXT, FirstPano VARCHAR(255), BrowseId BIGINT, primary key (PanoramaRegionId));
create table PANORAMATASK (PanoramaTaskId BIGINT NOT NULL AUTO_INCREMENT, Version BIGINT, Code VARCHAR(255), Name VARCHAR(255), CreateTime DATETIME, Remark TEXT, IPanoramaProgramId BIGINT, IShootWorkId BIGINT, BrowseId BIGINT, primary key (PanoramaTaskId));
create table PANORAMATEMPLATE (PanoramaTemplateId BIGINT NOT NULL AUTO_INCREMENT, PanoramaTemplateName VARCHAR(255), PanoramaTemplateFileName VARCHAR(255), primary key (PanoramaTemplateId));
create table USERSINFO (UserId BIGINT NOT NULL AUTO_INCREMENT, UserName VARCHAR(255), LoginName VARCHAR(255), PassWord VARCHAR(255), IsDelete TINYINT(1), CreationTime DATETIME, primary key (UserId));
create table BBSINFO (InfoId BIGINT NOT NULL AUTO_INCREMENT, CampusId BIGINT, ManagerId BIGINT, ManagerName VARCHAR(255), Title VARCHAR(255), Content TEXT, Type INTEGER, OrderNum BIGINT, PublishDate DATETIME, primary key (InfoId));
create table BBSREPLY (ReplyId BIGINT NOT NULL AUTO_INCREMENT, ReplyParentiD BIGINT, InfoId BIGINT, ManagerId BIGINT, Content TEXT, ReplyTime DATETIME, primary key (ReplyId));
create table CAMPUSACTIVITY (Id INTEGER NOT NULL AUTO_INCREMENT, CampusId BIGINT, ActivityType INTEGER, ActivityDate DATETIME, Subject VARCHAR(255), PublishDate DATETIME, Site VARCHAR(255), Compere VARCHAR(255), HostCompany VARCHAR(255), Content TEXT, OrderNum BIGINT, primary key (Id));
create table EXPRESSINGWALL (ExpressingId BIGINT NOT NULL AUTO_INCREMENT, CampusId BIGINT, FromManagerName VARCHAR(255), ToManagerName VARCHAR(255), Content TEXT, ExpressingDate DATETIME, IsDisplay TINYINT(1), primary key (ExpressingId));
create table MESSAGE (MessageId BIGINT NOT NULL AUTO_INCREMENT, OpenId VARCHAR(255), Content TEXT, ContactDate DATETIME, IsDeal TINYINT(1), primary key (MessageId));
create table SYSCOMMONTOOL (ToolId BIGINT NOT NULL AUTO_INCREMENT, ToolName VARCHAR(255), ToolUrl TEXT, primary key (ToolId));
create table SYSMANAGER (ManagerId BIGINT NOT NULL AUTO_INCREMENT, OpenId VARCHAR(255), NickName VARCHAR(255), Sex TINYINT(1), CampusId BIGINT, AcademyId BIGINT, Telephone VARCHAR(255), Email VARCHAR(255), QQ VARCHAR(255), RegistDate DATETIME, primary key (ManagerId));
alter table ALBUMINFO add index (BrowseId), add constraint FKE74FD061949987EC foreign key (BrowseId) references PANORAMABROWSE (Id);
alter table PANOHOTSPOT add index (PanoramaPointId), add constraint FKCA8541C398FB4C6 foreign key (PanoramaPointId) references PANORAMAPOINT (PanoramaPointId);
alter table PANORAMAPOINT add index (PanoramaTaskId), add constraint FK6E1007C983CCE1F5 foreign key (PanoramaTaskId) references PANORAMATASK (PanoramaTaskId);
alter table PANORAMAREGION add index (BrowseId), add constraint FK44EC0142949987EC foreign key (BrowseId) references PANORAMABROWSE (Id);
alter table PANORAMATASK add index (BrowseId), add constraint FKF9632CD2949987EC foreign key (BrowseId) references PANORAMABROWSE (Id);
