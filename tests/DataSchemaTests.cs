/*
 * Checks that the XML schema embedded in the forms assembly declares the relations the query
 * builder joins on, and that the typed data set agrees with it. ReadSchema loads that resource
 * into a plain DataSet. One test compares its relations with a fixed list. The other compares its
 * tables, columns, primary keys and relations with a clone of the typed data set.
 */
using System.Data;
using WelveTec.BugPadFormsUI;
using Xunit;

namespace WelveTec.Tests
{
	public class DataSchemaTests
	{
		// Read as LocalDataProvider and the main window's condition editor read it.
		private static DataSet ReadSchema()
		{
			DataSet schema = new DataSet();
			// The resource name must match the embedded .xsd exactly, namespace prefix included,
			// or no schema stream is found.
			schema.ReadXmlSchema(typeof(BugPadDataSchema).Assembly.GetManifestResourceStream(
				"WelveTec.BugPadFormsUI.BugPadDataSchema.xsd"));
			return schema;
		}

		[Fact]
		public void EmbeddedSchemaHasTheRelationsTheQueryBuilderJoinsOn()
		{
			// Each entry is "relation parent.column child.column", split on spaces. For example,
			// the first is the self-relation FolderFolder, from Folder.FolderID to
			// Folder.ParentID.
			string[] expected = {
				"FolderFolder Folder.FolderID Folder.ParentID",
				"FolderSearchFolder Folder.FolderID SearchFolder.ParentFolderID",
				"SearchFolderSearchFolder SearchFolder.SearchFolderID SearchFolder.ParentSearchFolderID",
				"FolderWorkItem Folder.FolderID WorkItem.FolderID",
				"WorkItemTypeWorkItem WorkItemType.TypeID WorkItem.TypeID",
				"WorkItemStatusWorkItem WorkItemStatus.StatusID WorkItem.StatusID",
				"WorkItemSeverityWorkItem WorkItemSeverity.SeverityID WorkItem.SeverityID",
				"WorkItemWorkItemAssignedTo WorkItem.AssignedToID WorkItemAssignedTo.AssignedToID",
				"WorkItemWorkItemHistory WorkItem.WorkItemID WorkItemHistory.WorkItemID",
				"WorkItemAttachment WorkItem.WorkItemID Attachment.WorkItemID" };
			DataSet schema = ReadSchema();

			// Comparing the count first means an extra relation in the schema fails the test even
			// if every listed one is found.
			Assert.Equal(expected.Length, schema.Relations.Count);
			foreach (string line in expected)
			{
				string[] parts = line.Split(' ');
				DataRelation relation = schema.Relations[parts[0]];
				Assert.NotNull(relation);
				// Only the first column of each side is compared, so every relation here is taken
				// to join on a single column.
				Assert.Equal(parts[1], relation.ParentTable.TableName + "." + relation.ParentColumns[0].ColumnName);
				Assert.Equal(parts[2], relation.ChildTable.TableName + "." + relation.ChildColumns[0].ColumnName);
				// No constraint: many work items share one assignee, and FolderID may be the empty Guid.
				Assert.Null(relation.ChildKeyConstraint);
			}
		}

		[Fact]
		public void TypedDataSetMatchesTheEmbeddedSchema()
		{
			DataSet schema = ReadSchema();
			// Clone copies the typed data set's structure, so its tables and relations can be
			// compared with the plain schema.
			BugPadDataSchema typed = (BugPadDataSchema) new BugPadDataSchema().Clone();

			Assert.Equal(schema.Tables.Count, typed.Tables.Count);
			foreach (DataTable table in schema.Tables)
			{
				DataTable typedTable = typed.Tables[table.TableName];
				Assert.Equal(table.Columns.Count, typedTable.Columns.Count);
				// Columns are compared by position, so a column reordered in either schema fails
				// the test even if names and types still match.
				for (int i = 0; i < table.Columns.Count; i++)
				{
					Assert.Equal(table.Columns[i].ColumnName, typedTable.Columns[i].ColumnName);
					Assert.Equal(table.Columns[i].DataType, typedTable.Columns[i].DataType);
					Assert.Equal(table.Columns[i].AllowDBNull, typedTable.Columns[i].AllowDBNull);
				}
				Assert.Equal(table.PrimaryKey[0].ColumnName, typedTable.PrimaryKey[0].ColumnName);
			}
			Assert.Equal(schema.Relations.Count, typed.Relations.Count);
			foreach (DataRelation relation in schema.Relations)
				Assert.Equal(relation.ChildTable.TableName, typed.Relations[relation.RelationName].ChildTable.TableName);
			// The typed WorkItem property must return the clone's own table, not a separate
			// instance.
			Assert.Same(typed.Tables["WorkItem"], typed.WorkItem);
		}
	}
}
