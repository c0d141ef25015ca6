/*
 * Finds the lighting inputs and outputs a device exposes and lists them for display in a WPF tree.
 * Controller.CanConnect checks the device's program id and loads its XML instance. It then scans
 * each LonMark object's assignment config properties, builds a Connection for each lighting value
 * and pairs it with one of that object's variables. MakeDisplayConnections then turns the
 * connections of one type into TreeViewItems. AvailableConnections is only created inside
 * CanConnect, so CanConnect must be read, and pass the program-id check, before
 * MakeDisplayConnections is called.
 */
using com.DradaDor.Lon;
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.Lighting
{
    public class Controller : INotifyPropertyChanged
    {
        private cQ1Device q1;
        private cLnsDevice thisDevice;

        /// <summary>
        /// Replaced with a new list each time CanConnect gets past the program-id check, and filled
        /// by that same call.
        /// </summary>
        public List<Connection> AvailableConnections;

        /// <summary>
        /// Rebuilt by each MakeDisplayConnections call.
        /// </summary>
        public TreeViewItem DisplayConnections;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChange(string propertyName)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var handler = this.PropertyChanged;
            // If there are subscribers, notify them
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public Controller(cLnsDevice dev, cQ1Device mainQ1)
        {
            q1 = mainQ1;
            thisDevice = dev;

        }
        /// <summary>
        /// This getter has side effects: it rebuilds AvailableConnections and may write fetched
        /// config values and names into the device's objects. Any exception during the scan makes
        /// it return false.
        /// </summary>
        public bool CanConnect
        {
            get
            {
                try
                {
                    if (IsQ1(thisDevice.ProgramId(ref q1.LnsStringCommon)))
                    {
                        AvailableConnections = new List<Connection>();
                        thisDevice.GetDeviceXmlInstance(ref q1.LnsStringCommon);
                        // If the lists cannot be built from the XML instance, the result is false.
                        if (thisDevice.MakeListsFromXmlInstance())
                        {
                            foreach (cLnsLonMarkObject prop in thisDevice.LonMarkObjects)
                            {
                                foreach (cLnsConfigProp inputAssignment in prop.ConfigProps)
                                {
                                    // Only these four assignment properties are considered. Every
                                    // other config property is ignored.
                                    if (inputAssignment.ConfigPropName == "UCPTinputAssignment" || inputAssignment.ConfigPropName == "UCPToutputAssignment" ||
                                        inputAssignment.ConfigPropName == "UCPTinputAssignmentComp" || inputAssignment.ConfigPropName == "UCPToutputAssignmentComp")
                                    {
                                        // A missing value is fetched by property name, channel,
                                        // device and object name, and stored back on the property.
                                        if (string.IsNullOrEmpty(inputAssignment.ConfigPropValue))
                                        {
                                            inputAssignment.ConfigPropValue = q1.LnsStringCommon.GetConfigValue(inputAssignment.ConfigPropName, thisDevice.ChannelName, thisDevice.DeviceName, prop.ProgrammaticName);
                                        }
                                        // The lighting check is case-sensitive and exact. Because
                                        // of that, ConnectionType never returns LIGHT_NUL for
                                        // values that reach this point.
                                        if (IsLightIO(inputAssignment.ConfigPropValue))
                                        {
                                            Connection newConn = new Connection(thisDevice, q1);
                                            newConn.type = ConnectionType(inputAssignment.ConfigPropValue);

                                            // Takes the first variable of the same LonMark object
                                            // that fits. For an input property, that is the first
                                            // name without "Raw". For an output property, it is
                                            // the first name containing "nviHwAo" or "nviHwDo". If
                                            // no variable fits, connectionVar stays null, but the
                                            // connection is still added.
                                            foreach (cLnsVariable var in thisDevice.Variables)
                                            {
                                                if (var.LonMarkObject == prop)
                                                {
                                                    if ((inputAssignment.ConfigPropName.Contains("input") && !var.ProgrammaticName.Contains("Raw")) ||
                                                        (inputAssignment.ConfigPropName.Contains("output") && (var.ProgrammaticName.Contains("nviHwAo") || var.ProgrammaticName.Contains("nviHwDo"))))
                                                    {
                                                        newConn.connectionVar = var;
                                                        // The channel and device names are copied onto the
                                                        // variable object itself.
                                                        newConn.connectionVar.ChannelName = thisDevice.ChannelName;
                                                        newConn.connectionVar.DeviceName = thisDevice.DeviceName;
                                                        break;
                                                    }
                                                }
                                            }
                                            AvailableConnections.Add(newConn);
                                        }
                                    }
                                }
                            }
                            // True when at least one lighting assignment was found, even if its
                            // variable is null.
                            return (AvailableConnections.Count > 0);
                        }
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public string ChannelName
        {
            get { return thisDevice.ChannelName; }
        }

        public string DeviceName
        {
            get { return thisDevice.DeviceName; }
        }

        /// <summary>
        /// Builds a tree node headed by the device name, with one child per connection of the
        /// requested type. Each child's DataContext carries its Connection, so a selected item
        /// leads back to the device and variable.
        /// </summary>
        public void MakeDisplayConnections(LIGHTING_CONN_TYPE connT)
        {
            DisplayConnections = new TreeViewItem() { Header = thisDevice.DeviceName, Focusable = false };
            foreach (Connection theConn in AvailableConnections)
            {
                if (theConn.type == connT && theConn.connectionVar != null)
                {
                    // A connection whose connectionVar is null is not shown.
                    DisplayConnections.Items.Add(new TreeViewItem() { Header = theConn.connectionVar.VariableName, DataContext = theConn });
                }
            }
        }

        private bool IsQ1(string pid)
        {
            // Compares the four characters starting at index 2, ignoring case. A null id or one
            // shorter than six characters throws, and CanConnect's catch turns that into false.
            return pid.ToLower().Substring(2, 4) == "00c3";
        }
        private bool IsLightIO(string assignment)
        {
            return (assignment == "LIGHT_OCC" || assignment == "LIGHT_LUX" || assignment == "LIGHT_SWITCH" ||
                    assignment == "LIGHT_STATE" || assignment == "LIGHT_DIM" || assignment == "LIGHT_COLOR" || assignment == "LIGHT_DIMMER");
        }
        private LIGHTING_CONN_TYPE ConnectionType(string assignment)
        {
            // Upper-casing lets "light_dim" map to LIGHT_DIM. Unknown text maps to LIGHT_NUL.
            switch (assignment.ToUpper())
            {
                case "LIGHT_OCC":
                    return LIGHTING_CONN_TYPE.LIGHT_OCC;
                case "LIGHT_LUX":
                    return LIGHTING_CONN_TYPE.LIGHT_LUX;
                case "LIGHT_SWITCH":
                    return LIGHTING_CONN_TYPE.LIGHT_SWITCH;
                case "LIGHT_STATE":
                    return LIGHTING_CONN_TYPE.LIGHT_STATE;
                case "LIGHT_DIM":
                    return LIGHTING_CONN_TYPE.LIGHT_DIM;
                case "LIGHT_COLOR":
                    return LIGHTING_CONN_TYPE.LIGHT_COLOR;
                case "LIGHT_DIMMER":
                    return LIGHTING_CONN_TYPE.LIGHT_DIMMER;
                default:
                    return LIGHTING_CONN_TYPE.LIGHT_NUL;
            }
        }
    }

    /// <summary>
    /// Holds one lighting connection: the device, its lighting type and the matched variable.
    /// Controller.CanConnect fills in type and connectionVar after construction.
    /// </summary>
    public class Connection : INotifyPropertyChanged
    {
        private cQ1Device q1;
        public cLnsDevice device;
        public cLnsVariable connectionVar;
        public LIGHTING_CONN_TYPE type;
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChange(string propertyName)
        {
            var handler = this.PropertyChanged;
            // If there are subscribers, notify them
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        public Connection(cLnsDevice dev, cQ1Device mainQ1)
        {
            q1 = mainQ1;
            device = dev;

        }
    }
}
