using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Xml.Serialization;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// Member walking over objects, Types and DataRows, and the structural comparison of rule trees.
	/// </summary>
	internal sealed class ModelHelper
	{
		private ModelHelper()
		{
		}

		/// <summary>
		/// True for null and DBNull.
		/// </summary>
		internal static bool IsNull(object value)
		{
			return value == null || value is DBNull;
		}

		/// <summary>
		/// True for the nodes of a rule tree.
		/// </summary>
		internal static bool IsNode(object value)
		{
			return value is ICondition || value is IValue || value is Parameter || value is IValidationRule || value is RuleSet || value is GlobalDefinition;
		}

		/// <summary>
		/// Follows a dot-separated path from the target; a null or DBNull on the way gives null.
		/// </summary>
		internal static object Walk(object target, string path)
		{
			if (path == null)
			{
				return target;
			}
			foreach (string name in path.Split('.'))
			{
				if (name.Length == 0)
				{
					continue;
				}
				if (IsNull(target))
				{
					return null;
				}
				target = GetMember(target, name);
			}
			return target;
		}

		/// <summary>
		/// Reads one member: a column, parent row or child rows of a DataRow, a static member of a
		/// Type, or a public property or field of an object.
		/// </summary>
		internal static object GetMember(object target, string name)
		{
			DataRow row = target as DataRow;
			if (row != null)
			{
				// A deleted row only has its original values; any other row is read in its default version.
				DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;
				if (row.Table.Columns.Contains(name))
				{
					return row[name, version];
				}
				bool isParent;
				DataRelation relation = MemberProvider.FindRelation(row.Table, name, out isParent);
				if (relation != null)
				{
					return isParent ? (object)row.GetParentRow(relation, version) : row.GetChildRows(relation, version);
				}
				if (name == "DataRow")
				{
					return row;
				}
			}

			Type type = target as Type;
			BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			if (type == null)
			{
				type = target.GetType();
				flags |= BindingFlags.Instance;
			}
			else
			{
				target = null;
			}
			foreach (PropertyInfo property in type.GetProperties(flags))
			{
				if (property.Name == name && property.GetIndexParameters().Length == 0 && property.CanRead)
				{
					return Invoke(property.GetGetMethod(), target, null);
				}
			}
			FieldInfo field = type.GetField(name, flags);
			if (field != null)
			{
				return field.GetValue(target);
			}
			throw new EnvalidateBaseException("'" + name + "' is not a member of " + type.Name + ".");
		}

		/// <summary>
		/// Invokes a method, reporting failures as EnvalidateBaseException.
		/// </summary>
		internal static object Invoke(MethodBase method, object target, object[] arguments)
		{
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException e)
			{
				throw new EnvalidateBaseException(method.Name + ": " + e.InnerException.Message, e.InnerException);
			}
			catch (ArgumentException e)
			{
				throw new EnvalidateBaseException(method.Name + ": " + e.Message, e);
			}
		}

		/// <summary>
		/// Gets the elements of a collection value; null and DBNull give no elements.
		/// </summary>
		internal static IEnumerable AsEnumerable(object value)
		{
			if (IsNull(value))
			{
				return new object[0];
			}
			IEnumerable items = value as IEnumerable;
			if (items == null || value is string)
			{
				throw new EnvalidateBaseException("A " + value.GetType().Name + " is not a collection.");
			}
			return items;
		}

		/// <summary>
		/// Gets the element type of a collection type (DataRow for a multi-row table).
		/// </summary>
		internal static MemberProvider GetItemType(MemberProvider collectionType)
		{
			if (collectionType.IsMultiRowTable)
			{
				return new MemberProvider(collectionType.InnerType);
			}
			Type type = collectionType.WorkingType;
			return new MemberProvider(type.IsArray ? type.GetElementType() : typeof(object));
		}

		/// <summary>
		/// Gets the public members of a node that make up its content (readable, not indexers, not XmlIgnore).
		/// </summary>
		internal static PropertyInfo[] GetContentProperties(Type type)
		{
			ArrayList list = new ArrayList();
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.CanRead && property.GetIndexParameters().Length == 0 &&
					!property.IsDefined(typeof(XmlIgnoreAttribute), true))
				{
					list.Add(property);
				}
			}
			return (PropertyInfo[])list.ToArray(typeof(PropertyInfo));
		}

		/// <summary>
		/// Structural equality: same concrete type and equivalent members; lists element by element;
		/// anything else by Equals.
		/// </summary>
		internal static bool AreEquivalent(object first, object second)
		{
			if (object.ReferenceEquals(first, second))
			{
				return true;
			}
			if (first == null || second == null || first.GetType() != second.GetType())
			{
				return false;
			}
			if (IsNode(first))
			{
				foreach (PropertyInfo property in GetContentProperties(first.GetType()))
				{
					if (!AreEquivalent(property.GetValue(first, null), property.GetValue(second, null)))
					{
						return false;
					}
				}
				return true;
			}
			IList firstList = first as IList;
			if (firstList != null)
			{
				IList secondList = (IList)second;
				if (firstList.Count != secondList.Count)
				{
					return false;
				}
				for (int i = 0; i < firstList.Count; i++)
				{
					if (!AreEquivalent(firstList[i], secondList[i]))
					{
						return false;
					}
				}
				return true;
			}
			return first.Equals(second);
		}

		/// <summary>
		/// Evaluates the condition with the item bound as the named entity (when there is a name), then
		/// puts back what the entity was before.
		/// </summary>
		internal static bool EvaluateWith(ICondition condition, IContext context, string entityName, object item)
		{
			bool named = entityName.Length > 0;
			bool hadEntity = named && context.Entities.Contains(entityName);
			object previous = hadEntity ? context.Entities[entityName] : null;
			if (named)
			{
				context.Entities[entityName] = item;
			}
			try
			{
				return condition.Evaluate(context);
			}
			finally
			{
				if (hadEntity)
				{
					context.Entities[entityName] = previous;
				}
				else if (named)
				{
					context.Entities.Remove(entityName);
				}
			}
		}
	}
}
