using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// The economizer screen's model: the outside air damper and the outside, mixed air and CO2
    /// readings it acts on, with their setpoints and points.
    /// </summary>
    public class cEcon : cScreenModel
    {
        public cEcon(ref cQ1Device q1Device) : base(ref q1Device)
        {
        }

        public string OADamper { get; set; }
        public string OATemp { get; set; }
        public string OAHumidity { get; set; }
        public string OAEnthalpy { get; set; }
        public string MATemp { get; set; }
        public string CO2 { get; set; }

        public double MinOADamper { get; set; }
        public double DcvOADamper { get; set; }
        public double OATempSetpoint { get; set; }
        public double OAEnthalpySetpoint { get; set; }
        public bool UseMixedAirReset { get; set; }
        public double SpaceCO2Limit { get; set; }

        /// <summary>
        /// Option bit 6.
        /// </summary>
        public bool LargeDeadband { get; set; }

        /// <summary>
        /// The damper position the exhaust fan starts at.
        /// </summary>
        public double ExFanSetpoint { get; set; }

        private string CO2LimitName
        {
            // The CO2 limit lives on the block named after the device's program type, so this
            // name, and the property read and written, changes with the program.
            get { return device.WhatProgramType.ToString() + "::SCPTlimitCO2"; }
        }

        /// <summary>
        /// The readings stay as the text read from the device, while the setpoints go through
        /// ReadDouble.
        /// </summary>
        public void GetAllVariables()
        {
            OADamper = Read("nvoOADamper");
            OATemp = Read("nvoOutsideTemp");
            OAHumidity = Read("nvoOutsideRH");
            OAEnthalpy = Read("nvoOAEnthalpy");
            MATemp = Read("nvoMATemp");
            CO2 = Read("nvoCO2");
            MinOADamper = ReadDouble("nvoOADamper::SCPTminSetpoint");
            DcvOADamper = ReadDouble("nvoOADamper::SCPTmaxSetpoint");
            OATempSetpoint = ReadDouble("nviOutsideTemp::SCPToutdoorAirTempSetpoint");
            OAEnthalpySetpoint = ReadDouble("nviOAEnthalpy::SCPToutdoorAirEnthalpySetpoint");
            // True only when the text is exactly "1". "0", an empty read or any other text gives
            // false.
            UseMixedAirReset = Read("nvoOADamper::UCPTmixedAirReset") == "1";
            SpaceCO2Limit = ReadDouble(CO2LimitName);
            LargeDeadband = GetOption(6);
            ExFanSetpoint = ReadDouble("nvoExhFanOnOff::SCPTminSetpoint");
        }

        /// <summary>
        /// Only the setpoints, the mixed air reset flag, option bit 6 and the exhaust fan setpoint
        /// are written. The readings are for display only and are never sent back.
        /// </summary>
        public void SetAllVariables()
        {
            Write("nvoOADamper::SCPTminSetpoint", MinOADamper);
            Write("nvoOADamper::SCPTmaxSetpoint", DcvOADamper);
            Write("nviOutsideTemp::SCPToutdoorAirTempSetpoint", OATempSetpoint);
            Write("nviOAEnthalpy::SCPToutdoorAirEnthalpySetpoint", OAEnthalpySetpoint);
            // Written as the same "1"/"0" text that GetAllVariables tests for, so a read after a
            // write gives the same flag.
            Write("nvoOADamper::UCPTmixedAirReset", UseMixedAirReset ? "1" : "0");
            Write(CO2LimitName, SpaceCO2Limit);
            SetOption(6, LargeDeadband);
            Write("nvoExhFanOnOff::SCPTminSetpoint", ExFanSetpoint);
        }

        #region Points
        /// <summary>
        /// Each point is the text of the input or output assigned to that function.
        /// </summary>
        public string OADamperUO { get { return OutputText(UCPToutputAssignment.OSA_DAMPER); } }
        public string MixedTempUI { get { return InputText("MIXED_AIR_TEMP"); } }
        public string OAEnthalpyUI { get { return InputText("OSA_ENTHALPY"); } }
        public string OATempUI { get { return InputText("OSA_TEMP"); } }
        public string OAHumUI { get { return InputText("OSA_RH"); } }
        public string SpaceCO2Ui { get { return InputText("SPACE_CO2"); } }
        #endregion
    }
}
