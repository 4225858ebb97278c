-- report templates of the zForm print component: a document type is printed only with a template here
CREATE TABLE FastReportFormat (
    RptID TEXT NOT NULL,
    RptName TEXT NOT NULL,
    RptVer TEXT NOT NULL DEFAULT '1'
);
INSERT INTO FastReportFormat (RptID, RptName) VALUES ('CO01', 'CO01.frx');
INSERT INTO FastReportFormat (RptID, RptName) VALUES ('CO07', 'CO07.frx');
INSERT INTO FastReportFormat (RptID, RptName) VALUES ('FX15', 'FX15.frx');
