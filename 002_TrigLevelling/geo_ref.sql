-- Geo-reference database read by the map window (GeoReferenceRepository): the program opens
-- C:\TrigLevelling\DB\geo_ref.sqlite. Create it with: sqlite3 'C:\TrigLevelling\DB\geo_ref.sqlite' < geo_ref.sql
-- Points are in ETRS89 / UTM zone 32N metres; a name that a point lacks is ''.
CREATE TABLE IF NOT EXISTS main (
    id INTEGER PRIMARY KEY,
    hsnavn TEXT NOT NULL DEFAULT '',
    gpsnavn TEXT NOT NULL DEFAULT '',
    gmginavn TEXT NOT NULL DEFAULT '',
    northing REAL NOT NULL,
    easting REAL NOT NULL,
    kvalitet INTEGER NOT NULL DEFAULT 0,
    tabtgaaet INTEGER NOT NULL DEFAULT 0
);
-- Heights of a point (kote.id = main.id), each of a height type named in typeinfo.
CREATE TABLE IF NOT EXISTS typeinfo (
    kode INTEGER PRIMARY KEY,
    vaerdi TEXT NOT NULL
);
CREATE TABLE IF NOT EXISTS kote (
    id INTEGER NOT NULL,
    z REAL NOT NULL,
    type INTEGER NOT NULL
);
CREATE TABLE IF NOT EXISTS beskrivelse (
    id INTEGER PRIMARY KEY,
    bsk TEXT NOT NULL
);
