/*
 * Shows an optimum-start configuration editor whose heat and cool sections open or close depending
 * on whether their use values are zero. On load it builds an OccV2Updater for the active device
 * and VariableName as the data context. It then runs both toggle handlers once to set the starting
 * state of the sections.
 */
using WELVOBEX;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WpfLnsControlLibrary;

namespace WpfLnsControlLibrary.CustomControls {
    /// <summary>
    /// Interaction logic for ucOptimumStartConfig.xaml
    /// </summary>
    public partial class ucOptimumStartConfig : UserControl {
        public ucOptimumStartConfig() {
            InitializeComponent();
        }


        public static readonly DependencyProperty VariableNameProperty = DependencyProperty.Register("VariableName", typeof(string), typeof(ucOptimumStartConfig), new UIPropertyMetadata(string.Empty));
        public string VariableName {
            get { return (string)GetValue(VariableNameProperty); }
            set { SetValue(VariableNameProperty, value); }
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            try {
                if(DataContext == null) {
                    // Queued at ContextIdle priority, so it runs after higher-priority dispatcher
                    // work that was queued during loading. VariableName is read when this runs,
                    // not when Loaded fires.
                    Dispatcher.BeginInvoke(new Action(() => {
                        DataContext = new OccV2Updater(new cCommon().GetActiveQ1Device(this), VariableName);
                        // Called with null arguments only to apply opening or closing for the
                        // values just bound, since neither handler reads its arguments.
                        ucDataPointControl_ValueUpdated(null, null);
                        ucDataPointControl_ValueUpdated_1(null, null);
                    }), DispatcherPriority.ContextIdle);
                }
            } catch {
            }
        }

        private void ucDataPointControl_ValueUpdated(object sender, EventArgs e) {
            // Only an exact 0 closes the heat section, and any other value, such as 0.5, opens it.
            if(useHeat.Value.Equals(0d)) {
                new cAnimateContainer().ContainerDoubleAnimation(optimumHeat, cAnimateContainer.ACTION.CLOSE);
            }
            else {
                new cAnimateContainer().ContainerDoubleAnimation(optimumHeat, cAnimateContainer.ACTION.OPEN);
            }
        }

        private void ucDataPointControl_ValueUpdated_1(object sender, EventArgs e) {
            if(useCool.Value.Equals(0d)) {
                new cAnimateContainer().ContainerDoubleAnimation(optimumCool, cAnimateContainer.ACTION.CLOSE);
            }
            else {
                new cAnimateContainer().ContainerDoubleAnimation(optimumCool, cAnimateContainer.ACTION.OPEN);
            }
        }
    }
}
