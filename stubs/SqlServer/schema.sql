-- Schema for the SQL Server stand-in (stubs/SqlServer), loaded into PostgreSQL: only the tables and
-- columns that the program's queries read, in their plainest types. Names are left unquoted, as in
-- the queries, so both fold the same way.
CREATE SCHEMA IF NOT EXISTS dbo;

CREATE TABLE dbo.Kunder (KundeNr int PRIMARY KEY, Navn varchar(100), Adresse varchar(200), PostNr varchar(10), TlfNr varchar(30), EPost varchar(100));
CREATE TABLE dbo.Kundegrupper (Nr int PRIMARY KEY, Navn varchar(100));
CREATE TABLE dbo.TilhørerGruppe (KundeNr int, KundeGruppeNr int);

CREATE TABLE dbo.Innbetalinger (FakturaNr int PRIMARY KEY, RegDato timestamp);
CREATE TABLE dbo.InnbetalingDetaljer (FakturaNr int, Nummer int, Type int, Beløp decimal(12,2));

CREATE TABLE dbo.Varekategorier (VareKategoriNr int PRIMARY KEY, Navn varchar(100));
CREATE TABLE dbo.Varegrupper (VareGruppeNr int, VareKategoriNr int, Navn varchar(100));
CREATE TABLE dbo.Merker (ID int PRIMARY KEY, Navn varchar(100));
CREATE TABLE dbo.Varer (VareID varchar(50) PRIMARY KEY, Beskrivelse varchar(200), Tekst varchar(1000), VareKategoriNr int, VareGruppeNr int,
    MerkeID int, MVAKode int, KostPris decimal(12,4), VeilPris decimal(12,4), LagerStyrt bit, Vekt decimal(10,3), Kjønn varchar(20),
    Utgått bit, vvVareID varchar(50));
CREATE TABLE dbo.VirtVarer (VirtVareID varchar(50), VareID varchar(50));
CREATE TABLE dbo.Leverandører (LevNr int PRIMARY KEY, Navn varchar(100));
CREATE TABLE dbo.Vareleverandører (Varekode varchar(50), LevNr int);
CREATE TABLE dbo.BedriftsInformasjon (MVA decimal(5,2), MVALav decimal(5,2), MVAEkstra decimal(5,2));
CREATE TABLE dbo.LagerStatus (Varekode varchar(50), AntPåLager int);

-- Read only by the "with variants" query, which needs a real SQL Server.
CREATE TABLE dbo.vvHovedtype (vvHovedtypeNr int PRIMARY KEY, Navn varchar(100));
CREATE TABLE dbo.vvType (Navn varchar(100), vvHovedtypeNr int);
CREATE TABLE dbo.vvMal (vvMalNr int PRIMARY KEY, vvHovedtypeNr int);
CREATE TABLE dbo.vvVareType (VareID varchar(50), vvMalNr int);
