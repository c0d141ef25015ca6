/*
 * Supplies the selection-time task panel that Metadata attaches to IntegerInput. Its rows match
 * the DoubleInput adorner one for one: a DisplayFormat text box under the numeric header, an
 * AllowEmptyState check box under Behavior, and ShowClearButton, ShowCheckBox and ShowUpDown check
 * boxes under Buttons. The base class entries come last.
 */
using DevComponents.WpfDesign.Shared;

namespace DevComponents.WpfEditors.VisualStudio.Design
{
    class IntegerInputPrimarySelectionAdorner : PrimarySelectionAdornerWithTasks
    {
        public IntegerInputPrimarySelectionAdorner()
        {
        }

        protected override void CreateTaskCommands(TaskList taskList)
        {
            // Runs before any header or row is added.
            GetModelItem();
            taskList.Items.Add(this.CreateTaskHeaderLabel("Numeric input Tasks"));
            // Uses the same caption and help text as the DoubleInput adorner, and leaves the
            // returned text box at its default width.
            this.ConnectPropertyToEditableTextBox("Display format:", "DisplayFormat", "Custom display format", "Specifies the custom display format for the input value. \n\nFor example to display the number in system Currency format set the DisplayFormat to \'C\'.");

            taskList.Items.Add(this.CreateTaskHeaderLabel("Behavior"));
            this.ConnectPropertyToTaskCheckBox("Allow empty state?", "AllowEmptyState", "Null value support", "Indicates whether control allows null/nothing values.");

            taskList.Items.Add(this.CreateTaskHeaderLabel("Buttons"));
            this.ConnectPropertyToTaskCheckBox("Show Clear?", "ShowClearButton", "Clearing control", "Clear button allows you to clear the content of the control, set its Value property to null/nothing.");
            this.ConnectPropertyToTaskCheckBox("Show Check-box?", "ShowCheckBox", "Lock input", "Check-box displayed on left-hand side of the control allows you to lock the control input and make it read-only while check-box is checked.");
            this.ConnectPropertyToTaskCheckBox("Show Up/Down?", "ShowUpDown", "Value change", "Shows up/down button that changes the value of control.");

            // Runs last, so any entries the base adds follow the integer rows.
            base.CreateTaskCommands(taskList);
        }

        protected override bool ContentFocusable { get { return true; } }
    }
}
