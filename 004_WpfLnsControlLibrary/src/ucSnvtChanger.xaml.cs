/*
 * Lets the user change the type of a network variable, and optionally a paired one, by picking a
 * type name read from lns_c.SNVT_list. Initialize stores the device and names, shows the current
 * type, fills the list and preselects that type. If the type is not in the preferred list and
 * forcePrefered is false, it unchecks the preferred filter and retries with the full list.
 * btnChangeType_Click applies the selected name and id to the first variable and then the second,
 * stopping with a message box at the first failure. On success it logs the change, raises
 * SaveAndCloseButtonClicked and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucSnvtChanger.xaml
    /// </summary>
    public partial class ucSnvtChanger : UserControl
    {
        public WELVOBEX.cQ1Device device;
        public event EventHandler SaveAndCloseButtonClicked;
        private string nvName;
        /// <summary>
        /// Stays empty unless the two-name overload is used; empty means there is no paired
        /// variable to update.
        /// </summary>
        private string nvName2;
        /// <summary>
        /// When null or empty, the preferred filter falls back to entries whose byte attribute is
        /// "2".
        /// </summary>
        public List<string> DefinedPerferedListOfSNVTNames;
        /// <summary>
        /// Shown for a failed update of either variable.
        /// </summary>
        private string errorMessage;
        private com.DradaDor.Lon.cCommon lonC;

        public ucSnvtChanger()
        {
            nvName = string.Empty;
            nvName2 = string.Empty;
            lonC = new com.DradaDor.Lon.cCommon();
            errorMessage = "The type did not successfully change. The change may be blocked by being bound or part of a monitoring set";
            InitializeComponent();
        }

        public void Initialize(ref WELVOBEX.cQ1Device dev, string nvName, List<string> perferedSNVTs = null, bool forcePrefered = false)
        {
            try
            {
                device = dev;
                this.nvName = nvName;
            }
            catch
            {
            }
            try
            {
                txtNvName.Text = nvName;
                // If the lookup throws, for example because device is null, both boxes show
                // "NULL", and preSelect can then only match an item named null.
                txtNvType.Text = device.LnsStringCommon.GetNetworkVariable(nvName).TypeName;
            }
            catch
            {
                txtNvName.Text = txtNvType.Text = "NULL";
            }
            if (perferedSNVTs != null)
            {
                // A null argument leaves any previously assigned list in place.
                DefinedPerferedListOfSNVTNames = perferedSNVTs;
            }
            getListItems();
            // preSelect matches against txtNvType, so it relies on the type text set just above.
            if (!preSelect())
            {
                if (!forcePrefered)
                {
                    chkPerf.IsChecked = false;
                    this.getListItems();
                    preSelect();
                }
            }
        }

        public void Initialize(ref WELVOBEX.cQ1Device dev, string nvName, string nvName2, List<string> perferedSNVTs = null, bool forcePrefered = false)
        {
            try
            {
                device = dev;
                this.nvName = nvName;
                this.nvName2 = nvName2;
            }
            catch
            {
            }
            try
            {
                txtNvName.Text = nvName;
                // This overload reads the type through lonC and keeps the part after the first
                // '^'; a string without '^' throws and falls back to "NULL".
                txtNvType.Text = lonC.GetNetworkVariableType(ref device.AppDevice, nvName).Split(new char[] { '^' })[1];
            }
            catch
            {
                txtNvName.Text = txtNvType.Text = "NULL";
            }
            if (perferedSNVTs != null)
            {
                DefinedPerferedListOfSNVTNames = perferedSNVTs;
            }
            getListItems();
            if (!preSelect())
            {
                if (!forcePrefered)
                {
                    chkPerf.IsChecked = false;
                    this.getListItems();
                    preSelect();
                }
            }
        }

        /// <summary>
        /// oldType is read before any update so the logged event shows both types; the selected
        /// item's DataContext holds the id string, converted to Int16 for the update.
        /// </summary>
        private void btnChangeType_Click(object sender, RoutedEventArgs e)
        {
            // Initialize variables
            string oldType = this.device.LnsStringCommon.GetNetworkVariable(this.nvName).TypeName;
            // if the list box has no item to select
            if (SNVTlist.SelectedItem == null)
            {
                new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center).Show("There is no type selected? Pick a type first.", new string[] { "OK" }, "Type Error");
                return;
            }
            // now move forward to change the nv type
            if (!this.device.LnsStringCommon.UpdateVariableType(this.nvName, ((ListBoxItem)SNVTlist.SelectedItem).Content.ToString(), Convert.ToInt16(((ListBoxItem)SNVTlist.SelectedItem).DataContext)))
            {
                // A failure on the first variable returns before the paired variable is touched.
                new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center).Show(this.errorMessage, new string[] { "OK" }, this.nvName + " Type Error");
                return;
            }
            // check for par nv?
            if (this.nvName2 != string.Empty)
            {
                // if par change failed
                if (!this.device.LnsStringCommon.UpdateVariableType(this.nvName2, ((ListBoxItem)SNVTlist.SelectedItem).Content.ToString(), Convert.ToInt16(((ListBoxItem)SNVTlist.SelectedItem).DataContext)))
                {
                    // If the paired update fails, the first variable's change has already been
                    // applied and stays; no event is raised and the window stays open.
                    new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center).Show(this.errorMessage, new string[] { "OK" }, this.nvName2 + " Type Error");
                    return;
                }
            }
            // else move forward with success
            this.device.UpdateEvents("Changed " + this.nvName + " From:" + oldType + " To:" + this.device.LnsStringCommon.GetNetworkVariable(nvName).TypeName);
            // handle events
            this.SaveAndCloseButtonClicked?.Invoke(this, null);
            // The event is raised before the hosting window closes, so handlers run while it is
            // still open.
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// True if the current type is found in the list and selected. False if nothing.
        /// </summary>
        private bool preSelect()
        {
            // Case-insensitive exact comparison; the first matching item is selected.
            foreach (ListBoxItem item in SNVTlist.Items)
            {
                if (item.Content.ToString().ToLower() == this.txtNvType.Text.ToString().ToLower())
                {
                    SNVTlist.SelectedItem = item;
                    return true;
                }
            }
            return false;
        }

        private void getListItems()
        {
            WELVOBEX.cLnsCommon lns_c = new WELVOBEX.cLnsCommon();
            // Clearing first keeps repeated refills, such as toggling the checkbox, from
            // duplicating items.
            SNVTlist.Items.Clear();
            if (chkPerf.IsChecked.Value)
            {
                //if there is a custom list of SNVTs use those!! otherwise use this...
                if (this.DefinedPerferedListOfSNVTNames != null && this.DefinedPerferedListOfSNVTNames.Count > 0)
                {
                    // Custom names are kept in SNVT_list document order, not sorted; the match is
                    // case-sensitive, and names missing from SNVT_list add nothing.
                    foreach (XElement el in lns_c.SNVT_list.Elements())
                    {
                        if (this.DefinedPerferedListOfSNVTNames.Contains(el.Attribute("name").Value))
                        {
                            SNVTlist.Items.Add(new ListBoxItem() { Content = el.Attribute("name").Value, DataContext = el.Attribute("id").Value });
                        }
                    }
                }
                else
                {
                    // The byte attribute is compared as the string "2", and results are sorted by
                    // name.
                    foreach (XElement el in (from el in lns_c.SNVT_list.Elements() where (string)el.Attribute("byte") == "2" orderby (string)el.Attribute("name") select el))
                    {
                        SNVTlist.Items.Add(new ListBoxItem() { Content = el.Attribute("name").Value, DataContext = el.Attribute("id").Value });
                    }
                }

            }
            else
            {
                foreach (XElement el in (from el in lns_c.SNVT_list.Elements() orderby (string)el.Attribute("name") select el))
                {
                    SNVTlist.Items.Add(new ListBoxItem() { Content = el.Attribute("name").Value, DataContext = el.Attribute("id").Value });
                }
            }
        }

        private void chkPerf_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the list for the new filter state; the previous selection is not restored.
            this.getListItems();
        }
    }
}
