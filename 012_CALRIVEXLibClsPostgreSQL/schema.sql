-- Tables of ASC970DB that ClsPostgreSQLAcc reads (timeline, alarm, fire, operation log, unit status).
-- Times are local to the unit; tzn holds its offset from UTC in hours ('+9', '-5').
CREATE TABLE tl_set (
    dvr     text,
    unit    integer,
    lcam    integer,
    start   timestamp,
    fin     timestamp,
    tzn     text,
    dst     text,
    event   text,
    format  text
);

CREATE TABLE alm_set (
    lalm     text,
    unit     integer,
    date     timestamp,
    tzn      text,
    trigger  text,
    action   text,
    operator text,
    dst      text
);

CREATE TABLE tfalmlog_general (
    dttm       timestamp,
    tzn        text,
    dst        text,
    fire_unit  text,
    zone       text,
    addr       text,
    textmes    text,
    faultstate text
);

CREATE TABLE tfalmlog_fire (
    dttm      timestamp,
    tzn       text,
    dst       text,
    fire_unit text,
    zone      text,
    addr      text,
    textmes   text,
    source    text
);

CREATE TABLE tfalmlog_interlock (
    dttm      timestamp,
    tzn       text,
    dst       text,
    fire_unit text,
    area      text,
    point     text,
    textmes   text
);

CREATE TABLE topelog (
    dttm            timestamp,
    tzn             text,
    dst             text,
    asc970_unit     integer,
    opetype         integer,
    operator_id     integer,
    operator_name   text,
    controller_id   integer,
    controller_name text,
    byprogram       integer,
    monitor         integer,
    camera          integer,
    recorder        integer,
    param           text,
    msg_id          text,
    msg_desc        text
);

CREATE TABLE sys_conf (
    cfgkey text,
    cfgval text
);
