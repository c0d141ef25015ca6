using System;
using System.Collections.Generic;
using System.Linq;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// This will set the format to UNVT_RegisterIO on the desired variable and return a blank string, or an error
        /// </summary>
        /// <param name="deviceHandleVariableIsOn">device handle</param>
        /// <param name="channelHandleDeviceIsOn">channel handle</param>
        /// <returns>blank string or an error</returns>
        public string SetUNVT_RegIO(int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
        {
            string returnIfBlankError = "";
            Echelon.LNS.Interop.LcaNetworkVariable item = null;
            Echelon.LNS.Interop.ILcaAppDevice device = null;

            try
            {
                Echelon.LNS.Interop.LcaChannel selectedChannel = channels.ItemByHandle(channelHandleDeviceIsOn);
                Echelon.LNS.Interop.LcaAppDevices appDevices = selectedChannel.AppDevices;
                device = appDevices.ItemByHandle(deviceHandleVariableIsOn);


                // Only devices whose program ID, after its first four characters, begins with "C3"
                // are changed; for any other device the method returns "" without touching
                // anything. Substring(4) throws on an ID shorter than four characters, and the
                // outer catch returns that as the error.
                if (device.ProgramId.Substring(4).StartsWith("C3"))
                {

                    Echelon.LNS.Interop.LcaInterface inter = device.Interface;
                    Echelon.LNS.Interop.LcaNetworkVariables vars = inter.NetworkVariables;
                    
                    item  = vars["nviGetReg"];

                    try
                    {

                        // The TypeSpec value is read but not used. If reading it throws, the
                        // format for this variable is not changed.
                        Echelon.LNS.Interop.LcaTypeSpec leTSget = item.TypeSpec;

                        
                        // Each of the three variables is set in its own try block, so a failure on
                        // one does not stop the others. The returned text is the error from the
                        // last variable that failed, and earlier errors are overwritten.
                        item.DsFormatType = "#8000C30000000000[3].UNVT_RegisterIO";
                        // The format set above applies to this variable only after DsSaveOptions
                        // is called.
                        item.DsSaveOptions();

                    }
                    catch (Exception err)
                    {
                        returnIfBlankError = err.ToString();
                    }

                    item = vars["nviSetReg"];

                    try
                    {

                        Echelon.LNS.Interop.LcaTypeSpec leTSset = item.TypeSpec;
                        
                        item.DsFormatType = "#8000C30000000000[3].UNVT_RegisterIO";
                        item.DsSaveOptions();

                    }
                    catch (Exception err)
                    {
                        returnIfBlankError = err.ToString();
                    }


                    item = vars["nviSetMem"];

                    try
                    {
                        Echelon.LNS.Interop.LcaTypeSpec leTSMem = item.TypeSpec;
                        // nviSetMem takes the 32-bit register format, while nviGetReg and
                        // nviSetReg take the plain register format.
                        item.DsFormatType = "#8000C30000000000[3].UNVT_RegisterIO32";
                        item.DsSaveOptions();

                    }
                    catch (Exception err)
                    {
                        returnIfBlankError = err.ToString();
                    }


                    // These lines only clear local references and have no other effect.
                    selectedChannel = null;
                    device = null;
                    appDevices = null;

                }
            }
            catch (Exception err)
            {
                returnIfBlankError = err.ToString();
            }

            return returnIfBlankError;

        }

        /// <summary>
        /// returns all of the values for the config Objects on a device
        /// </summary>
        /// <param name="deviceHandleVariableIsOn">the device handle</param>
        /// <param name="channelHandleDeviceIsOn">the channel hanlde</param>
        /// <returns>an observable collection of type cLnsLonMarkObject</returns>
        internal System.Collections.ObjectModel.ObservableCollection<cLnsLonMarkObject> GetLonMarkObjects(int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
        {
            // Failures are swallowed at every level, so the caller only ever gets a collection,
            // which may be empty or missing some objects or properties.
            System.Collections.ObjectModel.ObservableCollection<cLnsLonMarkObject> returnObjects = new System.Collections.ObjectModel.ObservableCollection<cLnsLonMarkObject>();

            
            try
            {
                Echelon.LNS.Interop.LcaChannel selectedChannel = channels.ItemByHandle(channelHandleDeviceIsOn);
                Echelon.LNS.Interop.LcaAppDevices appDevices = selectedChannel.AppDevices;
                Echelon.LNS.Interop.ILcaAppDevice device = appDevices.ItemByHandle(deviceHandleVariableIsOn);
                if (device.ProgramId.Substring(4).StartsWith("C3"))
                {

                    Echelon.LNS.Interop.LcaInterface inter = device.Interface;
                    Echelon.LNS.Interop.LcaLonMarkObjects configObjects = inter.LonMarkObjects;
                    int itemCount = configObjects.Count;



                    // LonMark objects are read by zero-based index with ItemByIndex. The
                    // configuration properties below are read by one-based index, from 1 to Count.
                    for (int loopCount = 0; loopCount < itemCount; loopCount++)
                    {

                        

                        try
                        {

                            Echelon.LNS.Interop.LcaLonMarkObject theObject = configObjects.ItemByIndex(loopCount);

                            // If reading an object throws, that object is left out, but the loop
                            // goes on with the next one.
                            cLnsLonMarkObject tempObject = new cLnsLonMarkObject(theObject._Name,theObject.ProgrammaticName,deviceHandleVariableIsOn,channelHandleDeviceIsOn);


                            Echelon.LNS.Interop.LcaConfigProperties configProps = theObject.ConfigProperties;

                            for (int configPropLoopCount = 1; configPropLoopCount <= configProps.Count; configPropLoopCount++)
                            {



                                try
                                {
                                    Echelon.LNS.Interop.LcaConfigProperty configProp = configProps[configPropLoopCount];

                                    // The -1 goes into the cLnsConfigProp constructor as it
                                    // stands. theObject.Index records which LonMark object owns
                                    // the property.
                                    cLnsConfigProp tempConfPropObject = new cLnsConfigProp(configProp._Name, configProp.Handle, -1, deviceHandleVariableIsOn, channelHandleDeviceIsOn, theObject.Index);

                                    tempObject.ConfigProps.Add(tempConfPropObject);
                                }
                                catch (Exception)
                                {
                                    //do nothing
                                }
                            }

                            returnObjects.Add(tempObject);


                        }
                        catch 
                        {
                            //do nothing
                        }


                    }


                    selectedChannel = null;
                    device = null;
                    appDevices = null;

                }
            }
            catch 
            {
                //do nothing
            }


            return returnObjects;
        }

        /// <summary>
        /// reads a value that is pointed to in the dotnetbridge 
        /// </summary>
        /// <param name="FunctionNumber">The identifier of the operation that you want done</param>
        /// <param name="address">Where in the overall configuration is the value that you want</param>
        /// <returns>the value are asked for if found, or an error</returns>
        public string GetValue(int FunctionNumber, string address)
        {
            try
            {
                // Empty segments are dropped, so "a..b.c" gives three parts. An address with too
                // few parts throws IndexOutOfRangeException, which the catch below returns as
                // "Error: ..." text.
                string[] addressParts = address.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                switch (FunctionNumber)
                {
                    // Case 1 needs three parts: node, variable and a third part that is passed
                    // through.
                    case 1:
                        //getVariableValue
                        //target selected network varialbe.  config properies normally return a "" value
                        return GetVariableValue(addressParts[0], addressParts[1], addressParts[2]);

                    // Case 2 needs four parts. The fourth part (index 3) is passed before the
                    // third, and -1 is added as the last argument.
                    case 2:
                        //getConfigValue  nodeToUse  objectToUse propertyToUse  hardFixedOrOverride
                        return GetConfigValue(addressParts[0], addressParts[1], addressParts[3], addressParts[2], -1);

                    // Case 3 needs four parts. The fourth part is passed first, then parts 0 to 2.
                    case 3:
                        //getConfigValueString  hardFixedOrOverride deviceHandleString channelHandleString objectHandleString propertyHandleString
                        return GetConfigValue(addressParts[3], addressParts[0], addressParts[1], addressParts[2]);

                    // Case 4 needs three parts and looks up by handles on the channel already
                    // chosen.
                    case 4:
                        //getConfigValueSetChannel deviceHandleString channelHandleString propertyHandleString
                        //If you have set a channel as the one you want to use, you can lookup by handles
                        return GetConfigValue(addressParts[0], addressParts[1], addressParts[2]);

                    default:
                        return "Error, no function found to handle requested operation";

                }


            }
            catch (Exception e)
            {
                // The caller tells success from failure only by the "Error" prefix, because a good
                // value is also a string.
                return "Error: " + e.ToString();
            }
        }

        /// <summary>
        /// updates a value that is tergeted by the dotnetbridge
        /// </summary>
        /// <param name="FunctionNumber">The identifier of the operation that you want done</param>
        /// <param name="address">Where in the overall configuration is the value that you want</param>
        /// <param name="overrideValue">The value that you want to send to the device</param>
        /// <returns></returns>
        public string SetValue(int FunctionNumber, string address, string overrideValue)
        {
            try
            {
               string[] addressParts = address.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                switch (FunctionNumber)
                {
                    case 1:
                        //SetVariableValue nodeToUse variableToUse PutValueHere subNet fixedOrOverride
                        return SetVariableValue(addressParts[0], addressParts[1], overrideValue, addressParts[2]);

                    // The argument order here mirrors GetValue case 2: the fourth part comes
                    // before the third, and the new value goes in third place.
                    case 2:
                        //SetConfigValue nodeToUse  objectToUse PutValueHere propertyToUse fixedOrOverride
                        return SetConfigValue(addressParts[0], addressParts[1], overrideValue, addressParts[3], addressParts[2]);

                    // The fourth part is passed first and -1 last, the same as in GetValue case 3.
                    case 3:
                        //SetConfigValue deviceHandleString channelHandleString objectHandleString PutValueHere propertyHandleString  hardFixedOrOverride
                        return SetConfigValue(addressParts[3], addressParts[0], addressParts[1], addressParts[2], overrideValue, -1);

                    case 4:
                        //SetConfigValueChannelSet deviceHandleString channelHandleString PutValueHere propertyHandleString  hardFixedOrOverride
                        //If you have set a channel as the one you want to use, you can lookup by handles
                        return SetConfigValue(addressParts[0], addressParts[1], overrideValue, addressParts[2]);

                    default:
                        return "Error, no function found to handle requested operation";

                }


            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        /// <summary>
        /// Adds a channel on the lna
        /// </summary>
        /// <param name="strChannelName">Name of the channel you are making</param>
        /// <param name="intChannelType">Integer version of the channel type</param>
        public void AddChannel(string strChannelName, int intChannelType)
        {
            // The channel type is passed to the channel collection as a plain integer.
            channels.Add(strChannelName, intChannelType); ;
        }

        /// <summary>
        /// adds a router between two channels
        /// </summary>
        /// <param name="RouterName">Name for the router on the lna</param>
        /// <param name="NearChannelName">Name of the near side channel</param>
        /// <param name="FarChannelName">Name of the far side channel</param>
        /// <param name="RouterType">Remote or Repeater</param>
        /// <param name="SubsystemName">Name of the headend subsystem</param>
        public void AddRouter(string RouterName, string NearChannelName, string FarChannelName, string RouterType, string SubsystemName)
        {
            Echelon.LNS.Interop.LcaSubsystems subsys = activeSystem.Subsystems;

            // When the system is not open, nothing is added and no error is reported.
            if (activeSystem.IsOpen)
            {
                Echelon.LNS.Interop.LcaSubsystem s = subsys[SubsystemName];
                Echelon.LNS.Interop.LcaRouters routers = s.RouterDevices;
                // RouterType must contain an underscore followed by a number, for example "X_2"
                // gives type 2. If there is no underscore, the index throws
                // IndexOutOfRangeException. If the text after it is not a number, Convert.ToInt16
                // throws FormatException. This method does not catch either exception.
                short rType = Convert.ToInt16(RouterType.Split('_')[1]);
                Echelon.LNS.Interop.LcaChannel nearSide = channels[NearChannelName];
                Echelon.LNS.Interop.LcaChannel farSide = channels[FarChannelName];

                // The router is created joining the two named channels, which must already exist
                // in the channel collection.
                routers.AddEx(RouterName, nearSide, farSide, rType, 0);//create the router
            }
        }

        /// <summary>
        /// Gets the routers on a certain subsystem
        /// </summary>
        /// <param name="SubsystemName">name of the router/subsystem</param>
        /// <returns>A list of type string of the routers</returns>
        public List<string> GetRouters(string SubsystemName)
        {
            Echelon.LNS.Interop.LcaSubsystems subsys = activeSystem.Subsystems;
            List<string> returnVal = new List<string>();

            // When the system is not open, an empty list is returned.
            if (activeSystem.IsOpen)
            {
                Echelon.LNS.Interop.LcaSubsystem s = subsys[SubsystemName];
                Echelon.LNS.Interop.LcaRouters routers = s.RouterDevices;
                // The router collection is one-based, so the loop runs from 1 to Count.
                for (int loop = 1; loop < routers.Count + 1; loop++)
                {
                    Echelon.LNS.Interop.LcaRouter r = routers[loop];
                    returnVal.Add(r._Name);
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Removes a router  from the lon headend system
        /// </summary>
        /// <param name="SubsystemName">The subsystem name that the router resides on</param>
        /// <param name="routerToRemove">The router to remove</param>
        /// <returns>A blank string if successful, and error if not</returns>
        public string RouterRemove(string SubsystemName, string routerToRemove)
        {
            try
            {

                Echelon.LNS.Interop.LcaSubsystems subsys = activeSystem.Subsystems;

                if (activeSystem.IsOpen)
                {
                    Echelon.LNS.Interop.LcaSubsystem s = subsys[SubsystemName];
                    Echelon.LNS.Interop.LcaRouters routers = s.RouterDevices;

                    for (int loop = 1; loop < routers.Count + 1; loop++)
                    {
                        Echelon.LNS.Interop.LcaRouter r = routers[loop];

                        // Names are compared case-sensitively, and only the first match is acted
                        // on.
                        if (r._Name == routerToRemove)
                        {
                            // The router is removed by its one-based position in the collection,
                            // not by name. The method returns right after removing it, so changing
                            // the collection while looping is not a problem.
                            routers.RemoveEx(loop, 0);//remove
                            // "0" means the router was removed. "" means the system was not open
                            // or no router had that name. Any other result is error text.
                            return "0";
                        }

                    }
                }

                return "";

            }
            catch (Exception err)
            {
                return "Error: " + err.ToString();
            }
        }

        /// <summary>
        /// Commissioins a router on the Lon Headend
        /// </summary>
        /// <param name="routerName">Name of the router to commission</param>
        /// <param name="neuronIdNearSide">Not Used</param>
        /// <param name="neuronIdFarSide">Not Used</param>
        /// <param name="subsystem">Name of the subsystem that the router resides on</param>
        /// <returns>An empty string if succesful, and the error if not</returns>
        public string CommissionRouter(string routerName, string neuronIdNearSide, string neuronIdFarSide, string subsystem)
        {
            try
            {
                Echelon.LNS.Interop.LcaSubsystems subsys = activeSystem.Subsystems;

                if (activeSystem.IsOpen)
                {
                    Echelon.LNS.Interop.LcaSubsystem s = subsys[subsystem];
                    Echelon.LNS.Interop.LcaRouters routers = s.RouterDevices;

                    for (int loop = 1; loop < routers.Count + 1; loop++)
                    {
                        Echelon.LNS.Interop.LcaRouter r = routers[loop];

                        if (r._Name == routerName)
                        {
                            // The router is commissioned through the first router in this
                            // subsystem whose name matches exactly.
                            r.CommissionEx(0);
                            // As in RouterRemove, "0" means done, "" means the system was not open
                            // or no router had that name, and "Error: ..." means an exception was
                            // thrown.
                            return "0";
                        }

                    }
                }

                return "";

            }
            catch (Exception err)
            {
                return "Error: " + err.ToString();
            }
        }
    }
}
