/*
 * Edits the supply fan's settings. GetAllVariables copies the device's values into plain
 * properties, the screen changes those, and SetAllVariables writes them back. GetAllVariables
 * should run first, or the defaults of the properties are written. The properties with a leading
 * underscore read the device each time they are used. The fan proof type is split across two
 * option bits, and the minimum and maximum speeds are the base class's PID limits.
 */
using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// The supply fan screen's model: the fan speed output nvoFanSpeed, its mode, stages and
    /// speed loop, the duct pressure it holds, and the proof of the fan running.
    /// </summary>
    public class cFan : cScreenModel
    {
        public cFan(ref cQ1Device q1Device) : base(ref q1Device)
        {
        }

        /// <summary>
        /// This is the PID parameter property whose limits MinFanSpeed and MaxFanSpeed edit.
        /// </summary>
        protected override string PidName
        {
            get { return "nvoFanSpeed::UCPTpidParameters"; }
        }

        /// <summary>
        /// This holds a copy taken by GetAllVariables; SetAllVariables does not write it back.
        /// </summary>
        public string nvoFanSpeed { get; set; }
        public string _nvoFanSpeed
        {
            get { return Read("nvoFanSpeed"); }
        }

        public string DuctPressure { get; set; }

        /// <summary>
        /// The device's text: HVF_CONTINUOUS, HVF_CYCLE ..., or the DEV_COMM text when unread.
        /// </summary>
        public string nvoFanSpeed_SCPTfanOperation { get; set; }
        public short nvoFanSpeed_UCPTStages { get; set; }

        /// <summary>
        /// Option bit 3, the modulating side of the fan speed control.
        /// </summary>
        public bool isAnalogFan { get; set; }

        public double OffDelay { get; set; }

        public double PressureSetpoint { get; set; }

        /// <summary>
        /// Written at once, apart from SetAllVariables.
        /// </summary>
        public double _PressureSetpoint
        {
            // This reads the device each time, unlike PressureSetpoint, which keeps the value read
            // by GetAllVariables.
            get { return ReadDouble("nviDuctStaticSP"); }
            set { Write("nviDuctStaticSP", value); }
        }

        /// <summary>
        /// Option bits 12 (high) and 13 (low): 0 none, 1 status input, 2 current, 3 speed.
        /// </summary>
        public int FanProofType { get; set; }
        public short FanAlarmDelay { get; set; }
        public double FanProofSetpoint { get; set; }

        public void GetAllVariables()
        {
            // Each read fills one editable copy of a device value.
            nvoFanSpeed = _nvoFanSpeed;
            DuctPressure = Read("nvoDuctStatPress");
            nvoFanSpeed_SCPTfanOperation = Read("nvoFanSpeed::SCPTfanOperation");
            nvoFanSpeed_UCPTStages = ReadShort("nvoFanSpeed::UCPTStages");
            isAnalogFan = GetOption(3);
            OffDelay = ReadDouble("nvoFanSpeed::SCPTdelayTime");
            PressureSetpoint = _PressureSetpoint;
            // Bit 12 is worth 2 and bit 13 is worth 1: bit 12 set with bit 13 clear gives 2,
            // current; both set give 3, speed.
            FanProofType = (GetOption(12) ? 2 : 0) + (GetOption(13) ? 1 : 0);
            FanAlarmDelay = ReadShort("nviSupFanStatus::UCPTalarmDelay");
            FanProofSetpoint = ReadDouble("nviSupFanStatus::UCPTfanStatusLimit");
        }

        public void SetAllVariables()
        {
            // nvoFanSpeed and DuctPressure are only read, so they are not written here.
            Write("nvoFanSpeed::SCPTfanOperation", nvoFanSpeed_SCPTfanOperation);
            Write("nvoFanSpeed::UCPTStages", nvoFanSpeed_UCPTStages);
            SetOption(3, isAnalogFan);
            Write("nvoFanSpeed::SCPTdelayTime", OffDelay);
            // This writes the same variable as the _PressureSetpoint setter, so any value written
            // at once through _PressureSetpoint is replaced here by PressureSetpoint.
            Write("nviDuctStaticSP", PressureSetpoint);
            // This reverses the decoding: 3 sets both bits, 2 sets only bit 12, 1 only bit 13, and
            // 0 clears both.
            SetOption(12, FanProofType >= 2);
            SetOption(13, FanProofType % 2 == 1);
            Write("nviSupFanStatus::UCPTalarmDelay", FanAlarmDelay);
            Write("nviSupFanStatus::UCPTfanStatusLimit", FanProofSetpoint);
        }

        /// <summary>
        /// The fan's speed limits are the base class's PID minimum and maximum under fan names.
        /// </summary>
        public double MinFanSpeed
        {
            get { return pidMinimum; }
            set { pidMinimum = value; }
        }

        public double MaxFanSpeed
        {
            get { return pidMaximum; }
            set { pidMaximum = value; }
        }

        #region Points
        /// <summary>
        /// Each UI property gives the screen's text for the input assigned to that role name.
        /// </summary>
        public string OverPressureUI
        {
            get { return InputText("OVER_PRESSURE"); }
        }

        public string FanProofUI
        {
            get { return InputText("FAN_PROOF"); }
        }

        public string DuctPressureUI
        {
            get { return InputText("DUCT_PRESSURE"); }
        }

        /// <summary>
        /// The modulating output and the four stage outputs show the fan speed points, one property
        /// each.
        /// </summary>
        public string FanOutputMod { get { return OutputText(UCPToutputAssignment.FANSPD_MOD); } }
        public string FanOutputStage1 { get { return OutputText(UCPToutputAssignment.FANSPD_1); } }
        public string FanOutputStage2 { get { return OutputText(UCPToutputAssignment.FANSPD_2); } }
        public string FanOutputStage3 { get { return OutputText(UCPToutputAssignment.FANSPD_3); } }
        public string FanOutputStage4 { get { return OutputText(UCPToutputAssignment.FANSPD_4); } }
        #endregion
    }
}
