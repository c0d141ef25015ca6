/*
 * Gives a selected tab navigation control a designer task panel with a Create Tab button and an
 * "Animation Enabled?" check box tied to its AnimationEnabled property. Create Tab adds a standard
 * WPF TabItem through the model, so the designer records the change.
 */
using DevComponents.WpfDesign.Shared;
using System.Windows.Controls;
using DevComponents.WpfEditors;
using Microsoft.Windows.Design.Model;
using System.Windows;

namespace DevComponents.WpfEditors.VisualStudio.Design
{
    public class TabNavigationPrimarySelectionAdorner : PrimarySelectionAdornerWithTasks
    {
        protected override void CreateTaskCommands(TaskList taskList)
        {
            ModelItem modelItem = GetModelItem();
            taskList.Items.Add(CreateTaskHeaderLabel("Tab Tasks"));
            taskList.Items.Add(CreateTaskMenuButton("createTab", "Create Tab",
              null, new RoutedEventHandler(CreateTab)));

            ConnectPropertyToTaskCheckBox("Animation Enabled?", "AnimationEnabled", "Animation", "Indicates whether control animates the tab changes.");

            base.CreateTaskCommands(taskList);
        }

        private void CreateTab(object sender, RoutedEventArgs e)
        {
            ModelItem modelItem = GetModelItem();
            // The TabItem is made by the model factory in the adorner's Context. Each tab gets the
            // same "New Tab" header, since nothing numbers them.
            ModelItem tab = ModelFactory.CreateItem(Context, typeof(TabItem));
            tab.Properties["Header"].SetValue("New Tab");
            modelItem.Properties["Items"].Collection.Add(tab);
        }
    }
}
