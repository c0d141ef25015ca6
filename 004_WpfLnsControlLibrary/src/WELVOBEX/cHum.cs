using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// The humidity screen's model: the space humidity, its setpoints, how cooling and heating
    /// serve dehumidification and reheat, and the humidity points.
    /// </summary>
    public class cHum : cScreenModel
    {
        public cHum(ref cQ1Device q1Device) : base(ref q1Device)
        {
        }

        public string HumidityLoad { get; set; }
        public string SpaceRH { get; set; }
        public string ReHeat { get; set; }

        /// <summary>
        /// Below the low limit the space is humidified, above the high limit dehumidified.
        /// </summary>
        public double SpaceHumLowLimit { get; set; }
        public double SpaceHumHighLimit { get; set; }

        /// <summary>
        /// Option bits 11, 10 and 9.
        /// </summary>
        public bool UseCoolingForDehumid { get; set; }
        public bool UseHeatForReheat { get; set; }
        public bool LargeDeadband { get; set; }

        /// <summary>
        /// Kept as the discharge air heating setpoint of nvoReheat.
        /// </summary>
        public double ReheatSetpoint { get; set; }

        /// <summary>
        /// HumidityLoad, SpaceRH and ReHeat keep the text as read. The limits and the reheat
        /// setpoint are parsed as numbers.
        /// </summary>
        public void GetAllVariables()
        {
            HumidityLoad = Read("nvoHumOutput");
            SpaceRH = Read("nvoSpaceRH");
            ReHeat = Read("nvoReheat");
            SpaceHumLowLimit = ReadDouble("nviSpaceRH::SCPTminRnge");
            SpaceHumHighLimit = ReadDouble("nviSpaceRH::SCPTmaxRnge");
            // The bits map in the order the properties are declared: 11 is cooling for
            // dehumidification, 10 is heat for reheat and 9 is the large deadband.
            UseCoolingForDehumid = GetOption(11);
            UseHeatForReheat = GetOption(10);
            LargeDeadband = GetOption(9);
            ReheatSetpoint = ReadDouble("nvoReheat::SCPTmaxDischargeAirHeatingSetpoint");
        }

        /// <summary>
        /// Only the limits, the three option bits and the reheat setpoint are written. The three
        /// readings are never written back.
        /// </summary>
        public void SetAllVariables()
        {
            Write("nviSpaceRH::SCPTminRnge", SpaceHumLowLimit);
            Write("nviSpaceRH::SCPTmaxRnge", SpaceHumHighLimit);
            SetOption(11, UseCoolingForDehumid);
            SetOption(10, UseHeatForReheat);
            SetOption(9, LargeDeadband);
            Write("nvoReheat::SCPTmaxDischargeAirHeatingSetpoint", ReheatSetpoint);
        }

        #region Points
        /// <summary>
        /// Each point is the text of the input or output assigned to that humidity function.
        /// </summary>
        public string SpaceHumidityUi { get { return InputText("SPACE_RH"); } }
        public string HumidifierStartStopUO { get { return OutputText(UCPToutputAssignment.HUM_SS); } }
        public string HumidifierModUo { get { return OutputText(UCPToutputAssignment.HUM_MOD); } }
        public string DeHumidifierStartStopUO { get { return OutputText(UCPToutputAssignment.DEHUM_SS); } }
        public string DeHumidifierModUo { get { return OutputText(UCPToutputAssignment.DEHUM_MOD); } }
        public string ReheatUo { get { return OutputText(UCPToutputAssignment.REHEAT); } }
        #endregion
    }
}
