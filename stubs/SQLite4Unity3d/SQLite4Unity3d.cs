// Stand-in for the asset-store library SQLite4Unity3d, written from the callers in src/. A thin layer over
// the NuGet package sqlite-net-pcl (namespace SQLite), which does every piece of SQL and ORM work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SQLite;

namespace SQLite4Unity3d
{
    // The column attributes derive from sqlite-net's. Its ORM matches the key and not-null ones by exact
    // type, so SQLiteConnection.Map has each model mapped through ModelView, which reports them as their
    // sqlite-net base types (the ignore check already accepts the subclass).
    public sealed class PrimaryKeyAttribute : SQLite.PrimaryKeyAttribute { }

    public sealed class NotNullAttribute : SQLite.NotNullAttribute { }

    public sealed class IgnoreAttribute : SQLite.IgnoreAttribute { }

    /// <summary>How a database file is opened; the values are SQLite's own.</summary>
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4,
    }

    /// <summary>
    /// sqlite-net's connection. The members below that take a model type first register that type's
    /// mapping; the rest (Execute, BeginTransaction, Commit, Rollback, Close, DatabasePath...) are
    /// sqlite-net's own.
    /// </summary>
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        // Its setter is not public; Map uses it.
        static readonly PropertyInfo MappedType = typeof(TableMapping).GetProperty(nameof(TableMapping.MappedType));

        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = false)
            : base(databasePath, (SQLite.SQLiteOpenFlags)openFlags, storeDateTimeAsTicks)
        {
        }

        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = false)
            : base(databasePath, storeDateTimeAsTicks)
        {
        }

        /// <summary>
        /// sqlite-net keeps one mapping per type name for the whole process, made on first use. This makes
        /// it from the ModelView of the type unless one is there already, then points it back at the type
        /// itself (sqlite-net builds rows of the mapped type, which must be the runtime one).
        /// </summary>
        internal void Map(Type type)
        {
            var map = GetMapping(new ModelView(type));
            if (map.MappedType is ModelView)
                MappedType.SetValue(map, type);
        }

        // For SqliteOPBase's CreatTable.
        public CreateTableResult CreateTable<T>()
        {
            Map(typeof(T));
            return base.CreateTable<T>();
        }

        public new TableQuery<T> Table<T>() where T : new()
        {
            Map(typeof(T));
            return base.Table<T>();
        }

        public new List<T> Query<T>(string query, params object[] args) where T : new()
        {
            Map(typeof(T));
            return base.Query<T>(query, args);
        }

        public new int InsertOrReplace(object obj)
        {
            if (obj != null)
                Map(obj.GetType());
            return base.InsertOrReplace(obj);
        }

        public new int Delete(object objectToDelete)
        {
            Map(objectToDelete.GetType());
            return base.Delete(objectToDelete);
        }
    }

    /// <summary>sqlite-net's command (CommandText, Bind, ExecuteQuery).</summary>
    public class SQLiteCommand : SQLite.SQLiteCommand
    {
        readonly SQLiteConnection conn;

        public SQLiteCommand(SQLiteConnection conn) : base(conn)
        {
            this.conn = conn;
        }

        public new List<T> ExecuteQuery<T>()
        {
            conn.Map(typeof(T));
            return base.ExecuteQuery<T>();
        }
    }

    /// <summary>A model type whose properties report SQLite4Unity3d attributes as sqlite-net's.</summary>
    sealed class ModelView : TypeDelegator
    {
        public ModelView(Type type) : base(type)
        {
        }

        public override Type BaseType
        {
            get
            {
                var b = typeImpl.BaseType;
                return b == null || b == typeof(object) ? b : new ModelView(b);
            }
        }

        public override PropertyInfo[] GetProperties(BindingFlags bindingAttr)
        {
            return typeImpl.GetProperties(bindingAttr).Select(p => (PropertyInfo)new PropertyView(p, this)).ToArray();
        }
    }

    sealed class PropertyView : PropertyInfo
    {
        readonly PropertyInfo prop;
        readonly Type owner;

        public PropertyView(PropertyInfo prop, Type owner)
        {
            this.prop = prop;
            this.owner = owner;
        }

        public override IList<CustomAttributeData> GetCustomAttributesData()
        {
            return prop.GetCustomAttributesData()
                .Select(d => d.AttributeType.Namespace == typeof(ModelView).Namespace
                    ? new BaseAttributeData(d.AttributeType.BaseType) : d)
                .ToList();
        }

        public override IEnumerable<CustomAttributeData> CustomAttributes => GetCustomAttributesData();
        public override object[] GetCustomAttributes(bool inherit) => prop.GetCustomAttributes(inherit);
        public override object[] GetCustomAttributes(Type attributeType, bool inherit) => prop.GetCustomAttributes(attributeType, inherit);
        public override bool IsDefined(Type attributeType, bool inherit) => prop.IsDefined(attributeType, inherit);

        public override string Name => prop.Name;
        public override Type DeclaringType => prop.DeclaringType;
        public override Type ReflectedType => owner;
        public override Module Module => prop.Module;
        public override int MetadataToken => prop.MetadataToken;
        public override Type PropertyType => prop.PropertyType;
        public override PropertyAttributes Attributes => prop.Attributes;
        public override bool CanRead => prop.CanRead;
        public override bool CanWrite => prop.CanWrite;
        public override MethodInfo[] GetAccessors(bool nonPublic) => prop.GetAccessors(nonPublic);
        public override MethodInfo GetGetMethod(bool nonPublic) => prop.GetGetMethod(nonPublic);
        public override MethodInfo GetSetMethod(bool nonPublic) => prop.GetSetMethod(nonPublic);
        public override ParameterInfo[] GetIndexParameters() => prop.GetIndexParameters();

        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
        {
            return prop.GetValue(obj, invokeAttr, binder, index, culture);
        }

        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
        {
            prop.SetValue(obj, value, invokeAttr, binder, index, culture);
        }
    }

    /// <summary>An argument-free attribute, as sqlite-net's own type.</summary>
    sealed class BaseAttributeData : CustomAttributeData
    {
        readonly Type type;

        public BaseAttributeData(Type type)
        {
            this.type = type;
        }

        public override Type AttributeType => type;
        public override ConstructorInfo Constructor => type.GetConstructor(Type.EmptyTypes);
        public override IList<CustomAttributeTypedArgument> ConstructorArguments => Array.Empty<CustomAttributeTypedArgument>();
        public override IList<CustomAttributeNamedArgument> NamedArguments => Array.Empty<CustomAttributeNamedArgument>();
    }
}
