/*
 * Decides whether a LON device can take a new EnOcean link and shows its free link points in a WPF
 * tree. A variable of type "UNVT_EoTransfer" counts as free when its hub list is empty after
 * LoadHubs. Every property re-reads the device through thisDevice and passes q1.LnsStringCommon by
 * ref. Reading AvailableConnections also refills the public AllConnections list, so that list is
 * only current after that getter runs. Errors are swallowed: CanConnect gives false, and
 * AvailableConnections and DisplayConnections give null.
 */
using com.DradaDor.Lon;
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.EnOcean
{
    public class Controller : INotifyPropertyChanged
    {
        private cQ1Device q1;

        private cLnsDevice thisDevice;

        /// <summary>
        /// Holds every "UNVT_EoTransfer" variable, including those that already have hubs; it is
        /// null until AvailableConnections is first read and is replaced on each read.
        /// </summary>
        public List<cLnsVariable> AllConnections;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copying the delegate to a local means a subscriber removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        public Controller(cLnsDevice dev, cQ1Device mainQ1)
        {
            this.q1 = mainQ1;
            this.thisDevice = dev;
        }
        public bool CanConnect
        {
            get
            {
                try
                {
                    bool result = false;
                    // The device qualifies only if its program ID contains one of these six
                    // ProgramId values; otherwise false is returned without loading the XML
                    // instance.
                    if (thisDevice.ProgramId(ref q1.LnsStringCommon).Contains(FB_NAMES.AIR_HANDLER.ProgramId) ||
                        thisDevice.ProgramId(ref q1.LnsStringCommon).Contains(FB_NAMES.VAV.ProgramId) ||
                        thisDevice.ProgramId(ref q1.LnsStringCommon).Contains(FB_NAMES.FAN_COIL.ProgramId) ||
                        thisDevice.ProgramId(ref q1.LnsStringCommon).Contains(FB_NAMES.HEAT_PUMP.ProgramId) ||
                        thisDevice.ProgramId(ref q1.LnsStringCommon).Contains(FB_NAMES.ROOF_TOP.ProgramId) ||
                        thisDevice.ProgramId(ref q1.LnsStringCommon).Contains(FB_NAMES.MULTI_ZONE.ProgramId))
                    {
                        // The XML instance must be fetched before MakeListsFromXmlInstance can
                        // build Variables; if building fails the result is false.
                        thisDevice.GetDeviceXmlInstance(ref q1.LnsStringCommon);
                        if (thisDevice.MakeListsFromXmlInstance())
                        {
                            foreach (cLnsVariable d in thisDevice.Variables)
                            {
                                if (d.TypeName == "UNVT_EoTransfer")
                                {
                                    d.LoadHubs(ref q1.LnsStringCommon);

                                    // The loop does not stop early, so hubs load for every
                                    // transfer variable; with one variable hubbed and one not, the
                                    // result is true.
                                    if (d.HubVariables.Count < 1)
                                        result = true;
                                }
                            }

                            return result;
                        }
                    }
                    return false;
                }
                catch { return false; }
            }
        }

        public List<cLnsVariable> AvailableConnections
        {
            get
            {
                try
                {
                    AllConnections = new List<cLnsVariable>();
                    List<cLnsVariable> result = new List<cLnsVariable>();
                    // Variables load only when the list is empty, so a list already built by
                    // CanConnect is reused.
                    if (thisDevice.Variables.Count < 1)
                        thisDevice.LoadVariables(ref q1.LnsStringCommon, false);

                    foreach (cLnsVariable d in thisDevice.Variables)
                    {
                        if (d.TypeName == "UNVT_EoTransfer")
                        {
                            AllConnections.Add(d);
                            d.LoadHubs(ref q1.LnsStringCommon);
                            if (d.HubVariables.Count < 1)
                                result.Add(d);
                        }
                    }
                    return result;
                }
                catch { return null; }
            }
        }

        public TreeViewItem DisplayConnections
        {
            get
            {
                try
                {
                    // Each use of AvailableConnections reruns its getter and reloads hubs; a null
                    // result throws here and is caught, giving null.
                    if (AvailableConnections.Count == 0)
                        return null;
                    else if (AvailableConnections.Count == 1)
                        return new TreeViewItem { Header = thisDevice.DeviceName, DataContext = AvailableConnections[0] };

                    // With two or more free variables the device node is a non-focusable parent
                    // with one child per variable, labelled by its LonMark object name.
                    TreeViewItem returnItem = new TreeViewItem { Header = thisDevice.DeviceName, Focusable = false };

                    // LonMark objects load before the loop so that each variable's LonMarkObject
                    // can supply the child header.
                    thisDevice.LoadLonMarkObjects(ref q1.LnsStringCommon);
                    for (int i = 0; i < AvailableConnections.ToList().Count; i++)
                    {
                        string name = AvailableConnections[i].LonMarkObject.Name;
                        returnItem.Items.Add(new TreeViewItem
                        {
                            Header = name,
                            DataContext = AvailableConnections[i]
                        });
                    }
                    return returnItem;


                }
                catch { }

                // Reached only when an exception was caught above.
                return null;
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
    }
}
