/*
 * Builds one assignment entry from a single XML element. It copies attributes into properties and
 * collects the program IDs listed under AllowedPID. ToString returns the display name, so list
 * controls show that text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using WpfLnsControlLibrary.Modbus.ModbusPoints;

public class ModbusPointAssignment : WELVOBEX.IAssignment
{
    public UCPTmbRegisterInfo Registerinfo { get; set; }
    public string ToolTip { get; set; }
    public string DisplayName { get; set; }
    public string Name { get; set; }
    public string SnvtName { get; set; }
    public List<string> AllowedPrograms { get; set; }
    public bool Assigned { get; set; }
    public string SnvtType_Name { get; set; }
    public short SnvtType_index { get; set; }

    public ModbusPointAssignment(XElement raw)
    {
        DisplayName = raw.Attribute("displayName").Value;
        Name = raw.Attribute("name").Value;
        SnvtName = raw.Element("SNVTName").Attribute("value").Value;
        ToolTip = raw.Element("Tooltip").Attribute("value").Value;
        SnvtType_Name = raw.Element("SNVTtype").Attribute("name").Value;
        // Convert.ToInt16 throws on non-numeric text or on values outside -32768..32767.
        SnvtType_index = Convert.ToInt16( raw.Element("SNVTtype").Attribute("index").Value  );
        // Only the register info is optional. If the RegisterInfo element is missing, or
        // UCPTmbRegisterInfo rejects its value, Registerinfo stays null. Any other missing element
        // or attribute throws out of the constructor.
        try
        {
            Registerinfo = new UCPTmbRegisterInfo(raw.Element("RegisterInfo").Attribute("value" ).Value);
        }
        catch { }
        AllowedPrograms = new List<string>();
        foreach (XElement allowedProgram in raw.Element("AllowedPID" ).Elements("PID"))
        { AllowedPrograms.Add(allowedProgram.Attribute("value").Value); }

    }
    public override string ToString()
    { return DisplayName; }
}
