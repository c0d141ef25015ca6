/*
 * Configures the alarm of one numbered stage. The constructor fills the alarm-type combo box with
 * three choices. The Loaded handler binds four child controls to property names picked by
 * StageIndex. The bindings set no Source, so they resolve against whatever DataContext the control
 * inherits. StageIndex is read only once, in Loaded, so it must be set before the control loads;
 * later changes do not rebind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace WpfLnsControlLibrary.AppWidgets.StageControl
{
    /// <summary>
    /// Interaction logic for ucStageAlarmConfig.xaml
    /// </summary>
    public partial class ucStageAlarmConfig : UserControl
    {
        /// <summary>
        /// Defaults to 1, the first stage. A value outside 0 to 6 makes the Loaded handler throw
        /// IndexOutOfRangeException.
        /// </summary>
        public static readonly DependencyProperty StageIndexProperty =
        DependencyProperty.Register("StageIndex", typeof(int), typeof(ucStageAlarmConfig), new UIPropertyMetadata(1));

        /// <summary>
        /// Slot 0 is empty so a stage number indexes its name directly; for example StageIndex 3
        /// picks Stage3AlarmType here and Stage3AlarmThreshold below.
        /// </summary>
        private string[] alarmTypeProp = new string[] { "", "Stage1AlarmType", "Stage2AlarmType", "Stage3AlarmType", "Stage4AlarmType", "Stage5AlarmType", "Stage6AlarmType" };
        private string[] alarmDisplayProp = new string[] { "", "Stage1Alarm", "Stage2Alarm", "Stage3Alarm", "Stage4Alarm", "Stage5Alarm", "Stage6Alarm" };
        private string[] alarmThreshProp = new string[] { "", "Stage1AlarmThreshold", "Stage2AlarmThreshold", "Stage3AlarmThreshold", "Stage4AlarmThreshold", "Stage5AlarmThreshold", "Stage6AlarmThreshold" };
        private string[] alarmDelayProp = new string[] { "", "Stage1AlarmDelay", "Stage2AlarmDelay", "Stage3AlarmDelay", "Stage4AlarmDelay", "Stage5AlarmDelay", "Stage6AlarmDelay" };

        public ucStageAlarmConfig()
        {
            InitializeComponent();
            // The ComboBoxItems setter is called once per choice, in the order Command, Switch,
            // Amps, each carrying its EnumString code 0, 1 or 2.
            alarmType.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
            {
                DisplayName = "Command",
                EnumString = "0"
            };
            alarmType.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
            {
                DisplayName = "Switch",
                EnumString = "1"
            };
            alarmType.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
            {
                DisplayName = "Amps",
                EnumString = "2"
            };
        }

        public int StageIndex
        {
            get { return (int)GetValue(StageIndexProperty); }
            set { SetValue(StageIndexProperty, value); }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            alarmType.SetBinding(WpfLnsControlLibrary.CustomControls.ucDataPointControlComboBox.ValueProperty, new Binding() { Path = new PropertyPath(alarmTypeProp[StageIndex]), Mode = BindingMode.TwoWay });
            // No Mode is given here, so this binding uses the ValueProperty's default mode, while
            // the other three are explicitly two-way.
            alarmDisplay.SetBinding(WpfLnsControlLibrary.CustomControls.ucDataPointControl.ValueProperty, new Binding() { Path = new PropertyPath(alarmDisplayProp[StageIndex])});
            alarmThreshold.SetBinding(WpfLnsControlLibrary.CustomControls.ucDataPointControl.ValueProperty, new Binding() { Path = new PropertyPath(alarmThreshProp[StageIndex]), Mode = BindingMode.TwoWay });
            alarmDelay.SetBinding(WpfLnsControlLibrary.CustomControls.ucDataPointControl.ValueProperty, new Binding() { Path = new PropertyPath(alarmDelayProp[StageIndex]), Mode = BindingMode.TwoWay });
        }
    }
}
