// Stand-in for the WPF designer host's extensibility library (Microsoft.Windows.Design):
// attribute tables and the metadata store that the host reads them from.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Windows.Design.Metadata
{
    /// <summary>
    /// Collects attributes per type; CreateTable takes a copy, so later additions stay out of it.
    /// </summary>
    public class AttributeTableBuilder
    {
        private readonly Dictionary<Type, List<Attribute>> attributes = new Dictionary<Type, List<Attribute>>();

        public void AddCustomAttributes(Type type, params Attribute[] attributes)
        {
            List<Attribute> list;
            if (!this.attributes.TryGetValue(type, out list))
            {
                list = new List<Attribute>();
                this.attributes.Add(type, list);
            }
            list.AddRange(attributes);
        }

        public AttributeTable CreateTable()
        {
            return new AttributeTable(attributes.ToDictionary(p => p.Key, p => p.Value.ToArray()));
        }
    }

    /// <summary>
    /// The attributes a builder held when the table was made, per type.
    /// </summary>
    public sealed class AttributeTable
    {
        private readonly Dictionary<Type, Attribute[]> attributes;

        internal AttributeTable(Dictionary<Type, Attribute[]> attributes)
        {
            this.attributes = attributes;
        }

        public IEnumerable<Type> AttributedTypes { get { return attributes.Keys; } }

        public IEnumerable<Attribute> GetCustomAttributes(Type type)
        {
            Attribute[] list;
            return attributes.TryGetValue(type, out list) ? list : new Attribute[0];
        }
    }

    /// <summary>
    /// The host's store of attribute tables; it hands back every attribute registered for a type.
    /// </summary>
    public static class MetadataStore
    {
        private static readonly List<AttributeTable> tables = new List<AttributeTable>();

        public static void AddAttributeTable(AttributeTable table)
        {
            lock (tables)
                tables.Add(table);
        }

        public static IEnumerable<Attribute> GetAttributes(Type type)
        {
            lock (tables)
                return tables.SelectMany(t => t.GetCustomAttributes(type)).ToList();
        }
    }
}
