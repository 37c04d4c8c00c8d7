using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace WelveTec.Utilities
{
	/// <summary>
	/// Writes an object graph as XML and reads it back. Every element carries the concrete type of
	/// its value, so interface- and object-typed members round-trip. An object is written through its
	/// public read/write properties and fields ([XmlIgnore] ones left out); read-only properties that
	/// hold a list or dictionary are written too and refilled in place when read. Lists are written as
	/// Item elements, dictionaries as Entry elements with a Key and a Value. Type names leave out the
	/// assembly for types of the default assemblies and mscorlib; reading resolves a name through the
	/// default assemblies and then through every loaded assembly.
	/// </summary>
	public class XmlSerializer
	{
		private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.Instance;
		private string _defaultAssemblyNames = "";
		private bool _qualifyTypeNames;
		private Hashtable _resolvedTypes = new Hashtable();

		/// <summary>
		/// Creates a serializer that writes short type names.
		/// </summary>
		public XmlSerializer() : this(false)
		{
		}

		/// <summary>
		/// Creates a serializer; with qualifyTypeNames every type name carries its full assembly name.
		/// </summary>
		public XmlSerializer(bool qualifyTypeNames, params string[] defaultAssemblyNames)
		{
			_qualifyTypeNames = qualifyTypeNames;
			DefaultAssemblyNames = defaultAssemblyNames == null ? "" : string.Join(";", defaultAssemblyNames);
		}

		/// <summary>
		/// Gets or sets the ';'-separated names of the assemblies whose types are written without an assembly name.
		/// </summary>
		public string DefaultAssemblyNames
		{
			get { return _defaultAssemblyNames; }
			set
			{
				_defaultAssemblyNames = value == null ? "" : value;
				_resolvedTypes.Clear();
			}
		}

		/// <summary>
		/// Writes the graph as one element to the writer.
		/// </summary>
		public void Serialize(object graph, XmlWriter writer)
		{
			WriteValue(writer, graph == null ? "Null" : XmlConvert.EncodeLocalName(graph.GetType().Name), graph);
		}

		/// <summary>
		/// Writes the graph as an XML text.
		/// </summary>
		public string SerializeToString(object graph)
		{
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter writer = new XmlTextWriter(text);
			Serialize(graph, writer);
			writer.Flush();
			return text.ToString();
		}

		/// <summary>
		/// Reads a graph written by Serialize; malformed content is reported as XmlException.
		/// </summary>
		public object Deserialize(XmlReader reader)
		{
			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.XmlResolver = null;
			document.Load(reader);
			try
			{
				return ReadValue(document.DocumentElement, null);
			}
			catch (Exception e)
			{
				if (e is XmlException || e is OutOfMemoryException)
				{
					throw;
				}
				throw new XmlException("The XML does not describe a readable object: " + e.Message, e);
			}
		}

		private void WriteValue(XmlWriter writer, string name, object value)
		{
			writer.WriteStartElement(name);
			if (value == null)
			{
				writer.WriteAttributeString("null", "true");
			}
			else if (value is Type)
			{
				writer.WriteAttributeString("type", "System.Type");
				writer.WriteString(GetTypeName((Type)value));
			}
			else
			{
				Type type = value.GetType();
				writer.WriteAttributeString("type", GetTypeName(type));
				if (TypeChecker.TypeIsAtomic(type))
				{
					writer.WriteString(ToText(value));
				}
				else if (value is IDictionary)
				{
					foreach (DictionaryEntry entry in (IDictionary)value)
					{
						writer.WriteStartElement("Entry");
						WriteValue(writer, "Key", entry.Key);
						WriteValue(writer, "Value", entry.Value);
						writer.WriteEndElement();
					}
				}
				else if (value is IList)
				{
					foreach (object item in (IList)value)
					{
						WriteValue(writer, "Item", item);
					}
				}
				else
				{
					foreach (MemberInfo member in GetMembers(type))
					{
						WriteValue(writer, XmlConvert.EncodeLocalName(member.Name), GetMemberValue(member, value));
					}
				}
			}
			writer.WriteEndElement();
		}

		private object ReadValue(XmlElement element, object existing)
		{
			if (element.GetAttribute("null") == "true")
			{
				return null;
			}
			Type type = ResolveType(element.GetAttribute("type"));
			if (type == typeof(Type))
			{
				return ResolveType(element.InnerText);
			}
			if (TypeChecker.TypeIsAtomic(type))
			{
				return FromText(type, element.InnerText);
			}
			if (type.IsArray)
			{
				ArrayList items = new ArrayList();
				ReadList(element, items);
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				items.CopyTo(array);
				return array;
			}
			object target = existing != null ? existing : Activator.CreateInstance(type, true);
			if (target is IDictionary)
			{
				IDictionary dictionary = (IDictionary)target;
				dictionary.Clear();
				foreach (XmlElement entry in ChildElements(element))
				{
					dictionary[ReadValue(entry["Key"], null)] = ReadValue(entry["Value"], null);
				}
			}
			else if (target is IList)
			{
				((IList)target).Clear();
				ReadList(element, (IList)target);
			}
			else
			{
				foreach (XmlElement child in ChildElements(element))
				{
					MemberInfo member = FindMember(target.GetType(), XmlConvert.DecodeName(child.LocalName));
					if (member == null)
					{
						continue;
					}
					if (IsWritable(member))
					{
						SetMemberValue(member, target, ReadValue(child, null));
					}
					else
					{
						object collection = GetMemberValue(member, target);
						if (collection != null)
						{
							ReadValue(child, collection);
						}
					}
				}
			}
			return target;
		}

		private void ReadList(XmlElement element, IList list)
		{
			foreach (XmlElement item in ChildElements(element))
			{
				list.Add(ReadValue(item, null));
			}
		}

		private static IList ChildElements(XmlElement element)
		{
			ArrayList elements = new ArrayList();
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement)
				{
					elements.Add(node);
				}
			}
			return elements;
		}

		private static string ToText(object value)
		{
			if (value is DateTime)
			{
				return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
			}
			if (value is TimeSpan)
			{
				return XmlConvert.ToString((TimeSpan)value);
			}
			if (value is double)
			{
				return XmlConvert.ToString((double)value);
			}
			if (value is float)
			{
				return XmlConvert.ToString((float)value);
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static object FromText(Type type, string text)
		{
			if (type == typeof(string))
			{
				return text;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, text);
			}
			if (type == typeof(DateTime))
			{
				return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
			}
			if (type == typeof(TimeSpan))
			{
				return XmlConvert.ToTimeSpan(text);
			}
			if (type == typeof(Guid))
			{
				return new Guid(text);
			}
			if (type == typeof(double))
			{
				return XmlConvert.ToDouble(text);
			}
			if (type == typeof(float))
			{
				return XmlConvert.ToSingle(text);
			}
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The public instance properties (readable, not indexers) and fields of a type, without
		/// [XmlIgnore] ones and without read-only properties other than lists and dictionaries.
		/// </summary>
		private static ArrayList GetMembers(Type type)
		{
			ArrayList members = new ArrayList();
			foreach (PropertyInfo property in type.GetProperties(MemberFlags))
			{
				if (property.CanRead && property.GetIndexParameters().Length == 0 && !property.IsDefined(typeof(XmlIgnoreAttribute), true) &&
					(IsWritable(property) || typeof(IList).IsAssignableFrom(property.PropertyType) || typeof(IDictionary).IsAssignableFrom(property.PropertyType)))
				{
					members.Add(property);
				}
			}
			foreach (FieldInfo field in type.GetFields(MemberFlags))
			{
				if (!field.IsInitOnly && !field.IsDefined(typeof(XmlIgnoreAttribute), true))
				{
					members.Add(field);
				}
			}
			return members;
		}

		private static MemberInfo FindMember(Type type, string name)
		{
			foreach (MemberInfo member in GetMembers(type))
			{
				if (member.Name == name)
				{
					return member;
				}
			}
			return null;
		}

		private static bool IsWritable(MemberInfo member)
		{
			PropertyInfo property = member as PropertyInfo;
			return property == null || property.GetSetMethod() != null;
		}

		private static object GetMemberValue(MemberInfo member, object target)
		{
			PropertyInfo property = member as PropertyInfo;
			return property != null ? property.GetValue(target, null) : ((FieldInfo)member).GetValue(target);
		}

		private static void SetMemberValue(MemberInfo member, object target, object value)
		{
			PropertyInfo property = member as PropertyInfo;
			if (property != null)
			{
				property.SetValue(target, value, null);
			}
			else
			{
				((FieldInfo)member).SetValue(target, value);
			}
		}

		private string GetTypeName(Type type)
		{
			if (_qualifyTypeNames)
			{
				return type.AssemblyQualifiedName;
			}
			if (type.Assembly == typeof(object).Assembly || IsDefaultAssembly(type.Assembly))
			{
				return type.FullName;
			}
			return type.FullName + ", " + type.Assembly.GetName().Name;
		}

		private bool IsDefaultAssembly(Assembly assembly)
		{
			if (assembly == typeof(XmlSerializer).Assembly)
			{
				return true;
			}
			AssemblyName assemblyName = assembly.GetName();
			foreach (string name in _defaultAssemblyNames.Split(';'))
			{
				string trimmed = name.Trim();
				if (trimmed == assemblyName.FullName || trimmed == assemblyName.Name)
				{
					return true;
				}
			}
			return false;
		}

		private Type ResolveType(string name)
		{
			Type type = (Type)_resolvedTypes[name];
			if (type != null)
			{
				return type;
			}
			type = Type.GetType(name, false);
			string fullName = name.IndexOf('[') < 0 && name.IndexOf(',') >= 0 ? name.Substring(0, name.IndexOf(',')).Trim() : name;
			if (type == null)
			{
				ArrayList assemblies = new ArrayList();
				assemblies.Add(typeof(XmlSerializer).Assembly);
				foreach (string assemblyName in _defaultAssemblyNames.Split(';'))
				{
					if (assemblyName.Trim().Length > 0)
					{
						try
						{
							assemblies.Add(Assembly.Load(assemblyName.Trim()));
						}
						catch (IOException)
						{
						}
						catch (BadImageFormatException)
						{
						}
					}
				}
				assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
				foreach (Assembly assembly in assemblies)
				{
					type = assembly.GetType(fullName, false);
					if (type != null)
					{
						break;
					}
				}
			}
			if (type == null)
			{
				throw new XmlException("The type '" + name + "' cannot be found.");
			}
			_resolvedTypes[name] = type;
			return type;
		}
	}
}
