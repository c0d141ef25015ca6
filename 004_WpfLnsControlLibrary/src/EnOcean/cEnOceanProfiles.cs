/*
 * Builds the catalogue of EnOcean equipment profiles and three pick lists (telegram RORG,
 * function, type) that depend on the controller type. LoadProfiles first adds a few fixed profiles
 * in code. It then walks the 0xA5 section of enOcean.xml in the settings directory and converts
 * each type's allowed data fields into EnOceanDatafield objects with range, scale and enumeration
 * values. A profile is kept only if AllowedProfiles accepts its EEP for the controller. Extra 0xD2
 * profiles are added for one gateway, and the pick lists are then deduplicated by display name.
 * All results live in public fields that each call to LoadProfiles replaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using WELVOBEX;
using System.Windows;

namespace WpfLnsControlLibrary.EnOcean
{
    /// <summary>
    /// Holds the profile catalogue and pick lists that LoadProfiles fills; nothing is populated
    /// until LoadProfiles has been called at least once.
    /// </summary>
    public class cEnOceanProfiles
    {
        /// <summary>
        /// Every profile accepted by the last load, in the order added: the fixed RPS/1BS/A5-14-05
        /// entries first, then the XML 0xA5 profiles, then the 0xD2 ones. It is null before the
        /// first load.
        /// </summary>
        public List<EnOceanProfile> EnOceanProfiles;
        /// <summary>
        /// Distinct RORG entries whose EnumString is the hex RORG, for example "0xA5". Each
        /// function and type entry points back to its RORG through ToolTip.
        /// </summary>
        public List<GENERIC_ENUM> EnOceanRorgList = null;
        /// <summary>
        /// Function entries whose ToolTip holds the RORG they belong to, for example ToolTip "0xA5"
        /// for function "0x14".
        /// </summary>
        public List<GENERIC_ENUM> EnOceanFuncList = null;
        /// <summary>
        /// Type entries whose ToolTip is the RORG and function hex run together, for example "0xA5"
        /// + "0x14" gives "0xA50x14". The full key is needed because the same type number repeats
        /// under different functions.
        /// </summary>
        public List<GENERIC_ENUM> EnOceanTypeList = null;

        public void LoadProfiles(FB_NAMES controllerType)
        {
            try
            {
                // The file name is appended directly to SettingsDirectory, so that value must
                // already end with a path separator.
                XElement x = XElement.Load(cDirectoryInformation.SettingsDirectory + "enOcean.xml");

                // Fresh lists are assigned before any parsing, so a second call never appends to
                // the results of an earlier one.
                EnOceanProfiles = new List<EnOceanProfile>();
                EnOceanRorgList = new List<GENERIC_ENUM>();
                // The RPS (0xF6) and 1BS (0xD5) entries are added in code and never pass through
                // AllowedProfiles, so every controller type gets them, whatever the whitelist
                // says.
                EnOceanRorgList.Add(new GENERIC_ENUM() { DisplayName = "0xF6: RPS Telegram", EnumString = "0xF6" });
                EnOceanFuncList = new List<GENERIC_ENUM>();
                EnOceanFuncList.Add(new GENERIC_ENUM() { DisplayName = "Switch", EnumString = "0x00", ToolTip = "0xF6" });
                EnOceanFuncList.Add(new GENERIC_ENUM() { DisplayName = "Key Card", EnumString = "0x01", ToolTip = "0xF6" });
                EnOceanTypeList = new List<GENERIC_ENUM>();
                EnOceanProfiles.Add(new EnOceanProfile() { TelegramTitle = "0xF6: RPS Telegram", TelegramType = GetTelegramType("0xF6"), FunctionName = "Switch", TypeName = "Switches", FunctionHex = "0x00", TypeHex = "0x00", EEP = "F6-00-00" }); 
                EnOceanProfiles.Add(new EnOceanProfile() { TelegramTitle = "0xF6: RPS Telegram", TelegramType = GetTelegramType("0xF6"), FunctionName = "Key Card", TypeName = "Key Cards", FunctionHex = "0x01", TypeHex = "0x00", EEP = "F6-01-00" });
                EnOceanRorgList.Add(new GENERIC_ENUM() { DisplayName = "0xD5: 1BS Telegram", EnumString = "0xD5" });
                EnOceanFuncList.Add(new GENERIC_ENUM() { DisplayName = "0x00 Contacts and Switches", EnumString = "0x00", ToolTip = "0xD5" });
                // Single 1-bit contact field at bit offset 7.
                EnOceanProfiles.Add(new EnOceanProfile() { TelegramTitle = "0xD5: 1BS Telegram", TelegramType = GetTelegramType("0xD5"), FunctionName = "Contacts and Switches", TypeName = "Single Input Contact", FunctionHex = "0x00", TypeHex = "0x01", EEP = "D5-00-01", 
                    DataFields = new List<EnOceanDatafield>() 
                { 
                    new EnOceanDatafield()
                    {
                            Button = 0,
                            ButtonStyle = 0,
                            Description = "Contact",
                            Enums = new List<EnOceanEnumeration>(),
                            ForceOff = false,
                            IsSwitch = false,
                            Offset = 7,
                            RangeMax = 1,
                            RangeMin = 0,
                            ScaleMax = 1,
                            ScaleMin = 0,
                            Shortcut = "IPS",
                            Size = 1
                    }
                }});
                // The ToolTip joins the RORG and the function ("0xD5" + "0x00") to point this type
                // at its parent function.
                EnOceanTypeList.Add(new GENERIC_ENUM() { DisplayName = "0x01 Single Input Contact", EnumString = "0x01", ToolTip = "0xD5" + "0x00" });
                EnOceanFuncList.Add(new GENERIC_ENUM() { DisplayName = "0x14: Multi-Func Sensor", EnumString = "0x14", ToolTip = "0xA5" });
                // This A5-14-05 profile is added unconditionally. A5-14-05 is absent from every
                // AllowedProfiles list, so the XML loop never adds a second copy of it.
                EnOceanProfiles.Add(new EnOceanProfile()
                {
                    TelegramTitle = "0xA5: 4BS Telegram",
                    TelegramType = GetTelegramType("0xA5"),
                    FunctionName = "0x14: Multi-Func Sensor",
                    TypeName = "0x05: Vibration/Tilt, Supply voltage monitor",
                    FunctionHex = "0x14",
                    TypeHex = "0x05",
                    EEP = "A5-14-05",
                    DataFields = new List<EnOceanDatafield>() 
                    { 
                        new EnOceanDatafield()
                        {
                            // Vibration bit at offset 30, raw range 0..1 with the same 0..1 scale.
                            Button = 0,
                            ButtonStyle = 0,
                            Description = "Vibration",
                            Enums = new List<EnOceanEnumeration>(),
                            ForceOff = false,
                            IsSwitch = false,
                            Offset = 30,
                            RangeMax = 1,
                            RangeMin = 0,
                            ScaleMax = 1,
                            ScaleMin = 0,
                            Shortcut = "VIB",
                            Size = 1
                        }
                    }
                });
                // The type's display text, "0x05: Multi-Func Sensor", differs from the profile's
                // TypeName. The list and the profile are linked only through EnumString and
                // ToolTip.
                EnOceanTypeList.Add(new GENERIC_ENUM() { DisplayName = "0x05: Multi-Func Sensor", EnumString = "0x05", ToolTip = "0xA5" + "0x14" });
                // Expects rorg elements nested under profile elements of the root. Each rorg must
                // have number and title children, or the .Value access throws and the whole load
                // fails.
                foreach (XElement profile in x.Elements("profile").Elements("rorg"))
                {
                    // Only the 0xA5 (4BS) section of the XML is read; profiles for every other
                    // RORG come only from the code above and below.
                    if (profile.Element("number").Value == "0xA5")
                    {
                        foreach (XElement func in profile.Elements("func"))
                        {
                            foreach (XElement type in func.Elements("type"))
                            {
                                // One profile is built per func/type pair. Its data fields are
                                // gathered from every case of that type into a single list.
                                EnOceanProfile ep = new EnOceanProfile();
                                // TelegramTitle is the RORG number and title joined with ": ", for
                                // example "0xA5: 4BS Telegram" when the title reads "4BS
                                // Telegram".
                                ep.TelegramTitle = profile.Element("number").Value + ": " + profile.Element("title").Value;
                                ep.TelegramType = GetTelegramType(profile.Element("number").Value);
                                ep.FunctionName = func.Element("title").Value;
                                ep.TypeName = type.Element("title").Value;
                                ep.FunctionHex = func.Element("number").Value;
                                ep.TypeHex = type.Element("number").Value;
                                // Substring(2) strips the "0x" prefix from each number. "0xA5",
                                // "0x14" and "0x05" give "A5-14-05", so every number must have at
                                // least two characters.
                                ep.EEP = profile.Element("number").Value.Substring(2) + "-" + func.Element("number").Value.Substring(2) + "-" + type.Element("number").Value.Substring(2);
                                // Datafields from every case element of a type are merged into one
                                // list, so a field whose shortcut appears in several cases is
                                // added once per case.
                                foreach (XElement _case in type.Elements("case"))
                                {
                                    foreach (XElement df in _case.Elements("datafield"))
                                    {
                                        // Reserved fields and fields whose shortcut is not
                                        // whitelisted by AllowedDataField are skipped. A datafield
                                        // without a shortcut element throws here and aborts the
                                        // whole load.
                                        if (df.Element("reserved") == null && AllowedDataField(df.Element("shortcut").Value))
                                        {
                                            EnOceanDatafield edf = new EnOceanDatafield();
                                            // Offset and size are parsed outside the inner try, so
                                            // a non-numeric bitoffs or bitsize aborts the entire
                                            // load instead of just this field.
                                            edf.Offset = Convert.ToInt32(df.Element("bitoffs").Value);
                                            edf.Size = Convert.ToInt32(df.Element("bitsize").Value);
                                            try
                                            {
                                                edf.Shortcut = df.Element("shortcut").Value;
                                                edf.Description = df.Element("description").Value;
                                                // Placeholder descriptions (empty, or one to three
                                                // dots) are replaced by the text of the data
                                                // element. If no data element exists, the null
                                                // access is swallowed and the placeholder stays.
                                                if (string.IsNullOrEmpty(edf.Description) || edf.Description == "." || edf.Description == ".." || edf.Description == "...")
                                                {
                                                    try { edf.Description = df.Element("data").Value; }
                                                    catch { }
                                                }
                                                // For illumination and concentration fields, the
                                                // scale maximum and unit are inserted before the
                                                // first space of the description.
                                                if (edf.Shortcut == "ILL1" || edf.Shortcut == "ILL2" || edf.Shortcut == "Conc" || edf.Shortcut == "CO" || edf.Shortcut == "ILL")
                                                {
                                                    // If the description has no space, it is left
                                                    // unchanged.
                                                    int i = edf.Description.IndexOf(' ');
                                                    if (i > -1)
                                                    {
                                                        string scale = "";
                                                        // Example: description "Illumination (lux)" with
                                                        // scale max "1000" and unit "lx" gives the inserted
                                                        // text " 1000lx" at index 12, producing
                                                        // "Illumination 1000lx (lux)". Without a scale
                                                        // element the insert is empty. A scale without a
                                                        // unit element throws and lands in the inner catch.
                                                        if(df.Element("scale") != null)
                                                            scale = " " + df.Element("scale").Element("max").Value + df.Element("unit").Value;
                                                        edf.Description = edf.Description.Insert(i, scale);
                                                    }
                                                }
                                                // PIRS ranges depend on how the XML describes the
                                                // value. An enum whose first item has a value
                                                // element gives a 0/1 range. An enum whose item
                                                // lacks a value gives 0..128. No enum element leaves
                                                // the range untouched.
                                                if (edf.Shortcut == "PIRS")
                                                {
                                                    try
                                                    {
                                                        // Element("item") returns the first item only. If
                                                        // the enum has no item, the chained .Element call
                                                        // throws and the catch below sets the 0..127 range.
                                                        if (df.Element("enum") != null)
                                                        {
                                                            if (df.Element("enum").Element("item").Element("value") != null)
                                                            {
                                                                // For these three EEPs the range is stored as max 0
                                                                // and min 1, the reverse of the other PIRS branch.
                                                                if (ep.EEP == "A5-08-01" || ep.EEP == "A5-08-02" || ep.EEP == "A5-08-03")
                                                                {
                                                                    edf.RangeMax = 0;
                                                                    edf.RangeMin = 1;
                                                                    edf.ScaleMax = 1;
                                                                    edf.ScaleMin = 0;
                                                                }
                                                                else
                                                                {
                                                                    edf.RangeMax = 1;
                                                                    edf.RangeMin = 0;
                                                                    edf.ScaleMax = 1;
                                                                    edf.ScaleMin = 0;

                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Used when the first enum item has no value
                                                                // element.
                                                                edf.RangeMax = 128;
                                                                edf.RangeMin = 0;
                                                                edf.ScaleMax = 1;
                                                                edf.ScaleMin = 0;
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        // Reached only when the enum element exists but the
                                                        // chain through item fails.
                                                        edf.RangeMax = 127;
                                                        edf.RangeMin = 0;
                                                        edf.ScaleMax = 1;
                                                        edf.ScaleMin = 0;
                                                    }
                                                }
                                                else if (edf.Shortcut == "OCC" || edf.Shortcut == "OB" || edf.Shortcut == "IPS" || edf.Shortcut == "OED")
                                                {
                                                    // OCC, OB, IPS and OED all get the reversed range
                                                    // (max 0, min 1) with scale 0..1. Any range, scale
                                                    // or enum elements in the XML are ignored for these
                                                    // shortcuts.
                                                    edf.RangeMax = 0;
                                                    edf.RangeMin = 1;
                                                    edf.ScaleMax = 1;
                                                    edf.ScaleMin = 0;
                                                }
                                                else
                                                {
                                                    // Every enum item becomes one EnOceanEnumeration.
                                                    // Its value comes from a value element, or from a
                                                    // max element when value is absent.
                                                    if (df.Element("enum") != null && edf.Shortcut != "PIRS" && edf.Shortcut != "IPS" && edf.Shortcut != "OED" && edf.Shortcut != "OCC")
                                                    {
                                                        foreach (XElement ed in df.Element("enum").Elements("item"))
                                                        {
                                                            // A failure to read the description or parse the
                                                            // number is swallowed. The enumeration is still
                                                            // added with whatever fields were set, so the Enums
                                                            // list has one entry per XML item.
                                                            EnOceanEnumeration enum1 = new EnOceanEnumeration();
                                                            try
                                                            {
                                                                enum1.Description = ed.Element("description").Value;

                                                                // Convert.ToInt32 on a string accepts decimal text
                                                                // only, so a hex value such as "0x01" throws and
                                                                // leaves Value unset.
                                                                if (ed.Element("value") != null) enum1.Value = Convert.ToInt32(ed.Element("value").Value);
                                                                else if (ed.Element("max") != null) enum1.Value = Convert.ToInt32(ed.Element("max").Value);
                                                            }
                                                            catch { }
                                                            // Assumes Enums was created by EnOceanDatafield
                                                            // itself; XML-built fields are never given a list
                                                            // here.
                                                            edf.Enums.Add(enum1);
                                                        }
                                                    }
                                                    // The range is parsed max first, so a bad min still
                                                    // leaves the new RangeMax in place with the old
                                                    // RangeMin.
                                                    if (df.Element("range") != null)
                                                    {
                                                        try
                                                        {
                                                            
                                                            // Range values must be plain decimal integers, or
                                                            // the swallowed exception keeps the previous values.
                                                            edf.RangeMax = Convert.ToInt32(df.Element("range").Element("max").Value);
                                                            edf.RangeMin = Convert.ToInt32(df.Element("range").Element("min").Value);
                                                        }
                                                        catch { }
                                                    }
                                                    // Scale values may carry a leading "+" and a
                                                    // fractional part. They are parsed as double, then
                                                    // rounded to int.
                                                    if (df.Element("scale") != null)
                                                    {
                                                        try
                                                        {
                                                            string max = df.Element("scale").Element("max").Value.TrimStart('+');
                                                            string min = df.Element("scale").Element("min").Value.TrimStart('+');

                                                            // Convert.ToInt32(double) rounds half to even, so
                                                            // "+1.5" becomes 2 and "+2.5" becomes 2; any
                                                            // fractional scale is lost for XML fields.
                                                            edf.ScaleMax = Convert.ToInt32(Convert.ToDouble(max));
                                                            edf.ScaleMin = Convert.ToInt32(Convert.ToDouble(min));
                                                        }
                                                        catch (Exception)
                                                        {

                                                        }
                                                    }
                                                }
                                            }
                                            catch { }
                                            // The field is added even if the inner try failed
                                            // partway. This relies on ep.DataFields having been
                                            // created by EnOceanProfile's own initialisation.
                                            ep.DataFields.Add(edf);
                                        }
                                    }
                                }
                                // The whitelist is applied after all datafields are built. A
                                // rejected profile is discarded along with its fields and adds no
                                // pick-list entries.
                                if (AllowedProfiles(ep.EEP, controllerType))
                                {
                                    EnOceanProfiles.Add(ep);
                                    EnOceanRorgList.Add(new GENERIC_ENUM() { DisplayName = profile.Element("number").Value + ": " + profile.Element("title").Value, EnumString = profile.Element("number").Value });
                                    EnOceanFuncList.Add(new GENERIC_ENUM() { DisplayName = func.Element("number").Value + ": " + func.Element("title").Value, EnumString = func.Element("number").Value, ToolTip = profile.Element("number").Value });
                                    // The type ToolTip concatenates the RORG and function numbers
                                    // with no separator, for example "0xA5" + "0x10" giving
                                    // "0xA50x10".
                                    EnOceanTypeList.Add(new GENERIC_ENUM() { DisplayName = type.Element("number").Value + ": " + type.Element("title").Value, EnumString = type.Element("number").Value, ToolTip = profile.Element("number").Value + func.Element("number").Value });
                                }
                            }
                        }
                    }
                }
                // The 0xD2 VLD profiles and their pick-list entries are added only for this one
                // gateway type, not for ELLALIX_EO_GATEWAY.
                if (controllerType == FB_NAMES.NBIS_EO_GATEWAY)
                {
                    EnOceanRorgList.Add(new GENERIC_ENUM() { DisplayName = "0xD2: VLD Telegram", EnumString = "0xD2" });
                    EnOceanFuncList.Add(new GENERIC_ENUM() { DisplayName = "0x14 Multi-Func Sensor", EnumString = "0x14", ToolTip = "0xD2" });
                    EnOceanTypeList.Add(new GENERIC_ENUM() { DisplayName = "0x41: Indoor -Temperature, Humidity XYZ Acceleration, Illumination Sensor, Window Contact", EnumString = "0x41", ToolTip = "0xD2" + "0x14" });
                    EnOceanTypeList.Add(new GENERIC_ENUM() { DisplayName = "0x40: Indoor -Temperature, Humidity XYZ Acceleration, Illumination Sensor", EnumString = "0x40", ToolTip = "0xD2" + "0x14" });
                    // The fields of D2-14-41 sit end to end by bit offset: 0+10=10, 10+8=18,
                    // 18+17=35, 35+2=37, then 37, 47 and 57 for the 10-bit X/Y/Z fields, and the
                    // 1-bit contact at 67. The last field ends at bit 68.
                    EnOceanProfiles.Add(new EnOceanProfile()
                    {
                        TelegramTitle = "0xD2: VLD Telegram",
                        TelegramType = GetTelegramType("0xD2"),
                        FunctionName = "Multi-Func Sensor",
                        TypeName = "Indoor -Temperature, Humidity XYZ Acceleration, Illumination Sensor, Window Contact",
                        FunctionHex = "0x14",
                        TypeHex = "0x41",
                        EEP = "D2-14-41",
                        DataFields = new List<EnOceanDatafield>() { 
                            new EnOceanDatafield()
                            {
                                    // Each field stores its raw range and its scale side by side.
                                    // Temperature pairs a raw 0..1000 with a scale of -40..60, and
                                    // the scale values may be fractional, as with the ±2.5
                                    // acceleration fields.
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Temperature(-40 +60°C)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 0,
                                    RangeMax = 1000,
                                    RangeMin = 0,
                                    ScaleMax = 60,
                                    ScaleMin = -40,
                                    Shortcut = "TMP",
                                    Size = 10
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Humidity(0 100%)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 10,
                                    RangeMax = 200,
                                    RangeMin = 0,
                                    ScaleMax = 100,
                                    ScaleMin = 0,
                                    Shortcut = "HUM",
                                    Size = 8
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Illumination(0 100000lx)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 18,
                                    RangeMax = 100000,
                                    RangeMin = 0,
                                    ScaleMax = 100000,
                                    ScaleMin = 0,
                                    Shortcut = "ILL",
                                    Size = 17
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Acceleration Status",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 35,
                                    RangeMax = 3,
                                    RangeMin = 0,
                                    ScaleMax = 3,
                                    ScaleMin = 0,
                                    Shortcut = "ACC_S",
                                    Size = 2,
                                    ForceNoScale = true
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Acceleration X(-2.5 +2.5g)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 37,
                                    RangeMax = 1000,
                                    RangeMin = 0,
                                    ScaleMax = 2.5,
                                    ScaleMin = -2.5,
                                    Shortcut = "",
                                    Size = 10
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Acceleration Y(-2.5 +2.5g)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 47,
                                    RangeMax = 1000,
                                    RangeMin = 0,
                                    ScaleMax = 2.5,
                                    ScaleMin = -2.5,
                                    Shortcut = "",
                                    Size = 10
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Acceleration Z(-2.5 +2.5g)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 57,
                                    RangeMax = 1000,
                                    RangeMin = 0,
                                    ScaleMax = 2.5,
                                    ScaleMin = -2.5,
                                    Shortcut = "",
                                    Size = 10
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Contact",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 67,
                                    RangeMax = 1,
                                    RangeMin = 0,
                                    ScaleMax = 1,
                                    ScaleMin = 0,
                                    Shortcut = "IPS",
                                    Size = 1
                            }
                        }
                    });
                    // D2-14-40 has the same layout as D2-14-41 without the contact field, so its
                    // last field ends at bit 67.
                    EnOceanProfiles.Add(new EnOceanProfile()
                    {
                        TelegramTitle = "0xD2: VLD Telegram",
                        TelegramType = GetTelegramType("0xD2"),
                        FunctionName = "Multi-Func Sensor",
                        TypeName = "Indoor -Temperature, Humidity XYZ Acceleration, Illumination Sensor",
                        FunctionHex = "0x14",
                        TypeHex = "0x40",
                        EEP = "D2-14-40",
                        DataFields = new List<EnOceanDatafield>() { 
                            new EnOceanDatafield()
                            {
                                    // These field definitions are separate copies of the D2-14-41
                                    // ones. A change to one profile's fields has to be repeated
                                    // here.
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Temperature(-40 +60°C)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 0,
                                    RangeMax = 1000,
                                    RangeMin = 0,
                                    ScaleMax = 60,
                                    ScaleMin = -40,
                                    Shortcut = "TMP",
                                    Size = 10
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Humidity(0 100%)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 10,
                                    RangeMax = 200,
                                    RangeMin = 0,
                                    ScaleMax = 100,
                                    ScaleMin = 0,
                                    Shortcut = "HUM",
                                    Size = 8
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Illumination(0 100000lx)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 18,
                                    RangeMax = 100000,
                                    RangeMin = 0,
                                    ScaleMax = 100000,
                                    ScaleMin = 0,
                                    Shortcut = "ILL",
                                    Size = 17
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Acceleration Status",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 35,
                                    RangeMax = 3,
                                    RangeMin = 0,
                                    ScaleMax = 3,
                                    ScaleMin = 0,
                                    Shortcut = "ACC_S",
                                    Size = 2,
                                    ForceNoScale = true
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Acceleration X(-2.5 +2.5g)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 37,
                                    RangeMax = 1000,
                                    RangeMin = 0,
                                    ScaleMax = 2.5,
                                    ScaleMin = -2.5,
                                    Shortcut = "",
                                    Size = 10
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Acceleration Y(-2.5 +2.5g)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 47,
                                    RangeMax = 1000,
                                    RangeMin = 0,
                                    ScaleMax = 2.5,
                                    ScaleMin = -2.5,
                                    Shortcut = "",
                                    Size = 10
                            },
                            new EnOceanDatafield()
                            {
                                    Button = 0,
                                    ButtonStyle = 0,
                                    Description = "Acceleration Z(-2.5 +2.5g)",
                                    Enums = new List<EnOceanEnumeration>(),
                                    ForceOff = false,
                                    IsSwitch = false,
                                    Offset = 57,
                                    RangeMax = 1000,
                                    RangeMin = 0,
                                    ScaleMax = 2.5,
                                    ScaleMin = -2.5,
                                    Shortcut = "",
                                    Size = 10
                            }
                        }
                    });
                }
                // GroupBy keeps the first entry for each display name in order of first
                // appearance. Entries with the same display name but a different ToolTip or
                // EnumString are also dropped, keeping only the earliest.
                EnOceanRorgList = EnOceanRorgList.GroupBy(s => s.DisplayName).Select(s => s.First()).ToList();
                EnOceanFuncList = EnOceanFuncList.GroupBy(s => s.DisplayName).Select(s => s.First()).ToList();
                EnOceanTypeList = EnOceanTypeList.GroupBy(s => s.DisplayName).Select(s => s.First()).ToList();
            }
            catch
            {
                // The message shows a fixed folder, not cDirectoryInformation.SettingsDirectory,
                // and it appears for any load exception, not only for a missing file.
                if (MessageBox.Show("No EnOcean Profile information was found. Please check to make sure at least the enOcean.xml file is in the C:\\LonWorks\\Apps\\ELLALIX\\Q1PlugInLonMark\\Settings folder and re-open.") == MessageBoxResult.OK)
                {
                    // The plugin is closed only when the box returns OK.
                    ucGuiMain.ClosePlugin();
                }
            }
        }

        /// <summary>
        /// Maps a hex RORG string to its telegram type by exact, case-sensitive equality with each
        /// type's RORG string; any unmatched text falls through to UNKOWN.
        /// </summary>
        private EnOceanTelegramType GetTelegramType(string p)
        {
            // The checks run in order and the first match wins.
            if(p == EnOceanTelegramType.RPS.RORG) return EnOceanTelegramType.RPS;
            else if (p == EnOceanTelegramType.ONE_BS.RORG) return EnOceanTelegramType.ONE_BS;
            else if (p == EnOceanTelegramType.FOUR_BS.RORG) return EnOceanTelegramType.FOUR_BS;
            else if (p == EnOceanTelegramType.VLD.RORG) return EnOceanTelegramType.VLD;
            else if (p == EnOceanTelegramType.UNI_TEACH.RORG) return EnOceanTelegramType.UNI_TEACH;
            // Reached for any string that matches none of the five types, including null.
            return EnOceanTelegramType.UNKOWN;
        }

        private bool AllowedProfiles(string rorg, FB_NAMES controllerType)
        {
            // Both gateway types share one list. It includes A5-30-02 but lacks A5-07-02, which
            // the light controller lists accept.
            if (controllerType == FB_NAMES.NBIS_EO_GATEWAY || controllerType == FB_NAMES.ELLALIX_EO_GATEWAY)
            {
                switch (rorg)
                {
                    case "F6-00-00":
                    case "F6-01-00":
                    case "D5-00-01":
                    case "A5-02-05":
                    case "A5-02-14":
                    case "A5-02-17":
                    case "A5-04-01":
                    case "A5-04-02":
                    case "A5-04-03":
                    case "A5-06-01":
                    case "A5-06-02":
                    case "A5-06-03":
                    case "A5-07-01":
                    case "A5-07-03":
                    case "A5-08-01":
                    case "A5-08-02":
                    case "A5-08-03":
                    case "A5-09-04":
                    case "A5-10-01":
                    case "A5-10-03":
                    case "A5-10-04":
                    case "A5-10-05":
                    case "A5-10-07":
                    case "A5-10-08":
                    case "A5-10-0C":
                    case "A5-10-10":
                    case "A5-10-12":
                    case "A5-10-13":
                    case "A5-10-19":
                    case "A5-30-02":
                        return true;
                }
            }
            else if (controllerType == FB_NAMES.NBIS_LIGHT_CONTROLLER)
            {
                // The plain light controller accepts only the A5-06, A5-07 and A5-08 families,
                // without A5-08-03.
                switch (rorg)
                {
                    case "A5-06-01":
                    case "A5-06-02":
                    case "A5-06-03":
                    case "A5-07-01":
                    case "A5-07-02":
                    case "A5-07-03":
                    case "A5-08-01":
                    case "A5-08-02":
                        return true;
                }
            }
            else if (controllerType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC || controllerType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM || controllerType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
            {
                // These three light controller types share a list that matches the gateway list,
                // except that it adds A5-07-02 and drops A5-30-02.
                switch (rorg)
                {
                    case "F6-00-00":
                    case "F6-01-00":
                    case "D5-00-01":
                    case "A5-02-05":
                    case "A5-02-14":
                    case "A5-02-17":
                    case "A5-04-01":
                    case "A5-04-02":
                    case "A5-04-03":
                    case "A5-06-01":
                    case "A5-06-02":
                    case "A5-06-03":
                    case "A5-07-01":
                    case "A5-07-02":
                    case "A5-07-03":
                    case "A5-08-01":
                    case "A5-08-02":
                    case "A5-08-03":
                    case "A5-09-04":
                    case "A5-10-01":
                    case "A5-10-03":
                    case "A5-10-04":
                    case "A5-10-05":
                    case "A5-10-07":
                    case "A5-10-08":
                    case "A5-10-0C":
                    case "A5-10-10":
                    case "A5-10-12":
                    case "A5-10-13":
                    case "A5-10-19":
                        return true;
                }
            }
            // Also reached when the controller type matched a branch but its switch had no case
            // for the EEP.
            return false;
        }

        /// <summary>
        /// Whitelist of datafield shortcuts taken from the XML. Matching is exact and
        /// case-sensitive, so "TMP Sp" must include its space.
        /// </summary>
        private bool AllowedDataField(string df)
        {
            switch (df)
            {
                case "CO":
                case "Conc":
                case "FAN":
                case "HUM":
                case "ILL":
                case "ILL1":
                case "ILL2":
                case "IPS":
                case "OB":
                case "OCC":
                case "PIRS":
                case "SP":
                case "TMP":
                case "TMP Sp":
                case "VIB":
                    return true;
            }
            return false;
        }
    }
}
