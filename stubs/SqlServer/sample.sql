-- Stand-in data for the SqlServer stand-in: the report table of the APPRAISAL database and the
-- report server's catalog.
ATTACH ':memory:' AS APPRAISAL;
ATTACH ':memory:' AS ReportServer;

CREATE TABLE APPRAISAL.RALVORIA_SSRS (RECID INTEGER, TITLE TEXT, RNAME TEXT, PARM1 TEXT, PARM2 TEXT,
  FIELD1 TEXT, VALUE1 TEXT, FIELD2 TEXT, VALUE2 TEXT, FIELD3 TEXT, VALUE3 TEXT, FIELD4 TEXT, VALUE4 TEXT,
  FIELD5 TEXT, VALUE5 TEXT, FIELD6 TEXT, VALUE6 TEXT, FIELD7 TEXT, VALUE7 TEXT, FIELD8 TEXT, VALUE8 TEXT,
  FIELD9 TEXT, VALUE9 TEXT, FIELD10 TEXT, VALUE10 TEXT);
INSERT INTO APPRAISAL.RALVORIA_SSRS VALUES
  (1, 'Parcel card', 'prc_general', '', '', 'PARCEL', '104-22-017', 'TAXYEAR', '2026', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', ''),
  (2, 'Sales list', 'sales_list', '', '', 'FROMDATE', '2026-01-01', 'TODATE', '2026-06-30', '', '', 'NEIGHBORHOOD', '12', '', '', '', '', '', '', '', '', '', '', 'SORT', 'PRICE'),
  (3, 'Exemptions', 'exemptions', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '');

CREATE TABLE ReportServer.CATALOG (PATH TEXT, NAME TEXT, TYPE INTEGER);
INSERT INTO ReportServer.CATALOG VALUES
  ('/CountyReports', 'CountyReports', 1),
  ('/CountyReports/Tax Digest', 'Tax Digest', 2),
  ('/CountyReports/Appeals Summary', 'Appeals Summary', 2),
  ('/CountyReports/Parcel Count', 'Parcel Count', 2),
  ('/CountyReports/Logo.png', 'Logo.png', 3),
  ('/WingapReports/prc_general', 'prc_general', 2);
