/*
 * Shows setpoint reset types in a combo box and keeps its selection in sync with the bindable
 * ValueBinding property. On Loaded it looks up the active device, fills the list and selects the
 * bound value. A selection is mapped back to a reset type and written to ValueBinding, whose
 * change callback reselects the matching item; the holdUpdate flag keeps selections made by code
 * from raising SelectionChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls.CustomComboBox
{
    /// <summary>
    /// Interaction logic for ucResetType.xaml
    /// </summary>
    public partial class ucResetType : UserControl
    {
        #region Private Member Variables

        /// <summary>
        /// Active device, or null if the lookup in UserControl_Loaded throws; null makes FillBox
        /// list every type.
        /// </summary>
        private WELVOBEX.cQ1Device dev;
        /// <summary>
        /// Used only for its enumDisplayArray table: column 0 holds the text shown in cmb, column 1
        /// the name passed to the RESET_TYPES constructor.
        /// </summary>
        private WELVOBEX.cSetpointReset.RESET_TYPES types = new WELVOBEX.cSetpointReset.RESET_TYPES("RESET_NONE");
        /// <summary>
        /// Starts true so the first selection change raises no SelectionChanged;
        /// cmb_SelectionChanged clears it and the Value setter sets it again.
        /// </summary>
        private bool holdUpdate = true;
        /// <summary>
        /// True while FillBox clears the items, so that clearing does not write to ValueBinding.
        /// </summary>
        private bool filling;
     
        /// <summary>
        /// Registered under the name ValueBinding with RESET_NONE as default; changes are pushed
        /// through ValuePropertyCallback into the Value setter.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register("ValueBinding",
                                    typeof(WELVOBEX.cSetpointReset.RESET_TYPES),
                                    typeof(ucResetType),
                                    new FrameworkPropertyMetadata(new WELVOBEX.cSetpointReset.RESET_TYPES("RESET_NONE"),
                                                                  ValuePropertyCallback));

        #endregion

        #region Constructors

        public ucResetType()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        public WELVOBEX.cSetpointReset.RESET_TYPES ValueBinding
        {
            get { return (WELVOBEX.cSetpointReset.RESET_TYPES)this.GetValue(ValueProperty); }
            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        private static void ValuePropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            var control = (ucResetType)controlInstance;
            control.Value = (WELVOBEX.cSetpointReset.RESET_TYPES)args.NewValue;
        }

        /// <summary>
        /// Refills cmb with display strings: for a VAV program type only the four listed names are
        /// kept, otherwise every table row.
        /// </summary>
        private void FillBox()
        {
            filling = true;
            cmb.Items.Clear();
            filling = false;

            for (int i = 0; i < types.enumDisplayArray.GetLength(0); i++)
            {

                if (dev != null && dev.WhatProgramType == FB_NAMES.VAV)
                {
                    if ((types.enumDisplayArray[i, 1] == "RESET_NONE")
                        || (types.enumDisplayArray[i, 1] == "RESET_BY_BOX_LOAD")
                        || (types.enumDisplayArray[i, 1] == "RESET_BY_SPACE_TEMP")
                        || (types.enumDisplayArray[i, 1] == "RESET_BY_SPACE_RH"))
                    {
                        cmb.Items.Add(types.enumDisplayArray[i, 0]);

                    }
                }
                else
                {
                    cmb.Items.Add(types.enumDisplayArray[i, 0]);
                }
            }
        }

        public WELVOBEX.cSetpointReset.RESET_TYPES Value
        {
            // Scans the table for the row whose display text equals the selected item and builds a
            // type from that row's name; nothing selected or no match yields RESET_NONE.
            get
            {

                for (int i = 0; i < types.enumDisplayArray.GetLength(0); i++)
                {
                    if (cmb.SelectedItem != null && cmb.SelectedItem.ToString() == types.enumDisplayArray[i, 0])
                    {
                       
                        return new WELVOBEX.cSetpointReset.RESET_TYPES(types.enumDisplayArray[i, 1]);
                    }

                }

                return new WELVOBEX.cSetpointReset.RESET_TYPES("RESET_NONE");
            }
            set
            {

                // Marks the coming SelectedIndex change as made by code; if no item matches, the
                // flag stays true until the next selection change.
                holdUpdate = true;
    
                for (int i = 0; i < cmb.Items.Count; i++)
                {
                    try
                    {
                        // Case-insensitive match on DisplayName; a non-string item or a null name
                        // throws and the catch skips it.
                        if ((cmb.Items.GetItemAt(i) as string).ToLower() == value.DisplayName.ToLower())
                        {
           
                            cmb.SelectedIndex = i;
                            break;
                        }
                    }
                    catch { }

                }
			

            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Items are only added on Loaded; the bound value is applied again once they are filled.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                dev = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            }
            catch
            {

            }
            FillBox();
            // Reapplies the bound value now that cmb has items; a value set before Loaded found
            // nothing to select.
            Value = ValueBinding;

    
        }

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Writes the new selection back to ValueBinding, which calls ValuePropertyCallback and
        /// sets Value again; holdUpdate is read before that re-entry sets it to true.
        /// </summary>
        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (filling)
                return;

            bool hold = holdUpdate;
            ValueBinding = Value;

            if (SelectionChanged != null && hold == false)
            {
                SelectionChanged(this, null);
            }

            // Lets later selections, such as the user's, raise SelectionChanged.
            holdUpdate = false;

        }
		#endregion

    }
}
