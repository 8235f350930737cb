CREATE TABLE IF NOT EXISTS task (priority INTEGER NOT NULL DEFAULT 0, object TEXT, ra TEXT, dec TEXT, how TEXT, moon_degree INTEGER NOT NULL DEFAULT 0, moon_phase_min INTEGER NOT NULL DEFAULT 0, moon_phase_max INTEGER NOT NULL DEFAULT 100, when_above INTEGER NOT NULL DEFAULT 0, when_culm INTEGER NOT NULL DEFAULT 0, when_culm_type TEXT, hours INTEGER NOT NULL DEFAULT 0, note TEXT, moon TEXT);
CREATE TABLE IF NOT EXISTS how (name TEXT, twilight INTEGER NOT NULL DEFAULT 0, filters TEXT);
CREATE TABLE IF NOT EXISTS alias (alias TEXT PRIMARY KEY, name TEXT NOT NULL DEFAULT '');
CREATE TABLE IF NOT EXISTS fit (filename TEXT, type TEXT, object TEXT, ra TEXT, dec TEXT, observer TEXT, telescope TEXT, filter TEXT, bin INTEGER NOT NULL DEFAULT 1, exposure INTEGER NOT NULL DEFAULT 0, date INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS config (name TEXT PRIMARY KEY, content TEXT);
CREATE TABLE IF NOT EXISTS SAC (OBJECT TEXT PRIMARY KEY, OTHER TEXT, TYPE TEXT, CON TEXT, RA TEXT, DEC TEXT, MAG REAL);
INSERT OR IGNORE INTO config (name, content) VALUES ('fitFolder', '""'), ('allowPier', 'true'), ('pierOnly', '""');
INSERT OR IGNORE INTO SAC (OBJECT, OTHER, TYPE, CON, RA, DEC, MAG) VALUES
('NGC  224', 'M  31', 'GALXY', 'AND', '00 42.7', '+41 16', 4.4),
('NGC  598', 'M  33', 'GALXY', 'TRI', '01 33.9', '+30 39', 5.7),
('NGC 1952', 'M   1', 'SNREM', 'TAU', '05 34.5', '+22 01', 8.4),
('NGC 1976', 'M  42', 'BRTNB', 'ORI', '05 35.3', '-05 23', 4.0),
('IC  434', 'Horsehead', 'BRTNB', 'ORI', '05 41.0', '-02 27', 7.3),
('NGC 3031', 'M  81', 'GALXY', 'UMA', '09 55.6', '+69 04', 6.9),
('NGC 3034', 'M  82', 'GALXY', 'UMA', '09 55.8', '+69 41', 8.4),
('NGC 5194', 'M  51', 'GALXY', 'CVN', '13 29.9', '+47 12', 8.4),
('NGC 5457', 'M 101', 'GALXY', 'UMA', '14 03.2', '+54 21', 7.9),
('NGC 6205', 'M  13', 'GLOCL', 'HER', '16 41.7', '+36 28', 5.8),
('NGC 6720', 'M  57', 'PLNNB', 'LYR', '18 53.6', '+33 02', 8.8),
('NGC 6853', 'M  27', 'PLNNB', 'VUL', '19 59.6', '+22 43', 7.4),
('NGC 7000', 'North America', 'BRTNB', 'CYG', '20 58.8', '+44 20', 4.0);
