using System;
using WpfLnsControlLibrary;

namespace WELVOBEX
{
    /// <summary>
    /// What the models of the device screens share: values read and written by name through the
    /// device, the option bits of the program's functional block, the PID record of the loop a
    /// screen tunes, and the text of the point that holds an I/O assignment.
    /// </summary>
    public abstract class cScreenModel
    {
        protected cQ1Device device;

        protected cScreenModel(ref cQ1Device q1Device)
        {
            device = q1Device;
        }

        protected string Read(string who)
        {
            try
            {
                return device.GetVariableValue(who);
            }
            catch
            {
                return ERROR_DISPLAY.DEV_COMM.ToString();
            }
        }

        /// <summary>
        /// A value that does not read as a number gives ERROR_FLAG_NUMBER, which the screens'
        /// inputs show as out of range.
        /// </summary>
        protected double ReadDouble(string who)
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue(who));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }

        /// <summary>
        /// A value out of the short range, or not a number, gives 32767, which the screens'
        /// inputs show as invalid.
        /// </summary>
        protected short ReadShort(string who)
        {
            double value = ReadDouble(who);
            return (value >= short.MinValue && value <= short.MaxValue) ? (short)Math.Round(value) : short.MaxValue;
        }

        protected void Write(string who, object what)
        {
            device.SetVariableValue(who, what.ToString());
        }

        #region Option bits
        private string OptionsName
        {
            get { return device.WhatProgramType.ToString() + "::UCPTlmoOptions"; }
        }

        protected bool GetOption(int bit)
        {
            return new cSNVT_State_64BitString(Read(OptionsName)).GetBit(bit);
        }

        /// <summary>
        /// Reads the whole option word, changes one bit and writes it all back.
        /// </summary>
        protected void SetOption(int bit, bool value)
        {
            cSNVT_State_64BitString bits = new cSNVT_State_64BitString(Read(OptionsName));
            bits.SetBit(bit, value);
            Write(OptionsName, bits.CombineArray());
        }
        #endregion

        #region PID
        /// <summary>
        /// The configuration property holding the loop's PID record, "" for a model without one.
        /// </summary>
        protected virtual string PidName
        {
            get { return string.Empty; }
        }

        protected cUNVTpidParameters pid;
        protected double pidMinimum;
        protected double pidMaximum;

        public double PGain { get; set; }
        public double IGain { get; set; }
        public double DGain { get; set; }
        public double PidTime { get; set; }

        public void GetPidParameters()
        {
            pid = new cUNVTpidParameters(Read(PidName));
            PGain = pid.pGain;
            IGain = pid.iGain;
            DGain = pid.dGain;
            PidTime = pid.time;
            pidMinimum = pid.minimum;
            pidMaximum = pid.maximum;
            GetPidFields(pid);
        }

        /// <summary>
        /// Reads the record's other fields a model shows.
        /// </summary>
        protected virtual void GetPidFields(cUNVTpidParameters record)
        {
        }

        /// <summary>
        /// Sets the record's other fields a model changes.
        /// </summary>
        protected virtual void SetPidFields(cUNVTpidParameters record)
        {
        }

        /// <summary>
        /// Writes the gains, time and limits held here over the record as the device has it now,
        /// so its other fields stay as they are.
        /// </summary>
        public void UpdatePidParameters()
        {
            pid = new cUNVTpidParameters(Read(PidName));
            pid.pGain = PGain;
            pid.iGain = IGain;
            pid.dGain = DGain;
            pid.time = PidTime;
            pid.minimum = pidMinimum;
            pid.maximum = pidMaximum;
            SetPidFields(pid);
            Write(PidName, pid.CombinedPid());
        }
        #endregion

        #region Assigned points
        protected static string NotAssigned
        {
            get { return UCPToutputAssignment.OUT_NOT_USED.LogicName; }
        }

        /// <summary>
        /// "Input n" for the first input holding the assignment.
        /// </summary>
        protected string InputText(string assignment)
        {
            foreach (WpfLnsControlLibrary.Inputs.cUiDataModel ui in device.PhysicalInputs)
            {
                if (ui.Assignment == assignment)
                {
                    return "Input " + ui.id;
                }
            }
            return NotAssigned;
        }

        /// <summary>
        /// "Digital Output n" or "Analog Output n" for the first output holding the first of the
        /// assignments that an output holds.
        /// </summary>
        protected string OutputText(params UCPToutputAssignment[] assignments)
        {
            foreach (UCPToutputAssignment assignment in assignments)
            {
                foreach (WpfLnsControlLibrary.DigitalOutput.cDoDataModel output in device.PhysicalDigitalOutputs)
                {
                    if (output.Assignment == assignment.ToString())
                    {
                        return "Digital Output " + output.id;
                    }
                }
                foreach (WpfLnsControlLibrary.AnalogOutput.cAoDataModel output in device.PhysicalAnalogOutputs)
                {
                    if (output.Assignment == assignment.ToString())
                    {
                        return "Analog Output " + output.id;
                    }
                }
            }
            return NotAssigned;
        }
        #endregion
    }
}
