/*
 * Builds the designer task panel for a selected SuperTabControl. The panel has a Create Tab
 * button, then combo boxes and a check box tied by name to the control's appearance and behavior
 * properties, grouped under headers in the order they are added. The list is then passed to the
 * base implementation.
 */
using DevComponents.WpfDesign.Shared;
using System.Windows;
using Microsoft.Windows.Design.Model;
using System.Windows.Controls;

namespace DevComponents.WpfEditors.VisualStudio.Design
{
    class SuperTabControlPrimarySelectionAdorner : PrimarySelectionAdornerWithTasks
    {
        protected override void CreateTaskCommands(TaskList taskList)
        {
            ModelItem modelItem = GetModelItem();
            taskList.Items.Add(CreateTaskHeaderLabel("Tab Tasks"));
            taskList.Items.Add(CreateTaskMenuButton("createTab", "Create Tab",
              null, new RoutedEventHandler(CreateTab)));

            taskList.Items.Add(CreateTaskHeaderLabel("Appearance"));
            ConnectPropertyToComboBox("Tab style:", "TabStyle");
            ConnectPropertyToComboBox("Tab placement:", "TabStripPlacement");

            taskList.Items.Add(CreateTaskHeaderLabel("Behavior"));
            ConnectPropertyToTaskCheckBox("Tab re-ordering enabled?", "ReorderTabsEnabled");
            ConnectPropertyToComboBox("Tab layout:", "TabLayoutType");
            ConnectPropertyToComboBox("Tab close button:", "CloseButtonVisibility");
            ConnectPropertyToComboBox("Control box menu:", "ControlBoxTabMenuVisibility");
            ConnectPropertyToComboBox("Control box close:", "ControlBoxCloseTabVisibility");

            base.CreateTaskCommands(taskList);
        }

        /// <summary>
        /// Numbers the new tab one past the current item count, so a control with three tabs gets
        /// "Tab 4". If the model item's current value is not a SuperTabControl, the header falls
        /// back to "Tab 1".
        /// </summary>
        private void CreateTab(object sender, RoutedEventArgs e)
        {
            ModelItem modelItem = GetModelItem();
            int tabNumber = 1;
            var tabItem = modelItem.GetCurrentValue() as SuperTabControl;
            if (tabItem != null)
                tabNumber = tabItem.Items.Count + 1;
            // The tab is created through the model factory and added to the model's Items
            // collection, so the designer records the change rather than the live control.
            ModelItem tab = ModelFactory.CreateItem(Context, typeof(SuperTabItem));
            tab.Properties["Header"].SetValue("Tab " + tabNumber.ToString());
            modelItem.Properties["Items"].Collection.Add(tab);
        }
    }
}
