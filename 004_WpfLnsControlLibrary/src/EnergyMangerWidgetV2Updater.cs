/*
 * Exposes a device's energy manager settings as bindable properties. The constructor subscribes to
 * VariableUpdateComplete and adds only nviTimeSched to the update list, and each update raises a
 * notification for Time alone. The other properties are read from the device whenever a binding
 * asks for them. Option bits are changed by reading energyManager::UCPTlmoOptions, flipping one
 * bit and writing the whole value back. Each of the twelve stage limits maps stage N and level 1
 * or 2 to SCPThighLimit1 or SCPThighLimit2 of nvoShedding_LN, converting through cLnsCommon's
 * switch helpers in both directions.
 */
using System;


    public class EnergyMangerWidgetV2Updater : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;

        /// <summary>
        /// Raises PropertyChanged and then Updated, with null event args, once per call.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            if (null != this.PropertyChanged) { this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
            if (Updated != null) { this.Updated(this, null); }
        }


        WELVOBEX.cQ1Device device;
        string displayNumber = "1";
        public int index;

        public EnergyMangerWidgetV2Updater(WELVOBEX.cQ1Device d)
        {
            device = d;

            // The device's event holds a reference to this updater, and nothing here removes the
            // handler.
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);

            // Nothing else is registered here, so bindings to the option and stage properties get
            // no change notification and keep their last value until re-read.
            device.LnsStringCommon.AddToUpdateList("nviTimeSched");
        }


        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            OnPropertyChange("Time");
        }

        public string Time
        {
            get 
            {
                // The fetch happens outside the try, so an exception from GetVariableValue itself
                // reaches the caller, while a failure to parse the date does not.
                string time = device.GetVariableValue("nviTimeSched");
                try
                {
                    // Parses with the current culture; a null string yields DateTime.MinValue
                    // instead of an exception.
                    DateTime t = Convert.ToDateTime(time);
                    // Output has the abbreviated weekday, month/day/year without leading zeros,
                    // and 24-hour time. The "/" is replaced by the current culture's date
                    // separator.
                    return t.ToString("ddd, M/d/yyyy HH:mm:ss");
                }
                catch
                {
                    // Unlike the numeric getters, this failure result is the error value's
                    // ToString() text rather than its Value.
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
                 
            }

            set { }

        }

        public double SheddingType
        {
            get
            {

                // Returns 1 when bit 1 of the energy manager option word is set, otherwise 0. No
                // try surrounds this read, unlike the stage getters.
                WELVOBEX.cSNVT_State_64BitString myres = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("energyManager::UCPTlmoOptions"));
                if (myres.GetBit(1))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }
            set
            {
                // Read-modify-write on a fresh copy of the option word, so the other bits are
                // written back unchanged. Exactly 1 sets bit 1, and any other value clears it.
                WELVOBEX.cSNVT_State_64BitString myres = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("energyManager::UCPTlmoOptions"));
                myres.SetBit(1, value == 1);
                device.SetVariableValue("energyManager::UCPTlmoOptions", myres.CombineArray());
            }
        }

        public double ReleaseShedding
        {
            get
            {
                WELVOBEX.cSNVT_State_64BitString myres = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("energyManager::UCPTlmoOptions"));
                if (myres.GetBit(2))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }
            set
            {
                // Same read-modify-write as SheddingType, but on bit 2; only a value of exactly 1
                // sets the bit.
                WELVOBEX.cSNVT_State_64BitString myres = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("energyManager::UCPTlmoOptions"));
                myres.SetBit(2, value == 1);
                device.SetVariableValue("energyManager::UCPTlmoOptions", myres.CombineArray());
            }
        }

        public double Stage1Level1
        {
            get 
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble( common.GetSNVT_switch( device.GetVariableValue("nvoShedding_L1::SCPThighLimit1"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            // The double is converted to text with the current culture before SetSNVT_switch
            // encodes it. For example, 75.5 becomes "75.5" under a culture whose decimal separator
            // is a dot, and "75,5" under one that uses a comma.
            set { device.SetVariableValue("nvoShedding_L1::SCPThighLimit1", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        /// <summary>
        /// Same conversions as Stage1Level1, but for the second high limit of nvoShedding_L1.
        /// </summary>
        public double Stage1Level2
        {
            get 
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L1::SCPThighLimit2"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L1::SCPThighLimit2", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        /// <summary>
        /// Stage 2 uses nvoShedding_L2; every stage follows this pattern, with stage N on
        /// nvoShedding_LN and levels 1 and 2 on SCPThighLimit1 and SCPThighLimit2.
        /// </summary>
        public double Stage2Level1
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L2::SCPThighLimit1"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L2::SCPThighLimit1", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        public double Stage2Level2
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L2::SCPThighLimit2"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L2::SCPThighLimit2", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        /// <summary>
        /// Stage 3, level 1 maps to nvoShedding_L3::SCPThighLimit1.
        /// </summary>
        public double Stage3Level1
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L3::SCPThighLimit1"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L3::SCPThighLimit1", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        public double Stage3Level2
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L3::SCPThighLimit2"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L3::SCPThighLimit2", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        /// <summary>
        /// Stage 4, level 1 maps to nvoShedding_L4::SCPThighLimit1.
        /// </summary>
        public double Stage4Level1
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L4::SCPThighLimit1"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L4::SCPThighLimit1", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        public double Stage4Level2
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L4::SCPThighLimit2"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L4::SCPThighLimit2", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        /// <summary>
        /// Stage 5, level 1 maps to nvoShedding_L5::SCPThighLimit1.
        /// </summary>
        public double Stage5Level1
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L5::SCPThighLimit1"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L5::SCPThighLimit1", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        public double Stage5Level2
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L5::SCPThighLimit2"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L5::SCPThighLimit2", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        /// <summary>
        /// Stage 6, level 1 maps to nvoShedding_L6::SCPThighLimit1.
        /// </summary>
        public double Stage6Level1
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L6::SCPThighLimit1"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L6::SCPThighLimit1", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

        /// <summary>
        /// Last of the twelve limits: stage 6, level 2 maps to nvoShedding_L6::SCPThighLimit2. It
        /// returns the same error value on failure and has the same culture-dependent setter as the
        /// others.
        /// </summary>
        public double Stage6Level2
        {
            get
            {
                WELVOBEX.cLnsCommon common = new WELVOBEX.cLnsCommon();
                try { return Convert.ToDouble(common.GetSNVT_switch(device.GetVariableValue("nvoShedding_L6::SCPThighLimit2"), false)); }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set { device.SetVariableValue("nvoShedding_L6::SCPThighLimit2", new WELVOBEX.cLnsCommon().SetSNVT_switch(value.ToString())); }
        }

    }
