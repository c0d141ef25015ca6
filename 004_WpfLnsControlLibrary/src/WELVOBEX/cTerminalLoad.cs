using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// The terminal load screen's model: the space temperature loop nvoTerminalLoad, its
    /// setpoints for the three occupancy modes and the space inputs.
    /// </summary>
    public class cTerminalLoad : cScreenModel
    {
        public cTerminalLoad(ref cQ1Device q1Device) : base(ref q1Device)
        {
        }

        /// <summary>
        /// The space temperature loop's record is on nvoTerminalLoad, whatever the program type.
        /// </summary>
        protected override string PidName
        {
            get { return "nvoTerminalLoad::UCPTpidParameters"; }
        }

        /// <summary>
        /// Each plain property keeps a snapshot taken by GetAllVariables. Its underscore twin reads
        /// the device on every access.
        /// </summary>
        public string nvoTerminalLoad { get; set; }
        public string _nvoTerminalLoad { get { return Read("nvoTerminalLoad"); } }
        public string nvoSpaceTemp { get; set; }
        public string _nvoSpaceTemp { get { return Read("nvoSpaceTemp"); } }
        public string nvoEffectClSetPt { get; set; }
        public string _nvoEffectClSetPt { get { return Read("nvoEffectClSetPt"); } }
        public string nvoEffectHtSetPt { get; set; }
        public string _nvoEffectHtSetPt { get { return Read("nvoEffectHtSetPt"); } }

        public double FailOverValue { get; set; }
        public double ChangeOverDelay { get; set; }

        /// <summary>
        /// Option bits 18 (high) and 19 (low): 0 average, 1 maximum, else minimum.
        /// </summary>
        public MIN_MAX_AVG MultiSpaceTempType { get; set; }

        public void GetAllVariables()
        {
            nvoTerminalLoad = _nvoTerminalLoad;
            nvoSpaceTemp = _nvoSpaceTemp;
            nvoEffectClSetPt = _nvoEffectClSetPt;
            nvoEffectHtSetPt = _nvoEffectHtSetPt;
            FailOverValue = ReadDouble("nvoTerminalLoad::SCPTdefOutput");
            ChangeOverDelay = ReadDouble("nvoTerminalLoad::SCPTdelayTime");
            // Bit 18 is the high bit and bit 19 the low one. 0,0 gives AVG, 0,1 gives MAX, and 1,0
            // or 1,1 gives MIN.
            if (!GetOption(18) && !GetOption(19))
                MultiSpaceTempType = MIN_MAX_AVG.AVG;
            else if (!GetOption(18))
                MultiSpaceTempType = MIN_MAX_AVG.MAX;
            else
                MultiSpaceTempType = MIN_MAX_AVG.MIN;
        }

        /// <summary>
        /// The four readings are display only. Just the failover value, the changeover delay and
        /// bits 18 and 19 are written.
        /// </summary>
        public void SetAllVariables()
        {
            Write("nvoTerminalLoad::SCPTdefOutput", FailOverValue);
            Write("nvoTerminalLoad::SCPTdelayTime", ChangeOverDelay);
            // MIN writes 1,1, MAX writes 0,1 and AVG writes 0,0. The pair 1,0 is never written,
            // though it reads back as MIN.
            SetOption(18, MultiSpaceTempType == MIN_MAX_AVG.MIN);
            SetOption(19, MultiSpaceTempType != MIN_MAX_AVG.AVG);
        }

        #region Setpoints
        private string SetPntsName
        {
            // The setpoint record lives on the block named after the program type, so the name
            // changes with the program.
            get { return device.WhatProgramType.ToString() + "::SCPTsetPnts"; }
        }

        public double OccCool { get; set; }
        public double OccHeat { get; set; }
        public double StandbyCool { get; set; }
        public double StandbyHeat { get; set; }
        public double UnOccCool { get; set; }
        public double UnOccHeat { get; set; }

        public void GetSetPnts()
        {
            cSCPTsetPnts setPnts = new cSCPTsetPnts(Read(SetPntsName));
            OccCool = setPnts.OccCool;
            OccHeat = setPnts.OccHeat;
            StandbyCool = setPnts.StandbyCool;
            StandbyHeat = setPnts.StandbyHeat;
            UnOccCool = setPnts.UnOccCool;
            UnOccHeat = setPnts.UnOccHeat;
        }

        public void UpdateSetPnts()
        {
            // Starts from the record as read from the device, then overwrites the six setpoints
            // this model holds before writing the whole text back.
            cSCPTsetPnts setPnts = new cSCPTsetPnts(Read(SetPntsName));
            setPnts.OccCool = OccCool;
            setPnts.OccHeat = OccHeat;
            setPnts.StandbyCool = StandbyCool;
            setPnts.StandbyHeat = StandbyHeat;
            setPnts.UnOccCool = UnOccCool;
            setPnts.UnOccHeat = UnOccHeat;
            Write(SetPntsName, setPnts.ToString());
        }
        #endregion

        /// <summary>
        /// MinOut and MaxOut are the base's pidMinimum and pidMaximum under the names the terminal
        /// load screen uses.
        /// </summary>
        public double MinOut
        {
            get { return pidMinimum; }
            set { pidMinimum = value; }
        }

        public double MaxOut
        {
            get { return pidMaximum; }
            set { pidMaximum = value; }
        }

        #region Points
        /// <summary>
        /// Each point is the text of the input assigned to that space function.
        /// </summary>
        public string SpaceTempUI { get { return InputText("SPACE_TEMP"); } }
        public string SpaceSetpointUI { get { return InputText("SPACE_SETPOINT"); } }
        public string SpaceSetpointOffsetUI { get { return InputText("SPACE_SETPOINT_OFFSET"); } }
        #endregion
    }
}
