-- Creates the database roles the program checks with IS_MEMBER (SQL Server only, one batch).
EXEC sp_addrole 'Administrators'
EXEC sp_addrole 'FolderEditors'
EXEC sp_addrole 'FolderRemovers'
EXEC sp_addrole 'PublicSearchFolderEditors'
EXEC sp_addrole 'PublicSearchFolderRemovers'
EXEC sp_addrole 'WorkItemEditors'
EXEC sp_addrole 'WorkItemRemovers'
EXEC sp_addrole 'ReadOnlyUsers'
