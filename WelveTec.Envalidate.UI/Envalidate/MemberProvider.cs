using System;
using System.Collections;
using System.Data;
using System.Reflection;
using WelveTec.Utilities;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// The members of an entity: either a CLR Type or a DataTable (one row of it, or a set of rows
	/// reached through a child relation). A table's members are its columns and its related tables,
	/// named by table name: parent tables give the parent row, child tables the child rows. When a
	/// name repeats (a table related to itself) the later relation is named "column-table" after the
	/// relation's column on this table.
	/// </summary>
	public class MemberProvider
	{
		private object _innerType;
		private bool _isMultiRowTable;

		/// <summary>
		/// Creates a provider for a Type or for one row of a DataTable; null stands for object.
		/// </summary>
		public MemberProvider(object innerType)
		{
			_innerType = innerType;
		}

		/// <summary>
		/// Creates a provider for one row or a set of rows of a DataTable.
		/// </summary>
		internal MemberProvider(DataTable table, bool isMultiRowTable)
		{
			_innerType = table;
			_isMultiRowTable = isMultiRowTable;
		}

		/// <summary>
		/// Gets the wrapped Type or DataTable.
		/// </summary>
		public object InnerType
		{
			get { return _innerType; }
		}

		/// <summary>
		/// Gets the CLR type to reflect on: DataRow or DataRow[] for a table.
		/// </summary>
		public Type WorkingType
		{
			get
			{
				if (_innerType is DataTable)
				{
					return _isMultiRowTable ? typeof(DataRow[]) : typeof(DataRow);
				}
				Type type = _innerType as Type;
				return type == null ? typeof(object) : type;
			}
		}

		/// <summary>
		/// Gets the short name: the type name or the table name.
		/// </summary>
		public string Name
		{
			get
			{
				DataTable table = _innerType as DataTable;
				return table != null ? table.TableName : WorkingType.Name;
			}
		}

		/// <summary>
		/// Gets the full name: the full type name or the table name.
		/// </summary>
		public string FullName
		{
			get
			{
				DataTable table = _innerType as DataTable;
				return table != null ? table.TableName : WorkingType.FullName;
			}
		}

		/// <summary>
		/// Gets whether the provider stands for a set of rows.
		/// </summary>
		public bool IsMultiRowTable
		{
			get { return _isMultiRowTable; }
		}

		/// <summary>
		/// Gets the names of the value members (columns; atomic properties and fields) and indexers.
		/// </summary>
		public ICollection PropertyNames
		{
			get { return GetNames(true); }
		}

		/// <summary>
		/// Gets the names of the navigable members (related tables; other properties and fields).
		/// </summary>
		public ICollection ChildNames
		{
			get { return GetNames(false); }
		}

		/// <summary>
		/// Gets whether the named member is an indexed property.
		/// </summary>
		public bool IsIndexer(string name)
		{
			if (SingleRowTable != null)
			{
				return false;
			}
			foreach (PropertyInfo property in WorkingType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				if (property.Name == name && property.GetIndexParameters().Length > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the type of the named member; an unknown name gives object.
		/// </summary>
		public MemberProvider MemberType(string name)
		{
			DataTable table = SingleRowTable;
			Type type = WorkingType;
			if (table != null)
			{
				if (table.Columns.Contains(name))
				{
					return new MemberProvider(table.Columns[name].DataType);
				}
				bool isParent;
				DataRelation relation = FindRelation(table, name, out isParent);
				if (relation != null)
				{
					return isParent ? new MemberProvider(relation.ParentTable) : new MemberProvider(relation.ChildTable, true);
				}
				if (name == "DataRow")
				{
					return new MemberProvider(typeof(DataRow));
				}
			}
			PropertyInfo indexer = null;
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if (property.Name == name)
				{
					if (property.GetIndexParameters().Length == 0)
					{
						return new MemberProvider(property.PropertyType);
					}
					indexer = property;
				}
			}
			if (indexer != null)
			{
				return new MemberProvider(indexer.PropertyType);
			}
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			return new MemberProvider(field != null ? field.FieldType : typeof(object));
		}

		/// <summary>
		/// Finds the relation a member name of the table stands for.
		/// </summary>
		internal static DataRelation FindRelation(DataTable table, string name, out bool isParent)
		{
			int index = GetRelationNames(table).IndexOf(name);
			int parents = table.ParentRelations.Count;
			isParent = index >= 0 && index < parents;
			if (index < 0)
			{
				return null;
			}
			return isParent ? table.ParentRelations[index] : table.ChildRelations[index - parents];
		}

		private static ArrayList GetRelationNames(DataTable table)
		{
			ArrayList names = new ArrayList();
			foreach (DataRelation relation in table.ParentRelations)
			{
				AddRelationName(names, relation.ParentTable, relation.ChildColumns);
			}
			foreach (DataRelation relation in table.ChildRelations)
			{
				AddRelationName(names, relation.ChildTable, relation.ParentColumns);
			}
			return names;
		}

		private static void AddRelationName(ArrayList names, DataTable otherTable, DataColumn[] ownColumns)
		{
			string name = otherTable.TableName;
			if (names.Contains(name))
			{
				name = ownColumns[0].ColumnName + "-" + name;
			}
			names.Add(name);
		}

		private DataTable SingleRowTable
		{
			get { return _isMultiRowTable ? null : _innerType as DataTable; }
		}

		private ICollection GetNames(bool values)
		{
			ArrayList names = new ArrayList();
			DataTable table = SingleRowTable;
			if (table != null)
			{
				if (values)
				{
					foreach (DataColumn column in table.Columns)
					{
						names.Add(column.ColumnName);
					}
				}
				else
				{
					names = GetRelationNames(table);
				}
				return names;
			}
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			foreach (PropertyInfo property in WorkingType.GetProperties(flags))
			{
				bool isIndexer = property.GetIndexParameters().Length > 0;
				if ((isIndexer ? values : TypeChecker.TypeIsAtomic(property.PropertyType) == values) && !names.Contains(property.Name))
				{
					names.Add(property.Name);
				}
			}
			foreach (FieldInfo field in WorkingType.GetFields(flags))
			{
				if (TypeChecker.TypeIsAtomic(field.FieldType) == values)
				{
					names.Add(field.Name);
				}
			}
			return names;
		}
	}
}
