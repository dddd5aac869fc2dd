-- Tables that OracleDatabase's SQL templates read (examples/ and the tests), standing in for the
-- Oracle schema: loaded into the PostgreSQL database "oracle" that the Oracle.ManagedDataAccess
-- stand-in reaches. Column names are the ones OracleDatabase maps (upper-cased on read).
CREATE TABLE records (
    lotid       varchar(20),
    ownername   varchar(50),
    regdate     timestamp NOT NULL DEFAULT now(),
    completeds  timestamp NOT NULL DEFAULT now(),
    flowtype    varchar(20) NOT NULL,
    product     varchar(20) NOT NULL,
    stage       varchar(20) NOT NULL,
    operation   varchar(20) DEFAULT '',
    package     varchar(20) NOT NULL DEFAULT '',
    packagecode varchar(20) NOT NULL DEFAULT '',
    probercard  varchar(20) NOT NULL DEFAULT '',
    eqpname     varchar(20) NOT NULL DEFAULT '',
    sefseq      varchar(10) NOT NULL DEFAULT '',
    sefname     varchar(20) NOT NULL DEFAULT '',
    sefstate    varchar(20) NOT NULL DEFAULT ''
);

CREATE TABLE audit (
    username  varchar(50),
    action    varchar(50),
    key       varchar(50),
    field     varchar(50),
    oldvalue  varchar(200),
    newvalue  varchar(200),
    logged    timestamp NOT NULL DEFAULT now()
);

INSERT INTO records (lotid, ownername, regdate, completeds, flowtype, product, stage, operation, package,
                     packagecode, probercard, eqpname, sefseq, sefname, sefstate) VALUES
 ('LOT000000001', 'Kim',     '2024-03-01 08:00', '2024-03-02 17:00', 'MAIN', 'WIDGET', 'TEST',   'OP10', 'QFN', 'PK01', 'PC-7', 'EQ1', '1', 'Probe', 'DONE'),
 ('LOT000000002', 'Lee',     '2024-03-03 08:00', '2024-03-04 17:00', 'MAIN', 'WIDGET', 'TEST',   'OP20', 'QFN', 'PK02', '',     'EQ2', '2', 'Probe', 'RUN'),
 ('LOT000000002', 'Lee',     '2024-03-05 08:00', '2024-03-05 17:00', 'MAIN', 'WIDGET', 'TEST',   'OP30', 'QFN', '',     '',     'EQ3', '3', 'Probe', 'WAIT'),
 ('LOT03',        'Park',    '2024-03-06 08:00', '2024-03-06 17:00', 'MAIN', 'GADGET', 'PACK',   'OP40', 'BGA', 'PK04', 'PC-9', 'EQ4', '4', 'Pack',  'DONE'),
 ('LOT000000004', 'O''Neil', '2024-03-07 08:00', '2024-03-07 17:00', 'MAIN', 'GADGET', 'O''NEIL', 'OP50', 'BGA', 'PK05', 'PC-1', 'EQ5', '5', 'Pack',  'DONE'),
 ('LOT05',        'Cho',     '2024-03-08 08:00', '2024-03-08 17:00', 'MAIN', 'TOOL',   'TEST',   NULL,   'QFN', 'PK06', 'PC-2', 'EQ6', '6', 'Probe', 'DONE');
