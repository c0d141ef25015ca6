/*
 * Hosts the shedding stages widget: its grid is bound to the cCommon updater on first load in a
 * selected DockWindow, and stage buttons hand a device binding config for their stage to
 * cNewWindow.
 */
using WELVOBEX;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml.Serialization;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.NRGManager;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucSheddingStages.xaml
    /// </summary>
    public partial class ucSheddingStages : UserControl 
    {
        public string ID = "ShStage";
        public string DisplayName = "Shedding Stages";

        public ucSheddingStages()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.mainGrid.DataContext != null) return;
            if (this.Parent as DevComponents.WpfDock.DockWindow != null)
                if ((this.Parent as DevComponents.WpfDock.DockWindow).IsSelected)                
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        // Runs deferred at Background priority, after pending layout and render
                        // work, and the control is shown only once the data context is assigned.
                        this.mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
                        this.Visibility = Visibility.Visible;
                    }));
        }

        private void stage1Bindings_Click(object sender, EventArgs e)
        {
            ucNRGManagerToDeviceBindingConfig NRGManToDevBinding = new ucNRGManagerToDeviceBindingConfig();
            // The stage number comes from the clicked button's name with leading underscores
            // removed, so a button named _3 gives stage 3, and a name that is not a number makes
            // Convert.ToInt32 throw.
            NRGManToDevBinding.StageNumber = System.Convert.ToInt32((sender as ucDataPointControlButtonOnly).Name.TrimStart('_'));
            new cNewWindow().NewWindow(this, NRGManToDevBinding, "Device Management");
        }
    }
}
