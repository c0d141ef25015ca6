/*
 * Defines entries parsed from XML elements for option boards and outputs, plus a small holder for
 * three bit values. OptionBoardAssignment and OutputAssignment read all their settings from one
 * XElement in the constructor. Any missing element or attribute there throws. OutputAssignment
 * loads both an analog and a digital variant of its range and floating-drive settings.
 * UseAsDigital then decides, on every read, which variant its properties return.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

public class OptionBoardAssignment
{
    public string ToolTip { get; set; }
    public string DisplayName { get; set; }
    public string Name { get; set; }
    public string SnvtName { get; set; }
    public string Throttle { get; set; }
    public string Default { get; set; }
    public List<string> AllowedPrograms { get; set; }
    public double MinHeartbeat { get; set; }
    public double MaxHeartbeat { get; set; }
    /// <summary>
    /// Public field, false after construction; nothing in this class sets it.
    /// </summary>
    public bool Assigned;

    public OptionBoardAssignment(XElement raw)
    {
        DisplayName = raw.Attribute("displayName").Value;
        Name = raw.Attribute("name").Value;
        SnvtName = raw.Element("SNVTName").Attribute("value").Value;
        MinHeartbeat = Convert.ToDouble(raw.Element("HeartBeat").Attribute("minValue").Value);
        MaxHeartbeat = Convert.ToDouble(raw.Element("HeartBeat").Attribute("maxValue").Value);
        Throttle = raw.Element("Throttle").Attribute("value").Value;
        Default = raw.Element("DefaultValue").Attribute("value").Value;
        ToolTip = raw.Element("Tooltip").Attribute("value").Value;
        // Each PID value is a program ID. cOptionBoardSelector keeps an entry only when one of
        // these matches the device's program.
        AllowedPrograms = new List<string>();
        foreach (XElement allowedProgram in raw.Element("AllowedPID").Elements("PID"))
        { AllowedPrograms.Add(allowedProgram.Attribute("value").Value); }
    }

    public override string ToString()
    { return DisplayName; }
}
/// <summary>
/// One output that can act as analog or digital. UseAsDigital, loaded from AOasDO, picks the
/// digital or analog variant of floatConfig and of the hardware range.
/// </summary>
public class OutputAssignment : WELVOBEX.IAssignment
{

    public bool UseAsDigital { get; set; }
    /// <summary>
    /// Two floating-drive configs, one filled from AsDigital/Floating and one from
    /// AsAnalog/Floating. Both are created with a null argument and set field by field in the
    /// constructor.
    /// </summary>
    private WpfLnsControlLibrary.DigitalOutput.cFloatingPointConfig floatConfigAsDig = new WpfLnsControlLibrary.DigitalOutput.cFloatingPointConfig(null);
    private WpfLnsControlLibrary.DigitalOutput.cFloatingPointConfig floatConfigAsAnl = new WpfLnsControlLibrary.DigitalOutput.cFloatingPointConfig(null);
    /// <summary>
    /// The setter discards its value; the returned config depends on UseAsDigital, not on
    /// IsFloating.
    /// </summary>
    public WpfLnsControlLibrary.DigitalOutput.cFloatingPointConfig floatConfig
    {
        get
        {
            if (UseAsDigital)
                return floatConfigAsDig;
            else
                return floatConfigAsAnl;
        }
        set { }
    }
    /// <summary>
    /// This "enables" analog output select option in the drop down.
    /// </summary>
    public bool IsAoAllowed { get; set; }
    /// <summary>
    /// This "enables" digital output select option in the drop down.
    /// </summary>
    public bool IsDoAllowed { get; set; }

    public string ToolTip { get; set; }
    public string DisplayName { get; set; }
    public string Name { get; set; }
    public string AoSnvtName { get; set; }
    public string DoSnvtName { get; set; }
    public double MinHeartbeat { get; set; }
    public double MaxHeartbeat { get; set; }
    public string Throttle { get; set; }
    public double MaxReciveTime { get; set; }
    /// <summary>
    /// In digital mode this is always 0. In analog mode it is the min of the As2to10 or As0to10
    /// range, chosen by Is2to10. The setter ignores its value.
    /// </summary>
    public double HardwareRange_Min
    {
        get
        {
            if (UseAsDigital)
                return 0;
            else
            {
                if (Is2to10)
                    return _2to10Min;
                else
                    return _0to10Min;
            }
        }
        set { }
    }
    /// <summary>
    /// Same choice as HardwareRange_Min: 12 in digital mode, otherwise the chosen range's max. For
    /// example, with UseAsDigital false, Is2to10 false and an As0to10 max of 10, it returns 10. The
    /// setter ignores its value.
    /// </summary>
    public double HardwareRage_Max
    {
        get
        {

            if (UseAsDigital)

                return 12;
            else
            {
                if (Is2to10)
                    return _2to10Max;
                else
                    return _0to10Max;
            }
        }
        set { }
    }
    public bool Invert { get; set; }
    public string Default { get; set; }
    public List<string> AllowedPrograms { get; set; }
    /// <summary>
    /// The constructor never sets IsFloating or Is2to10, so both start false. Is2to10 being false
    /// selects the 0-10 range.
    /// </summary>
    public bool IsFloating;
    public bool Is2to10;
    /// <summary>
    /// Range bounds parsed from As2to10/Range and As0to10/Range, reachable only through the two
    /// hardware range properties.
    /// </summary>
    private double _2to10Min;
    private double _0to10Min;
    private double _2to10Max;
    private double _0to10Max;
    public bool Assigned { get; set; }

    public OutputAssignment(XElement raw)
    {
        DisplayName = raw.Attribute("displayName").Value;
        Name = raw.Attribute("name").Value;
        AoSnvtName = raw.Element("SNVTName").Attribute("aoValue").Value;
        DoSnvtName = raw.Element("SNVTName").Attribute("doValue").Value;
        MinHeartbeat = Convert.ToDouble(raw.Element("HeartBeat").Attribute("minValue").Value);
        MaxHeartbeat = Convert.ToDouble(raw.Element("HeartBeat").Attribute("maxValue").Value);
        Throttle = raw.Element("Throttle").Attribute("value").Value;
        Default = raw.Element("DefaultValue").Attribute("value").Value;
        // Convert.ToBoolean accepts only "True" or "False" text (case-insensitive, trimmed) and
        // throws FormatException otherwise.
        Invert = Convert.ToBoolean(raw.Element("Invert").Attribute("value").Value);
        _2to10Min = Convert.ToDouble(raw.Element("As2to10").Element("Range").Attribute("min").Value);
        _0to10Min = Convert.ToDouble(raw.Element("As0to10").Element("Range").Attribute("min").Value);
        _2to10Max = Convert.ToDouble(raw.Element("As2to10").Element("Range").Attribute("max").Value);
        _0to10Max = Convert.ToDouble(raw.Element("As0to10").Element("Range").Attribute("max").Value);
        AllowedPrograms = new List<string>();
        foreach (XElement allowedProgram in raw.Element("AllowedPID").Elements("PID"))
        { AllowedPrograms.Add(allowedProgram.Attribute("value").Value); }
        floatConfigAsDig.Coupled = Convert.ToBoolean(raw.Element("AsDigital").Element("Floating").Attribute("coupled").Value);
        floatConfigAsDig.Inverted = Convert.ToBoolean(raw.Element("AsDigital").Element("Floating").Attribute("inverted").Value);
        floatConfigAsDig.CalOpen = Convert.ToBoolean(raw.Element("AsDigital").Element("Floating").Attribute("calibOpen").Value);
        floatConfigAsDig.CalClose = Convert.ToBoolean(raw.Element("AsDigital").Element("Floating").Attribute("calibClose").Value);
        // DriveTime is parsed with Convert.ToInt16, so values outside the short range throw
        // OverflowException.
        floatConfigAsDig.DriveTime = Convert.ToInt16(raw.Element("AsDigital").Element("Floating").Attribute("time").Value);

        floatConfigAsAnl.Coupled = Convert.ToBoolean(raw.Element("AsAnalog").Element("Floating").Attribute("coupled").Value);
        floatConfigAsAnl.Inverted = Convert.ToBoolean(raw.Element("AsAnalog").Element("Floating").Attribute("inverted").Value);
        floatConfigAsAnl.CalOpen = Convert.ToBoolean(raw.Element("AsAnalog").Element("Floating").Attribute("calibOpen").Value);
        floatConfigAsAnl.CalClose = Convert.ToBoolean(raw.Element("AsAnalog").Element("Floating").Attribute("calibClose").Value);
        floatConfigAsAnl.DriveTime = Convert.ToInt16(raw.Element("AsAnalog").Element("Floating").Attribute("time").Value);
        // Read last, but the selected config and range are recomputed on every get, so this order
        // has no effect on them.
        UseAsDigital= Convert.ToBoolean(raw.Element("AOasDO").Attribute("value").Value);
        ToolTip= raw.Element("Tooltip").Attribute("value").Value;

    }

    public override string ToString()
    { return DisplayName; }
}

/// <summary>
/// Plain holder for a display name and three integer bit values; no parsing or checks happen here.
/// </summary>
public class MOTOR_FEEDBACK_TYPES
{
    private string _displayName;
    private int _firstBit;
    private int _secondBit;
    private int _thirdBit;

    public string DisplayName
    {
        get { return _displayName; }
        set { _displayName = value; }
    }

    public int FirstBit
    {
        get { return _firstBit; }
        set { _firstBit = value; }
    }

    public int SecondBit
    {
        get { return _secondBit; }
        set { _secondBit = value; }
    }

    public int ThirdBit
    {
        get { return _thirdBit; }
        set { _thirdBit = value; }
    }
}
