/*
 * A user control that lets the user pick, download and clear the assignment of one IO point of the
 * active device: an input, digital or analog output, option board, Modbus point or P1 point.
 * Initialize stores the point's type and index, and UserControl_Loaded later uses them to fetch
 * the device and wire two references: the physical point (IOReference) and the selector that owns
 * the assignment list (SelectorReference). Most calls on these references go through reflection by
 * member name, and each wraps its call in a catch that returns a fallback. The Download and Clear
 * handlers ask questions through message boxes, then run UpdateIO on a BackgroundWorker behind a
 * progress window. After that work finishes they update the selector and raise PropertyChanged for
 * IsAssigned and DisplayName.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfDock;
using LnsCommon;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls.CustomComboBox;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using WPF_ControlLibrary;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucAssignment.xaml
    /// </summary>
    public partial class ucAssignment : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Set in UserControl_Loaded. Loaded skips its whole setup once this is non-null. UpdateIO,
        /// ClearCustomAssignmentName and the button handlers dereference it.
        /// </summary>
        private cQ1Device device;

        //This is the function to do something when the detail button is pressed
        public static readonly DependencyProperty detailButton =
         DependencyProperty.Register(
         "DetailFunctionCall",     // Name of the property used in all the Bindings.
         typeof(Func<bool>), // Type of the property
         typeof(ucAssignment),   // Type of the owner of the DependencyProperty
         new UIPropertyMetadata());

        /// <summary>
        /// btnDetails_Click invokes this with the control itself as its argument and ignores the
        /// bool result. If it is left null, the Details button does nothing.
        /// </summary>
        public Func<object, bool> DetailFunctionCall;

        /// <summary>
        /// Chooses which device collection, selector and assignment item type are used in Loaded,
        /// UpdateIO, MakeAssignmentItem and DisplayName.
        /// </summary>
        public IO_TYPE IoType { get; set; }

        /// <summary>
        /// The device's point object for this IoType, or null for P1 points. CurrentAssignmentName
        /// reads its Assignment property by reflection.
        /// </summary>
        private object IOReference
        {
            get;
            set;
        }
        /// <summary>
        /// The selector whose methods (SetAsAssigned, ConvertNameToIndex and others) are called by
        /// name. If it is null or lacks a method, the call throws and the surrounding catch
        /// supplies the fallback.
        /// </summary>
        private object SelectorReference
        {
            get;
            set;
        }
        /// <summary>
        /// Zero-based position in the device collection chosen by IoType. UpdateIO and the
        /// option-board branch of Loaded don't use it for OPTION_BOARD.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        public string DisplayName
        {
            get
            {
                // The selector method depends on IoType: outputs pass index, type and true; the
                // option board passes no arguments; every other type passes index and true. Any
                // failure along the chain returns "Unknown", for example for P1 points, whose
                // SelectorReference is null.
                try
                {
                    if (IoType == IO_TYPE.ANALOG_OUT || IoType == IO_TYPE.DIGITAL_OUT)
                    {
                        return
                            SelectorReference.GetType()
                                .GetMethod("ReturnAssignmentDisplayByOutputIndexAndType")
                                .Invoke(SelectorReference, new object[] { Index, IoType, true })
                                .ToString();
                    }
                    else if (IoType == IO_TYPE.OPTION_BOARD)
                    {
                        return
                            SelectorReference.GetType()
                                .GetMethod("ReturnAssignmentDisplay")
                                .Invoke(SelectorReference, null)
                                .ToString();
                    }
                    else
                    {
                        return
                            SelectorReference.GetType()
                                .GetMethod("ReturnAssignmentDisplayByIONumber")
                                .Invoke(SelectorReference, new object[] { Index, true })
                                .ToString();
                    }
                }
                catch
                {
                    return "Unknown";
                }
            }
        }

        public bool IsAssigned
        {
            get
            {
                try
                {
                    // Compares the point's current name with the selector's not-assigned name. If
                    // both reads fail, each falls back to the same value, so the point reads as
                    // not assigned.
                    return CurrentAssignmentName != NotAssignedName;
                }
                catch
                {
                    return false;
                }
            }
        }

        public string CurrentAssignmentName
        {
            get
            {
                try
                {
                    // Reads the point's Assignment property by reflection and turns it into text.
                    // It reads the device point, not the combo box, so it still holds the old name
                    // until UpdateIO changes the point.
                    return IOReference.GetType().GetProperty("Assignment").GetValue(IOReference, null).ToString();
                }
                catch
                {
                    return "";
                }
            }
        }

        public string NotAssignedName
        {
            get
            {
                try
                {
                    return SelectorReference.GetType()
                                .GetProperty("NotAssignedName")
                                .GetValue(SelectorReference, null)
                                .ToString();
                }
                catch
                {
                    return "";
                }
            }
        }

        public string SelectedItemName
        {
            get
            {
                try
                {
                    // Reads the Name property of the selected combo item. With no selection it
                    // falls back to NotAssignedName, which btnDwnload_Click treats as picking
                    // nothing.
                    return cbComboBx.SelectedItem.GetType().GetProperty("Name").GetValue(cbComboBx.SelectedItem, null).ToString();
                }
                catch
                {
                    return NotAssignedName;
                }
            }
        }
        #endregion

        #region Constructor
        public ucAssignment()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only stores the values. Call it before the control loads, since UserControl_Loaded reads
        /// both to pick the device point and the selector.
        /// </summary>
        public void Initialize(IO_TYPE type, int indx)
        {
            IoType = type;
            Index = indx;

        }

        /// <summary>
        /// Runs on the BackgroundWorker thread and writes the chosen assignment item to the device
        /// point. Inputs and Modbus points use "as" casts, so a mismatched item is passed as null.
        /// Outputs use direct casts, and the option board dereferences the item. Any exception
        /// those raise reaches RunWorkerCompleted as evt.Error. P1 point types match no case and
        /// change nothing.
        /// </summary>
        private void UpdateIO(bool defaultValues, Object item)
        {
            switch (IoType)
            {
                case IO_TYPE.INPUT:
                    device.PhysicalInputs[Index].SetAssignment(item as InputAssignment, defaultValues);
                    break;
                case IO_TYPE.DIGITAL_OUT:
                    device.PhysicalDigitalOutputs[Index].SetAssignment((OutputAssignment)item, defaultValues);
                    break;
                case IO_TYPE.ANALOG_OUT:
                    device.PhysicalAnalogOutputs[Index].SetAssignment((OutputAssignment)item, defaultValues);
                    break;
                case IO_TYPE.OPTION_BOARD:
                    device.PhysicalOptionBoard.Assignment = (item as OptionBoardAssignment).Name;
                    break;
                case IO_TYPE.MODBUS_POINT:
                    device.ModbusPoints[Index].SetAssignment(item as ModbusPointAssignment, defaultValues);
                    break;
            }
        }

        /// <summary>
        /// Tells the selector that the selected name is now in use. Called only after a download
        /// finishes without error; failures are ignored.
        /// </summary>
        private void SetAsAssigned()
        {
            try
            {
                SelectorReference.GetType()
                    .GetMethod("SetAsAssigned")
                    .Invoke(SelectorReference, new object[] { SelectedItemName });
            }
            catch { }
        }

        /// <summary>
        /// Frees the point's current assignment name on the selector. btnClear_Click calls it
        /// before UpdateIO, while the point still holds the old name.
        /// </summary>
        private void ClearAsAssigned()
        {
            try
            {
                SelectorReference.GetType()
                    .GetMethod("ClearAsAssigned")
                    .Invoke(SelectorReference, new object[] { CurrentAssignmentName });
            }
            catch { }
        }

        /// <summary>
        /// Asks the selector for the list position of the not-assigned name and selects it.
        /// MakeAssignmentItem then builds the item that clearing writes to the point.
        /// </summary>
        private void SetComboBoxToNotAssignmentIndex()
        {
            try
            {
                cbComboBx.SelectedIndex =
                   Convert.ToInt32(SelectorReference.GetType().GetMethod("ConvertNameToIndex").Invoke(SelectorReference, new object[] { NotAssignedName }));
            }
            catch { }
        }
        /// <summary>
        /// Moves the combo box to the point's current assignment. Runs on load and on every
        /// assignment-list change, because a change can shift item positions.
        /// </summary>
        private void SetComboBoxToAssignmentIndex()
        {
            try
            {
                cbComboBx.SelectedIndex = Convert.ToInt32(SelectorReference.GetType().GetMethod("ConvertNameToIndex").Invoke(SelectorReference, new object[] { CurrentAssignmentName }));
            }
            catch { }
        }
        /// <summary>
        /// For example, on a device that is not Q2, digital output index 5 (5 &lt; 8) has its
        /// custom display name cleared while index 9 does not. On Q2 the limits are 16 for digital
        /// and 15 for analog outputs.
        /// </summary>
        private void ClearCustomAssignmentName()
        {
            try
            {
                // only clear analog and 8-16 digital outputs so that they go back to their default value
                if (IoType == IO_TYPE.DIGITAL_OUT && Index < (device.LnsStringCommon.IsQ2 ? 16 : 8) ||
                    IoType == IO_TYPE.ANALOG_OUT && Index < (device.LnsStringCommon.IsQ2 ? 15 : 7))
                {
                    SelectorReference.GetType()
                        .GetMethod("ClearCustomAssignmentDisplayNameByIONumber")
                        .Invoke(SelectorReference, new object[] { Index });
                }
            }
            catch { }
        }

        /// <summary>
        /// Casts the selected combo item to the type UpdateIO expects for this IoType. A missing or
        /// mismatched selection gives null, and P1 point types always give null.
        /// </summary>
        private object MakeAssignmentItem()
        {
            object item = null;
            switch (IoType)
            {
                case IO_TYPE.INPUT:
                    item = cbComboBx.SelectedItem as InputAssignment;
                    break;
                case IO_TYPE.DIGITAL_OUT:
                    item = cbComboBx.SelectedItem as OutputAssignment;
                    break;
                case IO_TYPE.ANALOG_OUT:
                    item = cbComboBx.SelectedItem as OutputAssignment;
                    break;
                case IO_TYPE.OPTION_BOARD:
                    item = cbComboBx.SelectedItem as OptionBoardAssignment;
                    break;
                case IO_TYPE.MODBUS_POINT:
                    item = cbComboBx.SelectedItem as ModbusPointAssignment;
                    break;
            }
            return item;
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Defaults to true, and the callback below runs whenever the value changes.
        /// </summary>
        public static readonly DependencyProperty ShowBorderProperty =
            DependencyProperty.Register("ShowBorder", typeof(bool), typeof(ucAssignment), new UIPropertyMetadata(true, ShowBorderPropertyCallback));

        public bool ShowBorder
        {
            get { return (bool)GetValue(ShowBorderProperty); }
            set { SetValue(ShowBorderProperty, value); }
        }

        static void ShowBorderPropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucAssignment thisControl = (ucAssignment)controlInstance;
            try
            {
                // True gives no border; false gives a 1-unit line along the top edge only.
                thisControl.rootBorder.BorderThickness = (bool)args.NewValue == true ? new Thickness(0) : new Thickness(0, 1, 0, 0);
            }
            catch { }

        }
        #endregion

        #region Events Handling
        /// <summary>
        /// Bindings on IsAssigned and DisplayName rely on this event, because those getters compute
        /// their values each time and have no setter that could raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Control Button Events
        private void btnDetails_Click(object sender, RoutedEventArgs e)
        {
            if (DetailFunctionCall != null)
            {
                // The control itself is passed so the callback can read its IoType, Index and
                // names.
                DetailFunctionCall(this);
            }
        }
        private void btnDwnload_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the click does nothing at all.
            if (cbComboBx.SelectedItem != null)
            {
                // Picking the not-assigned entry is refused with a message; clearing goes through
                // btnClear_Click instead.
                if (SelectedItemName != NotAssignedName)
                {
                    // Defaults to using default values. Only inputs and Modbus points are asked
                    // about it, and XLV3 analog outputs force it to false.
                    bool defaults = true;
                    // Only even-indexed digital outputs (index 0, 2, ...) and non-XLV3 analog
                    // outputs are asked about it. Other types leave the item's output flags
                    // untouched.
                    bool digital = true;
                    bool twoToTen = true;
                    var item = MakeAssignmentItem();
                    // For inputs the question is skipped when the selected InputAssignment forbids
                    // user changes, so the defaults stay true.
                    if (IoType == IO_TYPE.INPUT || IoType == IO_TYPE.MODBUS_POINT)
                    {
                        bool allowChanges = true;
                        if (item is InputAssignment && !(item as InputAssignment).AllowUserChanges)
                        {
                            allowChanges = false;
                        }
                        if (allowChanges)
                        {
                            //asks if you if you want to use the default values after you press download
                            defaults =
                                new CustomMessageBox().Show("Do you want to use the default values?",
                                    new[] {"Yes", "No"}, "Auto Configure") == CustomMessageBoxResult.BUTTON1;
                        }
                    }
                    else if (IoType == IO_TYPE.DIGITAL_OUT && Index % 2 == 0)
                    {
                        //asks if you if you want to use the analog display as a digital output after you press download
                        digital =
                            new CustomMessageBox().Show("Do you want this to be a digital type output?",
                                new[] { "Yes", "No" }, "Auto Configure") == CustomMessageBoxResult.BUTTON1;
                        (item as OutputAssignment).IsFloating = !digital;
                        (item as OutputAssignment).UseAsDigital = digital;
                    }
                    else if (IoType == IO_TYPE.ANALOG_OUT)
                    {
                        // On XLV3 program types no question is asked: the item keeps its own flags
                        // and default values are not applied.
                        if (device.WhatProgramType != FB_NAMES.XLV3)
                        {
                            // The answer is inverted: "Yes" means analog, so digital becomes
                            // false.
                            digital =
                                new CustomMessageBox().Show("Do you want to set this output to be an analog type output?",
                                    new[] { "Yes", "No" }, "Auto Configure") != CustomMessageBoxResult.BUTTON1;

                            // The range is asked only for analog use. BUTTON2 ("2-10vdc") sets
                            // twoToTen to true. For example, answering "Yes" then "0-10vdc" writes
                            // UseAsDigital false and Is2to10 false, while answering "No" keeps
                            // Is2to10 true.
                            if (!digital)
                                twoToTen =
                                    new CustomMessageBox().Show("What signal range would you like?",
                                        new[] { "0-10vdc", "2-10vdc" }, "Auto Configure") == CustomMessageBoxResult.BUTTON2;
                            (item as OutputAssignment).Is2to10 = twoToTen;
                            (item as OutputAssignment).UseAsDigital = digital;
                        }
                        else
                        {
                            defaults = false;
                        }
                    }
                    // The progress window stays open until RunWorkerCompleted closes it, whether
                    // the work succeeded or failed.
                    var progressWindow = new CustomProgressWindow().Show("Setting Values");
                    // The worker is started inside a dispatcher callback, so RunWorkerCompleted is
                    // raised back on the UI thread. That lets it close the window and touch the
                    // selector and bindings.
                    Dispatcher.InvokeAsync((() =>
                    {
                        BackgroundWorker bw = new BackgroundWorker();
                        bw.DoWork += (a, c) =>
                        {
                            // Exceptions thrown here are caught by BackgroundWorker and show up as
                            // evt.Error instead of crashing the UI.
                            UpdateIO(defaults, item);
                        };
                        bw.RunWorkerCompleted += (bwSender, evt) =>
                        {
                            progressWindow.Close();
                            // A failure is reported through the device's event log, and the
                            // selector is not marked as assigned.
                            if (evt.Error != null)
                            {
                                device.UpdateEvents("Updating error " + evt.Error.Message, true);
                            }
                            else
                            {
                                SetAsAssigned();
                            }
                            // Raised on both success and failure so the bindings re-read the
                            // device's actual state.
                            OnPropertyChanged("IsAssigned");
                            OnPropertyChanged("DisplayName");
                        };
                        bw.RunWorkerAsync();
                    }));
                }
                else
                {
                    new CustomMessageBox().Show("The IO is already not assigned? Pick an assignment that will do something.", new[] { "OK" }, "Auto Configure");
                }
            }

        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Declining the first question leaves everything unchanged.
            if (new CustomMessageBox().Show("Do you want to clear this assignment?", new[] { "Yes", "No" }, "Auto Configure") == CustomMessageBoxResult.BUTTON1)
            {
                // The catch only covers the synchronous steps here; errors inside the worker
                // arrive in evt.Error.
                try
                {
                    // Order matters: the old name is freed first, then the combo box moves to the
                    // not-assigned entry, and MakeAssignmentItem turns that entry into the item
                    // UpdateIO writes to the point.
                    ClearAsAssigned();
                    SetComboBoxToNotAssignmentIndex();
                    //asks if you if you want to use the default values
                    bool defaults = new CustomMessageBox().Show("Do you want to go back to default values?", new[] {"Yes", "No"}, "Auto Configure") == CustomMessageBoxResult.BUTTON1;
                    var item = MakeAssignmentItem();
                    var progressWindow = new CustomProgressWindow().Show("Setting Values");
                    Dispatcher.InvokeAsync((() =>
                    {
                        BackgroundWorker bw = new BackgroundWorker();
                        bw.DoWork += (a, c) =>
                        {
                            UpdateIO(defaults, item);
                        };
                        bw.RunWorkerCompleted += (bwSender, evt) =>
                        {
                            progressWindow.Close();
                            if (evt.Error != null)
                            {
                                device.UpdateEvents("Updating error " + evt.Error.Message, true);
                            }
                            else
                            {
                                // Resets the custom display name only after the device update
                                // succeeded.
                                ClearCustomAssignmentName();
                            }
                            OnPropertyChanged("IsAssigned");
                            OnPropertyChanged("DisplayName");
                        };
                        bw.RunWorkerAsync();
                    }));
                }
                catch { }
            }
        }
        #endregion

        #region Loaded
        /// <summary>
        /// Setup runs only while device is null and the parent dock window is selected; otherwise
        /// Loaded does nothing and a later Loaded tries again.
        /// </summary>
        public void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                DockWindow controlParent = (DockWindow)(new cCommon().GetParentDockWindow(this));
                if ((controlParent != null) && (controlParent.IsSelected))
                {
                    try
                    {
                        // The device is stored before the rest of the setup. If a later step
                        // throws, the catch swallows the error and later loads skip setup because
                        // device is already set.
                        device = new cCommon().GetActiveQ1Device(this);
                        rootBorder.DataContext = device;
                        if (!ShowBorder)
                        {
                            rootBorder.BorderThickness = new Thickness(0);
                        }
                        // Wires references, bindings and visible parts for the one point chosen by
                        // IoType and Index.
                        switch (IoType)
                        {
                            case IO_TYPE.INPUT:
                                IOReference = device.PhysicalInputs[Index];
                                SelectorReference = device.PublicInputSelector;
                                // Items is emptied before binding, because WPF throws when
                                // ItemsSource is set on an ItemsControl that still has items.
                                cbComboBx.Items.Clear();
                                cbComboBx.DataContext = device.PublicInputSelector;
                                txtLabel.DataContext = device.PhysicalInputs[Index];
                                slaveDoText.Visibility = Visibility.Collapsed;
                                try
                                {
                                    // Marks the point's existing assignment as in use on the
                                    // selector, so the list reflects what the device already
                                    // holds.
                                    SelectorReference.GetType()
                                        .GetMethod("SetAsAssigned")
                                        .Invoke(SelectorReference,
                                            new object[] { device.PhysicalInputs[Index].Assignment });
                                }
                                catch { }
                                // Keeps the combo selection in step with the point whenever the
                                // selector's list changes.
                                device.PublicInputSelector.AssignmentList.CollectionChanged += AssignmentList_CollectionChanged;
                                break;
                            case IO_TYPE.DIGITAL_OUT:
                                IOReference = device.PhysicalDigitalOutputs[Index];
                                SelectorReference = device.PublicOutputSelector;
                                cbComboBx.Items.Clear();
                                cbComboBx.DataContext = device.PublicOutputSelector;
                                txtLabel.DataContext = device.PhysicalDigitalOutputs[Index];
                                // For example, if DoIsEven holds at Index 3, the note reads "DO 4
                                // is a coupled slave to DO 3." and binds to the point at index 2.
                                if (device.PhysicalDigitalOutputs[Index].DoIsEven)
                                {
                                    slaveDoText.DataContext = device.PhysicalDigitalOutputs[Index - 1];
                                    slaveDoText.Background =
                                        new System.Windows.Media.SolidColorBrush(device.DockColor);
                                    slaveDoText.Content = "DO " + (Index + 1) + " is a coupled slave to DO " + (Index) +
                                                          ".";
                                }
                                else
                                {
                                    slaveDoText.Visibility = Visibility.Collapsed;
                                }
                                device.PublicOutputSelector.AssignmentList.CollectionChanged += AssignmentList_CollectionChanged;
                                break;
                            case IO_TYPE.ANALOG_OUT:
                                IOReference = device.PhysicalAnalogOutputs[Index];
                                SelectorReference = device.PublicOutputSelector;
                                cbComboBx.Items.Clear();
                                // Analog outputs and the option board bind the list directly
                                // through ItemsSource, while the other types set DataContext.
                                cbComboBx.ItemsSource = device.PublicOutputSelector.AssignmentList;
                                txtLabel.DataContext = device.PhysicalAnalogOutputs[Index];
                                slaveDoText.Visibility = Visibility.Collapsed;
                                device.PublicOutputSelector.AssignmentList.CollectionChanged += AssignmentList_CollectionChanged;
                                break;
                            // The option board subscribes to no list changes and hides the Details
                            // button.
                            case IO_TYPE.OPTION_BOARD:
                                IOReference = device.PhysicalOptionBoard;
                                SelectorReference = device.PublicOptionBoardSelector;
                                cbComboBx.Items.Clear();
                                cbComboBx.ItemsSource = device.PublicOptionBoardSelector.AssignmentList;
                                txtLabel.Text = "Sensor Assignment";
                                slaveDoText.Visibility = Visibility.Collapsed;
                                btnDetails.Visibility = Visibility.Collapsed;
                                break;
                            case IO_TYPE.MODBUS_POINT:
                                IOReference = device.ModbusPoints[Index];
                                SelectorReference = device.PublicModbusPointSelector;
                                cbComboBx.Items.Clear();
                                cbComboBx.DataContext = device.PublicModbusPointSelector;
                                txtLabel.DataContext = device.ModbusPoints[Index];
                                // Modbus points keep the picker and Clear button only for AIR_COMP
                                // programs; otherwise their widths are set to zero.
                                if (device.WhatProgramType != FB_NAMES.AIR_COMP)
                                {
                                    cbComboBx.Width = txtDisplay.Width = btnClear.Width = 0;
                                }
                                slaveDoText.Visibility = Visibility.Collapsed;
                                try
                                {
                                    SelectorReference.GetType()
                                        .GetMethod("SetAsAssigned")
                                        .Invoke(SelectorReference,
                                            new object[] { device.ModbusPoints[Index].Assignment });
                                }
                                catch { }
                                device.PublicModbusPointSelector.AssignmentList.CollectionChanged +=
                                    AssignmentList_CollectionChanged;
                                break;
                            case IO_TYPE.P1_INPUT_POINT:
                                // P1 points have no point or selector references, so the
                                // reflection-based getters fall back (DisplayName shows
                                // "Unknown"), and the picker is hidden.
                                IOReference = null;
                                SelectorReference = null;
                                cbComboBx.Items.Clear();
                                txtLabel.DataContext = device.P1InputPoints[Index];
                                cbComboBx.Width = txtDisplay.Width = btnClear.Width = 0;
                                cbComboBx.Visibility = Visibility.Collapsed;
                                slaveDoText.Visibility = Visibility.Collapsed;
                                break;
                            case IO_TYPE.P1_OUTPUT_POINT:
                                IOReference = null;
                                SelectorReference = null;
                                cbComboBx.Items.Clear();
                                txtLabel.DataContext = device.P1OutputPoints[Index];
                                cbComboBx.Width = txtDisplay.Width = btnClear.Width = 0;
                                cbComboBx.Visibility = Visibility.Collapsed;
                                slaveDoText.Visibility = Visibility.Collapsed;
                                break;
                        }
                        // On NBIS program types the picker and Clear button are hidden for every
                        // IO type.
                        if (device.WhatProgramType == FB_NAMES.NBIS_8_8 || device.WhatProgramType == FB_NAMES.NBIS_16)
                        {
                            cbComboBx.Width = txtDisplay.Width = btnClear.Width = 0;
                        }
                        // Selects the current assignment, then refreshes the computed bindings now
                        // that the references exist.
                        SetComboBoxToAssignmentIndex();
                        OnPropertyChanged("IsAssigned");
                        OnPropertyChanged("DisplayName");
                    }
                    catch { }
                }
            }
        }

        #endregion

        private void AssignmentList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Re-selects by name, because adding or removing list items can move the current
            // assignment to a different index.
            SetComboBoxToAssignmentIndex();
        }
        #endregion
    }
}
