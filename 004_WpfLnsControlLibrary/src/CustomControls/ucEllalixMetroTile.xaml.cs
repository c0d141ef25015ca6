/*
 * A Metro tile that shows one line for each monitored value. Each line is read either from the
 * active device or from a widget-updater object. MonitoredValues parses a comma-separated template
 * into entries and shows placeholders at once. After that, each device VariableUpdateComplete
 * event rebuilds the text on the dispatcher. The tile starts hidden and becomes visible the first
 * time content is written. Clicking it opens or floats the dock window for AppType.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace WpfLnsControlLibrary.CustomControls
{
    public class ucEllalixMetroTile : DevComponents.WPF.Metro.MetroTile
    {
        public WELVOBEX.cQ1Device device;
        public object updater = null;
        public Type AppType;
        List<MonitoredVariable> Variables;


        public ucEllalixMetroTile()
        {
            try
            {
                // NaN width and height make the tile size to its content.
                this.Width = Double.NaN;
                this.Height = Double.NaN;
                this.Loaded += new RoutedEventHandler(ucEllalixMetroTile_Loaded);
                this.Visibility = System.Windows.Visibility.Hidden;
                this.SizeChanged += new SizeChangedEventHandler(ucEllalixMetroTile_SizeChanged);
                Click += new RoutedEventHandler(ucEllalixMetroTile_Click);
            }
            catch { }
        }

        void ucEllalixMetroTile_Click(object sender, RoutedEventArgs e)
        {
            if (AppType != null)
            {
                try
                {
                    // If the index lookup throws, -1 is passed to OpenOrFloatDockWindow. Otherwise
                    // the returned index plus one is passed.
                    int idx = -1;
                    try { idx = WpfLnsControlLibrary.GUI.ConfigGroupDockWindows.GetDockWindowContentArrayInstance(updater); idx += 1; }
                    catch { }

                    WELVOBEX.cCommon comlCommon = new WELVOBEX.cCommon();
                    ucGuiMain Main = comlCommon.GetUcGuiMain(this);
                    GUI.ConfigGroupDockWindows.OpenOrFloatDockWindow(AppType, Main.AppDock, idx);
                }
                catch { }
            }
        }

        void ucEllalixMetroTile_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (Visibility == System.Windows.Visibility.Visible)
                {
                    // The tile grows only while MinWidth is below 100. For example, with MinWidth
                    // 0 and ActualWidth 50 it becomes 85. The next resize at width 85 sets it to
                    // 120, after which it stops growing.
                    if (MinWidth < 100) MinWidth = Math.Max(MinWidth, ActualWidth + 35);
                }
            }
            catch { }
        }

        void ucEllalixMetroTile_Loaded(object sender, RoutedEventArgs e)
        {
            WELVOBEX.cCommon comlCommon = new WELVOBEX.cCommon();
            device = comlCommon.GetActiveQ1Device(this);
            device.VariableUpdateComplete += device_VariableUpdateComplete;

            // An updater assigned before loading is kept. Otherwise the active one is looked up.
            if (updater == null) this.updater = comlCommon.GetActiveWidgetUpdater(this);
        }


        public string MonitoredValues
        {
            // Each comma-separated entry looks like "Temp {nvTemp^1} C". The text in braces gives
            // the variable "nvTemp" and precision "1", the text before "{" is the prefix, and the
            // text after "}" is the suffix. An entry without "^" gets an empty precision, so its
            // value is shown unrounded.
            set
            {
                Variables = new List<MonitoredVariable>();
                string[] varsDisplay = value.Split(',');

                for (int i = 0; i < varsDisplay.Length; i++)
                {
                    MonitoredVariable variable = new MonitoredVariable();
                    string varAndprecision = Regex.Match(varsDisplay[i], "{([^)]*)}").Groups[1].Value;
                    string[] x = varAndprecision.Split('^');
                    variable.monitoredVar = x[0];
                    if (x.Length > 1) variable.precision = x[1];
                    else variable.precision = string.Empty;

                    variable.preDisplayString = Regex.Split(varsDisplay[i], "{")[0];
                    variable.postDisplayString = Regex.Split(varsDisplay[i], "}")[1];

                    Variables.Add(variable);
                }
                UpdateWithPreContent();
            }
        }

        //a class to hold displays
        class MonitoredVariable
        {
            public string preDisplayString;
            public string postDisplayString;
            public string monitoredVar;
            public string precision;

            public string Display(string val, bool usePostDisplay)
            {
                // Placeholder and error text is shown without the suffix, so units appear only
                // after real values.
                if (usePostDisplay) return preDisplayString + FormatValue(val) + postDisplayString;
                else return preDisplayString + FormatValue(val);
            }

            private string FormatValue(string val)
            {
                try
                {
                    int precisionValue;
                    double dValue;
                    // For example, precision "1" and value "12.345" give 12.3. A non-numeric value
                    // or precision returns the text unchanged, as does a precision outside the
                    // range Math.Round accepts, because the exception is caught.
                    if (int.TryParse(precision, out precisionValue) && double.TryParse(val, out dValue))
                    {
                        double x = Math.Round(dValue, precisionValue);
                        return x.ToString();
                    }
                    return val;
                }
                catch { return val; }
            }
        }

        public event EventHandler ValueUpdated;
        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            try
            {
                if (ValueUpdated != null) ValueUpdated(this, null);
                // ValueUpdated is raised synchronously with null event data. The text rebuild is
                // queued on the tile's dispatcher, so Content and Visibility are set on its UI
                // thread.
                Dispatcher.InvokeAsync(UpdateTheContent);
            }
            catch { }
        }

        private void UpdateTheContent()
        {
            try
            {
                string valDisplay = string.Empty;
                // val is declared outside the loop; if the reflection read fails, the error-flag
                // value is shown for that variable.
                string val = "";
                if (Variables == null) return;

                for (int i = 0; i < Variables.Count; i++)
                {
                    // Names starting with "nv" are read from the device. Any other name is read as
                    // a property of the updater object.
                    if (Variables[i].monitoredVar.StartsWith("nv")) val = device.GetVariableValue(Variables[i].monitoredVar);
                    else
                    {
                        try { val = updater.GetType().GetProperty(Variables[i].monitoredVar).GetValue(updater, null).ToString(); }
                        catch { val = ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString(); }
                    }
                    // The error flag shows the communication-error text, and a value recognised as
                    // null shows the null text. Both omit the suffix. Any other value is formatted
                    // and shown with its suffix.
                    if (val == ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString()) valDisplay += Variables[i].Display(ERROR_DISPLAY.VAR_COMM.ToString(), false);
                    else if (string.IsNullOrEmpty(new WELVOBEX.cLnsCommon().IsNullValue(val))) valDisplay += Variables[i].Display(val, true);
                    else valDisplay += Variables[i].Display(ERROR_DISPLAY.NULL_VAR.ToString(), false);
                    if (i < Variables.Count - 1) valDisplay += "\n";
                }
                try
                {
                    Visibility = System.Windows.Visibility.Visible;
                    Content = valDisplay;
                }
                catch { }
            }
            catch { }
        }

        private void UpdateWithPreContent()
        {
            try
            {
                string valDisplay = string.Empty;
                if (Variables == null) return;
                for (int i = 0; i < Variables.Count; i++)
                {
                    // Before the first update, every line shows the null placeholder, so the
                    // tile's layout already has one line per variable.
                    valDisplay += Variables[i].Display(ERROR_DISPLAY.NULL_VAR.ToString(), false);
                    if (i < Variables.Count - 1) valDisplay += "\n";
                }
                try
                {
                    Visibility = System.Windows.Visibility.Visible;
                    Content = valDisplay;
                }
                catch { }
            }
            catch { }
        }        
    }
}
