using System;
using System.Data;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A path rooted at a named entity of the context, such as WorkItem.Folder.FolderName.
	/// </summary>
	[Serializable]
	public class DataValue : ValueBase
	{
		private string _entityName = "";
		private string _path = "";

		/// <summary>
		/// Creates an empty data value.
		/// </summary>
		public DataValue()
		{
		}

		/// <summary>
		/// Gets or sets the name of the entity the path starts at.
		/// </summary>
		public string EntityName
		{
			get { return _entityName; }
			set { _entityName = value == null ? "" : value; }
		}

		/// <summary>
		/// Gets or sets the dot-separated member path; "" is the entity itself.
		/// </summary>
		public string Path
		{
			get { return _path; }
			set { _path = value == null ? "" : value; }
		}

		/// <summary>
		/// Looks the entity up in the context and follows the path.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			if (!context.Entities.Contains(_entityName))
			{
				throw new EnvalidateBaseException("The entity '" + _entityName + "' is not known.");
			}
			return ModelHelper.Walk(context.Entities[_entityName], _path);
		}

		/// <summary>
		/// Walks the path over the entity's type (a Type, a DataTable, or the type of the entity object).
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			object entity = context.Entities[_entityName];
			if (entity is DataRow)
			{
				entity = ((DataRow)entity).Table;
			}
			else if (entity != null && !(entity is Type) && !(entity is DataTable))
			{
				entity = entity.GetType();
			}
			return ReturnTypeOfPath(new MemberProvider(entity), _path);
		}

		/// <summary>
		/// Walks a path over member types.
		/// </summary>
		internal static MemberProvider ReturnTypeOfPath(MemberProvider type, string path)
		{
			foreach (string name in path.Split('.'))
			{
				if (name.Length > 0)
				{
					type = type.MemberType(name);
				}
			}
			return type;
		}
	}
}
