using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// The model of one of the device's general PID loops (1 based): its process value, setpoint
    /// and enable inputs with their failovers, its output, and the loop record that also tells
    /// which point feeds each input and takes the output.
    /// </summary>
    public class cPid : cScreenModel
    {
        /// <summary>
        /// Appended to every point name. For example, id 2 gives "nviPidProcVar_2" and
        /// "nvoPidOut_2".
        /// </summary>
        private readonly int id;

        public cPid(ref cQ1Device q1Device, int pidId) : base(ref q1Device)
        {
            id = pidId;
        }

        private string ProcVarName { get { return "nviPidProcVar_" + id; } }
        private string SetpointName { get { return "nviPidSetpoint_" + id; } }
        private string EnableName { get { return "nviPidEnable_" + id; } }
        private string OutputName { get { return "nvoPidOut_" + id; } }

        /// <summary>
        /// The loop record sits on the output point. For example, id 2 gives
        /// "nvoPidOut_2::UCPTpidParameters".
        /// </summary>
        protected override string PidName
        {
            get { return OutputName + "::UCPTpidParameters"; }
        }

        /// <summary>
        /// An OEM device has no process value, setpoint or enable inputs to show.
        /// </summary>
        public bool IsOemFormat
        {
            get { return device.WhatProgramType == FB_NAMES.OEM; }
        }

        public double procVar { get; set; }
        /// <summary>
        /// The underscore properties reach the device on every get or set. The plain ones hold the
        /// values between GetAllVariables and SetAllVariables.
        /// </summary>
        public double _procVar
        {
            get { return ReadDouble(ProcVarName); }
            set { Write(ProcVarName, value); }
        }
        public double procVarFailover { get; set; }

        public double setpoint { get; set; }
        public double _setpoint
        {
            get { return ReadDouble(SetpointName); }
            set { Write(SetpointName, value); }
        }
        public double setpointFailover { get; set; }

        public HOA enable { get; set; }
        public HOA _enable
        {
            get { return ToHoa(Read(EnableName)); }
            set { Write(EnableName, FromHoa(value)); }
        }
        public HOA enableFailover { get; set; }

        public double output { get; set; }
        /// <summary>
        /// Read only, so the output is never written back to the device.
        /// </summary>
        public double _output
        {
            get { return ReadDouble(OutputName); }
        }

        /// <summary>
        /// The switch texts of the enable: "100.0 1" on (hand), "0.0 0" off, anything else auto.
        /// </summary>
        private static HOA ToHoa(string value)
        {
            // Only an exact text match counts. "100 1" or "100.0 1 " reads as AUTO.
            switch (value)
            {
                case "100.0 1":
                    return HOA.HAND;
                case "0.0 0":
                    return HOA.OFF;
                default:
                    return HOA.AUTO;
            }
        }

        /// <summary>
        /// AUTO, and any other value, is written as "0.0 -1". ToHoa reads that text as AUTO, so all
        /// three values survive a write and a read.
        /// </summary>
        private static string FromHoa(HOA value)
        {
            switch (value)
            {
                case HOA.HAND:
                    return "100.0 1";
                case HOA.OFF:
                    return "0.0 0";
                default:
                    return "0.0 -1";
            }
        }

        public void GetAllVariables()
        {
            procVar = _procVar;
            procVarFailover = ReadDouble(ProcVarName + "::SCPTdefOutput");
            setpoint = _setpoint;
            setpointFailover = ReadDouble(SetpointName + "::SCPTdefOutput");
            enable = _enable;
            // The enable failover comes from SCPTdefltBehave, while the other two failovers use
            // SCPTdefOutput. It uses the same switch texts as the enable.
            enableFailover = ToHoa(Read(EnableName + "::SCPTdefltBehave"));
            output = _output;
        }

        /// <summary>
        /// This also writes the live process value, setpoint and enable, so whatever the model
        /// holds replaces the device's current values.
        /// </summary>
        public void SetAllVariables()
        {
            _procVar = procVar;
            Write(ProcVarName + "::SCPTdefOutput", procVarFailover);
            _setpoint = setpoint;
            Write(SetpointName + "::SCPTdefOutput", setpointFailover);
            _enable = enable;
            Write(EnableName + "::SCPTdefltBehave", FromHoa(enableFailover));
        }

        #region Loop record
        public IO_TO_REG ProcessID { get; set; }
        public IO_TO_REG SetpointID { get; set; }
        public IO_TO_REG OutputID { get; set; }

        /// <summary>
        /// MinValue and MaxValue are the base's pidMinimum and pidMaximum under the names this loop
        /// screen uses.
        /// </summary>
        public double MinValue
        {
            get { return pidMinimum; }
            set { pidMinimum = value; }
        }

        public double MaxValue
        {
            get { return pidMaximum; }
            set { pidMaximum = value; }
        }

        protected override void GetPidFields(cUNVTpidParameters record)
        {
            // An id with no IO_TO_REG name still casts without error and keeps its number, so it
            // goes back unchanged through SetPidFields.
            ProcessID = (IO_TO_REG)record.pvID;
            SetpointID = (IO_TO_REG)record.setID;
            OutputID = (IO_TO_REG)record.outID;
        }

        protected override void SetPidFields(cUNVTpidParameters record)
        {
            // The cast back to ushort gives the same number the record held, for any value that
            // came in through GetPidFields.
            record.pvID = (ushort)ProcessID;
            record.setID = (ushort)SetpointID;
            record.outID = (ushort)OutputID;
        }
        #endregion
    }
}
