// Stand-in for Castle ActiveRecord, which no package registry serves: start-up builds NHibernate
// mappings (hbm XML) from the attributes and the session factory from NHibernate's own
// hibernate-configuration section of the config file.
using System;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using NHibernate;
using NHibernate.Cfg;

namespace Castle.ActiveRecord
{
    public static class ActiveRecordStarter
    {
        /// <summary>Maps every [ActiveRecord] class of the assemblies and builds the session factory.</summary>
        public static void Initialize(params Assembly[] assemblies)
        {
            Configuration cfg = new Configuration().Configure();
            foreach (Type type in assemblies.Distinct().SelectMany(a => a.GetTypes()))
            {
                if (type.IsDefined(typeof(ActiveRecordAttribute), false))
                {
                    cfg.AddXmlString(Map(type));
                }
            }
            SessionFactoryHolder.Instance.Factory = cfg.BuildSessionFactory();
        }

        private static string Map(Type type)
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\" auto-import=\"false\">");
            string table = ((ActiveRecordAttribute)type.GetCustomAttributes(typeof(ActiveRecordAttribute), false)[0]).Table;
            xml.AppendFormat("<class name=\"{0}\" table=\"{1}\" lazy=\"false\">", Name(type), Quote(table ?? type.Name));
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // The key comes first, as NHibernate's schema requires.
            foreach (PropertyInfo property in properties)
            {
                PrimaryKeyAttribute key = Find<PrimaryKeyAttribute>(property);
                if (key == null)
                {
                    continue;
                }
                bool generated = property.PropertyType == typeof(int) || property.PropertyType == typeof(long);
                xml.AppendFormat("<id name=\"{0}\" column=\"{1}\"", property.Name, Quote(key.Column ?? property.Name));
                if (key.UnsavedValue != null)
                {
                    xml.AppendFormat(" unsaved-value=\"{0}\"", SecurityElement.Escape(key.UnsavedValue));
                }
                xml.AppendFormat("><generator class=\"{0}\"/></id>", generated ? "native" : "assigned");
            }
            foreach (PropertyInfo property in properties)
            {
                PropertyAttribute column = Find<PropertyAttribute>(property);
                BelongsToAttribute reference = Find<BelongsToAttribute>(property);
                HasAndBelongsToManyAttribute many = Find<HasAndBelongsToManyAttribute>(property);
                if (column != null)
                {
                    xml.AppendFormat("<property name=\"{0}\" column=\"{1}\"/>", property.Name, Quote(column.Column ?? property.Name));
                }
                else if (reference != null)
                {
                    xml.AppendFormat("<many-to-one name=\"{0}\" column=\"{1}\" class=\"{2}\" lazy=\"false\"/>",
                        property.Name, Quote(reference.Column), Name(property.PropertyType));
                }
                else if (many != null)
                {
                    xml.AppendFormat("<bag name=\"{0}\" table=\"{1}\" lazy=\"false\" generic=\"{2}\"><key column=\"{3}\"/><many-to-many class=\"{4}\" column=\"{5}\"/></bag>",
                        property.Name, Quote(many.Table), property.PropertyType.IsGenericType ? "true" : "false",
                        Quote(many.ColumnKey.Trim()), Name(many.MapType), Quote(many.ColumnRef.Trim()));
                }
            }
            xml.Append("</class></hibernate-mapping>");
            return xml.ToString();
        }

        /// <summary>The attribute on the property or on the property it overrides.</summary>
        private static T Find<T>(PropertyInfo property) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(property, typeof(T), true);
        }

        private static string Name(Type type)
        {
            return SecurityElement.Escape(type.FullName + ", " + type.Assembly.GetName().Name);
        }

        private static string Quote(string name)
        {
            return "`" + SecurityElement.Escape(name) + "`";
        }
    }

    /// <summary>Holds the session factory that start-up built.</summary>
    public class SessionFactoryHolder
    {
        internal static readonly SessionFactoryHolder Instance = new SessionFactoryHolder();

        internal ISessionFactory Factory { get; set; }

        /// <summary>All mapped types share one factory.</summary>
        public ISessionFactory GetSessionFactory(Type type)
        {
            if (Factory == null)
            {
                throw new InvalidOperationException("ActiveRecordStarter.Initialize has not been called.");
            }
            // The type argument is never checked, so null or an unmapped type gets this same
            // factory, whereas Castle ActiveRecord throws an ActiveRecordException for a type with
            // no configuration.
            return Factory;
        }

        public void ReleaseSession(ISession session)
        {
            if (session != null && session.IsOpen)
            {
                session.Close();
            }
        }
    }
}
