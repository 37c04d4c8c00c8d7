-- Creates the tables of a BugPad database, in the column order of BugPadDataSchema.xsd.
-- SQL Server runs the whole file as one batch. For the compact engine the file is split on
-- the exclamation mark that closes each separator line below; pieces that start with a
-- comment are skipped, so no comment may stand directly above a statement.
-- WorkItem.FolderID has no foreign key: items outside any folder carry the empty Guid.
--!
CREATE TABLE [dbo].[WorkItemType] (
	[TypeID] [uniqueidentifier] NOT NULL,
	[TypeName] [nvarchar] (100) NOT NULL,
	[ItemIndex] [int] NULL,
	[Deleted] [bit] NOT NULL,
	CONSTRAINT [PK_WorkItemType] PRIMARY KEY CLUSTERED ([TypeID]) ON [PRIMARY]
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[WorkItemStatus] (
	[StatusID] [uniqueidentifier] NOT NULL,
	[StatusName] [nvarchar] (100) NOT NULL,
	[ItemIndex] [int] NULL,
	[Deleted] [bit] NOT NULL,
	CONSTRAINT [PK_WorkItemStatus] PRIMARY KEY CLUSTERED ([StatusID]) ON [PRIMARY]
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[WorkItemSeverity] (
	[SeverityID] [uniqueidentifier] NOT NULL,
	[SeverityName] [nvarchar] (100) NOT NULL,
	[ItemIndex] [int] NULL,
	[Deleted] [bit] NOT NULL,
	CONSTRAINT [PK_WorkItemSeverity] PRIMARY KEY CLUSTERED ([SeverityID]) ON [PRIMARY]
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[WorkItemAssignedTo] (
	[AssignedToID] [uniqueidentifier] NOT NULL,
	[AssignedToName] [nvarchar] (100) NOT NULL,
	[ItemIndex] [int] NULL,
	[Deleted] [bit] NOT NULL,
	CONSTRAINT [PK_WorkItemAssignedTo] PRIMARY KEY CLUSTERED ([AssignedToID]) ON [PRIMARY]
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[Folder] (
	[FolderID] [uniqueidentifier] NOT NULL,
	[FolderName] [nvarchar] (255) NOT NULL,
	[ParentID] [uniqueidentifier] NULL,
	[Description] [nvarchar] (1000) NULL,
	[LastModified] [datetime] NOT NULL,
	CONSTRAINT [PK_Folder] PRIMARY KEY CLUSTERED ([FolderID]) ON [PRIMARY],
	CONSTRAINT [FK_Folder_Folder] FOREIGN KEY ([ParentID]) REFERENCES [dbo].[Folder] ([FolderID])
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[SearchFolder] (
	[SearchFolderID] [uniqueidentifier] NOT NULL,
	[SearchFolderName] [nvarchar] (255) NOT NULL,
	[ParentFolderID] [uniqueidentifier] NULL,
	[ParentSearchFolderID] [uniqueidentifier] NULL,
	[Description] [nvarchar] (1000) NULL,
	[SearchCriteria] [ntext] NULL,
	[Owner] [nvarchar] (255) NULL,
	[LastModified] [datetime] NOT NULL,
	CONSTRAINT [PK_SearchFolder] PRIMARY KEY CLUSTERED ([SearchFolderID]) ON [PRIMARY],
	CONSTRAINT [FK_SearchFolder_Folder] FOREIGN KEY ([ParentFolderID]) REFERENCES [dbo].[Folder] ([FolderID]),
	CONSTRAINT [FK_SearchFolder_SearchFolder] FOREIGN KEY ([ParentSearchFolderID]) REFERENCES [dbo].[SearchFolder] ([SearchFolderID])
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
--!
CREATE TABLE [dbo].[WorkItem] (
	[WorkItemID] [uniqueidentifier] NOT NULL,
	[WorkItemNo] [nvarchar] (50) NOT NULL,
	[FolderID] [uniqueidentifier] NOT NULL,
	[TypeID] [uniqueidentifier] NULL,
	[StatusID] [uniqueidentifier] NULL,
	[Description] [nvarchar] (4000) NOT NULL,
	[Priority] [int] NULL,
	[Estimate] [int] NULL,
	[ElapsedTime] [int] NULL,
	[PercentComplete] [float] NULL,
	[DueDate] [datetime] NULL,
	[SeverityID] [uniqueidentifier] NULL,
	[AssignedToID] [uniqueidentifier] NULL,
	[ImageIndex] [int] NULL,
	[Version] [nvarchar] (50) NOT NULL,
	[CreatedDate] [datetime] NOT NULL,
	[LastModified] [datetime] NOT NULL,
	[LastModifiedBase] [datetime] NULL,
	CONSTRAINT [PK_WorkItem] PRIMARY KEY CLUSTERED ([WorkItemID]) ON [PRIMARY],
	CONSTRAINT [FK_WorkItem_WorkItemType] FOREIGN KEY ([TypeID]) REFERENCES [dbo].[WorkItemType] ([TypeID]),
	CONSTRAINT [FK_WorkItem_WorkItemStatus] FOREIGN KEY ([StatusID]) REFERENCES [dbo].[WorkItemStatus] ([StatusID]),
	CONSTRAINT [FK_WorkItem_WorkItemSeverity] FOREIGN KEY ([SeverityID]) REFERENCES [dbo].[WorkItemSeverity] ([SeverityID]),
	CONSTRAINT [FK_WorkItem_WorkItemAssignedTo] FOREIGN KEY ([AssignedToID]) REFERENCES [dbo].[WorkItemAssignedTo] ([AssignedToID])
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[WorkItemHistory] (
	[WorkItemHistoryID] [uniqueidentifier] NOT NULL,
	[WorkItemID] [uniqueidentifier] NOT NULL,
	[RecordDateTime] [datetime] NOT NULL,
	[Value] [ntext] NOT NULL,
	CONSTRAINT [PK_WorkItemHistory] PRIMARY KEY CLUSTERED ([WorkItemHistoryID]) ON [PRIMARY],
	CONSTRAINT [FK_WorkItemHistory_WorkItem] FOREIGN KEY ([WorkItemID]) REFERENCES [dbo].[WorkItem] ([WorkItemID])
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
--!
CREATE TABLE [dbo].[Attachment] (
	[AttachmentID] [uniqueidentifier] NOT NULL,
	[WorkItemID] [uniqueidentifier] NOT NULL,
	[FileName] [nvarchar] (255) NOT NULL,
	[Data] [image] NULL,
	CONSTRAINT [PK_Attachment] PRIMARY KEY CLUSTERED ([AttachmentID]) ON [PRIMARY],
	CONSTRAINT [FK_Attachment_WorkItem] FOREIGN KEY ([WorkItemID]) REFERENCES [dbo].[WorkItem] ([WorkItemID])
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
--!
CREATE TABLE [dbo].[DeletedItem] (
	[DeletedID] [uniqueidentifier] NOT NULL,
	[DeletedDate] [datetime] NOT NULL,
	[LastModifiedBase] [datetime] NULL,
	CONSTRAINT [PK_DeletedItem] PRIMARY KEY CLUSTERED ([DeletedID]) ON [PRIMARY]
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[FileOperation] (
	[OperationID] [uniqueidentifier] NOT NULL,
	[FileID] [uniqueidentifier] NOT NULL,
	[Import] [bit] NOT NULL,
	[FileDateTime] [datetime] NOT NULL,
	[SourceDatabaseType] [nvarchar] (50) NULL,
	CONSTRAINT [PK_FileOperation] PRIMARY KEY CLUSTERED ([OperationID]) ON [PRIMARY]
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[NextID] (
	[NextID] [int] NOT NULL
) ON [PRIMARY]
--!
CREATE TABLE [dbo].[Preferences] (
	[PreferenceID] [uniqueidentifier] NOT NULL,
	[PreferenceName] [nvarchar] (100) NOT NULL,
	[PreferenceValue] [ntext] NULL,
	CONSTRAINT [PK_Preferences] PRIMARY KEY CLUSTERED ([PreferenceID]) ON [PRIMARY]
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
--!
-- End of script.
