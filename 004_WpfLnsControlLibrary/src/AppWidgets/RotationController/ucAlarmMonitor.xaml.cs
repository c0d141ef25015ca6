using WELVOBEX;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets.RotationController
{
    /// <summary>
    /// Interaction logic for ucAlarmMonitor.xaml
    /// </summary>
    public partial class ucAlarmMonitor : UserControl
    {
        private cQ1Device device;
        private cSNVT_State_64BitString UCPTlmoOptions;

        private string varName = "";
        public ucAlarmMonitor()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Builds one Monitor/Ignore switch for each alarm assignment in the settings XML that is
        /// allowed for this device's program id.
        /// </summary>
        public void initialize ( cQ1Device q1Device, string variableName)
        {
            this.device = q1Device;
            this.varName = variableName;
            // The current option bits are read once, and every switch change writes the whole
            // 64-bit value back.
            this.UCPTlmoOptions = new cSNVT_State_64BitString(this.device.GetVariableValue(this.varName));

            try
            {
                String path = cDirectoryInformation.SettingsDirectory + "factoryAssignmentDefaults.xml";
                // Parse the file to Fill the Bindings
                XElement xDoc = XElement.Load(path);
                foreach (var ia in (from nm in xDoc.Elements("AlarmAssignments").Elements("Assignment")
                                   select nm).ToList())
                {
                    // Assignments whose elements or attributes are missing throw, and the empty
                    // catch stops building the rest of the list.
                    if (this.AllowedAssignment(ia))
                    {
                        // Create a DataPoint switch for each bit
                        ucDataPointControl dis = new ucDataPointControl
                        {
                            IsSwitch = true,
                            OnLabel = "Monitor",
                            OffLabel = "Ignore",
                            Label = ia.Attribute("displayName").Value
                        };
                        Int32 bit = Convert.ToInt32(ia.Element("BitNumber").Attribute("value").Value);
                        // GetBit is one-based while BitNumber in the XML is zero-based, so bit 0
                        // in the XML reads position 1.
                        dis.Value = UCPTlmoOptions.GetBit(bit+ 1) ? 1.0 : 0.0;
                        // The name stores the zero-based bit, for example "x5", and
                        // Swch_ValueUpdated reads it back from that name.
                        dis.Name = "x" + bit.ToString();
                        dis.ValueUpdated += this.Swch_ValueUpdated;
                        this.gdMain.Children.Add(dis);
                        // The switch row is the bit number, so the grid needs at least as many
                        // rows as the highest bit plus one.
                        Grid.SetRow(dis, bit);
                        Grid.SetColumn(dis, 0);
                    }
                }
            } catch {}
        }

        private void Swch_ValueUpdated(object sender, EventArgs e)
        {
            ucDataPointControl dis = sender as ucDataPointControl;
            // Strips the "x" and adds 1 to get back to the one-based position used by GetBit; "x5"
            // gives 6.
            Int32 bit = Convert.ToInt32(dis.Name.Substring(1))+1;
            // Only exactly 1.0 counts as Monitor; any other value clears the bit.
            this.UCPTlmoOptions.SetBit(bit, ((double)dis.Value == 1.0));
            this.device.SetVariableValue(this.varName, this.UCPTlmoOptions.CombineArray());
        }

        /// <summary>
        /// Checks to see if the current device can be assigned the Alarm value
        /// </summary>
        /// <param name="ia">An xmlIelement Item that is being checked</param>
        /// <returns>True if it is allowed to be set on this device</returns>
        private bool AllowedAssignment(XElement ia)
        {
            // Are we the allowed PID for this assignment
            foreach (var ap in
                from ap in
                    ia.Element("AllowedPID").Elements("PID")
                select ap)
            {
                // The assignment is allowed only when a PID matches and the entry is flagged as an
                // alarm or an alert.
                if (this.device.WhatProgramType.ProgramId == ap.Attribute("value").Value)
                {
                    //Check to make sure this assignment is an alarm or an alert
                    if (ia.Attribute("isAlarm").Value == "1" || ia.Attribute("isAlert").Value == "1")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
