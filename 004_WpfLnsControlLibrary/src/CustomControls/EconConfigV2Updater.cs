/*
 * Exposes a device's economizer settings as bindable properties that read or write named device
 * variables on every access, with no caching. The two setpoint getters convert the variable's
 * string to a double. If the read or the conversion throws, they return the error flag value
 * instead. The other properties all share the single economizer config variable. Each setter reads
 * the whole config, changes one field and writes the whole config back, so every set is a full
 * read-modify-write of that variable.
 */
using System;

namespace WpfLnsControlLibrary.CustomControls
{
    public class EconConfigV2Updater : System.ComponentModel.INotifyPropertyChanged
    {
        WELVOBEX.cQ1Device device;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }


        public EconConfigV2Updater(WELVOBEX.cQ1Device d)
        {
            device = d;
        }
        public double DrybulbStart
        {
            get 
            {
                try
                {
                    // Any exception from the device read or the conversion is swallowed, and the
                    // error flag number is returned.
                    return Convert.ToDouble(device.GetVariableValue("nviOutsideTemp::SCPToutdoorAirTempSetpoint"));
                }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviOutsideTemp::SCPToutdoorAirTempSetpoint", value.ToString());
            }
        }
        public double EnthalpyStart
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue("nviOAEnthalpy::SCPToutdoorAirEnthalpySetpoint"));
                }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviOAEnthalpy::SCPToutdoorAirEnthalpySetpoint", value.ToString());
            }
        }
        public WELVOBEX.cEconomizerConfig EconConfig
        {
            // A fresh config object is parsed on each get, so editing the returned object changes
            // nothing on the device unless it is assigned back here.
            get { return new WELVOBEX.cEconomizerConfig(device.GetVariableValue("nvoOADamper::UCPTeconConfig")); }
            set
            {
                device.SetVariableValue("nvoOADamper::UCPTeconConfig", value.ToString());
            }
        }
        /// <summary>
        /// Setter pattern: read the current config, replace MinVal, then write it back, which
        /// leaves the other fields as they were read.
        /// </summary>
        public double MinVal { get { return EconConfig.MinVal; } set { WELVOBEX.cEconomizerConfig p = EconConfig; p.MinVal = value; EconConfig = p;} }
        public double T24Val { get { return EconConfig.T24Val; } set { WELVOBEX.cEconomizerConfig p = EconConfig; p.T24Val = value; EconConfig = p; } }
        public double OaDamperPos { get { return EconConfig.OaDamperPos; } set { WELVOBEX.cEconomizerConfig p = EconConfig; p.OaDamperPos = value; EconConfig = p; } }
        public WELVOBEX.cEconomizerConfig.ECON_ENABLE_TYPE EnableType { get { return EconConfig.EnableType; } set { WELVOBEX.cEconomizerConfig p = EconConfig; p.EnableType = value; EconConfig = p; } }
        /// <summary>
        /// After the write, a change notification named "Pid" is raised.
        /// </summary>
        public WELVOBEX.cEconomizerConfig.MIN_FLOW_TYPE MinFlowType { get { return EconConfig.MinFlowType; } set { WELVOBEX.cEconomizerConfig p = EconConfig; p.MinFlowType = value; EconConfig = p; OnPropertyChange("Pid"); } }
    }
}
