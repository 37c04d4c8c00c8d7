-- Grants the roles what the program's permission checks allow them (SQL Server only, one batch).
-- Every role reads through db_datareader, which the program also asks about before showing work
-- items. Private search folders, deletion records and sync file records are written by every
-- user, so public holds those rights; the program itself keeps public search folders to their
-- roles.
EXEC sp_addrolemember 'db_datareader', 'Administrators'
EXEC sp_addrolemember 'db_datareader', 'FolderEditors'
EXEC sp_addrolemember 'db_datareader', 'FolderRemovers'
EXEC sp_addrolemember 'db_datareader', 'PublicSearchFolderEditors'
EXEC sp_addrolemember 'db_datareader', 'PublicSearchFolderRemovers'
EXEC sp_addrolemember 'db_datareader', 'WorkItemEditors'
EXEC sp_addrolemember 'db_datareader', 'WorkItemRemovers'
EXEC sp_addrolemember 'db_datareader', 'ReadOnlyUsers'
GRANT INSERT, UPDATE, DELETE ON [dbo].[SearchFolder] TO [public]
GRANT INSERT ON [dbo].[DeletedItem] TO [public]
GRANT INSERT ON [dbo].[FileOperation] TO [public]
GRANT INSERT, UPDATE ON [dbo].[Folder] TO [FolderEditors]
GRANT DELETE ON [dbo].[Folder] TO [FolderRemovers]
GRANT INSERT, UPDATE ON [dbo].[WorkItem] TO [WorkItemEditors]
GRANT INSERT, UPDATE ON [dbo].[WorkItemHistory] TO [WorkItemEditors]
GRANT INSERT, UPDATE ON [dbo].[Attachment] TO [WorkItemEditors]
GRANT UPDATE ON [dbo].[NextID] TO [WorkItemEditors]
GRANT DELETE ON [dbo].[WorkItem] TO [WorkItemRemovers]
GRANT DELETE ON [dbo].[WorkItemHistory] TO [WorkItemRemovers]
GRANT DELETE ON [dbo].[Attachment] TO [WorkItemRemovers]
GRANT INSERT, UPDATE, DELETE ON [dbo].[Folder] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[SearchFolder] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[WorkItem] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[WorkItemHistory] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[Attachment] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[WorkItemType] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[WorkItemStatus] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[WorkItemSeverity] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[WorkItemAssignedTo] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[DeletedItem] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[FileOperation] TO [Administrators]
GRANT UPDATE ON [dbo].[NextID] TO [Administrators]
GRANT INSERT, UPDATE, DELETE ON [dbo].[Preferences] TO [Administrators]
