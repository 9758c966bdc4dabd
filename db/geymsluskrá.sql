-- Schema of database geymsluskrá (MariaDB 10.11; server: lower_case_table_names=1, latin1). Load: mariadb < db/geymsluskrá.sql
-- Drawn from /work/shared/schema-inventory.md and the SQL in src/. No foreign keys, no triggers.
CREATE DATABASE IF NOT EXISTS geymsluskrá DEFAULT CHARACTER SET latin1 COLLATE latin1_swedish_ci;
USE geymsluskrá;

CREATE TABLE IF NOT EXISTS skráningar (
  id INT NOT NULL AUTO_INCREMENT COMMENT 'Einkvæmt númer skráningar',
  vörslustofnun INT NOT NULL DEFAULT 0 COMMENT 'Vörslustofnun sem varðveitir skjölin (vörslustofnanir.id)',
  skjalamyndari INT NOT NULL DEFAULT 0 COMMENT 'Skjalamyndari (skjalamyndarar.id)',
  tilheyrir_skráningu INT NOT NULL DEFAULT 0 COMMENT 'Yfirskráning sem þessi skráning tilheyrir (0 = efst)',
  ritskoðun VARCHAR(20) NOT NULL DEFAULT 'læst' COMMENT 'Aðgangur að lýsingu: læst, opið eða ritskoðað',
  auðkenni VARCHAR(255) NULL COMMENT 'Tilvísun (auðkenni), ISAD(G) 3.1.1',
  heiti VARCHAR(1000) NULL COMMENT 'Titill, ISAD(G) 3.1.2',
  tímabil VARCHAR(50) NULL COMMENT 'Tímabil (ár-ár), ISAD(G) 3.1.3',
  upplýsingastig ENUM('Afhending','Yfirskjalaflokkur','Skjalaflokkur','Kassi','Örk','Skjal') NOT NULL DEFAULT 'Afhending' COMMENT 'Upplýsingastig, ISAD(G) 3.1.4',
  magn_lýsing VARCHAR(255) NULL COMMENT 'Magn og umfang (hillumetrar), ISAD(G) 3.1.5',
  heiti_skjalamyndara VARCHAR(1000) NULL COMMENT 'Nafn skjalamyndara, ISAD(G) 3.2.1',
  saga_skjalamyndara TEXT NULL COMMENT 'Saga skjalamyndara / æviágrip, ISAD(G) 3.2.2',
  saga_skjalanna TEXT NULL COMMENT 'Saga skjalanna, ISAD(G) 3.2.3',
  afhendingar_tilfærslur VARCHAR(255) NULL COMMENT 'Upplýsingar um afhendingu eða tilfærslu, ISAD(G) 3.2.4',
  yfirlit_innihald TEXT NULL COMMENT 'Yfirlit og innihald, ISAD(G) 3.3.1',
  tímaáætlanir TEXT NULL COMMENT 'Grisjun, eyðing og tímaáætlanir, ISAD(G) 3.3.2',
  fyrirsjáanlegar_viðbætur TEXT NULL COMMENT 'Fyrirsjáanlegar viðbætur, ISAD(G) 3.3.3',
  innri_skipan TEXT NULL COMMENT 'Innri skipan, ISAD(G) 3.3.4',
  skilyrði_aðgengi TEXT NULL COMMENT 'Skilyrði er varða aðgengi, ISAD(G) 3.4.1',
  skilyrði_endurprentun TEXT NULL COMMENT 'Skilyrði er varða endurprentun, ISAD(G) 3.4.2',
  tungumál VARCHAR(255) NULL COMMENT 'Tungumál og letur, ISAD(G) 3.4.3',
  ytri_einkenni TEXT NULL COMMENT 'Ytri einkenni og tæknilegar kröfur, ISAD(G) 3.4.4',
  hjálpargögn TEXT NULL COMMENT 'Hjálpargögn, ISAD(G) 3.4.5',
  tilvist_frumrita TEXT NULL COMMENT 'Tilvist og staðsetning frumrita, ISAD(G) 3.5.1',
  tilvist_afrita TEXT NULL COMMENT 'Tilvist og staðsetning afrita, ISAD(G) 3.5.2',
  skyld_skjöl TEXT NULL COMMENT 'Skyld skjöl, ISAD(G) 3.5.3',
  útgáfuupplýsingar TEXT NULL COMMENT 'Útgáfuupplýsingar, ISAD(G) 3.5.4',
  athugasemdir TEXT NULL COMMENT 'Athugasemdir, ISAD(G) 3.6.1',
  athugasemdir_skjalavarðar TEXT NULL COMMENT 'Athugasemdir skjalavarðar, ISAD(G) 3.7.1',
  reglur_venjur TEXT NULL COMMENT 'Reglur og venjur, ISAD(G) 3.7.2',
  dagsetningar TEXT NULL COMMENT 'Dagsetning lýsingar, ISAD(G) 3.7.3',
  hver_skráði VARCHAR(100) NULL COMMENT 'Notandi sem skráði (notendur.id)',
  dags_skráð DATETIME NULL COMMENT 'Hvenær skráð',
  hver_breytti VARCHAR(100) NULL COMMENT 'Notandi sem breytti síðast',
  dags_breytt DATETIME NULL COMMENT 'Hvenær breytt síðast',
  tilbuin INT NOT NULL DEFAULT 0 COMMENT 'Staða skráningar: 0 í vinnslu, 1 tilbúin, 2 á vef',
  tekkad TINYINT NOT NULL DEFAULT 0 COMMENT 'Yfirfarin (tékkuð) 1, annars 0',
  sofn VARCHAR(255) NULL COMMENT 'Söfn',
  PRIMARY KEY (id), KEY (auðkenni), KEY (tilheyrir_skráningu), KEY (vörslustofnun), KEY (skjalamyndari),
  FULLTEXT KEY leit (auðkenni, heiti, heiti_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald,
    fyrirsjáanlegar_viðbætur, innri_skipan, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita,
    skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS skjalamyndarar (
  id INT NOT NULL AUTO_INCREMENT COMMENT 'Einkvæmt númer skjalamyndara',
  auðkenni VARCHAR(50) NULL COMMENT 'Auðkenni skjalamyndara (4 stafa númer), ISAAR(CPF) 5.1.6',
  opinbert_auðkenni VARCHAR(50) NULL COMMENT 'Opinbert auðkenni (kennitala)',
  gerð ENUM('','Opinber stofnun','Opinber stofnun/aðili-ríki','Opinber stofnun/aðili-sveitarfélag','Opinbert fyrirtæki-ríki','Opinbert fyrirtæki-sveitarfélag','Einkafyrirtæki','Einstaklingur','Fjölskylda','Félag/samtök','Óskilgreint') NOT NULL DEFAULT 'Opinber stofnun' COMMENT 'Tegund skjalamyndara, ISAAR(CPF) 5.1.1',
  heiti VARCHAR(1000) NULL COMMENT 'Viðurkennt heiti, ISAAR(CPF) 5.1.2',
  erlent_heiti VARCHAR(1000) NULL COMMENT 'Samhliða heiti á öðru tungumáli, ISAAR(CPF) 5.1.3',
  annað_heiti_aðlagað VARCHAR(1000) NULL COMMENT 'Stöðluð heiti samkvæmt öðrum reglum, ISAAR(CPF) 5.1.4',
  annað_heiti VARCHAR(1000) NULL COMMENT 'Önnur heiti, ISAAR(CPF) 5.1.5',
  tímabil VARCHAR(50) NULL COMMENT 'Starfstími / æviskeið, ISAAR(CPF) 5.2.1',
  saga TEXT NULL COMMENT 'Saga, ISAAR(CPF) 5.2.2',
  staðsetning TEXT NULL COMMENT 'Staðir, ISAAR(CPF) 5.2.3',
  lagaleg_staða TEXT NULL COMMENT 'Lagaleg staða, ISAAR(CPF) 5.2.4',
  hlutverk TEXT NULL COMMENT 'Hlutverk, starfsemi, ISAAR(CPF) 5.2.5',
  tilheyrandi_lög TEXT NULL COMMENT 'Lög og reglur, ISAAR(CPF) 5.2.6',
  innri_stjórnun TEXT NULL COMMENT 'Innra skipulag, ISAAR(CPF) 5.2.7',
  almennt_samhengi TEXT NULL COMMENT 'Almennt samhengi, ISAAR(CPF) 5.2.8',
  auðkenni_lands VARCHAR(10) NULL COMMENT 'Auðkenni lands (IS)',
  auðkenni_vörslustofnunar VARCHAR(50) NULL COMMENT 'Auðkenni vörslustofnunar, ISAAR(CPF) 5.4.2',
  reglur_staðlar TEXT NULL COMMENT 'Reglur og staðlar, ISAAR(CPF) 5.4.3',
  skráningarstaða ENUM('Drög að lýsingu') NOT NULL DEFAULT 'Drög að lýsingu' COMMENT 'Staða lýsingar, ISAAR(CPF) 5.4.4',
  skráningarstig ENUM('Lágmarks skráning') NOT NULL DEFAULT 'Lágmarks skráning' COMMENT 'Skráningarstig, ISAAR(CPF) 5.4.5',
  dagsetningar TEXT NULL COMMENT 'Dagsetningar lýsingar, ISAAR(CPF) 5.4.6',
  tungumál VARCHAR(50) NULL COMMENT 'Tungumál og letur, ISAAR(CPF) 5.4.7',
  heimildir TEXT NULL COMMENT 'Heimildir, ISAAR(CPF) 5.4.8',
  athugasemdir TEXT NULL COMMENT 'Athugasemdir um viðhald, ISAAR(CPF) 5.4.9',
  hver_skráði VARCHAR(100) NULL COMMENT 'Notandi sem skráði',
  dags_skráð DATETIME NULL COMMENT 'Hvenær skráð',
  hver_breytti VARCHAR(100) NULL COMMENT 'Notandi sem breytti síðast',
  dags_breytt DATETIME NULL COMMENT 'Hvenær breytt síðast',
  virkur TINYINT NOT NULL DEFAULT 1 COMMENT 'Virkur 1, óvirkur 0',
  PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS skjalamyndari_tengs (
  id INT NOT NULL AUTO_INCREMENT, skjalamyndari INT NOT NULL DEFAULT 0, skjalID INT NOT NULL DEFAULT 0, varslaID INT NULL,
  heiti VARCHAR(1000) NULL, gerð_tengsla VARCHAR(50) NULL, lýsing_tengsla TEXT NULL, tímabil VARCHAR(50) NULL,
  hver_skráði VARCHAR(100) NULL, dags_skráð DATETIME NULL, hver_breytti VARCHAR(100) NULL,
  PRIMARY KEY (id), KEY (skjalamyndari)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS vörslustofnanir (
  id INT NOT NULL AUTO_INCREMENT, auðkenni VARCHAR(50) NULL, opinbert_heiti VARCHAR(500) NULL, erlent_heiti VARCHAR(500) NULL,
  annað_heiti VARCHAR(500) NULL, tegund VARCHAR(255) NULL, aðsetur TEXT NULL, samskiptaleiðir TEXT NULL, samskiptaaðilar TEXT NULL,
  saga_stofnunar TEXT NULL, landfræðilegt_samhengi TEXT NULL, stjórnsýsluheimildir TEXT NULL, stjórnsýsluleg_staða TEXT NULL,
  varðveislustefna TEXT NULL, byggingar TEXT NULL, skjalaforði TEXT NULL, útgáfur TEXT NULL, opnunartímar TEXT NULL,
  aðgangsforsendur TEXT NULL, aðgengi TEXT NULL, rannsóknarþjónusta TEXT NULL, afritunarþjónusta TEXT NULL,
  almenningssvæði TEXT NULL, lýsandi_auðkenni VARCHAR(255) NULL, einkennandi_heiti VARCHAR(255) NULL, reglur_staðlar TEXT NULL,
  skráningarstaða VARCHAR(255) NULL, skráningarstig VARCHAR(255) NULL, dagsetningar TEXT NULL, tungumál_letur VARCHAR(255) NULL,
  heimildir TEXT NULL, athugasemdir TEXT NULL, hver_skráði VARCHAR(100) NULL, dags_skráð DATETIME NULL,
  hver_breytti VARCHAR(100) NULL, dags_breytt DATETIME NULL,
  PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS vorslustillingar (
  vörslustofnun INT NOT NULL, server VARCHAR(255) NULL, pass VARCHAR(255) NULL, PRIMARY KEY (vörslustofnun)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS notendur (
  id VARCHAR(32) NOT NULL COMMENT 'Kennitala notanda eða gervikennitala',
  notendanafn VARCHAR(100) NULL COMMENT 'Notendanafn (einnig notandi gagnagrunnsins)',
  lykilorð VARCHAR(255) NULL COMMENT 'Lykilorð (base64)',
  vörslustofnun INT NOT NULL DEFAULT 0 COMMENT 'Vörslustofnun notanda (vörslustofnanir.id)',
  hlutverk ENUM('Gestur','Skjalamyndari','Umsjónarmaður','Afgreiðsla','Skjalavörður','Ljósmyndari','Viðgerðarstofa') NOT NULL DEFAULT 'Gestur' COMMENT 'Hlutverk notanda',
  réttindi TEXT NULL COMMENT 'Réttindi notanda',
  uppsetningar TEXT NULL COMMENT 'Uppsetningar (stillingar) notanda',
  nafn VARCHAR(255) NULL COMMENT 'Fullt nafn',
  kennitala VARCHAR(32) NULL COMMENT 'Kennitala',
  virkur TINYINT(1) NOT NULL DEFAULT 1 COMMENT 'Virkur notandi 1, óvirkur 0',
  athugasemdir TEXT NULL COMMENT 'Athugasemdir',
  síðasta_innskráning DATETIME NULL COMMENT 'Síðasta innskráning',
  email VARCHAR(255) NULL COMMENT 'Netfang',
  fyrirtæki VARCHAR(255) NULL COMMENT 'Fyrirtæki eða stofnun',
  kt_fyrirtæki VARCHAR(32) NULL COMMENT 'Kennitala fyrirtækis',
  heimilisfang VARCHAR(255) NULL COMMENT 'Heimilisfang',
  simi VARCHAR(50) NULL COMMENT 'Símanúmer',
  stillingarPantanir VARCHAR(1000) NOT NULL DEFAULT '' COMMENT 'Stillingar dálka í pöntunum',
  hver_skráði VARCHAR(100) NULL COMMENT 'Notandi sem skráði',
  dags_skráð DATETIME NULL COMMENT 'Hvenær skráð',
  hver_breytti VARCHAR(100) NULL COMMENT 'Notandi sem breytti síðast',
  dags_breytt DATETIME NULL COMMENT 'Hvenær breytt síðast',
  PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS staðsetningar (
  id INT NOT NULL AUTO_INCREMENT COMMENT 'Einkvæmt númer staðsetningar',
  vörslustofnun INT NOT NULL DEFAULT 0 COMMENT 'Vörslustofnun (vörslustofnanir.id)',
  staðsetning VARCHAR(255) NULL COMMENT 'Staðsetning: hús herbergi hilluröð hilla',
  hús VARCHAR(50) NULL COMMENT 'Hús',
  hæð VARCHAR(50) NULL COMMENT 'Hæð',
  herbergi VARCHAR(50) NULL COMMENT 'Herbergi',
  stæða_svæði VARCHAR(50) NULL COMMENT 'Hilluröð (stæða) eða svæði',
  hilla VARCHAR(50) NULL COMMENT 'Hilla',
  hillumetrar VARCHAR(50) NULL COMMENT 'Lengd hillu (cm)',
  plass_eftir INT NULL COMMENT 'Laust pláss á hillu',
  athugasemdir TEXT NULL COMMENT 'Athugasemdir',
  tegund VARCHAR(50) NULL COMMENT 'Tegund staðsetningar, t.d. vinnusvæði',
  strikamerki INT UNSIGNED NOT NULL DEFAULT 0 COMMENT 'Strikamerki hillu',
  sofn TEXT NULL COMMENT 'Söfn á hillunni',
  limmidar INT NULL DEFAULT 0 COMMENT 'Límmiðar prentaðir',
  hver_skráði VARCHAR(100) NULL COMMENT 'Notandi sem skráði',
  dags_skráð DATETIME NULL COMMENT 'Hvenær skráð',
  hver_breytti VARCHAR(100) NULL COMMENT 'Notandi sem breytti síðast',
  dags_breytt DATETIME NULL COMMENT 'Hvenær breytt síðast',
  PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS skráningar_staðsetningar (
  skráning INT NOT NULL, staðsetning INT NOT NULL, auðkenni VARCHAR(255) NULL, heiti VARCHAR(255) NULL,
  virk TINYINT NOT NULL DEFAULT 1, hver_skráði VARCHAR(100) NULL, dags_skráð DATETIME NULL,
  PRIMARY KEY (skráning, staðsetning), KEY (staðsetning)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS afhendingaskrá (
  ID INT NOT NULL AUTO_INCREMENT, afhendingaar INT NOT NULL DEFAULT 0, afhendinganr INT NOT NULL DEFAULT 0,
  fra_ar VARCHAR(50) NULL, til_ar VARCHAR(50) NULL, motttakandi VARCHAR(255) NULL, tegund ENUM('','Opinber skjöl','Einkaskjöl') NULL DEFAULT '',
  afhendingaradili VARCHAR(500) NULL, heiti VARCHAR(1000) NULL DEFAULT '', innihald TEXT NULL, afhent_annad TEXT NULL,
  gerd ENUM('','Pappírsgögn','Rafræn gögn','Ljósmyndir','Kort og teikningar','Hljóð- og myndefni') NULL DEFAULT '', stada VARCHAR(255) NULL, vorslustofnun INT NOT NULL DEFAULT 0, vorslunumer VARCHAR(255) NULL,
  dags_skrað DATETIME NULL, skrad_af VARCHAR(255) NULL, dags_breytt DATETIME NULL, breytt_af VARCHAR(255) NULL,
  dags_mott VARCHAR(50) NULL, athugasemdir TEXT NULL, skraext TINYINT NULL DEFAULT 0, hillumetrar VARCHAR(50) NULL DEFAULT '',
  gagnastaerd INT NULL, heimilisfang VARCHAR(255) NULL, tengilidur VARCHAR(255) NULL, yfirlestur TINYINT(1) NULL,
  vidbot TINYINT NULL, geymsla VARCHAR(255) NULL, skra VARCHAR(255) NULL, svaedi VARCHAR(255) NULL,
  rannsoknarsvid VARCHAR(255) NULL, flutningsadili VARCHAR(255) NULL, vorslugerd ENUM('','Afhending','Geymsla','Lán') NULL DEFAULT '',
  adgangur ENUM('','Opinn','Takmarkaður','Lokaður') NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS afhendingar_staðsetningar (
  afhending INT NOT NULL, staðsetning INT NOT NULL, heiti VARCHAR(255) NULL, virk TINYINT NOT NULL DEFAULT 1,
  hver_skráði VARCHAR(100) NULL, dags_skráð DATETIME NULL, brettanumer VARCHAR(50) NULL,
  PRIMARY KEY (afhending, staðsetning), KEY (staðsetning)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS afhendingar_skráningar (
  skraning VARCHAR(255) NULL, afhending INT NULL, hver_skraði VARCHAR(100) NULL, dags_skrað DATETIME NULL,
  KEY (afhending), KEY (skraning)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS afhendingar_fylgiskjol (
  afhending INT NULL, heiti VARCHAR(1000) NULL, slod VARCHAR(1000) NULL, skrað_af VARCHAR(255) NULL, dags_skrað DATETIME NULL
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS afhendingar_tengsl (
  ID INT NOT NULL, vidbot INT NOT NULL, heiti VARCHAR(1000) NULL, heiti_adal VARCHAR(1000) NULL, PRIMARY KEY (ID, vidbot)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS afhendingar_vantar (
  id INT NOT NULL AUTO_INCREMENT, athugasemd TEXT NULL, heiti VARCHAR(1000) NULL, hilla VARCHAR(255) NULL, hillaID INT NULL,
  skrað_af VARCHAR(255) NULL, dags_skrað DATETIME NULL, staða VARCHAR(50) NULL, PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS afhendingar_skjalamyndara (
  id INT NOT NULL AUTO_INCREMENT, afhending VARCHAR(255) NULL, skjalamyndari INT NULL, vorslustofnun INT NULL,
  skrad_af VARCHAR(255) NULL, dags_skrad DATETIME NULL, PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS gjaldþrot (
  afhending INT NULL, heiti VARCHAR(1000) NULL, skiptalok DATETIME NULL, hillumetrar DOUBLE NULL
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS athugasemdir_skjalavarða (
  id INT NOT NULL AUTO_INCREMENT, auðkenni VARCHAR(255) NULL, heiti VARCHAR(1000) NULL, afhar_nr VARCHAR(50) NULL,
  gagn VARCHAR(255) NULL, athugasemd TEXT NULL, skrad_af VARCHAR(255) NULL, dags_skrad DATETIME NULL, skra VARCHAR(50) NULL,
  afgreitt VARCHAR(50) NOT NULL DEFAULT 'Óafgreitt', athugasemdir_oll TEXT NULL, tynt TINYINT NOT NULL DEFAULT 0,
  qr TINYINT NOT NULL DEFAULT 0, PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS adgerdir_offline (
  id INT NOT NULL AUTO_INCREMENT, auðkenni VARCHAR(255) NULL, hilla VARCHAR(255) NULL, heiti VARCHAR(1000) NULL,
  breidd VARCHAR(50) NULL, aðgerð VARCHAR(50) NULL, skjalamyndari VARCHAR(1000) NULL, skjalaflokkur VARCHAR(1000) NULL,
  Athugasemdir TEXT NULL, staðaEkkiSkrad VARCHAR(255) NULL, PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS karfa (
  karfa INT NOT NULL AUTO_INCREMENT, notandi VARCHAR(32) NULL, nafn VARCHAR(255) NULL, stada VARCHAR(50) NULL,
  dagspantad DATETIME NULL, dagslokid DATETIME NULL, vorslustofnun INT NOT NULL DEFAULT 0, skilabod TEXT NULL,
  skrad VARCHAR(255) NULL, skrad_af VARCHAR(255) NULL, heimilisfang VARCHAR(255) NULL, athugasemdir TEXT NULL,
  malanumer VARCHAR(100) NULL, PRIMARY KEY (karfa), KEY (notandi)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS pontun (
  id INT NOT NULL AUTO_INCREMENT, karfa INT NOT NULL, audkenni VARCHAR(255) NULL, sid INT NOT NULL DEFAULT 0,
  heiti VARCHAR(1000) NULL, skjalamyndari TEXT NULL, afhar_nr VARCHAR(50) NULL, timabil VARCHAR(50) NULL,
  yfirlit_innihald TEXT NULL, skilyrði_aðgengi TEXT NULL, tekkad TINYINT NOT NULL DEFAULT 0, staddur VARCHAR(100) NULL,
  stada VARCHAR(50) NOT NULL DEFAULT 'Móttekið', skiladagur VARCHAR(50) NULL,
  dags_skodun DATETIME NULL, hver_sendi VARCHAR(255) NULL, dags_skodad DATETIME NULL, hver_skodadi VARCHAR(255) NULL,
  dags_sott DATETIME NULL, hver_sotti VARCHAR(255) NULL, dags_lanad DATETIME NULL, hver_lanadi VARCHAR(255) NULL,
  dags_skilad DATETIME NULL, hver_tok VARCHAR(255) NULL, dags_lokid DATETIME NULL, hver_lauk VARCHAR(255) NULL,
  PRIMARY KEY (id), KEY (karfa)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS khlutir (
  notandi VARCHAR(32) NULL, audkenni VARCHAR(255) NULL, vorslustofnun VARCHAR(500) NULL, KEY (notandi)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS postnumer (postnumer VARCHAR(10) NOT NULL, stadur VARCHAR(100) NULL, PRIMARY KEY (postnumer)) ENGINE=InnoDB;
CREATE TABLE IF NOT EXISTS útlán (hver_skráði VARCHAR(100) NULL, hver_breytti VARCHAR(100) NULL) ENGINE=InnoDB;
CREATE TABLE IF NOT EXISTS lántakendur (hver_skráði VARCHAR(100) NULL, hver_breytti VARCHAR(100) NULL) ENGINE=InnoDB;
CREATE TABLE IF NOT EXISTS dags_uppfærslu (dags DATETIME NULL, virk TINYINT NOT NULL DEFAULT 0) ENGINE=InnoDB;

-- one column per table (cMisc: UPDATE checksum SET {tafla} / SELECT {tafla} FROM checksum)
CREATE TABLE IF NOT EXISTS checksum (
  skráningar VARCHAR(64) NULL, skjalamyndarar VARCHAR(64) NULL, skjalamyndari_tengs VARCHAR(64) NULL,
  vörslustofnanir VARCHAR(64) NULL, vorslustillingar VARCHAR(64) NULL, notendur VARCHAR(64) NULL,
  staðsetningar VARCHAR(64) NULL, skráningar_staðsetningar VARCHAR(64) NULL, afhendingaskrá VARCHAR(64) NULL,
  afhendingar_staðsetningar VARCHAR(64) NULL, afhendingar_skráningar VARCHAR(64) NULL, afhendingar_fylgiskjol VARCHAR(64) NULL,
  afhendingar_tengsl VARCHAR(64) NULL, afhendingar_vantar VARCHAR(64) NULL, afhendingar_skjalamyndara VARCHAR(64) NULL,
  gjaldþrot VARCHAR(64) NULL, athugasemdir_skjalavarða VARCHAR(64) NULL, adgerdir_offline VARCHAR(64) NULL,
  karfa VARCHAR(64) NULL, pontun VARCHAR(64) NULL, khlutir VARCHAR(64) NULL, postnumer VARCHAR(64) NULL,
  útlán VARCHAR(64) NULL, lántakendur VARCHAR(64) NULL, dags_uppfærslu VARCHAR(64) NULL
) ENGINE=InnoDB;

INSERT INTO checksum (skráningar) SELECT NULL FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM checksum);
INSERT INTO dags_uppfærslu (dags, virk) SELECT NOW(), 1 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM dags_uppfærslu);

-- Current shelf location(s) of a record: its active rows joined with ' & ', else the nearest ancestor's; NULL if none.
DROP FUNCTION IF EXISTS SF_finnaStadsetninguSkraningar;
DELIMITER //
CREATE FUNCTION SF_finnaStadsetninguSkraningar(pId INT) RETURNS VARCHAR(1024) READS SQL DATA
BEGIN
  DECLARE s VARCHAR(1024) DEFAULT NULL;
  DECLARE n INT DEFAULT 0;
  WHILE pId IS NOT NULL AND pId <> 0 AND n < 10 DO
    SELECT GROUP_CONCAT(DISTINCT heiti SEPARATOR ' & ') INTO s FROM skráningar_staðsetningar WHERE skráning = pId AND virk = 1;
    IF s IS NOT NULL THEN RETURN s; END IF;
    SET pId = (SELECT tilheyrir_skráningu FROM skráningar WHERE id = pId), n = n + 1;
  END WHILE;
  RETURN NULL;
END//
DELIMITER ;
