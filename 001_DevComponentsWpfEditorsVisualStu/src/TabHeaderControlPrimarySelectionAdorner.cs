/*
 * Gives a selected tab header control a designer task panel with a single Create Tab button.
 * Clicking it adds a standard WPF TabItem headed "New Tab" to the control's Items collection
 * through the model.
 */
using DevComponents.WpfDesign.Shared;
using System.Windows;
using Microsoft.Windows.Design.Model;
using System.Windows.Controls;

namespace DevComponents.WpfEditors.VisualStudio.Design
{
    public class TabHeaderControlPrimarySelectionAdorner : PrimarySelectionAdornerWithTasks
    {
        protected override void CreateTaskCommands(TaskList taskList)
        {
            ModelItem modelItem = GetModelItem();
            taskList.Items.Add(CreateTaskHeaderLabel("Tab Tasks"));
            taskList.Items.Add(CreateTaskMenuButton("createTab", "Create Tab",
              null, new RoutedEventHandler(CreateTab)));

            base.CreateTaskCommands(taskList);
        }

        /// <summary>
        /// Every tab made here gets the same header, unlike the numbered tabs that the
        /// SuperTabControl task creates.
        /// </summary>
        private void CreateTab(object sender, RoutedEventArgs e)
        {
            ModelItem modelItem = GetModelItem();
            ModelItem tab = ModelFactory.CreateItem(Context, typeof(TabItem));
            tab.Properties["Header"].SetValue("New Tab");
            modelItem.Properties["Items"].Collection.Add(tab);
        }
    }
}
