CREATE TABLE [dbo].[sys_datasource] (dept_id TEXT PRIMARY KEY, db_url TEXT);
INSERT INTO [dbo].[sys_datasource] VALUES ('S01', 'Data Source=mes-s01;Initial Catalog=MES_S01');
INSERT INTO [dbo].[sys_datasource] VALUES ('S02', NULL);
