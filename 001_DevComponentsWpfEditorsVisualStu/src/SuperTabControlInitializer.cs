/*
 * Sets up a newly placed SuperTabControl in the designer with two tabs headed "Tab 1" and "Tab 2".
 * All edits happen inside one editing scope.
 */
using Microsoft.Windows.Design.Model;
using System.Windows;

namespace DevComponents.WpfEditors.VisualStudio.Design
{
    public class SuperTabControlInitializer : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            using (ModelEditingScope s = item.BeginEdit())
            {
                // Clearing first makes these two tabs the only items, even if the control already
                // held some.
                item.Properties["Items"].Collection.Clear();
                // Add 2 default tab items.
                item.Properties["Items"].Collection.Add(new SuperTabItem());
                ModelItem tab1 = item.Properties["Items"].Collection[0];
                tab1.Properties["Header"].SetValue("Tab 1");
                item.Properties["Items"].Collection.Add(new SuperTabItem());
                // Index 1 holds the second tab only because the list was cleared at the start.
                tab1 = item.Properties["Items"].Collection[1];
                tab1.Properties["Header"].SetValue("Tab 2");

                // Complete commits the grouped edits before the scope is disposed.
                s.Complete();
            }
        }
    }
}
