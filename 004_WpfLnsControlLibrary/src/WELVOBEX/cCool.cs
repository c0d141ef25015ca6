using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// The cooling screen's model: the cooling output nvoCoolOutput with its stages and loop, and
    /// the reversing valve.
    /// </summary>
    public class cCool : cStagedLoadModel
    {
        public cCool(ref cQ1Device q1Device) : base(ref q1Device)
        {
        }

        protected override string OutputName
        {
            get { return "nvoCoolOutput"; }
        }

        protected override string SetpointName
        {
            get { return "nviClDATempSP"; }
        }

        protected override string DischargeTempAssignment
        {
            get { return "COOL_COIL_DISCHARGE_TEMP"; }
        }

        /// <summary>
        /// A cooling stage, else the two-pipe valve or compressor stage of the same number.
        /// </summary>
        protected override UCPToutputAssignment[] StageAssignments(int stage)
        {
            switch (stage)
            {
                case 1: return new[] { UCPToutputAssignment.COOL_STG_1, UCPToutputAssignment.TWO_P_V_STG_1, UCPToutputAssignment.COMP_STG_1 };
                case 2: return new[] { UCPToutputAssignment.COOL_STG_2, UCPToutputAssignment.TWO_P_V_STG_2, UCPToutputAssignment.COMP_STG_2 };
                case 3: return new[] { UCPToutputAssignment.COOL_STG_3, UCPToutputAssignment.TWO_P_V_STG_3, UCPToutputAssignment.COMP_STG_3 };
                default: return new[] { UCPToutputAssignment.COOL_STG_4, UCPToutputAssignment.TWO_P_V_STG_4, UCPToutputAssignment.COMP_STG_4 };
            }
        }

        public string CoolingLoad
        {
            get { return Load; }
            set { Load = value; }
        }

        public string _CoolingLoad
        {
            get { return _Load; }
        }

        /// <summary>
        /// Option bit 2: the reversing valve is energized for cooling when set.
        /// </summary>
        public bool RevForCool { get; set; }

        public override void GetAllVariables()
        {
            base.GetAllVariables();
            RevForCool = GetOption(2);
        }

        public override void SetAllVariables()
        {
            base.SetAllVariables();
            SetOption(2, RevForCool);
        }

        public string RevValveUO
        {
            get { return OutputText(UCPToutputAssignment.REV_VALVE); }
        }
    }
}
