using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// The cooling and heating screens' model: a load output run in up to four stages, its
    /// discharge setpoint, stage timings and PID loop, and the points it is wired to.
    /// </summary>
    public abstract class cStagedLoadModel : cScreenModel
    {
        protected cStagedLoadModel(ref cQ1Device q1Device) : base(ref q1Device)
        {
        }

        /// <summary>
        /// The load output, e.g. nvoCoolOutput; its properties hold the stages and the PID loop.
        /// </summary>
        protected abstract string OutputName { get; }

        /// <summary>
        /// The discharge setpoint input.
        /// </summary>
        protected abstract string SetpointName { get; }

        /// <summary>
        /// The assignments an output of stage n (1 to 4) may hold, in the order they are looked for.
        /// </summary>
        protected abstract UCPToutputAssignment[] StageAssignments(int stage);

        protected abstract string DischargeTempAssignment { get; }

        protected override string PidName
        {
            get { return OutputName + "::UCPTpidParameters"; }
        }

        private string StagesName
        {
            get { return OutputName + "::UCPTStages"; }
        }

        private string StageParamsName
        {
            get { return OutputName + "::UCPTstageParams"; }
        }

        protected string Load { get; set; }
        protected string _Load
        {
            get { return Read(OutputName); }
        }

        public string DischargeTemp { get; set; }
        public short StageCount { get; set; }
        public double Setpoint { get; set; }
        public double FailOverSetpoint { get; set; }

        /// <summary>
        /// Written at once, apart from SetAllVariables.
        /// </summary>
        public double _Setpoint
        {
            get { return ReadDouble(SetpointName); }
            set { Write(SetpointName, value); }
        }

        public virtual void GetAllVariables()
        {
            Load = _Load;
            DischargeTemp = Read("nvoDischAirTemp");
            Setpoint = _Setpoint;
            FailOverSetpoint = ReadDouble(SetpointName + "::SCPTdefOutput");
            StageCount = ReadShort(StagesName);
        }

        /// <summary>
        /// Writes the stage count and the failover setpoint; the setpoint goes through _Setpoint.
        /// </summary>
        public virtual void SetAllVariables()
        {
            Write(StagesName, StageCount);
            Write(SetpointName + "::SCPTdefOutput", FailOverSetpoint);
        }

        #region Stages
        public int MinOff { get; set; }
        public int MinOn { get; set; }
        public int Stage2Delay { get; set; }
        public int Stage3Delay { get; set; }
        public int Stage4Delay { get; set; }

        public void GetStageDelays()
        {
            cStageParameters stages = new cStageParameters(Read(StageParamsName));
            MinOff = stages.minOff;
            MinOn = stages.minOn;
            Stage2Delay = stages.stage2;
            Stage3Delay = stages.stage3;
            Stage4Delay = stages.stage4;
        }

        public void UpdateStageDelays()
        {
            cStageParameters stages = new cStageParameters(Read(StageParamsName));
            stages.minOff = MinOff;
            stages.minOn = MinOn;
            stages.stage2 = Stage2Delay;
            stages.stage3 = Stage3Delay;
            stages.stage4 = Stage4Delay;
            Write(StageParamsName, stages.CombinedUcpt());
        }
        #endregion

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
        public string Stage1 { get { return OutputText(StageAssignments(1)); } }
        public string Stage2 { get { return OutputText(StageAssignments(2)); } }
        public string Stage3 { get { return OutputText(StageAssignments(3)); } }
        public string Stage4 { get { return OutputText(StageAssignments(4)); } }

        public string DischargeTempUI
        {
            get { return InputText(DischargeTempAssignment); }
        }
        #endregion
    }
}
