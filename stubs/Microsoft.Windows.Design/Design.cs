// Stand-in for the WPF designer host's extensibility library (Microsoft.Windows.Design):
// the metadata registration interface, the toolbox attribute and the editing context.
using System;

namespace Microsoft.Windows.Design
{
    /// <summary>
    /// Implemented by a design-time assembly; the host calls Register() once to load its attribute
    /// tables into the MetadataStore.
    /// </summary>
    public interface IRegisterMetadata
    {
        void Register();
    }

    /// <summary>
    /// Says whether the host offers the type in its toolbox.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ToolboxBrowsableAttribute : Attribute
    {
        public ToolboxBrowsableAttribute(bool browsable)
        {
            Browsable = browsable;
        }

        public bool Browsable { get; private set; }
    }

    /// <summary>
    /// Shared by the items of one design surface; holds the editing scope now open on it.
    /// </summary>
    public class EditingContext
    {
        internal Model.ModelEditingScope CurrentScope { get; set; }
    }
}
