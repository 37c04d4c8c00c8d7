-- Seeds a new master database: the one NextID row (an empty NextID marks an offline copy)
-- and the lookup values. Split for the compact engine as CreateDatabase.sql is.
--!
INSERT INTO [dbo].[NextID] ([NextID]) VALUES (0)
--!
INSERT INTO [dbo].[WorkItemType] ([TypeID], [TypeName], [ItemIndex], [Deleted]) VALUES ('fd6b0d4d-ddde-461d-bbc5-ff75bc1c4d24', 'Bug', 0, 0)
--!
INSERT INTO [dbo].[WorkItemType] ([TypeID], [TypeName], [ItemIndex], [Deleted]) VALUES ('39ed2a40-5767-4a7d-9d32-8ef27a423862', 'Feature', 1, 0)
--!
INSERT INTO [dbo].[WorkItemType] ([TypeID], [TypeName], [ItemIndex], [Deleted]) VALUES ('8559c225-e72c-485c-b657-9be9bbb64c25', 'Task', 2, 0)
--!
INSERT INTO [dbo].[WorkItemStatus] ([StatusID], [StatusName], [ItemIndex], [Deleted]) VALUES ('864c5443-365f-4b33-88ba-2894a5104c2e', 'Open', 0, 0)
--!
INSERT INTO [dbo].[WorkItemStatus] ([StatusID], [StatusName], [ItemIndex], [Deleted]) VALUES ('c1e33c02-3b4f-48c8-ae2b-3442e96e7bed', 'In Progress', 1, 0)
--!
INSERT INTO [dbo].[WorkItemStatus] ([StatusID], [StatusName], [ItemIndex], [Deleted]) VALUES ('a5924e85-c9ad-49f6-a1fc-fab8d1cb0708', 'Resolved', 2, 0)
--!
INSERT INTO [dbo].[WorkItemStatus] ([StatusID], [StatusName], [ItemIndex], [Deleted]) VALUES ('f3983e45-b93a-404f-bf68-74df5baf4bb0', 'Closed', 3, 0)
--!
INSERT INTO [dbo].[WorkItemSeverity] ([SeverityID], [SeverityName], [ItemIndex], [Deleted]) VALUES ('42351d63-dac0-4f77-85a5-82456353e302', 'High', 0, 0)
--!
INSERT INTO [dbo].[WorkItemSeverity] ([SeverityID], [SeverityName], [ItemIndex], [Deleted]) VALUES ('c1f4731e-6133-467e-8b18-6204fb43ed54', 'Medium', 1, 0)
--!
INSERT INTO [dbo].[WorkItemSeverity] ([SeverityID], [SeverityName], [ItemIndex], [Deleted]) VALUES ('00ed4df5-f44d-43d2-b417-bad7beb5e407', 'Low', 2, 0)
--!
-- End of script.
