/*
 * Fills the designer task panel for a selected SuperTabItem with combo boxes for its color and its
 * close button's visibility and position, grouped under two headers. The list is then passed to
 * the base implementation.
 */
using System.Windows.Media;
using DevComponents.WpfDesign.Shared;
using System.Windows;
using Microsoft.Windows.Design.Model;

namespace DevComponents.WpfEditors.VisualStudio.Design
{
    class SuperTabItemPrimarySelectionAdorner : PrimarySelectionAdornerWithTasks
    {
        protected override void CreateTaskCommands(TaskList taskList)
        {
            ModelItem modelItem = GetModelItem();
            taskList.Items.Add(CreateTaskHeaderLabel("Appearance"));
            ConnectPropertyToComboBox("Color:", "TabColor");

            taskList.Items.Add(CreateTaskHeaderLabel("Close Button"));
            ConnectPropertyToComboBox("Visibility:", "CloseButtonVisibility");
            ConnectPropertyToComboBox("Position:", "CloseButtonPosition");

            base.CreateTaskCommands(taskList);
        }
    }
}
