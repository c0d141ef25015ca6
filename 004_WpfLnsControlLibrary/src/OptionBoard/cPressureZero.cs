/*
 * Calibrates the onboard pressure sensor on a background thread while a progress window is shown.
 * ZeroPressureSensor stores the given device in the static field under a lock. It then shifts both
 * offset registers by 5000 toward zero until the reading from Value lies within ±0.4, waiting five
 * seconds after each shift. It then writes the result of GetPressureDifferential back to the
 * device and logs success, or logs the exception text if any step fails. Value, both offset
 * properties and GetPressureDifferential read the static device, and are called only inside the
 * locked section.
 */
using System;
using System.Linq;

namespace WpfLnsControlLibrary.OptionBoard
{
    using WELVOBEX;
    using System.ComponentModel;
    using System.Threading;
    using WpfLnsControlLibrary.CustomControls.CustomWindows;

    /// <summary>
    /// The device is held in a static field, so every call shares it. Calibrations run one at a
    /// time, and each sets the device when it starts.
    /// </summary>
    public class cPressureZero
    {
        /// <summary>
        /// Assigned at the start of each locked calibration run; every helper below reads it.
        /// </summary>
        private static WELVOBEX.cQ1Device device;
        private static readonly object calibrationLock = new object();

        private static double Value() { return Convert.ToDouble(device.GetVariableValue("nvoPlugInData_1")); }
        /// <summary>
        /// The getter and setter use different variable names, and both choose the name by IsQ2 on
        /// every access.
        /// </summary>
        private static short Offset5016
        {
            get {
                if (device.LnsStringCommon.IsQ2)
                    return Convert.ToInt16(device.GetVariableValue("15016::1"));
                else
                    return Convert.ToInt16(device.GetVariableValue("5016::1")); }
            set {
                if (device.LnsStringCommon.IsQ2)
                    device.SetVariableValue("15016::0", value.ToString());
                else
                    device.SetVariableValue("5016::0", value.ToString()); }
        }
        private static short Offset5017
        {
            get
            {
                if (device.LnsStringCommon.IsQ2)
                    return Convert.ToInt16(device.GetVariableValue("15017::1"));
                else
                    return Convert.ToInt16(device.GetVariableValue("5017::1"));
            }
            set
            {
                if (device.LnsStringCommon.IsQ2)
                    device.SetVariableValue("15017::0", value.ToString());
                else
                    device.SetVariableValue("5017::0", value.ToString());
            }
        }

        public static void ZeroPressureSensor(cQ1Device d)
        {
            // A null device returns before any window or worker is created.
            if (d == null) { return; }

            CustomProgressWindow refBox = new CustomProgressWindow().Show("Calibrating Pressure Sensor");
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (object sender, DoWorkEventArgs e) =>
            {
              // The lock makes overlapping calls run one after another, so a second calibration
              // waits here on its own worker thread instead of swapping the device mid-run.
              lock (calibrationLock)
              {
                device = d;
                try
                {
                    short tmpOffset5016, tmpOffset5017;
                    int result;
                    double value;

                    // Zero the offset sensors
                    // Start from the current offsets stored in the controller
                    for (value = Value(); value > 0.4 || value < -0.4; value = Value())
                    {
                        // The loop runs while the reading is outside ±0.4; for example, a reading
                        // of 0.9 with offsets 1000 and 1200 moves them to -4000 and -3800, then
                        // the reading is taken again after the sleep.
                        tmpOffset5016 = Offset5016;
                        tmpOffset5017 = Offset5017;

                        // The ±26000 bound keeps the ±5000 step inside short range: 26000 + 5000 =
                        // 31000 still fits, and the next pass then throws.
                        if (tmpOffset5016 < -26000 || tmpOffset5017 < -26000 || tmpOffset5016 > 26000 || tmpOffset5017 > 26000)
                            throw new Exception("Pressure sensor offset is out of range");

                        // value > 0  then offset should decrease with 5000
                        if (value > 0)
                        {
                            Offset5016 = (short)(tmpOffset5016 - 5000);
                            Offset5017 = (short)(tmpOffset5017 - 5000);
                        }
                        else // value < 0
                        {
                            Offset5016 = (short)(tmpOffset5016 + 5000);
                            Offset5017 = (short)(tmpOffset5017 + 5000);
                        }

                        Thread.Sleep(5000);
                    }

                    result = GetPressureDifferential();
                    // The difference of two shorts can reach ±65535, so results beyond ±32750 are
                    // rejected before they are written.
                    if (result > 32750 || result < -32750)
                        throw new Exception("Pressure sensor calibration is out of range");
                    if (device.LnsStringCommon.IsQ2)
                    {
                        device.SetVariableValue("15010::0", result.ToString());
                    }
                    else
                    {
                        device.SetVariableValue("5010::0", result.ToString());
                    }
                    device.UpdateEvents("Onboard pressure sensor calibrated");
                }
                catch (Exception ex) { device.UpdateEvents(ex.ToString()); }
              }
            };
            // BackgroundWorker raises this through the synchronization context captured at
            // RunWorkerAsync, and the catch inside DoWork means the window closes after both
            // success and failure.
            worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
            {
                refBox.Close();
            };
            worker.RunWorkerAsync();
        }
        /// <summary>
        /// Returns the first register minus the second, both chosen by IsQ2; subtracting shorts
        /// yields an int, so 30000 - (-10000) gives 40000 without wrapping, and the caller does the
        /// range check.
        /// </summary>
        private static int GetPressureDifferential()
        {
            short source = 0;
            if (device.LnsStringCommon.IsQ2)
            {
                short raw = Convert.ToInt16(device.GetVariableValue("15010::1"));
                source = Convert.ToInt16(device.GetVariableValue("10519::1"));
                return raw - source;
            }
            else
            {
                short raw = Convert.ToInt16(device.GetVariableValue("5010::1"));
                source = Convert.ToInt16(device.GetVariableValue("519::1"));
                return raw - source;
            }
        }
    }
}
