/*
 * Edits the EnOcean equipment profile (EEP) of a registered device through three cascading combo
 * boxes: RORG, function and type. On load it fills the boxes from the updater's profile lists and
 * either creates a new device with the first profile or selects the saved device's RORG, function
 * and type. Choosing a RORG refilters the function list, choosing a function refilters the type
 * list, and choosing a type looks up the matching profile. Every profile change goes through
 * SetDeviceDefault. The save button raises SaveClicked, sets WantsToSave and closes the parent
 * window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean
{
    /// <summary>
    /// Interaction logic for ucEnOceanDeviceConfig.xaml
    /// </summary>
    public partial class ucEnOceanDeviceConfig : UserControl
    {
        int ObjectID;
        WELVOBEX.cQ1Device device;
        EnOceanControllerWidgetV2Updater updater;
        cEnOceanProfiles profiles;

        public RegisteredEnOceanDevice eoDevice;

        /// <summary>
        /// A null loadDevice leaves eoDevice null, which makes the Loaded handler create a new
        /// device.
        /// </summary>
        public ucEnOceanDeviceConfig(int objectID,RegisteredEnOceanDevice loadDevice)
        {
            InitializeComponent();
            if (loadDevice != null)
            {
                this.eoDevice = loadDevice;
            }
            ObjectID = objectID;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The null check makes this setup run only on the first Loaded event.
            if (device == null)
            {
                device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
                profiles = updater.EnOceanProfiles;

                rorgBox.ComboBoxItems = profiles.EnOceanRorgList;
                funcBox.ComboBoxItems = profiles.EnOceanFuncList;
                typeBox.ComboBoxItems = profiles.EnOceanTypeList;

                // Type entries are keyed by RORG plus function in their ToolTip, so "0xF6" and
                // "0x02" match a ToolTip of "0xF60x02".
                if (eoDevice == null)
                {
                    rorgBox.SelectedIndex = 0;
                    // rorgBox.Value must already reflect index 0 set just above, because the
                    // filter reads it.
                    funcBox.ComboBoxItemsReplace = profiles.EnOceanFuncList.Where(s => s.ToolTip == (rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString).ToList<WELVOBEX.GENERIC_ENUM>();
                    funcBox.SelectedIndex = 0;
                    typeBox.ComboBoxItemsReplace = profiles.EnOceanTypeList.Where(s => s.ToolTip == (rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString + (funcBox.Value as WELVOBEX.GENERIC_ENUM).EnumString).ToList<WELVOBEX.GENERIC_ENUM>();
                    // -1 leaves no type selected for a new device.
                    typeBox.SelectedIndex = -1;

                    eoDevice = new RegisteredEnOceanDevice(null,ObjectID,device);
                    eoDevice.EEPProfile = profiles.EnOceanProfiles[0];
                }
                else
                {
                    if (eoDevice.EEPProfile != null)
                    {
                        try
                        {
                            // FindIndex returns -1 when nothing matches, which leaves the box with
                            // no selection.
                            rorgBox.SelectedIndex = profiles.EnOceanRorgList.FindIndex(s => s.EnumString == eoDevice.EEPProfile.TelegramType.RORG);
                            funcBox.ComboBoxItemsReplace = profiles.EnOceanFuncList.Where(s => s.ToolTip == (rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString).ToList<WELVOBEX.GENERIC_ENUM>();
                            // Indices are taken from the filtered items now in the box, not from
                            // the full list, so SelectedIndex matches what the user sees.
                            List<WELVOBEX.GENERIC_ENUM> list = (funcBox.ComboBoxItems as System.Windows.Controls.ItemCollection).OfType<WELVOBEX.GENERIC_ENUM>().ToList();
                            funcBox.SelectedIndex = list.FindIndex(s => s.EnumString == eoDevice.EEPProfile.FunctionHex);
                            typeBox.ComboBoxItemsReplace = profiles.EnOceanTypeList.Where(s => s.ToolTip == (rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString + (funcBox.Value as WELVOBEX.GENERIC_ENUM).EnumString).ToList<WELVOBEX.GENERIC_ENUM>();
                            list = (typeBox.ComboBoxItems as System.Windows.Controls.ItemCollection).OfType<WELVOBEX.GENERIC_ENUM>().ToList();
                            typeBox.SelectedIndex = list.FindIndex(s => s.EnumString == eoDevice.EEPProfile.TypeHex);
                        }
                        catch { }
                    }
                }
                gdMainGrid.DataContext = eoDevice;
            }
        }

        private void rorgBox_ValueUpdated(object sender, EventArgs e)
        {
            funcBox.ComboBoxItemsReplace = profiles.EnOceanFuncList.Where(s => s.ToolTip == (rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString).ToList<WELVOBEX.GENERIC_ENUM>();
            // For any RORG other than "0xF6", a device still on the first profile loses it and
            // both lower boxes are cleared.
            if ((rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString != "0xF6")
            {
                if (eoDevice.EEPProfile == profiles.EnOceanProfiles[0])
                {
                    eoDevice.EEPProfile = null;
                    funcBox.SelectedIndex = -1;
                    typeBox.SelectedIndex = -1;
                }
            }
            else
            {
                // With "0xF6", a device on any profile other than the first two is reset to the
                // first; a null profile is left null.
                if (eoDevice != null && eoDevice.EEPProfile != null && eoDevice.EEPProfile != profiles.EnOceanProfiles[0] && eoDevice.EEPProfile != profiles.EnOceanProfiles[1])
                {
                    SetDeviceDefault(profiles.EnOceanProfiles[0]);
                }
            }
        }

        private void funcBox_ValueUpdated(object sender, EventArgs e)
        {
            typeBox.ComboBoxItemsReplace = profiles.EnOceanTypeList.Where(s => s.ToolTip == (rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString + (funcBox.Value as WELVOBEX.GENERIC_ENUM).EnumString).ToList<WELVOBEX.GENERIC_ENUM>();
            // Under "0xF6", function "0x00" selects the first profile and any other function
            // selects the second.
            if ((rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString == "0xF6")
            {
                if ((funcBox.Value as WELVOBEX.GENERIC_ENUM).EnumString != "0x00")
                {
                    SetDeviceDefault(profiles.EnOceanProfiles[1]);
                }
                else
                {
                    SetDeviceDefault(profiles.EnOceanProfiles[0]);
                }
            }
        }

        private void typeBox_ValueUpdated(object sender, EventArgs e)
        {
            // Strips the two-character prefix from each part and joins them with dashes: "0xA5",
            // "0x02", "0x05" become "A5-02-05".
            string eep = (rorgBox.Value as WELVOBEX.GENERIC_ENUM).EnumString.Substring(2) + "-" + (funcBox.Value as WELVOBEX.GENERIC_ENUM).EnumString.Substring(2) + "-" + (typeBox.Value as WELVOBEX.GENERIC_ENUM).EnumString.Substring(2);
            foreach (var item in profiles.EnOceanProfiles)
            {
                // The first profile with that EEP is applied; if none matches, the device keeps
                // its current profile.
                if (item.EEP == eep)
                {
                    SetDeviceDefault(item);
                    break;
                }
            }
        }

        private void SetDeviceDefault(EnOceanProfile profile)
        {
            // Assigns only when both are non-null and the profile actually differs.
            if (eoDevice != null && profile != null && eoDevice.EEPProfile != profile)
            {
                eoDevice.EEPProfile = profile;
            }
        }

        public event EventHandler SaveClicked;
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (SaveClicked != null)
            {
                // Handlers run before WantsToSave is set, so they still see its previous value.
                SaveClicked(this, null);
            }
            this.WantsToSave = true;
            // Closing the parent window ends the dialog right after the save flag is set.
            new WELVOBEX.cCommon().GetParentWindow(this).Close();
        }

        public void ShowSave()
        {
            saveButton.Visibility = Visibility.Visible;
        }
    
        public bool DontSave;
        public bool WantsToSave;
    }
}
