/*
 * Drives the display and settings of a unit rotation controller and its six rotated units. The
 * constructor subscribes to the device's update-complete event and registers nvoRotOrder for
 * polling. It then creates six per-unit updaters, each registering its own outputs and subscribing
 * to the same event, so one update refreshes the controller's RotationOrder and the UnitCmd,
 * LockStatus and RunTime of every unit. Settings are read from and written to the device on each
 * access. Three rotation flags share the UCPTlmoOptions mask of the unitRotationCnt block, so each
 * setter reads that mask again before changing its bit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using com.DradaDor.Lon;

using WELVOBEX;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.Rotation;


namespace WpfLnsControlLibrary
{
    public class RotationControllerWidgetV2Updater : INotifyPropertyChanged
    {
        /// <summary>
        /// Filled in the constructor with six entries for indexes 0 to 5, in index order.
        /// </summary>
        public List<RotationDeviceWidgetV2Updater> RotationDeviceList;

        /// <summary>
        /// Created in the constructor after the unit list, for the same device.
        /// </summary>
        public ucRotationManagerToDeviceBindingConfig BindingTool;

        WELVOBEX.cQ1Device device;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;
        /// <summary>
        /// Raises PropertyChanged first and then Updated with null event args.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

            if (Updated != null)
            {
                Updated(this, null);
            }
        }



        public RotationControllerWidgetV2Updater(WELVOBEX.cQ1Device d)
        {
            device = d;

            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);

            device.LnsStringCommon.AddToUpdateList("nvoRotOrder");

            RotationDeviceList = new List<RotationDeviceWidgetV2Updater>();

            // Six units; each child uses its index for 0-based block names and index + 1 for
            // variable suffixes, so unit 0 uses nvoOccCmd_1.
            for (int i = 0; i < 6; i++)
            {
                RotationDeviceList.Add(new RotationDeviceWidgetV2Updater(device, i));
            }

            BindingTool = new ucRotationManagerToDeviceBindingConfig(device);


        }

        #region Logic

        // Update the display when enough variables have been read from the controller
        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            // Only RotationOrder is refreshed here; the per-unit values are refreshed by each
            // child's own handler.
            OnPropertyChange("RotationOrder");
        }


        /// <summary>
        /// Block name used as the prefix for the UCPTlmoOptions paths below.
        /// </summary>
        public string FbName
        {
            get
            {
                return "unitRotationCnt";
            }
        }

        public GENERIC_ENUM FailsafeOccupancy
        {
            get
            {
                // Only the exact text "OC_OCCUPIED" reads as occupied; any other value, including
                // an empty or unreadable one, shows as Unoccupied.
                if (device.GetVariableValue("nviOccCmd::SCPTdefOutput") == "OC_OCCUPIED")
                {
                    return new GENERIC_ENUM
                    {
                        DisplayName = "Occupied",
                        EnumString = "OC_OCCUPIED"
                    };
                }
                else
                {
                    return new GENERIC_ENUM
                    {
                        DisplayName = "Unoccupied",
                        EnumString = "OC_UNOCCUPIED"
                    };
                }


            }
            set
            {
                device.SetVariableValue("nviOccCmd::SCPTdefOutput", value.EnumString);
            }
        }

        public double RotationStyle
        {
            get
            {
                // No try block here, so a failure while reading or parsing the mask reaches the
                // caller.
                cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue(FbName + "::UCPTlmoOptions"));

                if (!mask.GetBit(2))
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue(FbName + "::UCPTlmoOptions"));

                // Only an exact 1 sets bit 2; any other value clears it. Bits 1 and 3 keep the
                // values just read.
                mask.SetBit(2, value == 1);

                device.SetVariableValue(FbName + "::UCPTlmoOptions", mask.CombineArray());

                // Listeners are notified under the name DisplayLoad, not RotationStyle.
                OnPropertyChange("DisplayLoad");
            }
        }

        public double RotationValue
        {
            get
            {
                cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue(FbName + "::UCPTlmoOptions"));

                if (!mask.GetBit(3))
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue(FbName + "::UCPTlmoOptions"));

                // Bit 3 of the shared mask, read fresh so a change made by RotationStyle or
                // TimeIncrement is kept.
                mask.SetBit(3, value == 1);

                device.SetVariableValue(FbName + "::UCPTlmoOptions", mask.CombineArray());

                OnPropertyChange("DisplayLoad");
            }
        }

        public double TimeIncrement
        {
            get
            {
                cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue(FbName + "::UCPTlmoOptions"));

                // Bit 1 of the shared mask. Its setter raises no change notification.
                if (!mask.GetBit(1))
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue(FbName + "::UCPTlmoOptions"));

                mask.SetBit(1, value == 1);

                device.SetVariableValue(FbName + "::UCPTlmoOptions", mask.CombineArray());
            }
        }

        public double RotateTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue("nvoRemTime::SCPTdefOutput"));
                }
                catch
                {
                    // Unlike the mask-based properties, a read or parse failure here shows the
                    // VAR_COMM error value.
                    return ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue("nvoRemTime::SCPTdefOutput", value.ToString());
            }
        }

        public string RotationOrder
        {
            get
            {
                try
                {
                    // Each comma-separated entry is one stage; "N" entries are skipped, "L" means
                    // locked out and anything else is a unit number. For example "2,L,N" gives
                    // "Stage 1: Unit 2" and "Stage 2: Locked Out" on two lines.
                    string order = device.GetVariableValue("nvoRotOrder");
                    string[] arr = order.Split(',');
                    order = "";

                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (arr[i] != "N")
                        {
                            // The stage number comes from the entry's position, so a skipped "N"
                            // leaves a gap; "N,3" gives "Stage 2: Unit 3".
                            order += "Stage " + (i + 1).ToString() + ": ";
                            if (arr[i] == "L")
                            {
                                order += "Locked Out";
                            }
                            else
                            {
                                order += "Unit " + arr[i];
                            }
                            order += Environment.NewLine;
                        }
                    }

                    // TrimEnd removes every trailing newline character, so the last line has no
                    // line break. An all-"N" value returns an empty string.
                    order = order.TrimEnd(Environment.NewLine.ToCharArray());  // Remove the extra NewLine
                    return order;


                }
                catch
                {
                    //Swallow; Cant update value, Default to error
                }
                // Reached on any exception, such as Split on a null value.
                return ERROR_DISPLAY.NULL_VAR.ToString();
            }

        }

        public bool ForceRotate
        {
            set
            {
                // Write-only; each assignment sends the command at once, true as "100.0 1" and
                // false as "0.0 0".
                device.SetVariableValue("nviLeadSwitch", value ? "100.0 1" : "0.0 0");

            }
        }

        public bool ClearTime
        {
            set
            {
                // Same encoding as ForceRotate, sent to the run-time clear input.
                device.SetVariableValue("nviClearRunTime", value ? "100.0 1" : "0.0 0");
            }

        }


        #endregion

        public class RotationDeviceWidgetV2Updater : INotifyPropertyChanged
        {
            /// <summary>
            /// 0-based index for the block name; variable names use index + 1.
            /// </summary>
            public int index;

            WELVOBEX.cQ1Device device;

            cLnsVariable connectedVar;


            public event PropertyChangedEventHandler PropertyChanged;
            public event EventHandler Updated;
            /// <summary>
            /// Raises PropertyChanged first and then Updated with null event args.
            /// </summary>
            protected void OnPropertyChange(string propertyName)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }

                if (Updated != null)
                {
                    Updated(this, null);
                }
            }


            public RotationDeviceWidgetV2Updater(WELVOBEX.cQ1Device d, int indx)
            {
                device = d;
                // Every unit subscribes on its own, so one device update runs this handler once
                // per unit.
                device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
                index = indx;
                // Registers this unit's three outputs for polling so the getters below find
                // current values.
                device.LnsStringCommon.AddToUpdateList("nvoOccCmd_" + (index + 1).ToString());
                device.LnsStringCommon.AddToUpdateList("nvoLockOut_" + (index + 1).ToString());
                device.LnsStringCommon.AddToUpdateList("nvoRunTime_" + (index + 1).ToString());

            }
            #region Logic

            // Update the display when enough variables have been read from the controller
            void device_VariableUpdateComplete(object sender, EventArgs e)
            {
                OnPropertyChange("UnitCmd");
                OnPropertyChange("LockStatus");
                OnPropertyChange("RunTime");    
            }
            #endregion

            public string FbName
            {
                get
                {
                    // For example index 2 gives "rotationDevice[2]".
                    return "rotationDevice[" + index.ToString() + "]";
                }
            }

            public string AlarmInputName
            {
                get
                {
                    return "nviAlarms_" + (index + 1).ToString();
                }
            }

            public string UnitName
            {
                get
                {
                    // Uses the first network object whose programmatic name contains this unit's
                    // block name, or returns an empty string if none matches.
                    List<cLnsLonMarkObject> networkObjects = device.LnsStringCommon.LnsLonMarkObjects.ToList();

                    foreach (cLnsLonMarkObject netObj in networkObjects)
                    {
                        if (netObj.ProgrammaticName.Contains("rotationDevice[" + index.ToString() + "]"))
                        {
                            return netObj.Name;
                        }
                    }

                    return string.Empty;
                }
                set
                {
                    List<cLnsLonMarkObject> networkObjects = device.LnsStringCommon.LnsLonMarkObjects.ToList();

                    foreach (cLnsLonMarkObject netObj in networkObjects)
                    {
                        if (netObj.ProgrammaticName.Contains("rotationDevice[" + index.ToString() + "]"))
                        {
                            // Only the first match is renamed and pushed to the device; with no
                            // match the value is silently dropped.
                            netObj.Name = value;
                            device.LnsStringCommon.UpdateLonMarkObjectName(netObj);
                            return;
                        }
                    }
                }
            }

            public string UnitCmd
            {
                get
                {
                    string unitState = device.GetVariableValue("nvoOccCmd_" + (index + 1).ToString());
                    // Maps the occupancy output: occupied to Run, unoccupied to Stop, OC_NUL to
                    // Auto; any other text shows the VAR_COMM error.
                    if (unitState == "OC_OCCUPIED")
                    {
                        return "Run";

                    }
                    else if (unitState == "OC_UNOCCUPIED")
                    {
                        return "Stop";
                    }
                    else if (unitState == "OC_NUL")
                    {
                        return "Auto";
                    }
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
            }

            public string LockStatus
            {
                get
                {
                    string lockState = device.GetVariableValue("nvoLockOut_" + (index + 1).ToString());
                    // Only these three exact strings are recognised; any other value shows the
                    // VAR_COMM error.
                    if (lockState == "0.0 0")
                    {
                        return "Normal";

                    }
                    else if (lockState == "100.0 1")
                    {
                        return "Alarm/Locked Out";
                    }
                    else if (lockState == "0.0 -1")
                    {
                        return "Auto";
                    }
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
            }

            public string RunTime
            {
                get
                {
                    // Returned as raw text with no parsing, so no error value is substituted.
                    return device.GetVariableValue("nvoRunTime_" + (index + 1).ToString());
                }
            }

            public string ConnectedDeviceName
            {
                get
                {
                    // The first target of nviZoneInfo_n is looked up once and cached. While the
                    // input has no targets, the cache stays null and the lookup repeats on every
                    // get.
                    if (connectedVar == null)
                    {
                        cLnsVariable var;
                        var = device.LnsStringCommon.GetNetworkVariable("nviZoneInfo_" + (index + 1).ToString());

                        var.LoadTargets(ref device.LnsStringCommon);

                        if (var.TargetVariables.Count > 0)
                        {
                            // Only the first target is used; its fields are copied into a new
                            // variable and DeviceName is set after construction.
                            connectedVar = new cLnsVariable(var.TargetVariables[0].TargetVariableName, var.TargetVariables[0].ProgrammaticName, var.TargetVariables[0].VariableIndex, var.TargetVariables[0].DeviceHandleVariableIsOn,
                            var.TargetVariables[0].ChannelHandleDeviceIsOn, var.TargetVariables[0].Direction, var.TargetVariables[0].TypeName, var.TargetVariables[0].Lenght);
                            connectedVar.DeviceName = var.TargetVariables[0].DeviceName;
                        }
                        
                    }

                    if(connectedVar != null)
                        return connectedVar.DeviceName;

                    // Shown when the zone-info input has no targets.
                    return "Not Connected";
                }
                set
                {
                    // The assigned value is ignored. Setting any value clears the cache and raises
                    // a change, so the next get looks up the targets again.
                    connectedVar = null;
                    OnPropertyChange("ConnectedDeviceName");
                }
            }

            public cLnsVariable HubAlarms
            {
                get
                {
                    // Looked up on every get; nothing is cached.
                    return device.LnsStringCommon.GetNetworkVariable("nviAlarms_" + (index + 1).ToString());
                }
            }

            public cLnsVariable HubZoneInfo
            {
                get
                {
                    return device.LnsStringCommon.GetNetworkVariable("nviZoneInfo_" + (index + 1).ToString());
                }
            }

            public cLnsVariable HubOccupancy
            {
                get
                {
                    return device.LnsStringCommon.GetNetworkVariable("nvoOccCmd_" + (index + 1).ToString());
                }
            }
        }
    }
}
