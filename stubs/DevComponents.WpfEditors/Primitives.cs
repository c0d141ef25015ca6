// Stand-in for the vendor's WPF editor controls library (DevComponents.WpfEditors):
// the parts the editor and tab controls are built from. 001 only hides them from the toolbox
// and nothing else uses them, so each is its nearest WPF element with nothing added.
using System.Windows;
using System.Windows.Controls;

namespace DevComponents.WpfEditors.Primitives
{
    public class EditorElement : Control { }
    public class EditorGroup : StackPanel { }
    public class EditorInputGroup : EditorGroup { }
    public class DateTimeGroup : EditorInputGroup { }
    public class ColorInputGroup : EditorInputGroup { }

    public class EditorButton : Button { }
    public class EditorClearButton : EditorButton { }
    public class EditorUpDownButton : EditorButton { }
    public class EditorCalendarDropDownButton : EditorButton { }
    public class ColorInputDropDownButton : EditorButton { }
    public class LockUpdateCheckBox : CheckBox { }

    public class EditorInputBase : TextBox { }
    public class FreeTextEntryBox : TextBox { }
    public class EditorNumericInput : EditorInputBase { }
    public class EditorDoubleInput : EditorNumericInput { }
    public class EditorIntegerInput : EditorNumericInput { }
    public class NumericDayInput : EditorIntegerInput { }
    public class NumericDayOfYearInput : EditorIntegerInput { }
    public class NumericHourInput : EditorIntegerInput { }
    public class NumericMinuteInput : EditorIntegerInput { }
    public class NumericMonthInput : EditorIntegerInput { }
    public class NumericSecondInput : EditorIntegerInput { }
    public class NumericYearInput : EditorIntegerInput { }
    public class EditorListInput : EditorInputBase { }
    public class EditorStringListInput : EditorListInput { }
    public class MonthNameInput : EditorStringListInput { }
    public class HourPeriodInput : EditorStringListInput { }

    public class SingleMonthCalendar : Calendar { }
    public class DayLabelItem : Label { }
    public class MonthCalendarDayLabel : Label { }
    public class MonthCalendarDayNameLabel : Label { }
    public class MonthCalendarWeekLabel : Label { }

    public class ColorItem : ListBoxItem { }
    public class ColorsDialog : Window { }
    public class CombCell : Control { }
    public class ColorContrast : Control { }
    public class SelectableControl : Control { }
    public class EditorColorSwatch : Control { }

    public class TabCloseButton : Button { }
    public class TabPanelBorder : Border { }
    public class RibbonTabBorder : Border { }
    public class NoteTabBorder : Border { }
    public class DocumentTabBorder : Border { }
    public class TabDragPreview : ContentControl { }
}
