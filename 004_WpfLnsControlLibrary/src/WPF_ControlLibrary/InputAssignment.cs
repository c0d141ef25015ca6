/*
 * Turns one XML element that describes an input signal into an assignment object whose public
 * properties hold its settings. The constructor reads attributes and child-element attributes in
 * one pass, converting numeric and boolean text with Convert and keeping the rest as strings.
 * Program IDs are collected into a list, and ToString supplies the display name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace WPF_ControlLibrary
{


    public class InputAssignment : INotifyPropertyChanged, WELVOBEX.IAssignment
    {
        public bool AllowUserChanges { get; set; }
        public string ToolTip { get; set; }
        public bool Assigned { get; set; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string SnvtName { get; set; }
        public string SnvtType_Name { get; set; }
        public Int16 SnvtType_index { get; set; }
        public double MinHeartbeat { get; set; }
        public double MaxHeartbeat { get; set; }
        public string Throttle { get; set; }
        public string Offset { get; set; }
        public bool Average { get; set; }
        public string SignalType { get; set; }
        public Int16 HardwareRange_Min { get; set; }
        public Int16 HardwareRage_Max { get; set; }
        public string Translation { get; set; }
        public bool Invert { get; set; }
        public string MaxCondValue { get; set; }
        public string MinCondValue { get; set; }
        public string Default { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every child element and attribute read here except allowUserConfig must exist, or the
        /// null result of Element or Attribute makes .Value throw before the object is built.
        /// </summary>
        public InputAssignment(XElement raw)
        {
            DisplayName = raw.Attribute("displayName").Value;
            Name = raw.Attribute("name").Value;
            SnvtName = raw.Element("SNVTName").Attribute("value").Value;
            SnvtType_Name = raw.Element("SNVTtype").Attribute("name").Value;
            // Convert.ToInt16 turns "5" into 5 and throws OverflowException for text outside
            // -32768..32767, such as "40000", or FormatException for non-numeric text.
            SnvtType_index = Convert.ToInt16(raw.Element("SNVTtype").Attribute("index").Value);
            MinHeartbeat = Convert.ToDouble(raw.Element("HeartBeat").Attribute("minValue").Value);
            MaxHeartbeat = Convert.ToDouble(raw.Element("HeartBeat").Attribute("maxValue").Value);
            Throttle = raw.Element("Throttle").Attribute("value").Value;
            Offset = raw.Element("Offset").Attribute("value").Value;
            // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
            // FormatException for anything else, such as "1".
            Average = Convert.ToBoolean(raw.Element("Average").Attribute("value").Value);
            SignalType = raw.Element("SignalType").Attribute("value").Value;
            HardwareRange_Min = Convert.ToInt16(raw.Element("HardwareRange").Attribute("min").Value);
            HardwareRage_Max = Convert.ToInt16(raw.Element("HardwareRange").Attribute("max").Value);
            Translation = raw.Element("Translation").Attribute("value").Value;
            Invert = Convert.ToBoolean(raw.Element("Invert").Attribute("value").Value);
            MaxCondValue = raw.Element("Range").Attribute("max").Value;
            MinCondValue = raw.Element("Range").Attribute("min").Value;
            Default = raw.Element("DefaultValue").Attribute("value").Value;
            ToolTip = raw.Element("Tooltip").Attribute("value").Value;
            // The attribute is optional; when it is absent, user changes are allowed. When
            // present, "TRUE" enables them, while "yes" disables them.
            if (raw.Attribute("allowUserConfig") != null)
            {
                AllowUserChanges = raw.Attribute("allowUserConfig").Value.ToLower() == "true";
            }
            else{
                AllowUserChanges = true;
            }
            AllowedPrograms = new List<string>();

            // An AllowedPID element with no PID children leaves the list empty.
            foreach (XElement pID_raw in raw.Element("AllowedPID").Elements("PID"))
            {
                AllowedPrograms.Add(pID_raw.Attribute("value").Value);
            }
        }

        public List<string> AllowedPrograms { get; set; }
        public override string ToString()
        {
            // Lists and combo boxes without a template show this text.
            return DisplayName;
        }
    }
}
