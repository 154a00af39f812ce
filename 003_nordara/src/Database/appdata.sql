-- CYVOTRO_APPDATA.FDB: the catalogue (frequency groups and frequencies, organs, complaints,
-- version). Quoted, case-sensitive names; Guids as CHAR(16) OCTETS. Run by create-databases.sh.
SET SQL DIALECT 3;
CREATE DATABASE 'CYVOTRO_APPDATA.FDB' USER 'SYSDBA' PASSWORD 'masterkey' DEFAULT CHARACTER SET UTF8;
CREATE DOMAIN D_GUID AS CHAR(16) CHARACTER SET OCTETS;

CREATE TABLE "version" ("vernum" VARCHAR(20) NOT NULL, "date" TIMESTAMP NOT NULL);
CREATE TABLE "Producer" ("id" D_GUID NOT NULL, "name" VARCHAR(255) NOT NULL,
  CONSTRAINT PK_PRODUCER PRIMARY KEY ("id"));
CREATE TABLE "Medicine" (
  "id" D_GUID NOT NULL, "groupID" D_GUID NOT NULL, "name" VARCHAR(255) NOT NULL,
  "freqFrom" INTEGER DEFAULT 0 NOT NULL, "freqEnd" INTEGER DEFAULT 0 NOT NULL,
  "DAVOFREQTYPE" INTEGER DEFAULT 0 NOT NULL, "davoGroup" D_GUID, "graph" BLOB SUB_TYPE BINARY,
  CONSTRAINT PK_MEDICINE PRIMARY KEY ("id"));
CREATE INDEX IX_MEDICINE_GROUP ON "Medicine" ("groupID");
CREATE TABLE "organ2processlink" ("source" D_GUID NOT NULL, "target" D_GUID NOT NULL);
-- Spelling follows Organ.cs:244, 290, 312.
CREATE TABLE "Organ" (
  "id" D_GUID NOT NULL, "organGroupID" D_GUID NOT NULL, "imagePath" VARCHAR(255) DEFAULT '' NOT NULL,
  "sex" SMALLINT DEFAULT 0 NOT NULL, "pack" DOUBLE PRECISION DEFAULT 0 NOT NULL,
  "is3D" SMALLINT DEFAULT 0 NOT NULL, "name" VARCHAR(255) DEFAULT '' NOT NULL,
  "description" BLOB SUB_TYPE TEXT DEFAULT '' NOT NULL, "resection" SMALLINT DEFAULT 0 NOT NULL,
  CONSTRAINT PK_ORGAN PRIMARY KEY ("id"));
CREATE TABLE "PointList" ("id" D_GUID NOT NULL, "organID" D_GUID NOT NULL,
  "xpos" DOUBLE PRECISION NOT NULL, "ypos" DOUBLE PRECISION NOT NULL,
  CONSTRAINT PK_POINTLIST PRIMARY KEY ("id"));
CREATE TABLE "Complaint" (
  "id" D_GUID NOT NULL, "name" VARCHAR(255) DEFAULT '' NOT NULL, "KFita" DOUBLE PRECISION DEFAULT 0 NOT NULL,
  "Sex" SMALLINT DEFAULT 0 NOT NULL, "Real" SMALLINT DEFAULT 0 NOT NULL,
  CONSTRAINT PK_COMPLAINT PRIMARY KEY ("id"));
CREATE TABLE "OrganGraphSource" (
  "organID" D_GUID NOT NULL, "period" SMALLINT NOT NULL, "sex" SMALLINT NOT NULL,
  "ageF" SMALLINT NOT NULL, "ageT" SMALLINT NOT NULL, "graph" BLOB SUB_TYPE BINARY NOT NULL);
COMMIT;

-- Seed. A "Producer" row for every group a Freq can carry (FreqGroupSorter), including
-- Guid.Empty (user frequencies) and the custom-range group of FreqEditForm; the pulse-current,
-- plasma and detox groups are the ones the code names by id.
INSERT INTO "version" ("vernum", "date") VALUES ('1.0', CURRENT_TIMESTAMP);
INSERT INTO "Producer" ("id", "name") VALUES (CHAR_TO_UUID('b0926b50-8167-4eb9-81ee-49f20e861ad3'), 'Pulse current');
INSERT INTO "Producer" ("id", "name") VALUES (CHAR_TO_UUID('68d6aecc-d5ec-48ff-a98f-ff61dfbf6034'), 'Plasma');
INSERT INTO "Producer" ("id", "name") VALUES (CHAR_TO_UUID('2c2b87fb-5595-4c32-9af4-a9f0faccadf6'), 'Detox');
INSERT INTO "Producer" ("id", "name") VALUES (CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000001'), 'General');
INSERT INTO "Producer" ("id", "name") VALUES (CHAR_TO_UUID('00000000-0000-0000-0000-000000000000'), 'User frequencies');
INSERT INTO "Producer" ("id", "name") VALUES (CHAR_TO_UUID('e4d95a93-9a29-48b4-9a8f-57f68fc9b206'), 'Custom frequencies');
INSERT INTO "Medicine" ("id", "groupID", "name", "freqFrom", "freqEnd", "DAVOFREQTYPE") VALUES (CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000101'), CHAR_TO_UUID('b0926b50-8167-4eb9-81ee-49f20e861ad3'), 'Pulse 1', 1000, 1200, 0);
INSERT INTO "Medicine" ("id", "groupID", "name", "freqFrom", "freqEnd", "DAVOFREQTYPE") VALUES (CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000102'), CHAR_TO_UUID('68d6aecc-d5ec-48ff-a98f-ff61dfbf6034'), 'Plasma 1', 2000, 2500, 2);
INSERT INTO "Medicine" ("id", "groupID", "name", "freqFrom", "freqEnd", "DAVOFREQTYPE") VALUES (CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000103'), CHAR_TO_UUID('2c2b87fb-5595-4c32-9af4-a9f0faccadf6'), 'Detox 1', 727, 727, 1);
INSERT INTO "Medicine" ("id", "groupID", "name", "freqFrom", "freqEnd", "DAVOFREQTYPE") VALUES (CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000104'), CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000001'), 'General 1', 10000, 10000, 1);
-- A process entry without a range end: not offered as a frequency (freqFrom > 0 AND freqEnd > 0).
INSERT INTO "Medicine" ("id", "groupID", "name", "freqFrom", "freqEnd", "DAVOFREQTYPE") VALUES (CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000105'), CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000001'), 'Process 1', 500, 0, 1);
-- An organ and a complaint, so appointments with diagnostic records and complaints export.
INSERT INTO "Organ" ("id", "organGroupID", "imagePath", "sex", "pack", "name") VALUES (CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000201'), CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000200'), '', 0, 1, 'Organ 1');
INSERT INTO "Complaint" ("id", "name", "KFita", "Sex", "Real") VALUES (CHAR_TO_UUID('5f0c7a1e-0000-4000-8000-000000000301'), 'Complaint 1', 1, 0, 1);
COMMIT;
