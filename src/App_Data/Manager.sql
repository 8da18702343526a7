-- 管理者資料表；日期以 yyyy/MM/dd HH:mm:ss 格式存放
CREATE TABLE Manager (
    mg_sid int PRIMARY KEY,
    mg_name nvarchar(50), mg_nike nvarchar(50), mg_unit nvarchar(50), mg_fl_name nvarchar(50),
    mg_agent1 nvarchar(50), mg_agent2 nvarchar(50), mg_agent3 nvarchar(50), mg_id nvarchar(50),
    mg_boss2 nvarchar(50), mg_boss3 nvarchar(50), OnJobDate datetime, mg_school nvarchar(50),
    last_date datetime, init_time datetime, mg_level int
);
