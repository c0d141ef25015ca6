/*
 * Gives cStagedLoadModel the heating names: the output, the discharge air setpoint, the discharge
 * temperature input role and each stage's output assignments. HeatingLoad and _HeatingLoad pass
 * the base load through under heating names. It matches cCool apart from those names and the
 * missing reversing valve option.
 */
using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// The heating screen's model: the heating output nvoHeatOutput with its stages and loop.
    /// </summary>
    public class cHeat : cStagedLoadModel
    {
        public cHeat(ref cQ1Device q1Device) : base(ref q1Device)
        {
        }

        protected override string OutputName
        {
            get { return "nvoHeatOutput"; }
        }

        protected override string SetpointName
        {
            get { return "nviHtDATempSP"; }
        }

        protected override string DischargeTempAssignment
        {
            get { return "HEAT_COIL_DISCHARGE_TEMP"; }
        }

        /// <summary>
        /// A heating stage, else the two-pipe valve or compressor stage of the same number.
        /// </summary>
        protected override UCPToutputAssignment[] StageAssignments(int stage)
        {
            // Stages 1 to 3 are matched exactly; any other number, 0 or 5 among them, gets the
            // stage 4 list.
            switch (stage)
            {
                // The two-pipe valve and compressor entries are the same ones cCool lists, so a
                // stage point with those assignments shows on both screens.
                case 1: return new[] { UCPToutputAssignment.HEAT_STG_1, UCPToutputAssignment.TWO_P_V_STG_1, UCPToutputAssignment.COMP_STG_1 };
                case 2: return new[] { UCPToutputAssignment.HEAT_STG_2, UCPToutputAssignment.TWO_P_V_STG_2, UCPToutputAssignment.COMP_STG_2 };
                case 3: return new[] { UCPToutputAssignment.HEAT_STG_3, UCPToutputAssignment.TWO_P_V_STG_3, UCPToutputAssignment.COMP_STG_3 };
                default: return new[] { UCPToutputAssignment.HEAT_STG_4, UCPToutputAssignment.TWO_P_V_STG_4, UCPToutputAssignment.COMP_STG_4 };
            }
        }

        /// <summary>
        /// HeatingLoad is the editable copy of the load, and _HeatingLoad is the value the base
        /// class reads from the device.
        /// </summary>
        public string HeatingLoad
        {
            get { return Load; }
            set { Load = value; }
        }

        public string _HeatingLoad
        {
            get { return _Load; }
        }
    }
}
