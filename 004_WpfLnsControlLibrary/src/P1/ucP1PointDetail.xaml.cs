/*
 * Shows the details of one point and binds the view to it. Initialize can be called again to
 * switch points: the device and its update handler are set up only once. The previous point is
 * taken off the device's update list before the new one is added. When the device finishes an
 * update, a Value change is raised on the current point so the shown value refreshes.
 */
namespace WpfLnsControlLibrary.P1 {
    using WELVOBEX;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ucP1PointDetail.xaml
    /// </summary>
    public partial class ucP1PointDetail : UserControl {
        public WELVOBEX.cQ1Device device;
        public cP1Point Point;


        public ucP1PointDetail() {
            InitializeComponent();
        }

        public void Initialize(ref WELVOBEX.cQ1Device q1Device, cP1Point p) {
            try {
                // Only the first call stores the device and subscribes. Later calls keep that
                // device and ignore q1Device.
                if (device == null) {
                    this.device = q1Device;
                    device.VariableUpdateComplete += Device_VariableUpdateComplete;
                }

                // Removing the old name first keeps only the shown point on the device's update
                // list.
                if (this.Point != null && this.device != null) {
                    device.LnsStringCommon.RemoveFromUpdateList(this.Point.ProgramaticName);
                }

                this.Point = p;
                this.DataContext = this.Point;

                device.LnsStringCommon.AddToUpdateList(this.Point.ProgramaticName);
                // The name changer edits the point's NvName property, whose setter logs the change
                // and renames the variable on the device.
                ucSnvtNameChanger.Initialize(ref this.device, this.Point, "NvName");
            } catch {
            }
        }

        void Device_VariableUpdateComplete(object sender, System.EventArgs e) {
            Point?.OnPropertyChange("Value");
        }

        private void netVal_SnvtButtonClicked(object sender, System.EventArgs e) {
            if (this.device != null && this.Point != null) {
                ucSnvtChanger u = new ucSnvtChanger();
                // Opens the type changer in a modal window for the current point's programmatic
                // name.
                u.Initialize(ref this.device, this.Point.ProgramaticName, null, false);
                new cNewWindow().NewModalWindow(this, u, "Network Variable Type Changer");
            }
        }
    }
}
