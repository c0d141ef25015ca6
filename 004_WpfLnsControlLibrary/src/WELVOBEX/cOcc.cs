namespace WELVOBEX
{
    /// <summary>
    /// The occupancy screen's model: the effective occupancy, the occupancy command's failover
    /// and override times, the optimum start settings and the occupancy input.
    /// </summary>
    public class cOcc : cScreenModel
    {
        public cOcc(ref cQ1Device q1Device) : base(ref q1Device)
        {
        }

        public string EffectiveOcc { get; set; }
        /// <summary>
        /// Reads the device on every access. EffectiveOcc keeps the value taken at the last
        /// GetAllVariables.
        /// </summary>
        public string _EffectiveOcc
        {
            get { return Read("nvoOccCmd"); }
        }

        /// <summary>
        /// The occupancy taken when the command is not received, e.g. OC_OCCUPIED.
        /// </summary>
        public string FailOverOcc { get; set; }
        public double PerButtonTime { get; set; }
        public double TotalButtonTime { get; set; }

        /// <summary>
        /// Option bit 12 of a VAV, 1 or 0; read and written at once.
        /// </summary>
        public double OccOverideType
        {
            get { return GetOption(12) ? 1 : 0; }
            // Only exactly 1 sets the bit. Any other value, such as 2 or 0.5, clears it.
            set { SetOption(12, value == 1); }
        }

        public void GetAllVariables()
        {
            EffectiveOcc = _EffectiveOcc;
            FailOverOcc = Read("nviOccCmd::SCPTdefOutput");
            PerButtonTime = ReadDouble("nviOccCmd::SCPTbypassTime");
            TotalButtonTime = ReadDouble("nviOccCmd::SCPTmanOvrTime");
        }

        /// <summary>
        /// EffectiveOcc is display only. Just the failover occupancy and the two override times are
        /// written.
        /// </summary>
        public void SetAllVariables()
        {
            Write("nviOccCmd::SCPTdefOutput", FailOverOcc);
            Write("nviOccCmd::SCPTbypassTime", PerButtonTime);
            Write("nviOccCmd::SCPTmanOvrTime", TotalButtonTime);
        }

        #region Optimum start
        private string OptimumStartName
        {
            // The record lives on the block named after the program type, so the name changes with
            // the program.
            get { return device.WhatProgramType.ToString() + "::UCPToptimumStartConfig"; }
        }

        public bool UseCool { get; set; }
        public bool UseHeat { get; set; }
        public double MaxTimeCool { get; set; }
        public double MaxTimeHeat { get; set; }
        public double CoolCap { get; set; }
        public double HeatCap { get; set; }

        public void GetOptimumStart()
        {
            cOptimumStartConfig config = new cOptimumStartConfig(Read(OptimumStartName));
            // A flag is true only when its field is exactly 1.
            UseCool = config.UseCool == 1;
            UseHeat = config.UseHeat == 1;
            MaxTimeCool = config.CoolMaxTime;
            MaxTimeHeat = config.HeatMaxTime;
            CoolCap = config.CoolCapacity;
            HeatCap = config.HeatCapacity;
        }

        public void UpdateOptimumStart()
        {
            // Starts from the record as read from the device, then overwrites the six fields this
            // model holds before writing the whole text back.
            cOptimumStartConfig config = new cOptimumStartConfig(Read(OptimumStartName));
            config.UseCool = UseCool ? 1 : 0;
            config.UseHeat = UseHeat ? 1 : 0;
            config.CoolMaxTime = MaxTimeCool;
            config.HeatMaxTime = MaxTimeHeat;
            config.CoolCapacity = CoolCap;
            config.HeatCapacity = HeatCap;
            Write(OptimumStartName, config.ToString());
        }
        #endregion

        public string WindowUI
        {
            get { return InputText("OCC_SENSOR"); }
        }
    }
}
