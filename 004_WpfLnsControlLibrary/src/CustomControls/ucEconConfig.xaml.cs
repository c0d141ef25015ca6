/*
 * Hosts an economizer settings panel. The constructor fills the enable-type and minimum-flow-type
 * combo boxes. Setting the device creates an updater that becomes the data context and fixes the
 * PID control's gain format. Later events read the updater's configuration: a change of enable
 * type animates the settings grid open or closed. A change of flow type resets the limits,
 * precision and units of the two minimum-flow inputs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using WELVOBEX;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucEconConfig.xaml
    /// </summary>
    public partial class ucEconConfig : UserControl
    {
        /// <summary>
        /// Stays null until the device setter runs, so handlers that read it before then throw
        /// inside their try blocks and do nothing.
        /// </summary>
        private EconConfigV2Updater updater;

        public ucEconConfig()
        {
            InitializeComponent();

            // Add all combo box items
            foreach (cEconomizerConfig.ECON_ENABLE_TYPE enableType in new cEconomizerConfig.EconoEnableTypesCollection())
            {
                // Each item from the collection is assigned in turn through ComboBoxItems.
                this.econoType.ComboBoxItems = enableType;
            }

            this.econoType.DisplayMemberPath = "DisplayName";

            // Add all combo min flow types
            foreach (cEconomizerConfig.MIN_FLOW_TYPE flowType in new cEconomizerConfig.MinimumOaFlowTypesCollection())
            {
                this.flowType.ComboBoxItems = flowType;
            }

            this.flowType.DisplayMemberPath = "DisplayName";
        }

        /// <summary>
        /// Property to set the device that is required with the newer
        /// bacnet formatting scheme.
        /// </summary>
        public cQ1Device device
        {
            set
            {
                // Every assignment replaces the updater and rebinds the whole control through
                // DataContext.
                this.updater = new EconConfigV2Updater(value);
                this.DataContext = this.updater;

                cEconomizerConfig.GAIN_FORMAT_TYPE formatType = this.updater.EconConfig.formatType;
                // The enum's zero value maps to PRESSURE, FLOW maps to FLOW, and any other value,
                // PERCENTAGE included, maps to NULL.
                if (formatType == default(cEconomizerConfig.GAIN_FORMAT_TYPE))
                {
                    this.ucPidControl.FormatType = cPidParameters.GAIN_FORMAT_TYPE.PRESSURE;
                }
                else if (formatType == cEconomizerConfig.GAIN_FORMAT_TYPE.FLOW)
                {
                    this.ucPidControl.FormatType = cPidParameters.GAIN_FORMAT_TYPE.FLOW;
                }
                else
                {
                    this.ucPidControl.FormatType = cPidParameters.GAIN_FORMAT_TYPE.NULL;
                }
            }
        }

        private void econoType_DownloadValue(object sender, EventArgs e)
        {
            try
            {
                // The grid collapses only for the enum code "EC_EN_TYPE_NONE". If nothing is
                // selected, the cast gives null and the exception is swallowed, so the grid keeps
                // its state.
                if ((this.econoType.comboBox.SelectedItem as cEconomizerConfig.ECON_ENABLE_TYPE).Enum == "EC_EN_TYPE_NONE")
                {
                    new cAnimateContainer().ContainerDoubleAnimation(this.econoGrid, cAnimateContainer.ACTION.CLOSE);
                }
                else
                {
                    new cAnimateContainer().ContainerDoubleAnimation(this.econoGrid, cAnimateContainer.ACTION.OPEN);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes both minimum-flow inputs share limits for the current format. For example,
        /// PERCENTAGE allows 0.1 steps up to 100 with one decimal, while FLOW allows whole steps up
        /// to 32700. A format matching no case changes nothing.
        /// </summary>
        private void AdjustMinFlowParams()
        {
            try
            {
                switch (updater.EconConfig.formatType)
                {
                    case cEconomizerConfig.GAIN_FORMAT_TYPE.FLOW:
                        this.minValue.MaxValue = this.t24Value.MaxValue = 32700;
                        this.minValue.Precision = this.t24Value.Precision = 0;
                        this.minValue.Increment = this.t24Value.Increment = 1;
                        this.minValue.SnvtType = this.t24Value.SnvtType = "SNVT_flow";
                        this.ucPidControl.FormatType = cPidParameters.GAIN_FORMAT_TYPE.FLOW;
                        // Reload follows the FormatType change so the PID control redraws with the
                        // new format.
                        this.ucPidControl.Reload();
                        this.oaDamper.Visibility = Visibility.Collapsed;
                        break;
                    case cEconomizerConfig.GAIN_FORMAT_TYPE.PERCENTAGE:
                        this.minValue.MaxValue = this.t24Value.MaxValue = 100;
                        this.minValue.Precision = this.t24Value.Precision = 1;
                        this.minValue.Increment = this.t24Value.Increment = 0.1;
                        this.minValue.SnvtType = this.t24Value.SnvtType = "SNVT_lev_percent";
                        this.ucPidControl.FormatType = cPidParameters.GAIN_FORMAT_TYPE.NULL;
                        this.ucPidControl.Reload();
                        this.oaDamper.Visibility = Visibility.Collapsed;
                        break;
                    case cEconomizerConfig.GAIN_FORMAT_TYPE.PRESSURE:
                        this.minValue.MaxValue = this.t24Value.MaxValue = 100;
                        this.minValue.Precision = this.t24Value.Precision = 2;
                        this.minValue.Increment = this.t24Value.Increment = 0.01;
                        this.minValue.SnvtType = this.t24Value.SnvtType = "SNVT_press_p";
                        this.ucPidControl.FormatType = cPidParameters.GAIN_FORMAT_TYPE.PRESSURE;
                        this.ucPidControl.Reload();
                        // Only the pressure format shows the outside-air damper section.
                        this.oaDamper.Visibility = Visibility.Visible;
                        break;
                }
            }
            catch
            {
            }
        }

        private void flowType_ValueUpdated(object sender, EventArgs e)
        {
            // Queued at ContextIdle so higher-priority dispatcher work, such as pending bindings,
            // runs first and the updated format type is read.
            this.Dispatcher.BeginInvoke(new Action(() => { this.AdjustMinFlowParams(); }), DispatcherPriority.ContextIdle, new object[] { });
        }

        private void ucPidAdjustment_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Null arguments are fine because the handler ignores them. This re-applies the open
            // or closed grid state after the PID section resizes.
            this.econoType_DownloadValue(null, null);
        }
    }
}
