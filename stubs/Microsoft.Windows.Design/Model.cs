// Stand-in for the WPF designer host's extensibility library (Microsoft.Windows.Design):
// the editing model that wraps a control on the design surface. Edits go to the wrapped
// object at once; inside an editing scope each is logged, and a scope disposed without
// Complete() undoes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;

namespace Microsoft.Windows.Design.Model
{
    public class ModelItem
    {
        private readonly object instance;

        internal ModelItem(EditingContext context, object instance)
        {
            Context = context ?? new EditingContext();
            this.instance = instance;
            Properties = new ModelPropertyCollection(this);
        }

        public EditingContext Context { get; private set; }

        public ModelPropertyCollection Properties { get; private set; }

        public object GetCurrentValue()
        {
            return instance;
        }

        public ModelEditingScope BeginEdit()
        {
            return new ModelEditingScope(Context);
        }
    }

    public class ModelPropertyCollection
    {
        private readonly ModelItem owner;

        internal ModelPropertyCollection(ModelItem owner)
        {
            this.owner = owner;
        }

        public ModelProperty this[string name]
        {
            get { return new ModelProperty(owner, name); }
        }
    }

    /// <summary>
    /// One property of the wrapped object, found by name.
    /// </summary>
    public class ModelProperty
    {
        private readonly ModelItem owner;
        private readonly PropertyInfo info;

        internal ModelProperty(ModelItem owner, string name)
        {
            this.owner = owner;
            info = owner.GetCurrentValue().GetType().GetProperty(name);
            if (info == null)
                throw new ArgumentException(owner.GetCurrentValue().GetType().Name + " has no property " + name, "name");
        }

        public string Name { get { return info.Name; } }

        public void SetValue(object value)
        {
            object target = owner.GetCurrentValue();
            ModelItem item = value as ModelItem;
            object newValue = item != null ? item.GetCurrentValue() : value;
            object oldValue = info.GetValue(target, null);
            info.SetValue(target, newValue, null);
            ModelEditingScope.Record(owner.Context, () => info.SetValue(target, oldValue, null));
        }

        /// <summary>
        /// The property's value as an editable collection; the property must hold a list.
        /// </summary>
        public ModelItemCollection Collection
        {
            get { return new ModelItemCollection(owner.Context, (IList)info.GetValue(owner.GetCurrentValue(), null)); }
        }
    }

    public class ModelItemCollection
    {
        private readonly EditingContext context;
        private readonly IList list;

        internal ModelItemCollection(EditingContext context, IList list)
        {
            this.context = context;
            this.list = list;
        }

        public ModelItem this[int index]
        {
            get { return new ModelItem(context, list[index]); }
        }

        /// <summary>
        /// Adds a plain object or the object a ModelItem wraps.
        /// </summary>
        public void Add(object value)
        {
            ModelItem item = value as ModelItem;
            object added = item != null ? item.GetCurrentValue() : value;
            list.Add(added);
            ModelEditingScope.Record(context, () => list.Remove(added));
        }

        public void Clear()
        {
            object[] old = list.Cast<object>().ToArray();
            list.Clear();
            ModelEditingScope.Record(context, () => { foreach (object o in old) list.Add(o); });
        }
    }

    /// <summary>
    /// Groups edits into one change: Complete() keeps them (handing them to an enclosing scope),
    /// Dispose() without Complete() undoes them in reverse order.
    /// </summary>
    public class ModelEditingScope : IDisposable
    {
        private readonly EditingContext context;
        private readonly ModelEditingScope outer;
        private readonly List<Action> undo = new List<Action>();
        private bool ended;

        internal ModelEditingScope(EditingContext context)
        {
            this.context = context;
            outer = context.CurrentScope;
            context.CurrentScope = this;
        }

        public void Complete()
        {
            if (ended)
                return;
            ended = true;
            if (outer != null)
                outer.undo.AddRange(undo);
            context.CurrentScope = outer;
        }

        public void Dispose()
        {
            if (ended)
                return;
            ended = true;
            for (int i = undo.Count - 1; i >= 0; i--)
                undo[i]();
            context.CurrentScope = outer;
        }

        internal static void Record(EditingContext context, Action undoAction)
        {
            if (context.CurrentScope != null)
                context.CurrentScope.undo.Add(undoAction);
        }
    }

    /// <summary>
    /// Sets up a control newly created on the design surface.
    /// </summary>
    public class DefaultInitializer : FeatureProvider
    {
        public virtual void InitializeDefaults(ModelItem item)
        {
        }
    }

    public static class ModelFactory
    {
        /// <summary>
        /// Creates an instance of the type and wraps it; each DefaultInitializer registered for the
        /// type in the MetadataStore then sets its defaults.
        /// </summary>
        public static ModelItem CreateItem(EditingContext context, Type itemType)
        {
            ModelItem item = new ModelItem(context, Activator.CreateInstance(itemType));
            foreach (FeatureAttribute feature in MetadataStore.GetAttributes(itemType).OfType<FeatureAttribute>())
            {
                if (typeof(DefaultInitializer).IsAssignableFrom(feature.FeatureProviderType))
                    ((DefaultInitializer)Activator.CreateInstance(feature.FeatureProviderType)).InitializeDefaults(item);
            }
            return item;
        }
    }
}
