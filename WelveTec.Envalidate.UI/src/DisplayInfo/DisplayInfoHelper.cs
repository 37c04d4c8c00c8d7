/*
 * Works out which type each kind of rule expression yields and which display record describes it,
 * and turns member paths into readable dotted names. Type resolution and record lookup call each
 * other. A property or function value first looks for a matching record and only then uses
 * reflection on its base value's type, while context items take their type from the aggregateTypes
 * list by depth. Records sit in a three-level cache on the shared UI data, keyed by entity name,
 * base type name and property name. That cache is filled lazily from the configured records and
 * grows as reflection turns attributes, enums and collections into new records. Display paths walk
 * a path one member at a time, using a record's display name where one exists, and can then split
 * mixed-case words.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using WelveTec.Utilities;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.UI;

namespace WelveTec.Envalidate.UI.DisplayInfo 
{
    /// <summary>
    /// Class to manage the retrieval of the DisplayInfoRecords
    /// </summary>
    public class DisplayInfoHelper 
    {
        #region Fields

        /// <summary>
        /// Shared UI data holding the entity types, globals, configured records and the display
        /// cache, so every helper built on the same data shares one cache.
        /// </summary>
        private EnvalidateUIData _data;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor taking the UI data for the DisplayInfoHelper
        /// </summary>
        /// <param name="data">The UI data</param>
        public DisplayInfoHelper(EnvalidateUIData data) 
        {
            // The data is stored as given, and every later lookup reads entity types, globals and
            // the cache from it.
            _data = data;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The ui data
        /// </summary>
        public EnvalidateUIData UIData 
        {
            get { return _data; }
            // Swapping the data changes which entity types, globals and cache all later calls use;
            // nothing held by this helper is reset here.
            set { _data = value; }
        }

        #endregion

        #region Value Management 

        /// <summary>
        /// Determines the return type of a value
        /// </summary>
        /// <param name="value">The value whose type will be determined</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>The type that the IValue value will return</returns>
        internal MemberProvider GetReturnType(IValue value, IList aggregateTypes) 
        {
            // Dispatches on the concrete kind of value: property and function values go through
            // the record-aware overloads, context items are looked up by depth, and anything else
            // reports its own type.
            if (value as PropertyValue != null) 
            {
                return GetReturnType((PropertyValue)value, aggregateTypes);
            }
            if (value as FunctionValue != null) 
            {
                return GetReturnType((FunctionValue)value, aggregateTypes);
            }
            if (value as ContextItem != null) 
            {
                // Depth indexes aggregateTypes; a depth past the end, such as depth 2 when only
                // entries 0 and 1 exist, falls back to object instead of indexing out of range.
                if (aggregateTypes.Count > ((ContextItem)value).Depth) 
                {
                    return (MemberProvider)aggregateTypes[((ContextItem)value).Depth];
                }
                else 
                {
                    return new MemberProvider(typeof(object));
                }
            }
            else 
            {
                // Any other value, such as a data value or global reference, resolves its own type
                // against a context freshly created from the UI data on every call.
                return value.GetReturnType(UIData.CreateContext());
            }
        }


        /// <summary>
        /// Determines the return type of a function value
        /// </summary>
        /// <param name="functionValue">The function value whose type will be determined</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>The type that the FunctionValue value will return</returns>
        private MemberProvider GetReturnType(FunctionValue functionValue, IList aggregateTypes) 
        {
            // A matching record's ReturnType wins over reflection, so an attribute that declares
            // its own return type changes what the editor offers for the next member in the chain.
            DisplayInfoRecord record = GetDisplayInfoRecord(functionValue, aggregateTypes);
            if (record != null)
            {
                return new MemberProvider(record.ReturnType);
            }
            else 
            {
                return GetBasicReturnType(functionValue, aggregateTypes);
            }
        }

        /// <summary>
        /// Determines the return type of a function value without using DisplayInfoRecords
        /// </summary>
        /// <param name="functionValue">The function value whose type will be determined</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>The type that the FunctionValue value will return</returns>
        private MemberProvider GetBasicReturnType(FunctionValue functionValue, IList aggregateTypes) 
        {
            MemberProvider baseType;

            // A context item's Depth indexes aggregateTypes; a depth past the end goes to
            // GetReturnType below, which falls back to object as for bare context items.
            if (functionValue.BaseValue as ContextItem != null && aggregateTypes.Count > ((ContextItem)functionValue.BaseValue).Depth) 
            {
                baseType = (MemberProvider)aggregateTypes[((ContextItem)functionValue.BaseValue).Depth];
            }
            else 
            {
                baseType = GetReturnType(functionValue.BaseValue, aggregateTypes);                
            }

            // The resolved parameter types select the overload, so two methods that share a name
            // but take different arguments resolve separately.
            Type[] paramTypes = GetParameterTypes(functionValue);

            Type varType = baseType.WorkingType;
            // Public, non-public, instance and static members are all searched, and
            // FlattenHierarchy adds static members inherited from base types.
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            MethodInfo methodInfo = varType.GetMethod(functionValue.MethodName, bindingFlags, null, paramTypes, null);
            
            // With no method name the function value passes its base type through unchanged;
            // otherwise the reflected method's declared return type is used, or object when no
            // overload takes the parameter types.
            if (functionValue.MethodName != null && functionValue.MethodName.Length > 0) 
            {
                return new MemberProvider(methodInfo != null ? methodInfo.ReturnType : typeof(object));
            }
            else 
            {
                return baseType;
            }            
        }

        /// <summary>
        /// Determines the return type of a property value
        /// </summary>
        /// <param name="propertyValue">The property value whose type will be determined</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>The type that the PropertyValue value will return</returns>
        private MemberProvider GetReturnType(PropertyValue propertyValue, IList aggregateTypes) 
        {
            // A record from the cache or from attributes is preferred; reflection on the base type
            // only runs when no record is found.
            DisplayInfoRecord record = GetDisplayInfoRecord(propertyValue, aggregateTypes);
            
            if (record != null) 
            {                
                return new MemberProvider(record.ReturnType);
            }
            
            MemberProvider baseType;

            // Same depth rule as for bare context items: an index past the end of aggregateTypes
            // falls back to object.
            if (propertyValue.BaseValue as ContextItem != null) 
            {
                if (aggregateTypes.Count > ((ContextItem)propertyValue.BaseValue).Depth) 
                {
                    baseType = (MemberProvider)aggregateTypes[((ContextItem)propertyValue.BaseValue).Depth];
                } 
                else
                {
                    baseType = new MemberProvider(typeof(object));
                }
            }
            else 
            {
                baseType = GetReturnType(propertyValue.BaseValue, aggregateTypes);
            }

            // The path is walked segment by segment from the base type, for example "Address.Town"
            // on a customer type yields the type of Town on Address.
            if (propertyValue.Path != null && propertyValue.Path.Length > 0) 
            {
                return GetReturnType(baseType, propertyValue.Path);
            }
            else 
            {
                return baseType;
            }
        }

        #endregion

        #region Get Value Information

        /// <summary>
        /// Gets the information record of a value
        /// </summary>
        /// <param name="value">The value to obtain information for</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>A DisplayInfoRecord that holds textual/UI-specific information about the item</returns>
        internal DisplayInfoRecord GetDisplayInfoRecord(IValue value, IList aggregateTypes) 
        {
            // The same kinds are dispatched as in GetReturnType, plus global references; data
            // values need no aggregateTypes because they are rooted at an entity.
            if (value as PropertyValue != null) 
            {
                return GetDisplayInfoRecord((PropertyValue)value, aggregateTypes);
            }
            if (value as FunctionValue != null) 
            {
                return GetDisplayInfoRecord((FunctionValue)value, aggregateTypes);
            }
            if (value as GlobalReference != null) 
            {
                return GetDisplayInfoRecord((GlobalReference)value, aggregateTypes);
            }
            if (value as DataValue != null) 
            {
                return GetDisplayInfoRecord((DataValue)value);
            }
            else 
            {
                // Values with no dedicated overload, such as context items, get a bare record that
                // carries only their resolved type.
                return new DisplayInfoRecord(GetReturnType(value, aggregateTypes).WorkingType);
            }
        }
        
        /// <summary>
        /// Gets the information record of a data value
        /// </summary>
        /// <param name="dataValue">The value to obtain information for</param>
        /// <returns>A DisplayInfoRecord that holds textual/UI-specific information about the item</returns>
        public DisplayInfoRecord GetDisplayInfoRecord(DataValue dataValue) 
        {
            // A missing value or an empty entity name yields no record.
            if (dataValue == null || dataValue.EntityName.Length == 0) 
            {
                return null;
            }

            Object varBaseItem;
            // The entity is looked up in EntityTypes first and then in EntityTypeFullList; the
            // item found may be a type or a DataTable, which later code tells apart through
            // InnerType.
            if (_data.EntityTypes.Contains(dataValue.EntityName))
            {
                varBaseItem = _data.EntityTypes[dataValue.EntityName];
            }
            else 
            {
                varBaseItem = _data.EntityTypeFullList[dataValue.EntityName];
            }
            
            // With an empty path the string overload finds no member name and returns null, so a
            // bare entity reference has no record of its own.
            return GetDisplayInfoRecord(GetBaseEntityName(dataValue), new MemberProvider(varBaseItem), dataValue.Path);
        }
        
        /// <summary>
        /// Gets the information record of a function value
        /// </summary>
        /// <param name="functionValue">The value to obtain information for</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>A DisplayInfoRecord that holds textual/UI-specific information about the item</returns>
        public DisplayInfoRecord GetDisplayInfoRecord(FunctionValue functionValue, IList aggregateTypes) 
        {
            // Nothing is described without a base value and a method name.
            if (functionValue == null || functionValue.BaseValue == null || functionValue.MethodName.Length == 0) 
            {
                return null;
            }

            // Configured records are scanned in order; a record applies when it has no entity name
            // or names this value's root entity.
            foreach (DisplayInfoRecord record in _data.DisplayInfoRecords) 
            {
                if (record.EntityName.Length != 0 && record.EntityName != GetBaseEntityName(functionValue)) 
                {
                    continue;
                }

                // A record with no property name describes a whole type: it matches when its
                // BaseName equals the full name of the method's reflected return type, and that
                // return type is recomputed for each record examined.
                if (record.PropertyName.Length == 0 && GetBasicReturnType(functionValue, aggregateTypes).FullName == record.BaseName) 
                {
                    return record;
                }        
            }

            Type returnType;
            // Otherwise the base value's own record is resolved recursively, so a chain of calls
            // builds on the record of each link below it.
            DisplayInfoRecord baseRecord = GetDisplayInfoRecord(functionValue.BaseValue, aggregateTypes);

            if (baseRecord != null && baseRecord.ReturnType != null) 
            {
                // Indexing a collection through get_Item takes the element type from the
                // collection record's ItemType rather than from the indexer's declared return
                // type.
                if (TypeChecker.TypeIsCollection(baseRecord.ReturnType) && functionValue.MethodName == "get_Item") 
                {
                    // When the collection record has no ItemType, the code falls through and
                    // reflects on the collection type like any other method call.
                    if (baseRecord.ItemType != null) 
                    {
                        return new DisplayInfoRecord(baseRecord.ItemType);
                    }
                }
                returnType = baseRecord.ReturnType;
            }
            else 
            {
                MemberProvider baseType = GetReturnType(functionValue.BaseValue, aggregateTypes);                
                returnType = baseType.WorkingType;
            }

            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            Type[] paramTypes = GetParameterTypes(functionValue);
            MethodInfo methodInfo = returnType.GetMethod(functionValue.MethodName, bindingFlags, null, paramTypes, null);

            // No matching overload gives null, which makes GetReturnType fall back to
            // GetBasicReturnType.
            if (methodInfo == null) 
            {
                return null;
            }

            // The record is built from the method's first display attribute, inherited ones
            // included, with empty entity, property and base names; any record cached here is
            // filed under those empty keys.
            return GetDisplayInfoRecord(methodInfo.ReturnType, methodInfo.GetCustomAttributes(_data.DisplayInfoRecordBuilder.DisplayInfoAttibuteType, true), "", "", "");
        }

        /// <summary>
        /// Gets the parameter types for a given function
        /// </summary>
        /// <param name="functionValue">The value to obtain information for</param>
        /// <returns>An array of types that cover the function's parameters</returns>
        private Type[] GetParameterTypes(FunctionValue functionValue) 
        {
            // Entries follow parameter order; a parameter with no known type is treated as object,
            // so lookup then needs an overload taking object in that position.
            Type[] paramTypes = new Type[functionValue.Parameters.Count];                
            for (int count = 0; count < functionValue.Parameters.Count; count++) 
            {
                if (functionValue.Parameters[count].Type == null) 
                {
                    paramTypes[count] = typeof(Object);
                    continue;
                }
                paramTypes[count] = functionValue.Parameters[count].Type;
            }
            return paramTypes;
        }
        
        /// <summary>
        /// Gets the information record of a property value
        /// </summary>
        /// <param name="propertyValue">The value to obtain information for</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>A DisplayInfoRecord that holds textual/UI-specific information about the item</returns>
        public DisplayInfoRecord GetDisplayInfoRecord(PropertyValue propertyValue, IList aggregateTypes) 
        {
            if (propertyValue == null || propertyValue.BaseValue == null) 
            {
                return null;
            }
            
            // The entity name comes from the DataValue at the root of the chain, the starting type
            // from resolving the base value, and the string overload then walks the path.
            return GetDisplayInfoRecord(GetBaseEntityName(propertyValue), GetReturnType(propertyValue.BaseValue, aggregateTypes), propertyValue.Path);            
        }

        /// <summary>
        /// Gets the information record of a global referance
        /// </summary>
        /// <param name="globalReference">The value to obtain information for</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>A DisplayInfoRecord that holds textual/UI-specific information about the item</returns>
        public DisplayInfoRecord GetDisplayInfoRecord(GlobalReference globalReference, IList aggregateTypes) 
        {
            ExceptionHelper.ExceptionIfNull(globalReference, "globalReference");

            // An unknown global key gives null here and so no record.
            GlobalDefinition globalDefinition = (GlobalDefinition)UIData.Globals[globalReference.GlobalKey];
            if (globalDefinition == null) 
            {
                return null;
            }
            
            IValue globalValue = globalDefinition.Value;                
            // A global that stores a property, data or function value is described exactly like
            // that stored expression.
            if (globalValue as PropertyValue != null) 
            {
                return GetDisplayInfoRecord((PropertyValue)globalValue, aggregateTypes);
            }
            if (globalValue as DataValue != null) 
            {
                return GetDisplayInfoRecord((DataValue)globalValue);
            }
            if (globalValue as FunctionValue != null) 
            {
                return GetDisplayInfoRecord((FunctionValue)globalValue, aggregateTypes);
            }

            // Other globals get a record built from the reference's own return type, which lists
            // enum members or finds a collection's item type where that applies.
            return GetDisplayInfoRecordForType(globalReference.GetReturnType(UIData.CreateContext()).WorkingType, "", "", "");
        }

        #endregion

        #region Base Value Methods

        /// <summary>
        /// Helper method to get the base IValue for this value (returns equals parameter if no base value exists, useful for checking value types)
        /// </summary>
        /// <param name="value">The value to obtain the base object for</param>
        /// <returns>The base value for this value</returns>
        internal IValue GetBaseValue(object value) 
        {
            // Follows BaseValue links down to the root. For example, a function on a property of a
            // DataValue returns that DataValue, and a root that is neither a DataValue nor a
            // ContextItem gives null.
            if (value as DataValue != null)
            {
                return (IValue)value;
            }
            if (value as ContextItem != null) 
            {
                return (IValue)value;
            }
            if (value as PropertyValue != null) 
            {
                return GetBaseValue(((PropertyValue)value).BaseValue);
            }
            if (value as FunctionValue != null) 
            {
                return GetBaseValue(((FunctionValue)value).BaseValue);
            }

            return null;
        }

        /// <summary>
        /// Helper method to get the base entity name for this value
        /// </summary>
        /// <param name="value">The value to obtain the base entity for</param>
        /// <returns>The name of the entity that this value is based on</returns>
        internal string GetBaseEntityName(object value) 
        {
            // The result is empty when the root is not a DataValue; an empty entity name matches
            // records and cache entries that apply to every entity.
            IValue baseObject = GetBaseValue(value);
            DataValue baseDataValue = baseObject as DataValue;
            if (baseDataValue != null) 
            {
                return baseDataValue.EntityName;
            } 
            else 
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Helper method to obtain the base type for a given value
        /// </summary>
        /// <param name="value">The value to obtain the base type for</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>The base type for the given value</returns>
        internal MemberProvider GetBaseType(IValue value, IList aggregateTypes) 
        {        
            IValue baseObject = GetBaseValue(value);

            // If base object is the base entity, return the entity's type
            DataValue baseDataValue = baseObject as DataValue;
            if (baseDataValue != null) 
            {
                // Only EntityTypes is consulted here, not EntityTypeFullList as in the DataValue
                // record lookup.
                return new MemberProvider(_data.EntityTypes[baseDataValue.EntityName]);
            } 

            // Otherwise, it should be a context item, return it's type
            if (baseObject as ContextItem != null) 
            {
                // A context item root takes its type from aggregateTypes by depth, with the object
                // fallback when the depth is out of range.
                return GetReturnType(baseObject, aggregateTypes);
            }

            // Any other root gives null.
            return null;
        }


        #endregion
        
        #region Caching Methods
        
        /// <summary>
        /// Obtains a display info record based on the cache
        /// </summary>
        /// <param name="entityName">The entity name to search for</param>
        /// <param name="baseName">The name of the base type to search for</param>
        /// <param name="propertyName">The name of the property to search for</param>
        /// <returns>The display info record as referenced by the cache, or null</returns>
        private DisplayInfoRecord SearchCache(string entityName, string baseName, string propertyName) 
        {
            ExceptionHelper.ExceptionIfNull(baseName, "baseName");

            // The cache is built on first use, so the first search pays for indexing every
            // configured record.
            CheckCacheInitialised();

            DisplayInfoRecord record = null;
            // The cache maps entity name to base type name to property name to record; the full
            // type name is tried first.
            if (entityName != null && _data.DisplayInfoCache.Contains(entityName)) 
            {
                IDictionary baseDictionary = (IDictionary)_data.DisplayInfoCache[entityName];

                if (baseDictionary.Contains(baseName)) 
                {
                    IDictionary propertyDictionary = (IDictionary)baseDictionary[baseName];
                    // A HybridDictionary returns null for a missing key, so an absent property
                    // simply leaves record null.
                    record = (DisplayInfoRecord)propertyDictionary[propertyName];
                }

                if (record == null && baseDictionary.Count > 0) 
                {
                    // Then the short type name after the last dot is tried, so
                    // "Model.Sales.Customer" also matches records filed under "Customer".
                    string[] baseParts = baseName.Split('.');
                    string name = baseParts[baseParts.Length-1];

                    if (baseDictionary.Contains(name)) 
                    {
                        IDictionary propertyDictionary = (IDictionary)baseDictionary[name];
                        record = (DisplayInfoRecord)propertyDictionary[propertyName];
                    }
                }
            }
            // Finally the search retries under the empty entity name, so entity-independent
            // records act as defaults; that retry cannot recurse again because the empty name
            // fails the length check.
            if (record == null && entityName != null && entityName.Length > 0) 
            {
                record = SearchCache("", baseName, propertyName);
            }
            return record;
        }

        /// <summary>
        /// Method to ensure the cache has been initialised
        /// </summary>
        private void CheckCacheInitialised() 
        {
            // The cache is built once from DisplayInfoRecords; records added to that list
            // afterwards are not seen until the cache is set back to null.
            if (_data.DisplayInfoCache == null) 
            {
                _data.DisplayInfoCache = new HybridDictionary();
                foreach (DisplayInfoRecord record in _data.DisplayInfoRecords) 
                {
                    CacheRecord(record);
                }
            }            
        }

        /// <summary>
        /// Helper method to ensure a record exists in the cache
        /// </summary>
        /// <param name="record">The record to cache</param>
        private void CacheRecord(DisplayInfoRecord record) 
        {
            // Missing entity and base-name levels are created on demand.
            if (_data.DisplayInfoCache.Contains(record.EntityName) == false) 
            {
                _data.DisplayInfoCache.Add(record.EntityName, new HybridDictionary());
            }

            IDictionary entityDictionary = (IDictionary)_data.DisplayInfoCache[record.EntityName];

            if (entityDictionary.Contains(record.BaseName) == false) 
            {
                entityDictionary.Add(record.BaseName, new HybridDictionary());
            }
            IDictionary baseDictionary = (IDictionary)entityDictionary[record.BaseName];
            // Assigning through the indexer rather than Add means a later record for the same
            // entity, base and property replaces the earlier one instead of throwing.
            baseDictionary[record.PropertyName] = record;
        }

        #endregion

        #region DisplayInfoRecord Retrieval
        
        /// <summary>
        /// Obtains a member object's return type, based on any path supplied
        /// </summary>
        /// <param name="memberProvider">The parent provider</param>
        /// <param name="path">The dot-separated path of names to search for a return type for</param>
        /// <returns>A MemberProvider representing the type that the path leads to</returns>
        internal MemberProvider GetReturnType(MemberProvider memberProvider, string path) 
        {
            // An empty path yields null, not the starting provider, so callers check the path
            // themselves before calling.
            if (path == null || path.Length == 0) 
            {
                return null;
            }

            MemberProvider currentMemberProvider = memberProvider;
            string[] names = path.Split('.');
            string name = names[0];

            // Each segment moves to the member's type through MemberType, for example
            // "Orders.Count" goes from the entity to Orders and then to Count.
            for (int count = 0; count < names.Length; count++) 
            {
                name = names[count];
                currentMemberProvider = currentMemberProvider.MemberType(name);
            }
            return currentMemberProvider;
        }

        /// <summary>
        /// Obtains a DisplayInfoRecord from a given entity name, base type and object path
        /// </summary>
        /// <param name="entityName">The name of the entity that the display info record will belong to</param>
        /// <param name="baseItem">The base type of the display info object</param>
        /// <param name="path">The path of the display info object</param>
        /// <returns>A DisplayInfoRecord based on the given parameters</returns>
        internal DisplayInfoRecord GetDisplayInfoRecord(string entityName, MemberProvider baseItem, string path) 
        {
            if (baseItem == null) 
            {
                return null;
            }

            MemberProvider currentMemberProvider = baseItem;
            // Every segment but the last moves down the type chain, with empty segments skipped;
            // the last segment names the member being described. For example, "Address.Town" walks
            // to Address and then describes Town on that type.
            string[] names = path.Split('.');
            string name = names[0];

            for (int count = 0; count < names.Length-1; count++) 
            {
                name = names[count];
                if (name.Length > 0) 
                {
                    currentMemberProvider = currentMemberProvider.MemberType(name);
                }
            }
            
            name = names[names.Length-1];

            DisplayInfoRecord record = null;
            // The cache is searched first, keyed by the parent's full type name and the member
            // name.
            if (name.Length > 0) 
            {
                record = SearchCache(entityName, currentMemberProvider.FullName, name);
            }

            if (record == null && currentMemberProvider != null) 
            {
                // For a DataTable parent, the column's type comes from MemberType and the result
                // is a bare record with no attribute data.
                if (currentMemberProvider.InnerType as DataTable != null) 
                {
                    if (name.Length > 0) 
                    {
                        currentMemberProvider = currentMemberProvider.MemberType(name);
                        if (currentMemberProvider != null) 
                        {
                            record = new DisplayInfoRecord(currentMemberProvider.WorkingType);
                        }    
                    }
                }
                else 
                {
                    PropertyInfo propertyInfo = null;
                    FieldInfo fieldInfo = null;

                    // For a type parent, a public property is looked up first and a public field
                    // only when no such property exists.
                    Type currentType = currentMemberProvider.InnerType as Type;

                    if (currentType != null && name.Length > 0) 
                    {
                        propertyInfo = currentType.GetProperty(name);
                        if (propertyInfo == null) 
                        {
                            fieldInfo = currentType.GetField(name);
                        }
                    }

                    // The record passed in is null here, so when neither member is found the
                    // result stays null.
                    record = CreateDisplayInfoRecord(propertyInfo, fieldInfo, entityName, name, currentMemberProvider.FullName, record);
                }
            }

            return record;
        }

        #endregion

        #region PropertyInfo/FieldInfo handling

        /// <summary>
        /// Creates the required DisplayInfoRecord for a property or field, and caches it
        /// </summary>
        /// <param name="propertyInfo">The PropertyInfo being analysed</param>
        /// <param name="fieldInfo">The FieldInfo being analysed</param>
        /// <param name="entityName">The name of the entity of the DisplayInfoRecord</param>
        /// <param name="propertyName">The name of property referenced by the DisplayInfoRecord</param>
        /// <param name="baseName">The name of the base type for the DisplayInfoRecord</param>
        /// <param name="record">The DisplayInfoRecord to return if neither member is given</param>
        /// <returns>The DisplayInfoRecord created</returns>
        private DisplayInfoRecord CreateDisplayInfoRecord(PropertyInfo propertyInfo, FieldInfo fieldInfo, string entityName, string propertyName, string baseName, DisplayInfoRecord record) 
        {
            // A property takes priority over a field, and the first display attribute or the
            // member's declared type supplies the record.
            if (propertyInfo != null)
            {
                object[] attributes = propertyInfo.GetCustomAttributes(_data.DisplayInfoRecordBuilder.DisplayInfoAttibuteType, true);

                record = GetDisplayInfoRecord(propertyInfo.PropertyType, attributes, entityName, propertyName, baseName);

            }
            else if (fieldInfo != null) 
            {
                object[] attributes = fieldInfo.GetCustomAttributes(_data.DisplayInfoRecordBuilder.DisplayInfoAttibuteType, true);
                record = GetDisplayInfoRecord(fieldInfo.FieldType, attributes, entityName, propertyName, baseName);
            }

            // List-display records, such as those built for enums, are stamped with this member's
            // entity, property and base names and cached, so later searches for the member find
            // them without reflection.
            if (record != null && record.IsListDisplayProperty) 
            {
                record.EntityName = entityName;
                record.PropertyName = propertyName;
                record.BaseName = baseName;
                CacheRecord(record);
            }
            return record;
        }

        #endregion

        #region Getting Displayable Paths
        
        /// <summary>
        /// Helper method to get the first non-empty property with a base DataValue
        /// </summary>
        /// <param name="value">The DataValue value to start with</param>
        /// <returns>The path that defines the data value's target</returns>
        public string GetDisplayPath(DataValue value)
        {
            ExceptionHelper.ExceptionIfNull(value, "value");
            // The starting type comes from EntityTypes only, not from the full entity list.
            return GetDisplayPath(GetBaseEntityName(value), new MemberProvider(_data.EntityTypes[value.EntityName]), value.Path);
        }

        /// <summary>
        /// Helper method to get the first non-empty property with a base DataValue
        /// </summary>
        /// <param name="value">The property value to start with</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>The path that defines the property's target</returns>
        public string GetDisplayPath(PropertyValue value, IList aggregateTypes)
        {
            ExceptionHelper.ExceptionIfNull(value, "value");
            // The starting type is the chain's root type, either the entity type or a context
            // item's aggregate type.
            return GetDisplayPath(GetBaseEntityName(value), GetBaseType(value, aggregateTypes), value.Path);
        }

        /// <summary>
        /// Obtains a display path from a given path
        /// </summary>
        /// <param name="entityName">The name of the entity the path belongs to</param>
        /// <param name="baseItem">The base type the path starts from</param>
        /// <param name="path">The path to check for</param>
        /// <returns>The display path of the given path</returns>
        private string GetDisplayPath(string entityName, MemberProvider baseItem, string path) 
        {
            // An empty path is returned unchanged, without splitting or trimming.
            if (path.Length == 0) 
            {
                return path;
            }

            string displayPath = "";

            MemberProvider currentMemberProvider = baseItem;
            string[] names = path.Split('.');
            
            // Each segment tries the cache, then reflection, and then appends the record's display
            // name or the raw name. For example, with Addr shown as "Address", the path
            // "Addr.PostCode" builds ".Address.PostCode".
            for (int count = 0; count < names.Length; count++) 
            {
                string name = names[count];

                DisplayInfoRecord record = SearchCache(entityName, currentMemberProvider.FullName, name);

                Type currentType = currentMemberProvider.InnerType as Type;

                if (record == null) 
                {
                    // Parents whose InnerType is not a Type, such as DataTables, skip reflection
                    // and keep the raw name unless a cached record exists.
                    if (currentType != null) 
                    {
                        PropertyInfo propertyInfo = currentType.GetProperty(name);
                        FieldInfo fieldInfo = null;
                        if (propertyInfo == null) 
                        {
                            fieldInfo = currentType.GetField(name);
                        }

                        record = CreateDisplayInfoRecord(propertyInfo, fieldInfo, entityName, name, currentMemberProvider.FullName, record);
                    }
                }

                if (record != null && record.DisplayName != null && record.DisplayName.Length > 0) 
                {
                    displayPath += "." + record.DisplayName;
                }
                else 
                {
                    displayPath += "." + name;
                }

                currentMemberProvider = currentMemberProvider.MemberType(name);
            }

            // Splitting runs before the dots are trimmed; a dot is not lowercase, so it never
            // triggers a space, and ".Address.PostCode" becomes "Address.Post Code".
            if (UIData.SplitPascalCaseNames) 
            {
                displayPath = SplitPascalCaseString(displayPath);
            }
            return displayPath.Trim('.');        
        }

        #endregion

        #region DisplayInfoRecord Handling

        /// <summary>
        /// Checks the DisplayInfoAttribute and builds a DisplayInfoRecord if neccessary
        /// </summary>
        /// <param name="type">The type being checked, whose attributes have been retrieved</param>
        /// <param name="attributes">An array of the attributes to search</param>
        /// <param name="entityName">The name of the entity that this record will belong to</param>
        /// <param name="propertyName">The name of the property that this record will refer to</param>
        /// <param name="baseName">The name of the base type of this property</param>
        /// <returns>An appropriate DisplayInfoRecord</returns>
        internal DisplayInfoRecord GetDisplayInfoRecord(Type type, object[] attributes, string entityName, string propertyName, string baseName)
        {
            DisplayInfoRecord record = null;
            if (attributes != null && attributes.Length > 0) 
            {
                // Only the first attribute is used, and the record builder converts it into a
                // record or returns null.
                record = _data.DisplayInfoRecordBuilder.GetDisplayInfoRecord((Attribute)attributes[0]);

                if (record != null) 
                {
                    // An attribute may name its own return type; otherwise the member's declared
                    // type is used.
                    if (record.ReturnType == null) 
                    {
                        record.ReturnType = type;
                    }
                    record.EntityName = entityName;
                    record.PropertyName = propertyName;
                    record.BaseName = baseName;
                    // Attribute-based records are cached under the given names so the next lookup
                    // of this member hits the cache.
                    CacheRecord(record);
                }

            }

            // With no attribute, or when the builder returns null, the record is derived from the
            // type alone; that path caches only enum records.
            if (record == null) 
            {
                record = GetDisplayInfoRecordForType(type, entityName, propertyName, baseName);
            }

            return record;
        }

        /// <summary>
        /// Determines the type of display info record to create for a given type, and caches it
        /// </summary>
        /// <param name="type">The type to create a DisplayInfoRecord for</param>
        /// <param name="entityName">The name of the entity that this record will belong to</param>
        /// <param name="propertyName">The name of the property that this record will refer to</param>
        /// <param name="baseName">The name of the base type of this property</param>
        /// <returns>An appropriate DisplayInfoRecord</returns>
        private DisplayInfoRecord GetDisplayInfoRecordForType(Type type, string entityName, string propertyName, string baseName) 
        {
            DisplayInfoRecord record = new DisplayInfoRecord(type);

            // An enum becomes a list-display record with one value and name pair per member, in
            // the order Enum.GetValues returns them (sorted by underlying value); for example Red
            // = 1, Blue = 2 gives Red then Blue.
            if (type.IsSubclassOf(typeof(System.Enum)))
            {
                record.IsListDisplayProperty = true;
                foreach (object value in Enum.GetValues(type)) 
                {
                    ListDisplayPropertyItem item = new ListDisplayPropertyItem();
                    item.Value = value;
                    item.Text = Enum.GetName(type, value);
                    record.Items.Add(item);
                }
                record.EntityName = entityName;
                record.PropertyName = propertyName;
                record.BaseName = baseName;
                CacheRecord(record);
            }
            
            // GetInterface matches by simple name, so this finds the non-generic ICollection;
            // generic interface names carry a backtick and arity and do not match.
            if (record.ItemType == null && type.GetInterface("ICollection") != null) 
            {
                PropertyInfo indexerInfo = null;
                try 
                {
                    // A type with overloaded indexers, for example one by int and one by string,
                    // makes GetProperty("Item") throw AmbiguousMatchException, and the first
                    // indexer found is used instead.
                    indexerInfo = type.GetProperty("Item");
                } 
                catch (AmbiguousMatchException) 
                {
                    indexerInfo = GetFirstIndexer(type);

                }
                // A null result, for example when the indexer is not named Item, also falls back
                // to scanning for any indexer.
                if (indexerInfo == null) 
                {
                    indexerInfo = GetFirstIndexer(type);
                }

                if (indexerInfo != null) 
                {
                    record.ItemType = indexerInfo.PropertyType;
                }                
            }

            return record;

        }
        
        /// <summary>
        /// Finds the first indexer property of a type
        /// </summary>
        /// <param name="type">The type to obtain an indexer for</param>
        /// <returns>A PropertyInfo for the first indexer on the type</returns>
        private PropertyInfo GetFirstIndexer(Type type) 
        {
            // Only public properties are scanned, and which indexer counts as first depends on the
            // order GetProperties returns, which reflection does not guarantee.
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo propertyInfo in properties) 
            {
                if (propertyInfo.GetIndexParameters().Length > 0) 
                {
                    return propertyInfo;
                }
            }
            return null;
        }

        #endregion

        #region Aggregate Function Collection Handling

        /// <summary>
        /// Obtains the type of item for a given collection
        /// </summary>
        /// <param name="aggregateFunction">The aggregate function whose collection is examined</param>
        /// <param name="aggregateTypes">The known aggregate types (for ContextItems)</param>
        /// <returns>A MemberProvider for the type of the collection's items</returns>
        public MemberProvider GetCollectionItemType(AggregateFunction aggregateFunction, IList aggregateTypes) 
        {
            // The entity name is empty when the collection's root is not a DataValue.
            string entityName = GetBaseEntityName(aggregateFunction.Collection);

            // For a DataTable entity the collection's type is resolved directly; a multi-row table
            // is rewrapped as a provider over just its InnerType, and that provider describes the
            // items.
            if (UIData.EntityTypes[entityName] as DataTable != null) 
            {
                MemberProvider collectionType = GetReturnType(aggregateFunction.Collection, aggregateTypes);
                if (collectionType.IsMultiRowTable) 
                {
                    collectionType = new MemberProvider(collectionType.InnerType);
                }
                return collectionType;
            }
            // Otherwise the collection expression's record supplies ItemType; the kinds are
            // checked in turn and a later match overwrites an earlier one.
            DataValue dataValue = aggregateFunction.Collection as DataValue;
            DisplayInfoRecord info = null;
            if (dataValue != null) 
            {
                info = GetDisplayInfoRecord(dataValue);
            }

            GlobalReference globalRef = aggregateFunction.Collection as GlobalReference;
            if (globalRef != null) 
            {
                info = GetDisplayInfoRecord(globalRef, aggregateTypes);
            }

            PropertyValue propertyValue = aggregateFunction.Collection as PropertyValue;
            if (propertyValue != null) 
            {
                info = GetDisplayInfoRecord(propertyValue, aggregateTypes);
            }

            FunctionValue functionValue = aggregateFunction.Collection as FunctionValue;
            if (functionValue != null) 
            {
                info = GetDisplayInfoRecord(functionValue, aggregateTypes);
            }

            if (info != null) 
            {
                return new MemberProvider(info.ItemType);
            }
            else 
            {
                // Without a record the item type falls back to object.
                return new MemberProvider(typeof(object));
            }
        }

        #endregion

        #region String Handling

        /// <summary>
        /// Splits a Pascal Cased string with spaces
        /// </summary>
        /// <param name="value">The string to split</param>
        /// <returns>The reformatted string</returns>
        public static string SplitPascalCaseString(string value)
        {
            // Null and strings shorter than three characters are returned unchanged.
            if (value == null || value.Length < 3)
            {
                return value;
            }

            StringBuilder builder = new StringBuilder();
            // Starting prior as an uppercase letter means the first character never gets a space
            // before it.
            char prior = 'A';
            foreach (char nextChar in value.ToCharArray())
            {
                // A space goes only at a lower-to-upper change, so "OrderID" becomes "Order ID"
                // while a run of capitals such as "HTMLParser" stays joined.
                if (Char.IsUpper(nextChar) && Char.IsLower(prior))
                {
                    builder.Append(" ");
                }
                builder.Append(nextChar);
                prior = nextChar;
            }

            return builder.ToString();
        }

        #endregion
    }
}
