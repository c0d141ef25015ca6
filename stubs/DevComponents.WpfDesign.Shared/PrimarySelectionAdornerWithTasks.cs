// Stand-in for the editor controls vendor's shared design-time library (DevComponents.WpfDesign.Shared):
// the selection adorner that shows a task panel for the selected control.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;

namespace DevComponents.WpfDesign.Shared
{
    /// <summary>
    /// On activation builds a TaskList through CreateTaskCommands and shows it as its adorner.
    /// The Connect... helpers add a row to that list, bound by property name to the item that
    /// GetModelItem() last returned.
    /// </summary>
    public abstract class PrimarySelectionAdornerWithTasks : PrimarySelectionAdornerProvider
    {
        private TaskList taskList;
        private ModelItem modelItem;

        public override void Activate(ModelItem item)
        {
            base.Activate(item);
            taskList = new TaskList();
            taskList.Focusable = ContentFocusable;
            CreateTaskCommands(taskList);
            Adorners.Add(taskList);
        }

        protected virtual void CreateTaskCommands(TaskList taskList)
        {
        }

        /// <summary>
        /// Whether the task panel can take keyboard focus.
        /// </summary>
        protected virtual bool ContentFocusable { get { return false; } }

        protected ModelItem GetModelItem()
        {
            modelItem = AdornedItem;
            return modelItem;
        }

        protected Label CreateTaskHeaderLabel(string text)
        {
            return new Label { Content = text, FontWeight = FontWeights.Bold };
        }

        protected Button CreateTaskMenuButton(string name, string text, ImageSource image, RoutedEventHandler click)
        {
            Button button = new Button { Name = name, HorizontalContentAlignment = HorizontalAlignment.Left };
            if (image == null)
                button.Content = text;
            else
            {
                StackPanel content = new StackPanel { Orientation = Orientation.Horizontal };
                content.Children.Add(new Image { Source = image });
                content.Children.Add(new TextBlock { Text = text });
                button.Content = content;
            }
            button.Click += click;
            return button;
        }

        protected CheckBox ConnectPropertyToTaskCheckBox(string text, string propertyName)
        {
            return ConnectPropertyToTaskCheckBox(text, propertyName, null, null);
        }

        protected CheckBox ConnectPropertyToTaskCheckBox(string text, string propertyName, string tipTitle, string tipText)
        {
            CheckBox box = new CheckBox { Content = text, ToolTip = CreateToolTip(tipTitle, tipText) };
            box.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(propertyName));
            taskList.Items.Add(box);
            return box;
        }

        /// <summary>
        /// Offers the values of the property's enum type.
        /// </summary>
        protected ComboBox ConnectPropertyToComboBox(string text, string propertyName)
        {
            ComboBox combo = new ComboBox();
            Type type = PropertyType(propertyName);
            if (type != null && type.IsEnum)
                combo.ItemsSource = Enum.GetValues(type);
            combo.SetBinding(Selector.SelectedItemProperty, CreateBinding(propertyName));
            DockPanel row = new DockPanel();
            Label label = new Label { Content = text };
            DockPanel.SetDock(label, Dock.Left);
            row.Children.Add(label);
            row.Children.Add(combo);
            taskList.Items.Add(row);
            return combo;
        }

        protected TaskTextBox ConnectPropertyToEditableTextBox(string text, string propertyName, string tipTitle, string tipText)
        {
            TextBox textBox = new TextBox { ToolTip = CreateToolTip(tipTitle, tipText) };
            textBox.SetBinding(TextBox.TextProperty, CreateBinding(propertyName));
            TaskTextBox row = new TaskTextBox(text, textBox);
            taskList.Items.Add(row);
            return row;
        }

        private Binding CreateBinding(string propertyName)
        {
            return new Binding(propertyName)
            {
                Source = modelItem == null ? null : modelItem.GetCurrentValue(),
                Mode = BindingMode.TwoWay
            };
        }

        private Type PropertyType(string propertyName)
        {
            if (modelItem == null)
                return null;
            var info = modelItem.GetCurrentValue().GetType().GetProperty(propertyName);
            return info == null ? null : info.PropertyType;
        }

        private static object CreateToolTip(string title, string text)
        {
            if (title == null && text == null)
                return null;
            StackPanel tip = new StackPanel { MaxWidth = 300 };
            tip.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold });
            tip.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap });
            return tip;
        }
    }

    /// <summary>
    /// The rows of a task panel, top to bottom in the order added.
    /// </summary>
    public class TaskList : ItemsControl
    {
    }

    /// <summary>
    /// A task row of a label and a text box.
    /// </summary>
    public class TaskTextBox : DockPanel
    {
        public TaskTextBox(string text, TextBox textBox)
        {
            Label label = new Label { Content = text };
            DockPanel.SetDock(label, Dock.Left);
            Children.Add(label);
            Children.Add(textBox);
            TextBox = textBox;
        }

        public TextBox TextBox { get; private set; }
    }

    /// <summary>
    /// Adds the shared delete/edit task to a control; 001 only registers it, so it carries no
    /// members of its own.
    /// </summary>
    public class DeleteEditPrimarySelectionTask : PrimarySelectionAdornerProvider
    {
    }
}
