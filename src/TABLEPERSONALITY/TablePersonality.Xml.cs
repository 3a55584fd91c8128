using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
namespace TABLEPERSONALITY
{
    //////////////////////////////////////////////////////////////////////////////
    // XML load and save. Element names are property names. Arrays hold one element per item,
    // named after the element type (<TPTools>, <TPPositions>). Scalars are inner text in the
    // invariant culture. Null strings and arrays are left out, so they read back as null.
    //////////////////////////////////////////////////////////////////////////////
    public partial class TablePersonality
    {
        //////////////////////////////////////////////////////////////////////////////
        public void ParseNode(XmlNode node)
        {
            // This is a class, so it is filled in place. Its struct properties go through setters.
            ReadValue(node, GetType(), this);
        }

        //////////////////////////////////////////////////////////////////////////////
        public void WriteXML(string strFilename)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(strFilename, settings))
            {
                writer.WriteStartDocument();
                WriteValue(writer, "TablePersonality", this);
                writer.WriteEndDocument();
            }
        }

        //////////////////////////////////////////////////////////////////////////////
        // Structs start from current, a boxed copy of the existing value (array items: a default
        // value), get their properties set on the box and are returned boxed.
        //////////////////////////////////////////////////////////////////////////////
        private static object ReadValue(XmlNode node, Type type, object current)
        {
            if (type == typeof(string))
                return node.InnerText;
            if (IsScalar(type))
                return Convert.ChangeType(node.InnerText.Trim(), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                XmlNodeList items = node.SelectNodes(elementType.Name);
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(ReadValue(items[i], elementType, array.GetValue(i)), i);
                return array;
            }
            object target = current ?? Activator.CreateInstance(type);
            foreach (XmlNode child in node.ChildNodes)
            {
                PropertyInfo property = type.GetProperty(child.Name, BindingFlags.Public | BindingFlags.Instance);
                // Unknown elements, comments and read-only properties are passed over.
                if (child.NodeType == XmlNodeType.Element && property != null && IsReadWrite(property))
                    property.SetValue(target, ReadValue(child, property.PropertyType, property.GetValue(target, null)), null);
            }
            return target;
        }

        //////////////////////////////////////////////////////////////////////////////
        private static void WriteValue(XmlWriter writer, string name, object value)
        {
            if (value == null)
                return;
            Type type = value.GetType();
            writer.WriteStartElement(name);
            if (type == typeof(double))
                writer.WriteString(((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (IsScalar(type))
                writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (type.IsArray)
                foreach (object item in (Array)value)
                    WriteValue(writer, type.GetElementType().Name, item);
            else
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (IsReadWrite(property))
                        WriteValue(writer, property.Name, property.GetValue(value, null));
            writer.WriteEndElement();
        }

        //////////////////////////////////////////////////////////////////////////////
        private static bool IsScalar(Type type)
        {
            return type.IsPrimitive || type == typeof(string);
        }

        private static bool IsReadWrite(PropertyInfo property)
        {
            return property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0;
        }
    }
}
