/*
 * A user control that shows up to three heartbeat or throttle variables of a device. The
 * constructor only stores the device and the variable names, and binding waits until the control
 * loads, so the public name fields can still be changed in between. On load, each element whose
 * name is set gets a HeartbeatUpdater for that device and name as its data context. Each element
 * whose name is null or empty is collapsed instead.
 */
namespace WpfLnsControlLibrary.CustomControls
{
    using System.Windows.Controls;
    using WELVOBEX;
    using System.Windows;
    using System;
    using DevComponents.WpfEditors;
    using AlraRel;

    public partial class ucNetworkTimingControl : UserControl
    {
        /// <summary>
        /// All three names are optional, and leaving one at its null default hides the matching
        /// element once the control has loaded.
        /// </summary>
        public ucNetworkTimingControl(cQ1Device q1, string inputHeartBeatVarName = null, string outputThrottleVarName = null, string outputHeartbeatVarName = null)
        {
            this.InitializeComponent();
            this.InputHeartBeatVariable = inputHeartBeatVarName;
            this.OutputThrottleVariable = outputThrottleVarName;
            this.OutputHeartbeatVariable = outputHeartbeatVarName;
            this.device = q1;
        }
        public string InputHeartBeatVariable;
        public string OutputThrottleVariable;
        public string OutputHeartbeatVariable;
        private cQ1Device device;
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(this.InputHeartBeatVariable))
            {
                this.inputHb.DataContext = new HeartbeatUpdater(device, InputHeartBeatVariable);
            }
            else
            {
                this.inputHb.VisibilityTransition = System.Windows.Visibility.Collapsed;
            }

            if (!String.IsNullOrEmpty(this.OutputThrottleVariable))
            {
                this.outputThrottle.DataContext = new HeartbeatUpdater(device, this.OutputThrottleVariable);
            }
            else
            {
                this.outputThrottle.VisibilityTransition = System.Windows.Visibility.Collapsed;
            }

            if (!String.IsNullOrEmpty(this.OutputHeartbeatVariable))
            {
                this.outputHb.DataContext = new HeartbeatUpdater(device, OutputHeartbeatVariable);
            }
            else
            {
                this.outputHb.VisibilityTransition = System.Windows.Visibility.Collapsed;
            }
        }


    }
}
