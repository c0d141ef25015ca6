// Stand-in for the WPF designer host's extensibility library (Microsoft.Windows.Design):
// adorner providers, which the host activates for the selected control and whose adorners it
// shows on the design surface.
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Interaction
{
    public abstract class AdornerProvider : FeatureProvider
    {
        private readonly Collection<UIElement> adorners = new Collection<UIElement>();

        public EditingContext Context { get; private set; }

        /// <summary>
        /// The item the provider was activated for.
        /// </summary>
        public ModelItem AdornedItem { get; private set; }

        /// <summary>
        /// What the host shows beside the adorned control.
        /// </summary>
        public Collection<UIElement> Adorners { get { return adorners; } }

        public virtual void Activate(ModelItem item)
        {
            Context = item.Context;
            AdornedItem = item;
        }
    }

    /// <summary>
    /// An adorner provider the host activates when its control is the primary selection.
    /// </summary>
    public abstract class PrimarySelectionAdornerProvider : AdornerProvider
    {
    }
}
