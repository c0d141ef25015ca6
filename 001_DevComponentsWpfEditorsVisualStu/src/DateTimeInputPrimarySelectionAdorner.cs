/*
 * Supplies the selection-time task panel that Metadata attaches to DateTimeInput.
 * CreateTaskCommands adds header labels to the given task list. Under each header it binds a
 * caption to a named property through the inherited Connect helpers: a combo box for Format, a
 * text box for CustomFormat, and check boxes for the empty-state and button options. The base
 * implementation runs last.
 */
using DevComponents.WpfDesign.Shared;

namespace DevComponents.WpfEditors.VisualStudio.Design
{
    class DateTimeInputPrimarySelectionAdorner : PrimarySelectionAdornerWithTasks
    {
        public DateTimeInputPrimarySelectionAdorner()
        {
        }

        protected override void CreateTaskCommands(TaskList taskList)
        {
            // Runs before any header or property row is created.
            GetModelItem();
            taskList.Items.Add(this.CreateTaskHeaderLabel("Date/Time Picker Tasks"));

            ConnectPropertyToComboBox("Format:", "Format");
            // The help text says CustomFormat only applies when Format is set to Custom. The text
            // box on the returned object is widened to 200, which neither numeric adorner does.
            ConnectPropertyToEditableTextBox("Custom format:", "CustomFormat", "Custom date/time format", "To use custom formats set Format property to Custom and enter formatting string here.\n\n For example, to display the date as \"June 15 at 12:00 PM\", set the CustomFormat property to \"MMMM dd 'at' t:mm tt\". If the \"at\" substring is not enclosed by escape characters, the result is \"June 15 aP 12:00PM\" because the \"t\" character is read as the one-letter A.M./P.M. format string \n\nSee help for CustomFormat property for available custom format parameters.").TextBox.Width = 200;

            taskList.Items.Add(this.CreateTaskHeaderLabel("Behavior"));
            this.ConnectPropertyToTaskCheckBox("Allow empty state?", "AllowEmptyState", "Null value support", "Indicates whether control allows null/nothing values.");

            taskList.Items.Add(this.CreateTaskHeaderLabel("Buttons"));
            this.ConnectPropertyToTaskCheckBox("Show Drop-Down?", "ShowDropDown", "Calendar date picker", "Shows the drop-down button that popups up the calendar for easy date picking.");
            this.ConnectPropertyToTaskCheckBox("Show Clear?", "ShowClearButton", "Clearing control", "Clear button allows you to clear the content of the control, set its Value property to null/nothing.");
            this.ConnectPropertyToTaskCheckBox("Show Check-box?", "ShowCheckBox", "Lock input", "Check-box displayed on left-hand side of the control allows you to lock the control input and make it read-only while check-box is checked.");
            this.ConnectPropertyToTaskCheckBox("Show Up/Down?", "ShowUpDown", "Value change", "Shows up/down button that changes the value of focused input item.");

            // Called after the control-specific rows, so anything the base method adds to the list
            // comes after them.
            base.CreateTaskCommands(taskList);
        }

        /// <summary>
        /// Returns true for every instance, in the same way as the DoubleInput and IntegerInput
        /// adorners.
        /// </summary>
        protected override bool ContentFocusable { get { return true; } }
    }
}
