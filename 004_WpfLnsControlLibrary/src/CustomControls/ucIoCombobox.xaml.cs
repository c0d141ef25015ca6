/*
 * Presents a drop-down of I/O points whose entries are rebuilt from three per-channel availability
 * arrays and two mode flags, always starting with a "Network" entry. FillBox runs at construction
 * and whenever GoodUI, GoodDO or GoodAO is assigned, so the mode flags must be set before the
 * arrays for the list to reflect them. Value converts between the selected label and an IO_TO_REG
 * member: it parses the label's first and third words, and maps back by rebuilding the label and
 * looking it up in the items. Each selection change of the inner combo box is re-raised as the
 * bubbling ChangedSelection routed event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logique pour ucIoCombobox.xaml
    /// </summary>
    public partial class ucIoCombobox : UserControl
    {
        /// <summary>
        /// Entry i being true makes universal input i+1 selectable; a null array adds none.
        /// </summary>
        private bool[] _goodUI;

        private bool[] _goodDO;

        private bool[] _goodAO;

        /// <summary>
        /// When true, inputs are left out of the list and outputs are listed.
        /// </summary>
        private bool _isOutput;

        /// <summary>
        /// When true, outputs are listed as well; inputs still appear unless IsOutput is also true.
        /// </summary>
        private bool _isBothIO;

        public ucIoCombobox()
        {
            InitializeComponent();
            // The list is built while all arrays are still null, so only "Network" exists and
            // index 0 selects it.
            FillBox();
            cmb.SelectedIndex = 0;
        }

        private void FillBox()
        {
            // Clearing drops the current selection, so assigning any array loses what the user had
            // picked.
            cmb.Items.Clear();
            cmb.Items.Add("Network");

            // Labels are 1-based: with _goodUI = {true, false, true} this adds "Unv Input 1" and
            // "Unv Input 3".
            if (_isOutput == false && _goodUI != null)
            {
                for (int i = 0; i < _goodUI.Length; i++)
                {
                    if (_goodUI[i])
                        cmb.Items.Add("Unv Input " + (i + 1).ToString());
                }
            }
            // Outputs appear with IsBothIO or IsOutput; with both flags false only inputs follow
            // "Network".
            if ((_isBothIO == true) || (_isOutput == true))
            {
                if (_goodDO != null)
                {
                    for (int i = 0; i < _goodDO.Length; i++)
                    {
                        if (_goodDO[i])
                            cmb.Items.Add("Dig Output " + (i + 1).ToString());
                    }
                }
                if (_goodAO != null)
                {
                    for (int i = 0; i < _goodAO.Length; i++)
                    {
                        if (_goodAO[i])
                            cmb.Items.Add("Ang Output " + (i + 1).ToString());
                    }
                }
            }
        }

        public bool[] GoodUI
        {
            get { return _goodUI; }
            set 
            {
                _goodUI = value;
                FillBox();
            }
        }

        public bool[] GoodDO
        {
            get { return _goodDO; }
            set 
            {
                _goodDO = value;
                FillBox();
            }
        }

        public bool[] GoodAO
        {
            get { return _goodAO; }
            set
            {
                _goodAO = value;
                FillBox();
            }
        }

        /// <summary>
        /// Setting this does not rebuild the list; it only takes effect at the next array
        /// assignment.
        /// </summary>
        public bool IsOutput
        {
            get { return _isOutput; }
            set { _isOutput = value; }
        }

        public bool IsBothIO
        {
            get { return _isBothIO; }
            set { _isBothIO = value; }
        }

        /// <summary>
        /// The getter reads the label's first word as the kind and its third word as the number;
        /// e.g. "Dig Output 5" gives "Dig" and "5", which maps to DO5.
        /// </summary>
        public IO_TO_REG Value
        {
            get
            {
                //Return the register Nr
                string cmbVal = cmb.SelectedItem as string; ;
                string cmbVal1 = string.Empty;
                // A null selection or the one-word "Network" label makes Split or the [2] index
                // throw, and both are answered with NETWORK.
                try
                {
                    cmbVal1 = cmbVal.Split(Convert.ToChar(" "))[0];
                    cmbVal = cmbVal.Split(Convert.ToChar(" "))[2];
                }
                catch
                {
                    //it is Network
                    return IO_TO_REG.NETWORK;
                }
                switch (cmbVal)
                {
                    case "1":
                        if (cmbVal1.Contains("Unv"))
                            return IO_TO_REG.UI1;
                        else if (cmbVal1.Contains("Dig"))
                            return IO_TO_REG.DO1;
                        else
                            return IO_TO_REG.AO1;
                    case "2":
                        if (cmbVal1.Contains("Unv"))
                            return IO_TO_REG.UI2;
                        else if (cmbVal1.Contains("Dig"))
                            return IO_TO_REG.DO2;
                        else
                            return IO_TO_REG.AO2;
                    case "3":
                        if (cmbVal1.Contains("Unv"))
                            return IO_TO_REG.UI3;
                        else if (cmbVal1.Contains("Dig"))
                            return IO_TO_REG.DO3;
                        else
                            return IO_TO_REG.AO3;
                    case "4":
                        if (cmbVal1.Contains("Unv"))
                            return IO_TO_REG.UI4;
                        else if (cmbVal1.Contains("Dig"))
                            return IO_TO_REG.DO4;
                        else
                            return IO_TO_REG.AO4;
                    // From 5 upward only a "Dig" prefix gives an output and any other prefix maps
                    // to a universal input; 9 to 12 always map to inputs.
                    case "5":
                        if (cmbVal1.Contains("Dig"))//there is no analog on digi
                            return IO_TO_REG.DO5;
                        else
                            return IO_TO_REG.UI5;
                    case "6":
                        if (cmbVal1.Contains("Dig"))
                            return IO_TO_REG.DO6;
                        else
                            return IO_TO_REG.UI6;
                    case "7":
                        if (cmbVal1.Contains("Dig"))
                            return IO_TO_REG.DO7;
                        else
                            return IO_TO_REG.UI7;
                    case "8":
                        if (cmbVal1.Contains("Dig"))
                            return IO_TO_REG.DO8;
                        else
                            return IO_TO_REG.UI8;
                    case "9":
                        return IO_TO_REG.UI9;
                    case "10":
                        return IO_TO_REG.UI10;
                    case "11":
                        return IO_TO_REG.UI11;
                    case "12":
                        return IO_TO_REG.UI12;
                    default:
                        return IO_TO_REG.NETWORK;
                }
            }
            set
            {
                string index = string.Empty;
                string inOut = string.Empty;
                // Inputs use the enum's integer value as the label number, analog outputs subtract
                // 28 and all other members subtract 20, so the enum numbering must turn each
                // member into the same 1-based number FillBox wrote.
                switch (value)
                {
                    case IO_TO_REG.NETWORK:
                        cmb.SelectedIndex = 0;
                        return;
                    case IO_TO_REG.UI1:
                    case IO_TO_REG.UI2:
                    case IO_TO_REG.UI3:
                    case IO_TO_REG.UI4:
                    case IO_TO_REG.UI5:
                    case IO_TO_REG.UI6:
                    case IO_TO_REG.UI7:
                    case IO_TO_REG.UI8:
                    case IO_TO_REG.UI9:
                    case IO_TO_REG.UI10:
                    case IO_TO_REG.UI11:
                    case IO_TO_REG.UI12:
                        inOut = "Unv Input";
                        index = Convert.ToInt32(value).ToString();
                        break;
                    case IO_TO_REG.AO1:
                    case IO_TO_REG.AO2:
                    case IO_TO_REG.AO3:
                    case IO_TO_REG.AO4:
                        inOut = "Ang Output";
                        index = (Convert.ToInt32(value) - 28).ToString();
                        break;
                    default:
                        inOut = "Dig Output";
                        index = (Convert.ToInt32(value) - 20).ToString();
                        break;
                }
                // If that label is not in the list, IndexOf returns -1, which leaves the combo box
                // with no selection.
                cmb.SelectedIndex = cmb.Items.IndexOf(inOut + " " + index);
            }
        }

        #region Changed Selection Event

        /// <summary>
        /// Registered once for the type with bubbling routing, so ancestor elements can handle it
        /// for any instance.
        /// </summary>
        public static readonly RoutedEvent ChangedSelectionEvent = EventManager.RegisterRoutedEvent("ChangedSelection",
                                       RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                                       typeof(ucIoCombobox));

        // Provide CLR accessors for the event
        public event RoutedEventHandler ChangedSelection
        {
            add { AddHandler(ChangedSelectionEvent, value); }
            remove { RemoveHandler(ChangedSelectionEvent, value); }
        }

        // This method raises the ChangedSelection event
        private void RaiseChangedSelectionEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ChangedSelectionEvent);
            RaiseEvent(newEventArgs);
        }
        #endregion

        /// <summary>
        /// Any selection change that reaches this handler, programmatic ones included, is passed on
        /// to ChangedSelection listeners.
        /// </summary>
        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseChangedSelectionEvent();
        }
    }
}
