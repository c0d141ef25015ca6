using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;
using System.Reflection;
using WpfLnsControlLibrary.Inputs;
using WpfLnsControlLibrary.DigitalOutput;
using WpfLnsControlLibrary.AnalogOutput;
using WpfLnsControlLibrary.OptionBoard;
using com.DradaDor.Lon;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucSNVTName.xaml
    /// </summary>
    public partial class ucSNVTName : UserControl
    {
        #region Fields
        cQ1Device device;
        PropertyInfo nameProperty;
        object variableObject;
        cUiDataModel UI;
        cDoDataModel DO;
        cAoDataModel AO;
        cOptionBoardDataModel opBoard;
        #endregion


        #region Constructors
        public ucSNVTName()
        {
            InitializeComponent();
        }
        #endregion
        #region Publics
        /// <summary>
        /// Intializes the control based on the UI data type point export
        /// </summary>
        public void Initialize(ref cQ1Device q1Device, cUiDataModel ioObject)
        {
            GenericStartup(ref q1Device);
            UI = ioObject;
            VarName = UI.CondOutputName;
        }


        /// <summary>
        /// Intializes the control based on the DO data type point export
        /// </summary>
        public void Initialize(ref cQ1Device q1Device, cDoDataModel ioObject)
        {
            GenericStartup(ref q1Device);
            DO = ioObject;
            if (DO.IsNBIS)
            {
                VarName = DO.NVCommandName;
            }
            else
            {
                VarName = DO.NVOutputName;
            }
        }


        /// <summary>
        /// Intializes the control based on the AO data type point export
        /// </summary>
        public void Initialize(ref cQ1Device q1Device, cAoDataModel ioObject)
        {
            GenericStartup(ref q1Device);
            AO = ioObject;
            if (AO.IsNBIS)
            {
                VarName = AO.NVCommandName;
            }
            else
            {
                VarName = AO.NVOutputName;
            }
        }


        /// <summary>
        /// Intializes the control based on the option board data type point export
        /// </summary>
        public void Initialize(ref cQ1Device q1Device, ref cOptionBoardDataModel ioObject)
        {
            GenericStartup(ref q1Device);
            opBoard = ioObject;
            VarName = opBoard.CondOutputName;
        }


        /// <summary>
        /// Intializes the control based on custom parameters for the given data model object
        /// </summary>
        public void Initialize(ref cQ1Device q1Device, object classModel, string classPropertyName)
        {
            GenericStartup(ref q1Device);
            variableObject = classModel;
            this.nameProperty = classModel.GetType().GetProperty(classPropertyName);
            VarName = nameProperty.GetValue(classModel, null).ToString();
        }
        #endregion

        #region Generic Methods
        private void GenericStartup(ref cQ1Device q1Device)
        {
            // Device is kept for the duplicate-name search and also serves as the binding source
            // for the control.
            rootBorder.DataContext = device = q1Device;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the SNVT name.
        /// </summary>
        /// <value>
        /// The SNVT name.
        /// </value>
        public string VarName
        {
            get
            {
                return _name.Text;
            }
            set
            {
                try
                {
                    // The first three characters are treated as the flow prefix; a null name
                    // throws and leaves the name box empty.
                    string _flow = value.Substring(0, Math.Min(3, value.Length));
                    if ((_flow.ToLower() == "nvi") || (_flow.ToLower() == "nvo"))
                        txtFlow.Content = _flow;
                    else
                        txtFlow.Content = _flow = "";
                    // Only the part after an nvi or nvo prefix is editable; any other name is
                    // shown whole.
                    _name.Text = value.Substring(_flow.Length);
                }
                catch
                {
                    _name.Text = string.Empty;
                }
            }
        }
        #endregion

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Prefix shown in txtFlow plus the edited text; an empty prefix leaves just the typed
            // name.
            string newvarname = txtFlow.Content?.ToString() + _name.Text;

            if (newvarname.Length == 0 || // Can't be empty
                (new WELVOBEX.cCommon().IsNum(newvarname.Substring(0, 1))) || // Can't start with a number
                newvarname.Contains(' ') || // Can't have whitespaces
                newvarname.Contains('.') || // Can't have dots
                newvarname.Contains('/') || // Can't have forward slash
                newvarname.Contains('\\') || // Can't have back slash
                newvarname.Contains(':') || // Can't have colon
                newvarname.Contains(',')) // Can't have comma
            {
                System.Windows.MessageBox.Show("Variable names cannot start with a number or contain any of the illegal characters forward slash(/), back slash(\\), dot(.), colon(:), comma(,), and whitespace( ).", "NV Name Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Both nvo and nvi forms are searched so the new name cannot clash with either
            // direction, whatever prefix is shown.
            var searchstring = "nvo" + _name.Text;
            // The search also matches the variable being edited, so resubmitting an unchanged name
            // is rejected as already existing.
            foreach (cLnsVariable _lnsVar in device.LnsStringCommon.LnsNetworkVariables)
            {
                if (searchstring.Equals(_lnsVar.VariableName))
                {
                    System.Windows.MessageBox.Show("Variable name already exist. Rename and try again", "NV Name Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            searchstring = "nvi" + _name.Text;
            foreach (cLnsVariable _lnsVar in device.LnsStringCommon.LnsNetworkVariables)
            {
                if (searchstring.Equals(_lnsVar.VariableName))
                {
                    System.Windows.MessageBox.Show("Variable name already exist. Rename and try again", "NV Name Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            // Only one model is expected to be set; checks run in a fixed order and the first
            // non-null one receives the name.
            if (UI != null)
            {
                // Single-name models get the name with whatever prefix was displayed, possibly
                // none.
                UI.CondOutputName = newvarname;
                return;
            }
            if (DO != null)
            {
                // Command and output names are both rewritten from one base name, whichever one
                // was shown for editing.
                DO.NVCommandName = "nvi" + _name.Text;
                DO.NVOutputName = "nvo" + _name.Text;
                return;
            }
            if (AO != null)
            {
                AO.NVCommandName = "nvi" + _name.Text;
                AO.NVOutputName = "nvo" + _name.Text;
                return;
            }
            if (opBoard != null)
            {
                opBoard.CondOutputName = newvarname;
                return;
            }
            // For the reflection path the stored name's current prefix decides direction; anything
            // not starting with nvi becomes nvo.
            if(nameProperty != null)
            {
                string _currName = nameProperty.GetValue(variableObject, null).ToString();
                if(_currName.StartsWith("nvi"))
                {
                    nameProperty.SetValue(variableObject, "nvi" + _name.Text, null);
                }
                else
                {
                    nameProperty.SetValue(variableObject, "nvo" + _name.Text, null);
                }
            }
        }
    }
}
