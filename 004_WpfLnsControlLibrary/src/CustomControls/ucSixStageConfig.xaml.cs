/*
 * Binds a six-stage configuration view to a SixStageV2Updater created from the active device and a
 * variable name. SetUpdater runs whenever the device or VarName is assigned and creates the
 * updater only once both a device and a name are available. The device is fetched at
 * ApplicationIdle priority after Loaded. The control also toggles a child grid and opens help.
 */
using WELVOBEX;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlraRel;
using WpfLnsControlLibrary.CustomControls.CustomWindows;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucSixStageConfig.xaml
    /// </summary>
    public partial class ucSixStageConfig : UserControl
    {

        public static readonly DependencyProperty VariableNameProperty = DependencyProperty.Register("VariableName", typeof(string), typeof(ucSixStageConfig), new UIPropertyMetadata(string.Empty));

        public string VariableName
        {
            get { return (string)GetValue(VariableNameProperty); }
            set { SetValue(VariableNameProperty, value); }
        }

        cQ1Device dev;
        string _VariableName;
        SixStageV2Updater updater;

        private cQ1Device device
        {
            set
            {
                this.dev = value;
                SetUpdater();
            }
        }
        public string VarName
        {
            set
            {
                this._VariableName = value;
                SetUpdater();
            }
        }

        private void SetUpdater()
        {
            var name = _VariableName;
            // A name given through VarName takes precedence; the VariableName dependency property
            // is used only when VarName is null or empty.
            if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(VariableName))
            {
                name = VariableName;
            }
            // When neither name was ever set, name stays null and no updater is created; each
            // successful call replaces the previous updater and DataContext.
            if (dev != null && name != null)
            {
                updater = new SixStageV2Updater(dev, name);
                this.DataContext = updater;
            }
        }

        public ucSixStageConfig()
        {
            InitializeComponent();
            // Each entry of the stage type collection is passed to stageType.ComboBoxItems in
            // turn.
            foreach(var x in new cSixStageParmeters.StageTypesCollection())
            {
                this.stageType.ComboBoxItems = x;
            }
            this.stageType.DisplayMemberPath = "DisplayName";

        }


        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            // The button text follows the result of ContainerDoubleAnimation: "Close" when it
            // returns true, "Open" otherwise.
            if (new cAnimateContainer().ContainerDoubleAnimation(childGrid))
            {
                (sender as ucDataPointControlButtonOnly).ButtonContent = "Close";
            }
            else
            {
                (sender as ucDataPointControlButtonOnly).ButtonContent = "Open";
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => { device = new cCommon().GetActiveQ1Device(this); }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private void ucButton_Click(object sender, RoutedEventArgs e)
        {
            // Tries the remote help page and the local SixStage.pdf in the settings directory; a
            // false result shows an error box with a single OK button.
            if (!new alraRel().OpenHelp("http://www.helpdesk.example/Support/KnowledgeBase/KB0002EN.aspx", cDirectoryInformation.SettingsDirectory + "SixStage.pdf"))
            {
                CustomMessageBox customMessageBox = new CustomMessageBox(null, TextAlignment.Center);

                string myString = "Remote and local help are not working at this time.";

                string[] buttons = { "OK" };
                customMessageBox.Show(myString, buttons, "Error with Help");
            }
        }
    }

}
