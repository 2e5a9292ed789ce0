-- Stand-in for the business database on the SQLBase server: the tables TPREdit reads and writes
-- (print data, supplements, report catalogue, report file store), written from the SQL in this
-- repo, plus what PostgreSQL needs to run the SQLBase functions that SQL uses (@IF, @ISNA,
-- @LEFT, @LENGTH, @RIGHT) unchanged. Loaded by start.sh into an empty database; run as its owner.

-- SQLBase writes its functions as @NAME( ... ). PostgreSQL reads that as the prefix operator @
-- applied to NAME( ... ). Its own @ (absolute value) covers the numeric results (@LENGTH); these
-- give @ for text and boolean results, returning the operand unchanged.
CREATE FUNCTION sqlbase_at(text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE OPERATOR @ (RIGHTARG = text, FUNCTION = sqlbase_at);
CREATE FUNCTION sqlbase_at(boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE OPERATOR @ (RIGHTARG = boolean, FUNCTION = sqlbase_at);

-- @IF(condition, then, else) and @ISNA(value) as used by the report catalogue queries.
-- LEFT, LENGTH and RIGHT are PostgreSQL's own left, length and right.
CREATE FUNCTION "if"(boolean, anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE
	AS 'SELECT CASE WHEN $1 THEN $2 ELSE $3 END';
CREATE FUNCTION isna(anyelement) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 IS NULL';

-- Print data (Print/PrintAdapter/AbstractPrintAdapter.cs): te_druck is the static table,
-- te_druck<pid> the dynamic one (te_druck1 for pid 1; CREATE TABLE te_druck<pid> (LIKE te_druck
-- INCLUDING ALL) for others). Data columns are read by the names the configuration's
-- <Datenbankfelder> map (Spalte); the generic ones here (c_ text, i_ integer, n_ number, d_ date,
-- l_ long text) can be extended. The sys* columns carry the internal fields the print reads, each
-- with the type it is read as (Print/Print.cs, Print/Parameters.cs, the adapters' supplement keys).
CREATE TABLE te_druck (
	i_druck_pid integer NOT NULL,
	i_druck_lfd integer NOT NULL,
	i_druck_datenart integer NOT NULL,
	c_druck_1 varchar(254),
	c_druck_2 varchar(254),
	c_druck_3 varchar(254),
	i_druck_1 integer,
	i_druck_2 integer,
	i_druck_3 integer,
	i_druck_4 integer,
	n_druck_1 numeric(15, 3),
	n_druck_2 numeric(15, 3),
	d_druck_1 timestamp,
	l_druck_1 text,
	sysreportfile varchar(254),
	syspagestart integer, syspageend integer, syspageoffset integer,
	sysdruckart integer, sysdruckopt integer, syseventual varchar(254),
	syswaebasis varchar(254), syswaezweit varchar(254), syswaefaktor numeric(15, 6), syswaeopt integer,
	syslpoart varchar(254), sysnichtleeroptionen integer, syspositionsteuerung integer,
	systitelebene integer, systitelsteuerung varchar(254), sysrechnungsvariante integer,
	systitelebene1 varchar(254), systitelebene2 varchar(254), systitelebene3 varchar(254),
	systitelebene4 varchar(254), systitelebene5 varchar(254), systitelebene6 varchar(254),
	sysprojnummer integer, syslvsnummer integer, systitnummer integer, syslponummer integer,
	syskurztext1 varchar(254), syskurztext2 varchar(254), syskurztext3 varchar(254), syskurztext4 varchar(254),
	syskurztext5 varchar(254), syskurztext6 varchar(254), syskurztext7 varchar(254), syskurztext8 varchar(254),
	syskurztext9 varchar(254), syskurztext10 varchar(254),
	PRIMARY KEY (i_druck_pid, i_druck_lfd)
);
CREATE TABLE te_druck1 (LIKE te_druck INCLUDING ALL);

-- Supplements (AbstractPrintAdapter.BuildSupplementSql).
CREATE TABLE pe_terg (
	k_i_proj_nummer integer NOT NULL,
	k_i_lvs_nummer integer NOT NULL,
	k_i_tit_nummer integer NOT NULL,
	k_i_lpo_nummer integer NOT NULL,
	c_terg_kenn varchar(254),
	c_terg_vor varchar(254),
	l_terg_haupt text,
	c_terg_nach varchar(254)
);

-- Report file store (External/SQLBaseDatabase.cs, External/OdbcDatabase.cs). i_file_system is
-- read with GetInt16, k_i_file_nummer unboxed as int, l_file_inhalt holds the file as long text
-- (read as Windows-1252; the SQLBase stand-in keeps a NUL of a binary file there as U+2400).
CREATE TABLE ie_file (
	k_i_file_nummer integer PRIMARY KEY,
	c_file_gruppe varchar(254) NOT NULL,
	c_file_name varchar(254) NOT NULL,
	c_file_dir varchar(254),
	c_file_typ varchar(10),
	l_file_inhalt text,
	i_file_len integer,
	i_file_system smallint,
	d_file_aenddat timestamp
);

-- Report catalogue (LoadReportData, GetSystemReportName).
CREATE TABLE ie_rpt (
	k_i_rpt_nummer integer PRIMARY KEY,
	c_rpt_filename varchar(254),
	c_rpt_bezeich varchar(254),
	c_rpt_kz varchar(1)
);
CREATE TABLE ie_urpt (
	i_rpt_nummer integer NOT NULL,
	c_urpt_filename varchar(254),
	c_urpt_bezeich varchar(254)
);

-- Print data of the example report examples/BEISPIEL.RTX for /PID:1: in te_druck and, for
-- <DynDBTabelle>Dynamic (or Command with /DYNDBTABELLE), in te_druck1; one position has a
-- supplement in pe_terg.
SET client_encoding = 'UTF8';
INSERT INTO te_druck (i_druck_pid, i_druck_lfd, i_druck_datenart, sysreportfile, syspagestart, syspageend,
	syspageoffset, sysdruckart, sysdruckopt, syswaebasis, syswaezweit, syswaefaktor, syswaeopt, syseventual,
	systitelebene1, systitelebene2, systitelebene3)
	VALUES (1, 1, 0, 'BEISPIEL.RTX', 0, 0, 0, 1, 0, 'EUR,€,T€,Euro,0', '', 1, 0, 'Eventualposition', 'Los', 'Titel', 'Untertitel');
INSERT INTO te_druck (i_druck_pid, i_druck_lfd, i_druck_datenart, c_druck_1) VALUES (1, 2, 1000, 'Müller & Söhne GmbH');
INSERT INTO te_druck (i_druck_pid, i_druck_lfd, i_druck_datenart, c_druck_2, n_druck_1, syslpoart, sysnichtleeroptionen,
	syspositionsteuerung, sysprojnummer, syslvsnummer, systitnummer, syslponummer)
	VALUES (1, 3, 4000, 'Schrauben M8', 12, 'N', 0, 0, 1, 1, 1, 1), (1, 4, 4000, 'Kabel in Metern', 25, 'N', 0, 0, 0, 0, 0, 0);
INSERT INTO te_druck1 SELECT * FROM te_druck WHERE i_druck_pid = 1;
INSERT INTO pe_terg VALUES (1, 1, 1, 1, 'TA01', 'Material: ', 'verzinkt', '');
-- The example report in the catalogue, so that Erweitert > Datenbank > Öffnen lists it once it is
-- saved in the file store (group BEISPIEL, the catalogue name without its extension).
INSERT INTO ie_rpt VALUES (1, 'BEISPIEL.RLV', 'Beispielbericht', 'L');
