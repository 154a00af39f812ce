-- CYVOTRO_USERDATA.FDB: users, patients, appointments, therapy lists, diagnostic records.
-- Every identifier is quoted and case-sensitive; keys are client-side Guids (CHAR(16) OCTETS);
-- no foreign keys (rows cross the two databases). Run by create-databases.sh.
SET SQL DIALECT 3;
CREATE DATABASE 'CYVOTRO_USERDATA.FDB' USER 'SYSDBA' PASSWORD 'masterkey' DEFAULT CHARACTER SET UTF8;
CREATE DOMAIN D_GUID AS CHAR(16) CHARACTER SET OCTETS;

CREATE TABLE "version" ("vernum" VARCHAR(20) NOT NULL, "date" TIMESTAMP NOT NULL);
CREATE TABLE "User" (
  "id" D_GUID NOT NULL, "name" VARCHAR(100) NOT NULL,
  "pass" VARCHAR(32) DEFAULT '' NOT NULL, "active" SMALLINT DEFAULT 1 NOT NULL,
  CONSTRAINT PK_USER PRIMARY KEY ("id"), CONSTRAINT UQ_USER_NAME UNIQUE ("name"));
CREATE TABLE "UserInfo" (
  "userID" D_GUID NOT NULL, "email" VARCHAR(255), "phone" VARCHAR(50), "city" VARCHAR(100),
  "updateTime" TIMESTAMP, CONSTRAINT PK_USERINFO PRIMARY KEY ("userID"));
CREATE TABLE "patient" (
  "id" D_GUID NOT NULL, "fio" VARCHAR(255) NOT NULL, "sex" SMALLINT DEFAULT 0 NOT NULL,
  "borndate" TIMESTAMP NOT NULL, "address" VARCHAR(255) DEFAULT '' NOT NULL,
  "phone" VARCHAR(50) DEFAULT '' NOT NULL, "owner" D_GUID, "deleteflag" SMALLINT DEFAULT 0 NOT NULL,
  "weight" SMALLINT, "BLOOD" SMALLINT, "GROWTH" SMALLINT,
  CONSTRAINT PK_PATIENT PRIMARY KEY ("id"));
CREATE TABLE "resection2patient" ("patientID" D_GUID NOT NULL, "resectionID" D_GUID NOT NULL);
CREATE TABLE "Appointment" (
  "id" D_GUID NOT NULL, "patientID" D_GUID NOT NULL, "notes" BLOB SUB_TYPE TEXT DEFAULT '' NOT NULL,
  "date" TIMESTAMP NOT NULL, "deleteflag" SMALLINT DEFAULT 0 NOT NULL,
  CONSTRAINT PK_APPOINTMENT PRIMARY KEY ("id"));
CREATE INDEX IX_APPOINTMENT_PATIENT ON "Appointment" ("patientID");
CREATE TABLE "AppointmentComplaints" ("appointmentID" D_GUID NOT NULL, "complaintID" D_GUID NOT NULL);
CREATE INDEX IX_APPCOMPL_APP ON "AppointmentComplaints" ("appointmentID");
CREATE TABLE "appointment2resection" ("appointmentID" D_GUID NOT NULL, "resectionID" D_GUID NOT NULL);
CREATE TABLE "OrganDiagnostic" (
  "appointmentID" D_GUID NOT NULL, "organID" D_GUID NOT NULL,
  "graph" BLOB SUB_TYPE BINARY, "pointList" BLOB SUB_TYPE BINARY);
CREATE TABLE "DiagnosticData" (
  "appointmentID" D_GUID NOT NULL, "organID" D_GUID NOT NULL, "graphMeasure" BLOB SUB_TYPE BINARY,
  "organMeasure" BLOB SUB_TYPE BINARY, "dt" TIMESTAMP NOT NULL, "deleteflag" SMALLINT DEFAULT 0 NOT NULL);
CREATE INDEX IX_DIAG_APP ON "DiagnosticData" ("appointmentID");
CREATE TABLE "LocalizationData" (
  "ID" D_GUID NOT NULL, "appointmentID" D_GUID NOT NULL, "organID" D_GUID NOT NULL,
  "graphMeasure" BLOB SUB_TYPE BINARY, "pointX" DOUBLE PRECISION NOT NULL, "pointY" DOUBLE PRECISION NOT NULL,
  "dt" TIMESTAMP NOT NULL, "deleteflag" SMALLINT DEFAULT 0 NOT NULL,
  CONSTRAINT PK_LOCALIZATIONDATA PRIMARY KEY ("ID"));
CREATE TABLE "MetaTherapyData" (
  "id" D_GUID NOT NULL, "appointmentID" D_GUID NOT NULL, "organID" D_GUID NOT NULL,
  "organMeasure" BLOB SUB_TYPE BINARY, "dt" TIMESTAMP NOT NULL, "deleteflag" SMALLINT DEFAULT 0 NOT NULL,
  CONSTRAINT PK_METATHERAPYDATA PRIMARY KEY ("id"));
CREATE TABLE "DiacTherapyData" (
  "id" D_GUID NOT NULL, "appointmentID" D_GUID NOT NULL, "organID" D_GUID NOT NULL,
  "organMeasure" BLOB SUB_TYPE BINARY, "dt" TIMESTAMP NOT NULL, "deleteflag" SMALLINT DEFAULT 0 NOT NULL,
  CONSTRAINT PK_DIACTHERAPYDATA PRIMARY KEY ("id"));
CREATE TABLE "vegetotest" (
  "ID" D_GUID NOT NULL, "appointmentID" D_GUID NOT NULL, "organID" D_GUID NOT NULL,
  "processID" D_GUID NOT NULL, "date" TIMESTAMP NOT NULL, "graphMeasure" BLOB SUB_TYPE BINARY,
  "organMeasure" BLOB SUB_TYPE BINARY, "deleteflag" SMALLINT DEFAULT 0 NOT NULL,
  CONSTRAINT PK_VEGETOTEST PRIMARY KEY ("ID"));
CREATE TABLE "vegetotestopen" (
  "ID" D_GUID NOT NULL, "appointmentID" D_GUID NOT NULL, "organID" D_GUID NOT NULL,
  "medName" VARCHAR(255) NOT NULL, "date" TIMESTAMP NOT NULL, "graphMeasure" BLOB SUB_TYPE BINARY,
  "organMeasure" BLOB SUB_TYPE BINARY, "deleteflag" SMALLINT DEFAULT 0 NOT NULL,
  CONSTRAINT PK_VEGETOTESTOPEN PRIMARY KEY ("ID"));
CREATE TABLE "therapy" (
  "appID" D_GUID NOT NULL, "freqID" D_GUID NOT NULL, "start" INTEGER NOT NULL, "end" INTEGER NOT NULL,
  "type" SMALLINT NOT NULL, "time" INTEGER NOT NULL, "dispindex" SMALLINT NOT NULL,
  "deleteflag" SMALLINT DEFAULT 0 NOT NULL);
CREATE INDEX IX_THERAPY_APP ON "therapy" ("appID");
CREATE TABLE "therapy_plazma" (
  "appID" D_GUID NOT NULL, "freqID" D_GUID NOT NULL, "start" INTEGER NOT NULL, "end" INTEGER NOT NULL,
  "type" SMALLINT NOT NULL, "time" INTEGER NOT NULL, "dispindex" SMALLINT NOT NULL,
  "deleteflag" SMALLINT DEFAULT 0 NOT NULL);
CREATE INDEX IX_THERAPY_PLAZMA_APP ON "therapy_plazma" ("appID");
CREATE TABLE "therapy_personal" (
  "appID" D_GUID NOT NULL, "freqID" D_GUID NOT NULL, "start" INTEGER NOT NULL, "end" INTEGER NOT NULL,
  "type" SMALLINT NOT NULL, "time" INTEGER NOT NULL, "dispindex" SMALLINT NOT NULL,
  "deleteflag" SMALLINT DEFAULT 0 NOT NULL);
CREATE INDEX IX_THERAPY_PERSONAL_APP ON "therapy_personal" ("appID");
-- Tables only copied by DbUpdate.RestoreUserData; types are guesses.
CREATE TABLE "therapy_request" (
  "patID" D_GUID NOT NULL, "date" TIMESTAMP NOT NULL, "freqID" D_GUID NOT NULL, "type" SMALLINT, "time" INTEGER);
CREATE TABLE "Diet" ("id" D_GUID NOT NULL, "name" VARCHAR(255), "text" BLOB SUB_TYPE TEXT,
  CONSTRAINT PK_DIET PRIMARY KEY ("id"));
CREATE TABLE "HPInfoLog" (
  "id" D_GUID NOT NULL, "patID" D_GUID, "oID" D_GUID, "dt" TIMESTAMP, "Temperature" INTEGER,
  "Humidity" SMALLINT, "Pulse" SMALLINT, "ECG_P" INTEGER, "ECG_Q" INTEGER, "ECG_R" INTEGER,
  "ECG_S" INTEGER, "ECG_T" INTEGER, "ECG_U" INTEGER, "ECG_Pulse" SMALLINT, "KGS" INTEGER,
  CONSTRAINT PK_HPINFOLOG PRIMARY KEY ("id"));
CREATE TABLE "MarkInfo" ("id" D_GUID NOT NULL, "patID" D_GUID, "dt" TIMESTAMP, "mark" INTEGER,
  CONSTRAINT PK_MARKINFO PRIMARY KEY ("id"));
CREATE TABLE "TaskList" (
  "taskID" D_GUID NOT NULL, "fio" VARCHAR(255), "phone" VARCHAR(50), "description" BLOB SUB_TYPE TEXT,
  "date" TIMESTAMP, CONSTRAINT PK_TASKLIST PRIMARY KEY ("taskID"));
CREATE TABLE "prnhist" ("id" D_GUID NOT NULL, "patientID" D_GUID, "date" TIMESTAMP,
  "dataXML" BLOB SUB_TYPE TEXT, CONSTRAINT PK_PRNHIST PRIMARY KEY ("id"));
CREATE TABLE "proninArhive" (
  "id" D_GUID NOT NULL, "patID" D_GUID, "date" TIMESTAMP,
  "med_01" D_GUID, "med_02" D_GUID, "med_03" D_GUID, "med_04" D_GUID,
  "med_05" D_GUID, "med_06" D_GUID, "med_07" D_GUID,
  "desc_01" VARCHAR(1000), "desc_02" VARCHAR(1000), "desc_03" VARCHAR(1000), "desc_04" VARCHAR(1000),
  "desc_05" VARCHAR(1000), "desc_06" VARCHAR(1000), "desc_07" VARCHAR(1000),
  CONSTRAINT PK_PRONINARHIVE PRIMARY KEY ("id"));
CREATE TABLE "Advice" ("id" D_GUID NOT NULL, "text" BLOB SUB_TYPE TEXT,
  CONSTRAINT PK_ADVICE PRIMARY KEY ("id"));
-- User-defined frequencies (nordara.UserFreq); "id" is what therapy*."freqID" stores.
CREATE TABLE "UserFreq" ("id" D_GUID NOT NULL, "name" VARCHAR(255) NOT NULL,
  "start" INTEGER NOT NULL, "end" INTEGER NOT NULL, CONSTRAINT PK_USERFREQ PRIMARY KEY ("id"));
COMMIT;

-- Seed: the version Db/DbUpdate read. No admin row: first launch writes it (FirstLaunchForm_v2).
INSERT INTO "version" ("vernum", "date") VALUES ('1.0', CURRENT_TIMESTAMP);
COMMIT;
