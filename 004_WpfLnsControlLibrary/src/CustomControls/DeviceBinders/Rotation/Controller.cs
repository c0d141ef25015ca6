/*
 * Wraps one device and a shared q1 object whose LnsStringCommon is passed by reference into every
 * device and variable call. The wrapper decides whether the device can take more links and lists
 * which of its nvoZoneInfo outputs have no hub connections yet. It also builds a tree item for
 * picking among those outputs and finds specific variables by programmatic name. CanConnect and
 * AvailableConnections fill thisDevice.Variables, and the three target getters only search that
 * list, so they return null until one of the first two has run.
 */
using System;
using System.Linq;
using com.DradaDor.Lon;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using AlraRel;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.Rotation
{
    public class Controller:INotifyPropertyChanged
    {
        WELVOBEX.cQ1Device q1;
        cLnsDevice thisDevice;
        public List<cLnsVariable> AllConnections;


        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChange(string propertyName)
        {
            // Raise the PropertyChanged event
            PropertyChangedEventHandler handler = PropertyChanged;
            // The handler is copied to a local first so that a subscriber removed between the
            // check and the call cannot leave a null delegate being invoked.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public Controller(cLnsDevice dev, WELVOBEX.cQ1Device mainQ1)
        {
            q1 = mainQ1;
            thisDevice = dev;
        }
        public Boolean CanConnect
        {
            get
            {
                try
                {
                    bool result = false;
                    // Only devices whose program id contains the air-handler id are considered.
                    // For those, the variable list is rebuilt from the device XML before
                    // searching.
                    if (thisDevice.ProgramId(ref q1.LnsStringCommon).Contains(FB_NAMES.AIR_HANDLER.ProgramId))
                    {
                        thisDevice.GetDeviceXmlInstance(ref q1.LnsStringCommon, true);
                        if (thisDevice.MakeListsFromXmlInstance())
                        {
                            foreach (cLnsVariable v in thisDevice.Variables)
                            {
                                if (v.ProgrammaticName == "nvoZoneInfo")
                                {
                                    v.LoadHubs(ref q1.LnsStringCommon);
                                    // The result is true if any nvoZoneInfo variable has fewer
                                    // than 8 hubs. With 8 or more hubs on every such variable it
                                    // stays false.
                                    if (v.HubVariables.Count < 8)
                                        result = true;
                                }
                            }
                            return result;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                catch
                {
                    // Any failure while loading the id, XML or hubs reports the device as not
                    // connectable.
                    return false;
                }
            }
        }
        public List<cLnsVariable> AvailableConnections
        {
            get
            {
                try
                {

                    // AllConnections is replaced on each read and ends up holding every
                    // nvoZoneInfo variable, whether connected or not.
                    AllConnections = new List<cLnsVariable>();
                    List<cLnsVariable> availableConnections = new List<cLnsVariable>();
                    // Variables are loaded only when the list is empty, so a list already filled
                    // by CanConnect is reused.
                    if (thisDevice.Variables.Count < 1)
                        thisDevice.LoadVariables(ref q1.LnsStringCommon, false);

                    foreach (cLnsVariable v in thisDevice.Variables)
                    {
                        if (v.ProgrammaticName == "nvoZoneInfo")
                        {
                            AllConnections.Add(v);
                            v.LoadHubs(ref q1.LnsStringCommon);
                            // Only outputs with zero hub connections count as available.
                            if (v.HubVariables.Count < 1)
                                availableConnections.Add(v);
                        }
                    }
                    return availableConnections;
                }
                catch
                {
                    // On failure this returns null rather than an empty list, and callers reading
                    // Count then throw.
                    return null;
                }
            }
        }
        public TreeViewItem DisplayConnections
        {

            get
            {
                try
                {
                    // Each use of AvailableConnections here re-runs the getter, reloading hubs and
                    // rebuilding the lists. A null result throws, and the catch below turns that
                    // into null.
                    if (AvailableConnections.Count == 0)
                        return null;
                    // With exactly one free output, the item's DataContext is this controller.
                    // With several, the parent is not focusable and each child's DataContext is
                    // one variable. For example, two free outputs give a parent with two children,
                    // each headed by its LonMark object name.
                    if (AvailableConnections.Count == 1)
                    {
                        TreeViewItem t = new TreeViewItem
                        {
                            Header = thisDevice.DeviceName,
                            DataContext = this
                        };
                        return t;
                    }
                    else
                    {
                        TreeViewItem t = new TreeViewItem
                        {
                            Header = thisDevice.DeviceName,
                            Focusable = false
                        };
                        // LonMark objects are loaded first so that each variable's
                        // LonMarkObject.Name can be read for the child header.
                        thisDevice.LoadLonMarkObjects(ref q1.LnsStringCommon);
                        for (int i = 0; i < AvailableConnections.ToList().Count; i++)
                        {
                            string name = AvailableConnections[i].LonMarkObject.Name;
                            TreeViewItem t1 = new TreeViewItem
                            {
                                Header = name,
                                DataContext = AvailableConnections[i]
                            };
                            t.Items.Add(t1);
                        }

                        return t;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        public string ChannelName
        {
            get
            {
                return thisDevice.ChannelName;
            }
        }
        public string DeviceName
        {
            get
            {
                return thisDevice.DeviceName;
            }
        }

        public cLnsVariable ZoneInfoTarget
        {
            get
            {
                // Returns the first variable named nvoZoneInfo, or null if none is loaded.
                foreach (cLnsVariable v in thisDevice.Variables)
                {
                    if (v.ProgrammaticName == "nvoZoneInfo")
                        return v;
                }
                return null;
            }
        }
        public cLnsVariable AlarmTarget
        {
            get
            {
                foreach (cLnsVariable v in thisDevice.Variables)
                {
                    if (v.ProgrammaticName == "nvoUnitAlarms")
                        return v;
                }
                return null;
            }
        }
        public cLnsVariable OccupancyTarget
        {
            get
            {
                foreach (cLnsVariable v in thisDevice.Variables)
                {
                    if (v.ProgrammaticName == "nviOccCmd")
                        return v;
                }
                return null;
            }
        }
    }
}
