/*
 * Registers Visual Studio WPF designer metadata for the editor and tab controls. Register fills
 * one AttributeTableBuilder with three kinds of entries. FeatureAttribute entries attach
 * initializer, adorner and task providers to controls. ToolboxBrowsableAttribute(true) marks the
 * types meant to appear in the toolbox, and ToolboxBrowsableAttribute(false) covers the parts
 * those controls are built from. The finished table is handed to MetadataStore in one call. A type
 * can carry several entries; SuperTabControl, for example, gets both an initializer and an adorner
 * feature.
 */
using System.Windows;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using DevComponents.WpfDesign.Shared;
using DevComponents.WpfEditors.Primitives;

namespace DevComponents.WpfEditors.VisualStudio.Design
{
    /// <summary>
    /// Defines design-time metadata for the editor and tab controls
    /// </summary>
    internal class Metadata : IRegisterMetadata
    {
        #region IRegisterMetadata Members

        /// <summary>
        /// Called through IRegisterMetadata. Each call builds a fresh builder and adds a new table
        /// to the store, and the class keeps no state between calls.
        /// </summary>
        public void Register()
        {
            // Collects every attribute entry below. None of them is registered until the table is
            // created and added at the end.
            AttributeTableBuilder builder = new AttributeTableBuilder();
            // SuperTabControl
            builder.AddCustomAttributes(typeof(SuperTabControl), new FeatureAttribute(typeof(SuperTabControlInitializer)));

            // Input controls
            builder.AddCustomAttributes(typeof(DateTimeInput), new FeatureAttribute(typeof(DateTimeInputPrimarySelectionAdorner)));
            // Each input control gets its own adorner type. All three are
            // PrimarySelectionAdornerWithTasks subclasses whose CreateTaskCommands builds the
            // property rows.
            builder.AddCustomAttributes(typeof(DoubleInput), new FeatureAttribute(typeof(DoubleInputPrimarySelectionAdorner)));
            builder.AddCustomAttributes(typeof(IntegerInput), new FeatureAttribute(typeof(IntegerInputPrimarySelectionAdorner)));

            // TabNavigation and TabHeaderControl get adorners here and are also marked
            // toolbox-visible further down.
            builder.AddCustomAttributes(typeof(TabNavigation), new FeatureAttribute(typeof(TabNavigationPrimarySelectionAdorner)));
            builder.AddCustomAttributes(typeof(TabHeaderControl), new FeatureAttribute(typeof(TabHeaderControlPrimarySelectionAdorner)));

            // Adorners
            builder.AddCustomAttributes(typeof(SuperTabControl), new FeatureAttribute(typeof(SuperTabControlPrimarySelectionAdorner)));
            // SuperTabItem is hidden from the toolbox below, which does not remove this feature;
            // the two are independent entries on the same type.
            builder.AddCustomAttributes(typeof(SuperTabItem), new FeatureAttribute(typeof(SuperTabItemPrimarySelectionAdorner)));

            // After this, each input control carries two FeatureAttribute entries: its own adorner
            // and the shared DeleteEditPrimarySelectionTask.
            builder.AddCustomAttributes(typeof(DateTimeInput), new FeatureAttribute(typeof(DeleteEditPrimarySelectionTask)));
            builder.AddCustomAttributes(typeof(DoubleInput), new FeatureAttribute(typeof(DeleteEditPrimarySelectionTask)));
            builder.AddCustomAttributes(typeof(IntegerInput), new FeatureAttribute(typeof(DeleteEditPrimarySelectionTask)));

            // The input controls are set visible explicitly. In this table, only the types given
            // true are marked for the toolbox.
            builder.AddCustomAttributes(typeof(DateTimeInput), new ToolboxBrowsableAttribute(true));
            builder.AddCustomAttributes(typeof(DoubleInput), new ToolboxBrowsableAttribute(true));
            builder.AddCustomAttributes(typeof(IntegerInput), new ToolboxBrowsableAttribute(true));

            builder.AddCustomAttributes(typeof(TabHeaderControl), new ToolboxBrowsableAttribute(true));
            builder.AddCustomAttributes(typeof(TabNavigation), new ToolboxBrowsableAttribute(true));

            // The color controls are made toolbox-visible but get no feature entries in this
            // method.
            builder.AddCustomAttributes(typeof(ColorInput), new ToolboxBrowsableAttribute(true));
            builder.AddCustomAttributes(typeof(ColorComb), new ToolboxBrowsableAttribute(true));
            builder.AddCustomAttributes(typeof(ColorBlender), new ToolboxBrowsableAttribute(true));
            builder.AddCustomAttributes(typeof(ColorItemSelector), new ToolboxBrowsableAttribute(true));

            // Hidden parts
            builder.AddCustomAttributes(typeof(DateTimeGroup), new ToolboxBrowsableAttribute(false));
            // DateTimeGroup and every type down to EditorColorSwatch are set to false. A new part
            // added without an entry here keeps whatever toolbox visibility the type otherwise
            // has.
            builder.AddCustomAttributes(typeof(DayLabelItem), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorButton), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorCalendarDropDownButton), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorClearButton), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorDoubleInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorElement), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorGroup), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorInputBase), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorInputGroup), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorIntegerInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorListInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorNumericInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorStringListInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorUpDownButton), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(HourPeriodInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(LockUpdateCheckBox), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(MonthCalendarDayLabel), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(MonthCalendarDayNameLabel), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(MonthCalendarWeekLabel), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(MonthNameInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(NumericDayInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(NumericDayOfYearInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(NumericHourInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(NumericMinuteInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(NumericMonthInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(NumericSecondInput), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(NumericYearInput), new ToolboxBrowsableAttribute(false));
            // Base classes such as InputBaseControl and InputNumericControl are hidden as well as
            // the concrete parts.
            builder.AddCustomAttributes(typeof(InputBaseControl), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(InputNumericControl), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(SingleMonthCalendar), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(ColorInputGroup), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(ColorInputDropDownButton), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(ColorItem), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(ColorsDialog), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(CombCell), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(ColorContrast), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(SelectableControl), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(FreeTextEntryBox), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(EditorColorSwatch), new ToolboxBrowsableAttribute(false));

            // Tab parts are hidden the same way. SuperTabItem appears here as well as in the
            // adorner entry above.
            builder.AddCustomAttributes(typeof(TabCloseButton), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(TabPanelBorder), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(SuperTabItem), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(RibbonTabBorder), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(NoteTabBorder), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(SuperTabPanel), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(DocumentTabBorder), new ToolboxBrowsableAttribute(false));
            builder.AddCustomAttributes(typeof(TabDragPreview), new ToolboxBrowsableAttribute(false));

            // CreateTable turns the builder's entries into one AttributeTable. Every
            // AddCustomAttributes call must come before this line for its entry to be registered.
            MetadataStore.AddAttributeTable(builder.CreateTable());
        }

        #endregion
    }
}
