/*
 * Edits a flow or damper override held as a comma-separated string of type, damper position and
 * flow. Assigning SNVT_hvac_overid parses the string into three radio buttons (auto, damper,
 * flow), two type combo boxes and two value editors. User actions in those controls rebuild the
 * string from the controls and raise ValueUpdated with it inside a ucVavDmprFlowOvrControlArgs.
 * The stored string also acts as a guard: while it is empty, no update is raised. As a result,
 * nothing is reported before a first value is assigned or while one is being parsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucVavDmprFlowOvrControl.xaml
    /// </summary>
    public partial class ucVavDmprFlowOvrControl : UserControl
    {
        #region Properties

        /// <summary>
        /// Upper bound applied to the flow editor when the flow type at combo index 0 is selected.
        /// A new value takes effect only on the next such selection.
        /// </summary>
        private int _MaxFlowCapacity = 32000;
        public int MaxFlowCapacity
        {
            get { return _MaxFlowCapacity; }
            set { _MaxFlowCapacity = value; }
        }

        private string _SNVT_hvac_overid = string.Empty;
        /// <summary>
        /// For HVO_FLOW_PERCENT, the second field is the flow and any third field is ignored. For
        /// other types, the second field is the damper position and the third is the flow. For
        /// example, "HVO_POSITION,45.5,1200" checks the damper button, selects damper index 0 and
        /// sets position 45.5 and flow 1200. Numbers are parsed with the current culture, and flow
        /// is rounded to an int. A missing or unparsable field resets everything to HVO_OFF with
        /// zeros.
        /// </summary>
        public string SNVT_hvac_overid
        {
            get { return _SNVT_hvac_overid; }
            set
            {
                // An empty stored string keeps the selection handlers from reporting while the
                // controls are being set.
                _SNVT_hvac_overid = string.Empty;
                try
                {
                    string[] values = value.Split(',');
                    
                    // Setting the type first selects the radio button and combo index; those
                    // selection handlers report nothing while the stored string is empty.
                    HvacOveridT = values[0];
                    if (values[0] == "HVO_FLOW_PERCENT")
                    {
                        DamperPositionOverride = 0.0;
                        FlowValueOverride = Convert.ToInt32(Convert.ToDouble(values[1]));
                    }
                    else
                    {
                        DamperPositionOverride = Convert.ToDouble(values[1]);
                        FlowValueOverride = Convert.ToInt32(Convert.ToDouble(values[2]));
                    }
                }
                catch
                {
                    HvacOveridT = "HVO_OFF";
                    FlowValueOverride = 0;
                    DamperPositionOverride = 0.0;
                }
                // Stored after the controls are set, so no event is raised during parsing.
                _SNVT_hvac_overid = value;
            }
        }

        /// <summary>
        /// The getter maps the checked radio button and combo index to a type name. The flow combo
        /// order is value, minimum, maximum, percent, and the damper order is position, open,
        /// close. Auto, or any unmatched index, yields HVO_OFF. The setter is the inverse, and any
        /// unknown name checks the auto button.
        /// </summary>
        public string HvacOveridT
        {
            get 
            {
                if (rbFlow.IsChecked.Value)
                {
                    switch (cbFlowOvrType.SelectedIndex)
                    {
                        case 3:
                            return "HVO_FLOW_PERCENT";
                        case 0:
                            return "HVO_FLOW_VALUE";
                        case 1:
                            return "HVO_MINIMUM";
                        case 2:
                            return "HVO_MAXIMUM";
                    }
                }
                else if (rbDamper.IsChecked.Value)
                {
                    switch (cbDamperOvrType.SelectedIndex)
                    {
                        case 0:
                            return "HVO_POSITION";
                        case 1:
                            return "HVO_OPEN";
                        case 2:
                            return "HVO_CLOSE";
                    }
                }
                return "HVO_OFF"; 
            }
            set
            {
                switch (value)
                {
                    case "HVO_FLOW_PERCENT":
                        rbFlow.IsChecked = true;
                        cbFlowOvrType.SelectedIndex = 3;
                        break;
                    case "HVO_FLOW_VALUE":
                        rbFlow.IsChecked = true;
                        cbFlowOvrType.SelectedIndex = 0;
                        break;
                    case "HVO_MINIMUM":
                        rbFlow.IsChecked = true;
                        cbFlowOvrType.SelectedIndex = 1;
                        break;
                    case "HVO_MAXIMUM":
                        rbFlow.IsChecked = true;
                        cbFlowOvrType.SelectedIndex = 2;
                        break;
                    case "HVO_POSITION":
                        rbDamper.IsChecked = true;
                        cbDamperOvrType.SelectedIndex = 0;
                        break;
                    case "HVO_OPEN":
                        rbDamper.IsChecked = true;
                        cbDamperOvrType.SelectedIndex = 1;
                        break;
                    case "HVO_CLOSE":
                        rbDamper.IsChecked = true;
                        cbDamperOvrType.SelectedIndex = 2;
                        break;
                    default:
                        rbAuto.IsChecked = true; 
                        break;
                }
            }
        }

        public int FlowValueOverride
        {
            get 
            {
                return Convert.ToInt32(ssFlowOvrValue.Value);
            }
            set { ssFlowOvrValue.Value = Convert.ToInt32(value); }
        }

        public double DamperPositionOverride
        {
            get 
            {
                // Any conversion failure reads as 0.0.
                try
                {
                    return Convert.ToDouble(ssDamperOvrVal.Value);
                }
                catch
                {
                    return 0.0;
                }
            }
            set { ssDamperOvrVal.Value = value; }
        }
        #endregion

        #region constructor
        public ucVavDmprFlowOvrControl()
        {
            InitializeComponent();
        }
        #endregion

        #region ValueUpdated Event
        /// <summary>
        /// Raised with a ucVavDmprFlowOvrControlArgs whose Value is the new setting string, so
        /// handlers cast the arguments to read it.
        /// </summary>
        public event EventHandler ValueUpdated = null;
        /// <summary>
        /// Builds "type,position,flow" from the controls, or "HVO_FLOW_PERCENT,flow,0" for the
        /// percent type, matching the layout the setter parses. It raises the event only when there
        /// is a subscriber and the string differs from the last stored one, and stores the new
        /// string at that moment. With no subscriber, the stored string stays unchanged. For
        /// example, with "HVO_POSITION,45,0" stored, choosing Open yields "HVO_OPEN,45,0", which is
        /// raised.
        /// </summary>
        private void InvokeValueUpdatedEvent()
        {
            ucVavDmprFlowOvrControlArgs args = new ucVavDmprFlowOvrControlArgs();

            if (_SNVT_hvac_overid == string.Empty)
                return;
            
            string nvValue;

            if (HvacOveridT == "HVO_FLOW_PERCENT")
            {
                nvValue = "HVO_FLOW_PERCENT" + "," + FlowValueOverride.ToString() + "," + "0";
            }
            else
            {
                nvValue = HvacOveridT + "," + DamperPositionOverride.ToString() + "," + FlowValueOverride.ToString();
            }

            if ((ValueUpdated != null) && (nvValue != _SNVT_hvac_overid))
            {
                args.Value = _SNVT_hvac_overid = nvValue;
                ValueUpdated(this, args);
            }
        }

        /// <summary>
        /// Resets both values and the type to off, then reports "HVO_OFF,0,0" to any subscriber. It
        /// does not compare this to the stored string, so a repeated clear is reported again.
        /// </summary>
        private void InvokeValueClearUpdateEvent()
        {
            if (_SNVT_hvac_overid == string.Empty)
                return;


            ssDamperOvrVal.Value = DamperPositionOverride = 0.0;
            ssFlowOvrValue.Value = FlowValueOverride = 0;
            HvacOveridT = "HVO_OFF";


            if (ValueUpdated != null)
            {

                ucVavDmprFlowOvrControlArgs args = new ucVavDmprFlowOvrControlArgs();

                args.Value = _SNVT_hvac_overid = "HVO_OFF" + "," + "0" + "," + "0";
                ValueUpdated(this, args);
            }
        }
        
        #endregion

        #region comboBoxSelectionChanged

        /// <summary>
        /// Open and close hide the position editor and position shows it; each choice reports the
        /// resulting setting at once.
        /// </summary>
        private void cbDamperOvrType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cbDamperOvrType.SelectedIndex)
            {
                case 1:
                    ssDamperOvrVal.Visibility = System.Windows.Visibility.Hidden;
                    InvokeValueUpdatedEvent();
                    break;
                case 2:
                    ssDamperOvrVal.Visibility = System.Windows.Visibility.Hidden;
                    InvokeValueUpdatedEvent();
                    break;
                case 0:
                    ssDamperOvrVal.Visibility = System.Windows.Visibility.Visible;
                    InvokeValueUpdatedEvent();
                    break;
            }
        }

        /// <summary>
        /// Flow value and percent only set the editor's upper limit (MaxFlowCapacity or 100) and
        /// show it, without reporting; their setting is reported later, for example by the download
        /// button. Minimum and maximum hide the editor and report at once.
        /// </summary>
        private void cbFlowOvrType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cbFlowOvrType.SelectedIndex)
            {
                case 0:
                    ssFlowOvrValue.MaxValue = Convert.ToDouble(_MaxFlowCapacity);
                    ssFlowOvrValue.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 3:
                    ssFlowOvrValue.MaxValue = 100;
                    ssFlowOvrValue.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 1:
                    ssFlowOvrValue.Visibility = System.Windows.Visibility.Hidden;
                    InvokeValueUpdatedEvent();
                    break;
                case 2:
                    ssFlowOvrValue.Visibility = System.Windows.Visibility.Hidden;
                    InvokeValueUpdatedEvent(); 
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Branches on whichever radio button is checked, so it serves any of the three. Auto
        /// collapses both rows over half a second and clears the override. Damper or flow resets
        /// its combo to index 0, grows its own row to 50 and collapses the other row before
        /// reporting. If the combo reset has already reported the same string, the comparison in
        /// InvokeValueUpdatedEvent drops the report made here.
        /// </summary>
        private void rbAuto_Checked(object sender, RoutedEventArgs e)
        {
            if (rbAuto.IsChecked.Value)
            {
                dampeOvrRow.BeginAnimation(Grid.HeightProperty, new DoubleAnimation(0, TimeSpan.FromSeconds(.5)));
                flowOvrRow.BeginAnimation(Grid.HeightProperty, new DoubleAnimation(0, TimeSpan.FromSeconds(.5)));

                InvokeValueClearUpdateEvent();
            }
            else if (rbDamper.IsChecked.Value)
            {
                cbDamperOvrType.SelectedIndex = 0;
                dampeOvrRow.BeginAnimation(Grid.HeightProperty, new DoubleAnimation(50, TimeSpan.FromSeconds(.5)));
                flowOvrRow.BeginAnimation(Grid.HeightProperty, new DoubleAnimation(0, TimeSpan.FromSeconds(.5)));

                InvokeValueUpdatedEvent();
            }
            else if (rbFlow.IsChecked.Value)
            {
                cbFlowOvrType.SelectedIndex = 0;
                dampeOvrRow.BeginAnimation(Grid.HeightProperty, new DoubleAnimation(0, TimeSpan.FromSeconds(.5)));
                flowOvrRow.BeginAnimation(Grid.HeightProperty, new DoubleAnimation(50, TimeSpan.FromSeconds(.5)));

                InvokeValueUpdatedEvent();
            }
        }

        /// <summary>
        /// Resends the current setting, which is raised only if it differs from the last stored
        /// string.
        /// </summary>
        private void DownloadButton_Click(object sender, EventArgs e)
        {
            InvokeValueUpdatedEvent();
        }

    }

    #region Event Arguments
    public class ucVavDmprFlowOvrControlArgs : EventArgs
    {
        public string Value { get; set; }
    }
     #endregion
}
