/*
 * Exposes the Modbus channel settings and option flags of a gateway device as bindable properties.
 * Every getter reads the current value from the device on each call and converts it for display.
 * Every setter reads the current value, changes one part and writes the result back right away.
 * Baud rate, parity and stop bit all live in one UCPTmodbusChannel record and are matched against
 * fixed choice lists. Enabled and UseMultiple share the UCPTlmoOptions bit mask. Getters fall back
 * to an error flag or to the first list entry when parsing fails; setters have no try block.
 */
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WpfLnsControlLibrary
{
    public class ModbusGatewayWidgetV2Updater : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor. Nothing is cached here, so each property access goes back
        /// to the device.
        /// </summary>
        cQ1Device device;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;
        /// <summary>
        /// Raises PropertyChanged first and then Updated with null event args; either event may
        /// have no subscribers.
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

        public ModbusGatewayWidgetV2Updater(WELVOBEX.cQ1Device d)
        {
            device = d;
            // The handler body is empty, so update notifications from the device change nothing
            // here.
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            
        }

        #region Logic

        void device_VariableUpdateComplete(object sender, EventArgs e)
        {

        }

        #endregion

        /// <summary> ModbusGatewayWidget Device ID </summary>
        public double DeviceID
        {
            get
            {
                try
                {
                    // The whole channel record is parsed on each read only to return its ID; any
                    // parse or read failure returns the error flag number instead of throwing.
                    UCPTmodbusChannel obj = new UCPTmodbusChannel(device.GetVariableValue("NodeObject::UCPTmodbusChannel"));
                    return obj.ID;
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                // Read-modify-write: the stored record is parsed and only ID is replaced, so the
                // other fields are written back as they were read.
                UCPTmodbusChannel obj = new UCPTmodbusChannel(device.GetVariableValue("NodeObject::UCPTmodbusChannel"));
                obj.ID = value;

                // The write path starts with the device's program type name, while all getters
                // read the NodeObject path.
                device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTmodbusChannel", obj.ToString());

            }
        }

        /// <summary> ModbusGatewayWidget Selected Baud Rate </summary>
        public GENERIC_ENUM BaudRate
        {
            get
            {
                try
                {
                    UCPTmodbusChannel obj = new UCPTmodbusChannel(device.GetVariableValue("NodeObject::UCPTmodbusChannel"));
                    // The stored baud field is a double, so it is rounded and turned into text
                    // before matching; for example 192.0 rounds to 192, gives "192" and matches
                    // the "19200 baud" entry.
                    foreach (GENERIC_ENUM baud in BaudRateEnumCollection.ToList())
                    {
                        if (baud.EnumString == (Math.Round(obj.BaudRate).ToString()))
                        {
                            return baud;
                        }
                    }
                }
                catch
                {
                    // Display nothing
                }
                // Reached when no entry matches or parsing throws, so the UI shows the 9600 baud
                // entry rather than a blank.
                return BaudRateEnumCollection[0];
            }
            set
            {
                UCPTmodbusChannel obj = new UCPTmodbusChannel(device.GetVariableValue("NodeObject::UCPTmodbusChannel"));
                // The selected EnumString is parsed back to a number, for example "1152" becomes
                // 1152.0; a non-numeric EnumString throws to the caller.
                obj.BaudRate = Convert.ToDouble(value.EnumString);

                device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTmodbusChannel", obj.ToString());
            }
        }

        /// <summary> List of available Baud Rate enums </summary>
        public List<GENERIC_ENUM> BaudRateEnumCollection
        {
            get
            {
                // A new list and new GENERIC_ENUM objects are built on each call, so two calls
                // never return the same instances.
                return new List<GENERIC_ENUM>
                {
 
                    new GENERIC_ENUM {EnumString = "96", DisplayName = "9600 baud"},
                    new GENERIC_ENUM {EnumString = "192", DisplayName = "19200 baud"},
                    new GENERIC_ENUM {EnumString = "384", DisplayName = "38.4k baud"},
                    new GENERIC_ENUM {EnumString = "576", DisplayName = "57.6k baud"},
                    new GENERIC_ENUM {EnumString = "1152", DisplayName = "115.2k baud"},
                    new GENERIC_ENUM {EnumString = "2560", DisplayName = "256k baud"}

                };
            }
        }

        /// <summary> ModbusGatewayWidget Selected parity setting </summary>
        public GENERIC_ENUM Parity
        {
            get
            {
                try
                {
                    UCPTmodbusChannel obj = new UCPTmodbusChannel(device.GetVariableValue("NodeObject::UCPTmodbusChannel"));
                    foreach (GENERIC_ENUM par in ParityEnumCollection.ToList())
                    {
                        // Same rounding match as BaudRate; for example a stored parity of 2.0
                        // gives "2" and selects "Even".
                        if (par.EnumString == (Math.Round(obj.Parity).ToString()))
                        {
                            return par;
                        }
                    }


                }
                catch
                {
                    // Display nothing
                }
                // Any unmatched or unreadable parity shows as "None".
                return ParityEnumCollection[0];
            }
            set
            {
                UCPTmodbusChannel obj = new UCPTmodbusChannel(device.GetVariableValue("NodeObject::UCPTmodbusChannel"));
                obj.Parity = Convert.ToDouble(value.EnumString);

                device.SetVariableValue(device.WhatProgramType.ToString()  + "::UCPTmodbusChannel", obj.ToString());
            }
        }

        /// <summary> List of available Parity enums </summary>
        public List<GENERIC_ENUM> ParityEnumCollection
        {
            get
            {
                return new List<GENERIC_ENUM>
                {                    
                    new GENERIC_ENUM {EnumString = "0", DisplayName = "None", ToolTip = "None used"},
                    new GENERIC_ENUM {EnumString = "1", DisplayName = "Odd", ToolTip = "Odd parity"},
                    new GENERIC_ENUM {EnumString = "2", DisplayName = "Even", ToolTip = "Even parity"}

                };
            }
        }

        /// <summary> ModbusGatewayWidget Selected Stop Bit setting </summary>
        public GENERIC_ENUM StopBit
        {
            get
            {
                try
                {
                    UCPTmodbusChannel obj = new UCPTmodbusChannel(device.GetVariableValue("NodeObject::UCPTmodbusChannel"));
                    foreach (GENERIC_ENUM stop in StopBitEnumCollection.ToList())
                    {
                        // For example a stored 15.0 rounds to "15" and selects "1.5 stop bit";
                        // 10.0 selects "1 stop bit".
                        if (stop.EnumString == (Math.Round(obj.StopBit).ToString()))
                        {
                            return stop;
                        }
                    }
                }
                catch
                {
                    // Display nothing
                }
                // Any unmatched or unreadable value shows as the first entry, "0.5 stop bit".
                return StopBitEnumCollection[0];
            }
            set
            {
                UCPTmodbusChannel obj = new UCPTmodbusChannel(device.GetVariableValue("NodeObject::UCPTmodbusChannel"));
                obj.StopBit = Convert.ToDouble(value.EnumString);

                device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTmodbusChannel", obj.ToString());
            }
        }

        /// <summary> List of available Stop Bit enums </summary>
        public List<GENERIC_ENUM> StopBitEnumCollection
        {
            get
            {
                return new List<GENERIC_ENUM>
                {
                    new GENERIC_ENUM {EnumString = "5", DisplayName = "0.5 stop bit"},
                    new GENERIC_ENUM {EnumString = "10", DisplayName = "1 stop bit"},
                    new GENERIC_ENUM {EnumString = "15", DisplayName = "1.5 stop bit"},
                    new GENERIC_ENUM {EnumString = "20", DisplayName = "2 stop bits"}
                };
            }
        }

        /// <summary> ModbusGatewayWidget Enable parameter </summary>
        public double Enabled
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue("NodeObject::UCPTlmoOptions"));
                    // Bit 1 of the shared UCPTlmoOptions mask; returns 1 or 0, or the error flag
                    // number if reading or parsing fails.
                    return (mask.GetBit(1)) ? 1 : 0;
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue("NodeObject::UCPTlmoOptions"));
                // Only an exact 1 sets the bit; any other value, such as 0 or 0.5, clears it. The
                // other bits keep the values just read.
                mask.SetBit(1, value == 1);

                device.SetVariableValue("NodeObject::UCPTlmoOptions", mask.CombineArray());
            }
        }

        /// <summary> ModbusGatewayWidget Input Timeout (ms) </summary>
        public double Timeout
        {
            get
            {
                try
                {
                    // Passed through without scaling.
                    return Convert.ToDouble(device.GetVariableValue("NodeObject::SCPTmaxRcvTime"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                device.SetVariableValue("NodeObject::SCPTmaxRcvTime", value.ToString());
            }
        }

        /// <summary> ModbusGatewayWidget Inject Delay (dly x 10mS) </summary>
        public double InjectDelay
        {
            get
            {
                try
                {
                    // The stored value is multiplied by 10 for display; for example a stored 5 is
                    // shown as 50.
                    return Convert.ToDouble(device.GetVariableValue("NodeObject::SCPTinjDelay"))*10;
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                // The inverse of the getter: entering 50 writes "5". Values that are not multiples
                // of 10 are written as fractions, so 55 writes "5.5".
                device.SetVariableValue("NodeObject::SCPTinjDelay", (value/10).ToString());
            }
        }

        /// <summary> ModbusGatewayWidget MultiBlock Poll Enable </summary>
        public double UseMultiple
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue("NodeObject::UCPTlmoOptions"));
                    // Bit 2 of the same mask that Enabled uses for bit 1.
                    return (mask.GetBit(2)) ? 1 : 0;
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                // The mask is read fresh before the change, so a bit 1 value written by Enabled is
                // kept when bit 2 is written.
                cSNVT_State_64BitString mask = new cSNVT_State_64BitString(device.GetVariableValue("NodeObject::UCPTlmoOptions"));
                mask.SetBit(2, value == 1);

                device.SetVariableValue("NodeObject::UCPTlmoOptions", mask.CombineArray());
            }
        }
    }
}
