/*
 * Wraps an LNS device object, passed as ILcaAppDevice, in helpers that read and write network
 * variables, configuration properties and variable types, load application images, move
 * configuration properties to and from the device, read and write numbered registers, and export
 * the interface as XML. Each helper casts device.Interface to LcaInterface. It then either looks a
 * member up by name at device level, or first scans the LonMark objects for one whose
 * ProgrammaticName matches and works through that object's collections. Most methods report
 * success as an empty string or the requested value, and failure as text starting with "Error"
 * that carries the exception's ToString. The register helpers build on SetVariableValue and
 * GetVariableValue: they write a request variable, pause, and read the same variable back.
 */
using System;
using System.Linq;
using Echelon.LNS.Interop;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Threading;

namespace com.DradaDor.Lon
{
    /// <summary>
    /// Holds no fields, so each method depends only on its arguments and on the state of the LNS
    /// objects it is handed; no method here assigns a new object to the ref device parameter.
    /// </summary>
    public class cCommon
    {
        

        /// <summary>
        /// Returns a fixed text rather than a list of types, and that text does not start with
        /// "Error".
        /// </summary>
        public string GetTypes()
        {
            return "Not implemented";

        }
        /// <summary>
        /// Assigns the image path first and then calls Load, so Load runs after the path is set; an
        /// exception from either step becomes "Error, " plus its text, and an empty string means
        /// both completed.
        /// </summary>
        public string LoadDeviceApplication(ref ILcaAppDevice device, string absolutePathToAPB, Boolean goOnline)
        {
            string wasSuccesful = "";
            try
            {
                device.AppImagePath = absolutePathToAPB;
                device.Load();
            }
            catch (Exception ex)
            {

                wasSuccesful = "Error, " + ex.ToString();
            }
            

            return wasSuccesful;
        }
        /// <summary>
        /// Finds the first LonMark object whose ProgrammaticName matches, then the named variable
        /// inside it, and returns SnvtId, TypeName and DsFormatType joined by carets; e.g. an id of
        /// 12 with type name T and format F gives "12^T^F". If no object matches, the loop ends and
        /// the initial "Error, " text is returned unchanged.
        /// </summary>
        public string GetNetworkVariableType(ref ILcaAppDevice device, string varName, string lonMarkObject)
        {
            string setterHasSucceeded = "Error, ";
            
            try
            {
                
                // The device interface is the root of every lookup in this class, whether by
                // variable name or through the LonMark objects.
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                // Collection indexes run from 1 through Count inclusive; every collection scan in
                // this class uses this 1-based form.
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj =(LcaLonMarkObject)objects[i];
                    // String equality here is exact and case-sensitive, and the inner block
                    // returns, so only the first matching object is examined.
                    if (obj.ProgrammaticName == lonMarkObject)
                    {
                        LcaNetworkVariables networkVariables = (LcaNetworkVariables)obj.NetworkVariables;
                        // The variable is found by indexing the object's collection with its name,
                        // so varName must match a variable of this object, not a device-level one.
                        LcaNetworkVariable networkVariable = (LcaNetworkVariable)(networkVariables[varName]);
                        LcaTypeSpec typeSpec = (LcaTypeSpec)networkVariable.TypeSpec;
                        // Exceptions while reading the three type properties are caught here and
                        // returned with the same "Error,  " prefix as the outer handler.
                        try
                        {
                            setterHasSucceeded = networkVariable.SnvtId.ToString() + "^" + typeSpec.TypeName.ToString()
                                + "^" + networkVariable.DsFormatType.ToString();
                            return setterHasSucceeded;
                        }
                        catch (Exception ex)
                        {
                            return "Error,  " + ex.ToString();
                        }

                    }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }
        


            return setterHasSucceeded;
        }
        /// <summary>
        /// Renames a device-level variable, not one inside a LonMark object, by assigning the new
        /// value to both Name and _Name; an empty result means both assignments completed.
        /// </summary>
        public string SetVariableName(ref ILcaAppDevice device, string varName, string newVarName)
        {

            string errMessage = "";
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaNetworkVariables networkVariables = (LcaNetworkVariables)Interface.NetworkVariables;
                // The variable is located by its current name; any exception from this lookup or
                // from the two assignments is returned as "Error,  " text.
                LcaNetworkVariable networkVariable = (LcaNetworkVariable)networkVariables[varName];
                networkVariable.Name = newVarName;
                networkVariable._Name = newVarName;

                return errMessage;
            }
            catch (Exception ex)
            {
                errMessage = "Error,  " + ex.ToString();
            }
            return errMessage;
        }
        /// <summary>
        /// Same rename as SetVariableName, but for a variable inside the LonMark object with the
        /// given ProgrammaticName. It returns "" after the first match, "Error, " with the
        /// exception text on failure, or the bare "Error, " prefix when no object name matches.
        /// </summary>
        public string SetNetworkVariableName(ref ILcaAppDevice device, string varName, string lonMarkObject, string newVarName)
        {
            string setterHasSucceeded = "Error, ";

            try
            {

                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj = (LcaLonMarkObject)objects[i];
                    if (obj.ProgrammaticName == lonMarkObject)
                    {
                        LcaNetworkVariables networkVariables = (LcaNetworkVariables)obj.NetworkVariables;
                        LcaNetworkVariable networkVariable = (LcaNetworkVariable)(networkVariables[varName]);
                        try
                        {
                            networkVariable.Name = newVarName;
                            networkVariable._Name = newVarName;
                            return "";
                        }
                        catch (Exception ex)
                        {
                            return setterHasSucceeded + ex.ToString();
                        }

                    }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }



            return setterHasSucceeded;
        }
        /// <summary>
        /// Device-level form of the type query. The variable is looked up directly in
        /// Interface.NetworkVariables, and the result has the same "SnvtId^TypeName^DsFormatType"
        /// shape, so callers can split on '^' into three parts.
        /// </summary>
        public string GetNetworkVariableType(ref ILcaAppDevice device, string varName)
        {
            string typeOfVarAndScope = "";
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaNetworkVariables networkVariables = (LcaNetworkVariables)Interface.NetworkVariables;
                LcaNetworkVariable networkVariable = (LcaNetworkVariable)networkVariables[varName];
                LcaTypeSpec typeSpec = (LcaTypeSpec)networkVariable.TypeSpec;
                
                typeOfVarAndScope = networkVariable.SnvtId.ToString() + "^" + typeSpec.TypeName.ToString() 
                    + "^" + networkVariable.DsFormatType.ToString();
                return typeOfVarAndScope;
            }
            catch (Exception ex)
            {

                typeOfVarAndScope = "Error,  " + ex.ToString();
            }
            return typeOfVarAndScope;
        }
        /// <summary>
        /// Changes a device-level variable's type through its TypeSpec. It fills in scope, program
        /// id and type name, tries Lookup, assigns the spec back, then sets a display format and
        /// saves it with DsSaveOptions. Returns "" on success, only the exception message if the
        /// assignment or the save fails, a fixed explanation if the variable does not allow type
        /// changes, and "Error,  " text if the initial lookups fail.
        /// </summary>
        public string SetNetworkVariableType(ref ILcaAppDevice device, string varName, short typeId, string typeName, short typeScope, string programId)
        {
            string errMessage = "";
            // can be used for type names such as SNVT_XXX or for UNVT type names such as UNVT_sw_version_td
            try
            {
                
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaNetworkVariables networkVariables = (LcaNetworkVariables)Interface.NetworkVariables;
                LcaNetworkVariable networkVariable = (LcaNetworkVariable)networkVariables[varName];
                LcaTypeSpec typeSpec = (LcaTypeSpec)networkVariable.TypeSpec;


                // Only support codes 1 and 2 are accepted; any other value returns the fixed
                // message below without changing the variable.
                short typeSupportCode = networkVariable.ChangeableTypeSupport;

                if (typeSupportCode == 1 || typeSupportCode == 2)
                {
                    typeSpec.Scope = typeScope;
                    // An empty programId means the device's own ProgramId is used, so callers can
                    // pass "" to default to the device's program.
                    if (programId == "")
                    {
                        typeSpec.ProgramId = device.ProgramId;
                    }
                    else
                    {
                        typeSpec.ProgramId = programId;
                    }
                    typeSpec.TypeName = typeName;
                    // A Lookup exception is discarded, so the spec is still assigned back with the
                    // fields set above; a problem with the type name can then only appear from the
                    // assignment or the save below.
                    try
                    {
                        typeSpec.Lookup();
                    }
                    catch (Exception)
                    { 
                    }
                    try
                    {
                        // The modified spec is written back to the variable before the display
                        // format is set.
                        networkVariable.TypeSpec = typeSpec;

                        // The unit suffix applies only to the display format; the TypeSpec already
                        // received the plain name, because this rewrite happens after TypeName was
                        // set.
                        if (typeName == "SNVT_press")
                        {
                            typeName = "SNVT_press#US_psi";
                        }


                        // UNVT names get a qualified format built from program id, scope and name;
                        // e.g. programId "P", scope 3 and "UNVT_x" give "#P[3].UNVT_x". An empty
                        // programId is replaced by device.ProgramId here as well, matching the
                        // value put into the TypeSpec.
                        if (typeName.StartsWith("UNVT"))
                        {
                            networkVariable.DsFormatType = "#" + (programId == "" ? device.ProgramId : programId) + "["+ typeScope.ToString() + "]." + typeName; ;
                        }
                        else
                        {
                            networkVariable.DsFormatType = typeName;
                        }

                        // DsSaveOptions saves the format set above; the empty return is reached
                        // only if it did not throw.
                        networkVariable.DsSaveOptions();

                        return "";
                    }
                    catch (Exception ex)
                    {
                        // This handler returns only ex.Message, without the "Error" prefix that
                        // the other handlers add.
                        return ex.Message;
                    }
                    
                    
                }
                else
                {

                    return "Type can not be changed, this is not a variable with changeable types.";
                }

            }
            catch (Exception ex)
            {
                errMessage = "Error,  " + ex.ToString();
            }
            return errMessage;
        }
        /// <summary>
        /// LonMark-object form of the type change. It writes typeId straight into SnvtId and
        /// typeName into DsFormatType, sets scope, program id and type name on the spec, saves with
        /// DsSaveOptions and calls Lookup last. Unlike the device-level overload it does not assign
        /// the spec back, does not rewrite SNVT_press or UNVT formats, and lets a Lookup exception
        /// reach the catch, which returns "Error, " with its text.
        /// </summary>
        public string SetNetworkVariableType(ref ILcaAppDevice device, string varName, string lonMarkObject, short typeId, string typeName, short typeScope, string programId)
        {
            // can be used for type names such as SNVT_XXX or for UNVT type names such as UNVT_sw_version_td
            string setterHasSucceeded = "Error, ";
            try
            {

                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj = (LcaLonMarkObject)objects[i];
                    if (obj.ProgrammaticName == lonMarkObject)
                    {
                        LcaNetworkVariables networkVariables = (LcaNetworkVariables)obj.NetworkVariables;
                        LcaNetworkVariable networkVariable = (LcaNetworkVariable)(networkVariables[varName]);
                        LcaTypeSpec typeSpec = (LcaTypeSpec)networkVariable.TypeSpec;
                        try
                        {
                            // The same 1-or-2 support-code rule as the device-level overload
                            // decides whether anything is written.
                            short typeSupportCode = networkVariable.ChangeableTypeSupport;

                            if (typeSupportCode == 1 || typeSupportCode == 2)
                            {
                                networkVariable.SnvtId = typeId;
                                networkVariable.DsFormatType = typeName;


                                typeSpec.Scope = typeScope;
                                if (programId == "")
                                {
                                    typeSpec.ProgramId = device.ProgramId;
                                }
                                else
                                {
                                    typeSpec.ProgramId = programId;
                                }
                                typeSpec.TypeName = typeName;

                                networkVariable.DsSaveOptions();
                                typeSpec.Lookup();

                            }
                            else
                            {

                                // A variable whose support code is neither 1 nor 2 gets this fixed
                                // text, which does not start with "Error".
                                return "Type can not be changes, this is not a variable with changeable types.";
                            }
                            
                            return "";
                        }
                        catch (Exception ex)
                        {
                            return setterHasSucceeded + ex.ToString();
                        }

                    }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }



            return setterHasSucceeded;
        }



        /// <summary>
        /// Reads one register through the device's nviGetReg variable. It writes "&lt;register&gt;
        /// 0" as a request, waits 30 ms, reads the variable back and parses the number after the
        /// first space. Any failure, whether a write or read that returns "Error" text or a parse
        /// exception, yields 32767, which is the same value a register holding 32767 would return.
        /// </summary>
        public short  GetRegSeries(ref ILcaAppDevice device, int startBase, int offsetStartingWOne)
        {
            short valueFromDevice = 32767;
            
            try
            {


                

                // The offset is 1-based, so startBase 200 with offset 1 addresses register 200,
                // and offset 5 addresses register 204.
                string regNum = Convert.ToString((startBase + offsetStartingWOne) - 1);
                

                // The request is sent through the device-level variable write; its "Error" result
                // is the only failure signal checked before the pause.
                if (SetVariableValue(ref device, regNum.ToString() + " 0", "nviGetReg").StartsWith("Error"))
                {

                    return 32767;
                }
                // Pauses 30 ms between writing the request and reading the same variable back.
                System.Threading.Thread.Sleep(30);

                string strReturnedFromDevice = GetVariableValue(ref device, "nviGetReg");


                // A read failure comes back from GetVariableValue as "Error,  ..." text, so it is
                // caught by its prefix rather than by an exception.
                if (strReturnedFromDevice.StartsWith("Error"))
                {
                    
                    return 32767;
                }

                // The value is everything after the first space: a reply "200 42" has its space at
                // index 3, giving substring "42" and the value 42. With no space, IndexOf is -1
                // and the whole string is parsed; text that is not a number, or is outside the
                // short range, throws and becomes 32767 in the catch.
                int indexOfSpace = strReturnedFromDevice.IndexOf(" ");
                valueFromDevice = Convert.ToInt16(strReturnedFromDevice.Substring(indexOfSpace + 1, strReturnedFromDevice.Length - (indexOfSpace + 1)));
            }
            catch
            {
                return 32767;
            }
            

            return valueFromDevice;
        }
        /// <summary>
        /// Writes one register through nviSetReg. It waits 100 ms, writes "&lt;register&gt;
        /// &lt;value&gt;", waits 30 ms, reads nviSetReg back, and treats the text after the first
        /// space as a device status, where "0" means success. Returns "" on success, the write's
        /// error text unchanged if the write fails, or an "Error setReg:" message with register,
        /// value, and either the device status or the exception.
        /// </summary>
        public string SetRegSeries(ref ILcaAppDevice device, int startBase, int offsetStartingWOne, short valueToWrite)
        {
           
            
            // Computed before the try so both error messages below can include the register
            // number; e.g. startBase 10 with offset 3 gives "12".
            string strRNum = Convert.ToString((startBase + offsetStartingWOne) - 1);
            System.Threading.Thread.Sleep(100);
            try
            {
                string wasSuccesful = SetVariableValue(ref device, strRNum.ToString() + " " + valueToWrite.ToString(), "nviSetReg");
                // A failed write is passed back as is, so its text keeps the "Error,  " prefix
                // from SetVariableValue.
                if (wasSuccesful.StartsWith("Error"))
                {
                    return wasSuccesful;
                }

                System.Threading.Thread.Sleep(30);

                string strReturnedFromDevice = GetVariableValue(ref device, "nviSetReg");

                // A reply "12 0" leaves "0" and counts as success, while "12 5" leaves "5" and is
                // reported as DeviceErr 5. If the read returned "Error,  ..." text, the part after
                // its first space becomes the reported status.
                strReturnedFromDevice = strReturnedFromDevice.Substring(strReturnedFromDevice.IndexOf(" ") + 1);

                if (strReturnedFromDevice == "0")
                {
                    return "";
                }
                else
                {
                    return "Error setReg: " + strRNum + " val: " + valueToWrite.ToString() + " DeviceErr: " + strReturnedFromDevice;
                }

            }
            catch (Exception ex)
            {
                return "Error setReg: " + strRNum + " val: " + valueToWrite.ToString() + " Error: " + ex.ToString();
            }



        }
        /// <summary>
        /// Reads a device-level variable's Value as text; the register helpers use it to read the
        /// replies on nviGetReg and nviSetReg.
        /// </summary>
        public string GetVariableValue(ref ILcaAppDevice device, string varName)
        {
            string varValue = "";
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaNetworkVariables networkVariables = (LcaNetworkVariables)Interface.NetworkVariables;
                LcaNetworkVariable networkVariable = (LcaNetworkVariable)networkVariables[varName];
                varValue = networkVariable.Value.ToString();
            }
            catch (Exception ex)
            {

                varValue = "Error,  " + ex.ToString();
            }



            return varValue;
        }

        /// <summary>
        /// Returns the value of the named variable in the first LonMark object whose
        /// ProgrammaticName matches; when none matches, the loop finishes and the "Error, " prefix
        /// alone is returned.
        /// </summary>
        public string GetVariableValue(ref ILcaAppDevice device, string varName, string lonMarkObject)
        {
            string setterHasSucceeded = "Error, ";
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj =(LcaLonMarkObject)objects[i];
                    if (obj.ProgrammaticName == lonMarkObject)
                    {
                        LcaNetworkVariables networkVariables = (LcaNetworkVariables)obj.NetworkVariables;
                        LcaNetworkVariable networkVariable = (LcaNetworkVariable)(networkVariables[varName]);

                        setterHasSucceeded = networkVariable.Value.ToString();
                        return setterHasSucceeded;

                    }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }
        


            return setterHasSucceeded;
        }
        /// <summary>
        /// Reads a configuration property attached to a variable inside a LonMark object. A
        /// single-element property returns Value as text. An array property returns every element,
        /// each preceded by a caret; e.g. Dimension 3 with elements 1, 2, 3 gives "^1^2^3", so
        /// splitting on '^' yields an empty first part.
        /// </summary>
        public string GetConfigValue(ref ILcaAppDevice device, string configPropName, string varName, string lonMarkObject)
        {
            string setterHasSucceeded = "Error, ";
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj = (LcaLonMarkObject)objects[i];
                    if (obj.ProgrammaticName == lonMarkObject)
                    {
                        LcaNetworkVariables networkVariables = (LcaNetworkVariables)obj.NetworkVariables;
                        LcaNetworkVariable networkVariable = (LcaNetworkVariable)(networkVariables[varName]);

                        LcaConfigProperties configProperties = (LcaConfigProperties)networkVariable.ConfigProperties;
                        LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[configPropName];

                        // Dimension decides the format: 1 gives a plain value, and anything else
                        // goes through the element loop.
                        if (configProperty.Dimension == 1)
                        {
                            setterHasSucceeded = configProperty.Value.ToString();
                        }
                        else
                        {
                            setterHasSucceeded = "";
                            // Elements are addressed from 1 through Dimension inclusive, the same
                            // 1-based form as the collections.
                            for (int j = 1; j <= configProperty.Dimension; j++)
                            {
                                setterHasSucceeded = setterHasSucceeded + "^" + configProperty.GetElement(j);
                            }
                        }

                        return setterHasSucceeded;

                    }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }



            return setterHasSucceeded;
        }
        /// <summary>
        /// Block-level property read; putting the property name first, before the device,
        /// distinguishes this overload from the variable-level one. It scans the matching object's
        /// own ConfigProperties, comparing _Name with configPropName.
        /// </summary>
        public string GetConfigValue(string configPropName, ref ILcaAppDevice device, string lonMarkObject)
        {
            string setterHasSucceeded = "Error, ";
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj = (LcaLonMarkObject)objects[i];
                    string varName = obj.ProgrammaticName;
                    
                    
                        // The scan continues over every LonMark object, not only the first whose
                        // name matches.
                        if (obj.ProgrammaticName == lonMarkObject)
                        {
                                LcaConfigProperties configProperties = (LcaConfigProperties)obj.ConfigProperties;

                                for (int propIndex = configProperties.Count, cntr = 1; cntr <= propIndex; cntr++)
                                {


                                    LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[cntr];

                                    if (configProperty._Name == configPropName)
                                    {

                                        // An array match returns at once with its caret-joined
                                        // elements. A single-element match only stores its value
                                        // and the scans go on, so the method returns the last
                                        // single-element match found, or "Error, " if nothing
                                        // matched.
                                        if (configProperty.Dimension == 1)
                                        {
                                            setterHasSucceeded = configProperty.Value.ToString();
                                        }
                                        else
                                        {
                                            setterHasSucceeded = "";
                                            // Same leading-caret format as the variable-level
                                            // overload, e.g. "^a^b" for two elements.
                                            for (int dimensionCntr = configProperty.Dimension, i2 = 1; i2 <= dimensionCntr; i2++)
                                            {
                                                setterHasSucceeded = setterHasSucceeded + "^" + configProperty.GetElement(i2);
                                            }
                                            return setterHasSucceeded;
                                        }
                                    }


                                }
                        }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }



            return setterHasSucceeded;
        }
        /// <summary>
        /// Reads a property of a device-level variable, looked up by name in the variable's
        /// ConfigProperties. An array starts from the empty initial value, so two elements give
        /// "^a^b", the same format as the other overloads.
        /// </summary>
        public string GetConfigValue(ref ILcaAppDevice device,  string configPropName, string varName)
        {
            string setterHasSucceeded = "";
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaNetworkVariables networkVariables = (LcaNetworkVariables)Interface.NetworkVariables;
                LcaNetworkVariable networkVariable = (LcaNetworkVariable)networkVariables[varName];


                LcaConfigProperties configProperties = (LcaConfigProperties)networkVariable.ConfigProperties;

                LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[configPropName];

                // A missing property, or a failed element read, lands in the catch and returns
                // "Error,  " text.
                if (configProperty.Dimension == 1)
                {
                    setterHasSucceeded = configProperty.Value.ToString();
                }
                else
                {
                    for(int cntr = configProperty.Dimension, i = 1; i <= cntr; i++)
                    {
                        setterHasSucceeded = setterHasSucceeded + "^" + configProperty.GetElement(i);
                    }
                }
                
        
                
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }
            


            return setterHasSucceeded;
        }
        /// <summary>
        /// Reads a property on the device interface itself rather than on a variable or a LonMark
        /// object, with the same single-value or caret-prefixed result format.
        /// </summary>
        public string GetConfigValue(ref ILcaAppDevice device, string configPropName)
        {
            string configValue = "";
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaConfigProperties configProperties = (LcaConfigProperties)Interface.ConfigProperties;
                LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[configPropName];

                if (configProperty.Dimension == 1)
                {
                    configValue = configProperty.Value.ToString();
                }
                else
                {
                    for (int cntr = configProperty.Dimension, i = 1; i <= cntr; i++)
                    {
                        configValue = configValue + "^" + configProperty.GetElement(i);
                    }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }


            return configValue;
        }
        /// <summary>
        /// Writes a text value to a device-level property; the string is handed to the Value setter
        /// as is, and any exception comes back as "Error,  " text.
        /// </summary>
        public string SetConfigValue(ref ILcaAppDevice device, string value, string configPropName)
        {
            string setterHasSucceeded = "";
            try
            {
       
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaConfigProperties configProperties = (LcaConfigProperties)Interface.ConfigProperties;
                LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[configPropName];

                // An empty return means only that this assignment did not throw;
                // SetConfigPropsToDevice is the separate download call.
                configProperty.Value = value;
                 
            }
            catch (Exception ex)
            {
                
                return "Error,  " + ex.ToString();
            }


            return setterHasSucceeded;
        }
         /// <summary>
         /// Same write as the overload above, but for a property attached to a device-level
         /// variable found by varName.
         /// </summary>
         public string SetConfigValue(ref ILcaAppDevice device, string value, string configPropName, string varName )
        {
            string setterHasSucceeded = "";
            try
            {
                

                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaNetworkVariables networkVariables = (LcaNetworkVariables)Interface.NetworkVariables;
                LcaNetworkVariable networkVariable = (LcaNetworkVariable)networkVariables[varName];
                LcaConfigProperties configProperties = (LcaConfigProperties)networkVariable.ConfigProperties;

                LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[configPropName];


                configProperty.Value = value;



                
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }


            return setterHasSucceeded;
        }
        /// <summary>
        /// Writes the property on the named variable in every LonMark object whose ProgrammaticName
        /// matches, because the loop does not stop after a match. It returns "" if at least one
        /// object matched and the bare "Error, " prefix if none did.
        /// </summary>
        public string SetConfigValue(ref ILcaAppDevice device, string value, string configPropName, string varName, string lonMarkObject)
        {

            string setterHasSucceeded = "Error, ";
            try
            {


                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj = (LcaLonMarkObject)objects[i];
                    if (obj.ProgrammaticName == lonMarkObject)
                    {
                        LcaNetworkVariables networkVariables = (LcaNetworkVariables)obj.NetworkVariables;
                        LcaNetworkVariable networkVariable = (LcaNetworkVariable)(networkVariables[varName]);

                        LcaConfigProperties configProperties = (LcaConfigProperties)networkVariable.ConfigProperties;
                        LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[configPropName];


                        configProperty.Value = value;



                        // Clearing the result here is what turns the fallback "Error, " into
                        // success once any object has matched.
                        setterHasSucceeded = "";
                    }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }



            return setterHasSucceeded;
        }
        /// <summary>
        /// Block-level property write; the parameter order of name, device, object, value
        /// distinguishes it from the other overloads. It writes the first property whose _Name
        /// matches in the first matching object and returns ""; otherwise it returns "Error, ".
        /// </summary>
        public string SetConfigValue(string configPropName, ref ILcaAppDevice device, string lonMarkObject, string value)
        {

            string setterHasSucceeded = "Error, ";

            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj = (LcaLonMarkObject)objects[i];
                    if (obj.ProgrammaticName == lonMarkObject)
                    {
                        LcaConfigProperties configProperties = (LcaConfigProperties)obj.ConfigProperties;
                        for(int propIndex = configProperties.Count, cntr = 1; cntr <= propIndex; cntr++)
                        {
                            LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[cntr];
                            // Properties are matched on _Name, the same comparison the block-level
                            // read uses.
                            if (configProperty._Name == configPropName)
                            {
                                configProperty.Value = value;

                                return "";

                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }



            return setterHasSucceeded;
        }
        /// <summary>
        /// Sets the value on the named variable in every LonMark object with a matching
        /// ProgrammaticName; "" means at least one write happened, and "Error, " means no object
        /// matched.
        /// </summary>
        public string SetVariableValue(ref ILcaAppDevice device, string value, string varName, string lonMarkObject)
        {
            string setterHasSucceeded = "Error, ";
            
            try
            {
                
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject obj = null;

                int lonMarkObjectsCount = objects.Count;
                for (int i = 1; i <= lonMarkObjectsCount; i++)
                {
                    obj = (LcaLonMarkObject)objects[i];
               
                    if (obj.ProgrammaticName == lonMarkObject)
                    {
                        LcaNetworkVariables networkVariables = (LcaNetworkVariables)obj.NetworkVariables;
                        LcaNetworkVariable networkVariable = (LcaNetworkVariable)(networkVariables[varName]);
                        // The value is assigned as text, the same way the device-level overload
                        // does it.
                        networkVariable.Value = value;
                        setterHasSucceeded = "";
                        
                    }
                } 
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }
        


            return setterHasSucceeded;
        }
        /// <summary>
        /// Device-level variable write; the register helpers use it to send their requests to
        /// nviGetReg and nviSetReg.
        /// </summary>
        public string SetVariableValue(ref ILcaAppDevice device, string value, string varName)
        {
            string setterHasSucceeded = "";
            try
            {
                
                LcaInterface Interface = (LcaInterface)device.Interface;
                LcaNetworkVariables networkVariables = (LcaNetworkVariables)Interface.NetworkVariables;
                LcaNetworkVariable networkVariable = (LcaNetworkVariable)networkVariables[varName];
                networkVariable.Value = value;
               
            }
            catch (Exception ex)
            {

                setterHasSucceeded = "Error,  " + ex.ToString();
            }
        


            return setterHasSucceeded;
        }

        /// <summary>
        /// Calls UploadConfigProperties with the argument 1 and reports only whether it threw: ""
        /// on success or "Error,  " text.
        /// </summary>
        public string GetConfigPropsFromDevice(ref ILcaAppDevice device)
        {
            string wasSuccesful = "";
            try
            {
                device.UploadConfigProperties(1);
            }
            catch (Exception ex)
            {
                
                return "Error,  " + ex.ToString();
            }
            

            return wasSuccesful;
        }
        /// <summary>
        /// Counterpart of GetConfigPropsFromDevice: calls DownloadConfigProperties with the
        /// argument 1 and returns "" or "Error,  " text.
        /// </summary>
        public string SetConfigPropsToDevice(ref ILcaAppDevice device)
        {
            string wasSuccesful = "";
            try
            {
                device.DownloadConfigProperties(1);
            }
            catch (Exception ex)
            {

                return "Error,  " + ex.ToString();
            }


            return wasSuccesful;
        }

        /// <summary>
        /// Exports the device interface as an XML string. A Device element carries name, neuronId
        /// and two request counters set to "0", and contains one Interface element. Interface holds
        /// one Fb per LonMark object, each with Cp elements for the object's properties and Nv
        /// elements for its variables, each Nv with its own Cp children; device-level Nv and Cp
        /// elements follow. Failures return "Error " plus the exception, with a space rather than
        /// the comma used elsewhere.
        /// </summary>
        public string GetXmlDevice(ref ILcaAppDevice device)
        {
            string wasSuccesful = "";
            
            try
            {
                LcaInterface Interface = (LcaInterface)device.Interface;

                XElement xDevice = new XElement("Device");
                // The device name and Neuron id become attributes of the root element; the two
                // request counters always start at "0".
                XAttribute xDeviceName = new XAttribute("name", device._Name.ToString());
                xDevice.Add(xDeviceName);
                XAttribute neuron_id= new XAttribute("neuronId", device.NeuronId);
                xDevice.Add(neuron_id);
                XAttribute xupdatesRequested = new XAttribute("updatesRequested", "0");
                xDevice.Add(xupdatesRequested);
                XAttribute xoverridesRequested = new XAttribute("overridesRequested", "0");
                xDevice.Add(xoverridesRequested);

                // One PtInfo element is reused for every Add below. After the first Add it already
                // has a parent, so LINQ to XML adds a copy each time, and each Cp and Nv gets its
                // own PtInfo.
                XElement xInfoPt = new XElement("PtInfo",new XAttribute("value", ""),
                    new XAttribute("ovrVal", ""), new XAttribute("updReq", "0"), new XAttribute("ovrReq", "0"));
                XElement xDevInterface = new XElement("Interface");

                LcaLonMarkObjects objects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                // Each LonMark object becomes one Fb element named by its ProgrammaticName, in
                // collection order.
                int cntLonMarkObjects = (int)objects.Count; 
                for (int i = 1; i <= cntLonMarkObjects; i++) {


                    LcaLonMarkObject obj = (LcaLonMarkObject)objects[i];
                    string lonMarkObject = obj.ProgrammaticName.ToString();

                    XElement xLonMarkObject = new XElement("Fb");
                    XAttribute xLonMarkObjAtt = new XAttribute("name", lonMarkObject);
                    xLonMarkObject.Add(xLonMarkObjAtt);

                    LcaConfigProperties configProperties = (LcaConfigProperties)obj.ConfigProperties;




                    int configPropertiesCnt = (int)configProperties.Count; 
                    
                    // The object's own properties are added as Cp children before any of its Nv
                    // elements.
                    for (int j = 1; j <= configPropertiesCnt; j++) 
                    {
                        LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[j];

                        XElement xConfigPropertie = new XElement("Cp");
                        XAttribute xNameAtt = new XAttribute("name", configProperty._Name.ToString());
                        xConfigPropertie.Add(xNameAtt);
                        xConfigPropertie.Add(xInfoPt);
                        xLonMarkObject.Add(xConfigPropertie);
                    }
                    LcaNetworkVariables networkvariables = (LcaNetworkVariables)obj.NetworkVariables;
                    int networkvariablesCnt = (int)networkvariables.Count;
                    // Each variable of the object becomes an Nv element, with the properties
                    // attached to that variable nested inside it.
                    for (int k = 1; k <= networkvariablesCnt; k++)
                    {
                        

                        LcaNetworkVariable networkvariable = (LcaNetworkVariable)networkvariables[k];
                        XElement xNetworkVariable = new XElement("Nv");
                        XAttribute xNameNvAtt = new XAttribute("name", networkvariable._Name);
                        xNetworkVariable.Add(xNameNvAtt);

                        xNetworkVariable.Add(xInfoPt);
                        
                        //Now get all configprops for this NV
                        LcaConfigProperties nvconfigProperties = (LcaConfigProperties)networkvariable.ConfigProperties;



                        
                        int numConfigPropertyCnt = (int)nvconfigProperties.Count; 
                        for (int j = 1; j <= numConfigPropertyCnt; j++)
                        {
                            LcaConfigProperty nvconfigProperty = (LcaConfigProperty)nvconfigProperties[j];

                            XElement xNvConfigPropertie = new XElement("Cp");
                            XAttribute xNameNvCfgAtt = new XAttribute("name", nvconfigProperty._Name);
                            xNvConfigPropertie.Add(xNameNvCfgAtt);
                            
                            xNvConfigPropertie.Add(xInfoPt);
                            xNetworkVariable.Add(xNvConfigPropertie);
                        }
                        
                        
                        xLonMarkObject.Add(xNetworkVariable);
                    }
                    
                    
                    xDevInterface.Add(xLonMarkObject);
                    
                }
                

                
                 
                // Device-level variables and their properties are appended directly under
                // Interface after all Fb elements, so the children appear as the Fb elements, then
                // Nv, then Cp.
                LcaNetworkVariables networkvariablesDev = (LcaNetworkVariables)Interface.NetworkVariables;
                int cntNetworkvariablesDev = (int)networkvariablesDev.Count;
                for (int i = 1; i <= cntNetworkvariablesDev; i++)
                {


                    LcaNetworkVariable networkvariable = (LcaNetworkVariable)networkvariablesDev[i];
                    XElement xNetworkVariable = new XElement("Nv");
                    XAttribute xNameAtt = new XAttribute("name", networkvariable._Name);
                    xNetworkVariable.Add(xNameAtt);

                    xNetworkVariable.Add(xInfoPt);
                    LcaConfigProperties nvconfigProperties = (LcaConfigProperties)networkvariable.ConfigProperties;

                    int nvconfigPropertiesCnt = (int)nvconfigProperties.Count; 
                    for (int i1 = 1; i1 <= nvconfigPropertiesCnt; i1++)
                    {
                        LcaConfigProperty nvconfigProperty = (LcaConfigProperty)nvconfigProperties[i1];

                        XElement xConfigPropertie = new XElement("Cp");
                        XAttribute xName1Att = new XAttribute("name", nvconfigProperty._Name);
                        xConfigPropertie.Add(xName1Att);
                        
                        xConfigPropertie.Add(xInfoPt);
                        xNetworkVariable.Add(xConfigPropertie);
                    }
                    xDevInterface.Add(xNetworkVariable);
                }

                // Properties of the interface itself come last, as Cp elements directly under
                // Interface.
                LcaConfigProperties configPropertiesDev = (LcaConfigProperties)Interface.ConfigProperties;

                int configPropertiesDevCnt = (int)configPropertiesDev.Count;
                for (int i = 1; i <= configPropertiesDevCnt; i++)
                {


                    LcaConfigProperty configProperty = (LcaConfigProperty)configPropertiesDev[i];

                    XElement xConfigPropertie = new XElement("Cp");
                    XAttribute xNameAtt = new XAttribute("name", configProperty._Name.ToString());
                    xConfigPropertie.Add(xNameAtt);
                    xConfigPropertie.Add(xInfoPt);
                    xDevInterface.Add(xConfigPropertie);
                }
                 
         

                xDevice.Add(xDevInterface);
                // XElement.ToString produces indented XML without an XML declaration.
                wasSuccesful = xDevice.ToString();

            }
            catch (Exception ex)
            {

                return "Error " + ex.ToString();
            }
            return wasSuccesful;
        }
        /// <summary>
        /// Takes the concrete LcaAppDevice rather than the ILcaAppDevice interface used elsewhere,
        /// and returns NeuronId as is; on an exception it returns the exception text without an
        /// "Error" prefix.
        /// </summary>
        public string GetDeviceNeuronId(ref LcaAppDevice appDevice)
        {
            try
            {
                return appDevice.NeuronId;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
            
        }

    }

}
