/*
 * Reads and writes parts of an LNS device's interface. Each method resolves a channel from the
 * shared `channels` collection, by name or by handle, then a device in that channel's AppDevices,
 * and then walks the device's LonMark objects, network variables or extensions. Those collections
 * are indexed from 1, so every loop runs over 1..Count. Lists of programmatic names come back as
 * '^'-joined strings. Failures are returned as values and not thrown: exception text from the
 * string methods, null from GetVariableLonMarkObject and an empty string from GetDeviceExtention.
 */
using Echelon.LNS.Interop;
using System;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// Returns the programmatic names of the network variables of the first LonMark object
        /// whose programmatic name matches, joined by '^' with no trailing separator (for example
        /// "nviA^nvoB"). An unmatched object name and a matched object with no variables both give
        /// "", so callers cannot tell the two apart.
        /// </summary>
        public string GetVariables(string channelName, string deviceName, string lonMarkObject_ProgName)
        {

            String strList = "";

            try
            {                
                LcaChannel newLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices lad = (LcaAppDevices)newLcaChannel.AppDevices;
                LcaAppDevice ad = (LcaAppDevice)lad[deviceName];

                // Without the wider license, only devices whose ProgramId, after its first four
                // characters, starts with "C3" are served. A ProgramId shorter than four
                // characters makes Substring throw, and the caller then receives the exception
                // text instead of "Invalid License".
                if (isLicensedForOtherDevices == false)
                {
                    if (ad.ProgramId.Substring(4).StartsWith("C3") == false) return "Invalid License";
                }

                LcaInterface iface = (LcaInterface)ad.Interface;
                LcaLonMarkObjects lmObjs = (LcaLonMarkObjects)iface.LonMarkObjects;
                int lmObjsInt = lmObjs.Count;
                for (int i = 1; i <= lmObjsInt; i++)
                {
                    LcaLonMarkObject lmObj = (LcaLonMarkObject)lmObjs[i];
                    if (lmObj.ProgrammaticName == lonMarkObject_ProgName)                        
                    {                              
                        LcaNetworkVariables nvs = (LcaNetworkVariables)lmObj.NetworkVariables;
                        int nvsInt = nvs.Count;
                        for (int j = 1; j <= nvsInt; j++)
                        {
                            LcaNetworkVariable nv = (LcaNetworkVariable)nvs[j];
                            // Each name is followed by '^'. The trailing separator is stripped
                            // below before returning.
                            strList += nv.ProgrammaticName.ToString() + "^";
                            nv = null;
                        }
                        if (strList.EndsWith("^")) strList = strList.TrimEnd('^');

                        return strList;
                    }
                }

            }
            catch (Exception ex)
            {
                // Exception text is returned through the same string channel as a valid name list.
                return ex.ToString();
            }

            if (strList.EndsWith("^")) strList = strList.TrimEnd('^');

            return strList;            
        }


        /// <summary>
        /// Lists the programmatic names of all of the device's LonMark objects, each followed by
        /// '^'. Unlike GetVariables, the trailing separator is kept, so two objects "A" and "B"
        /// give "A^B^", and a device with no objects gives "".
        /// </summary>
        public string GetFunctionalBlocksProgrammaticNames (string channelName, string deviceName)
        {
            String strList = "";

            try
            {
                LcaChannel newLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices lad = (LcaAppDevices)newLcaChannel.AppDevices;
                LcaAppDevice ad = (LcaAppDevice)lad[deviceName];

                LcaInterface iFace = (LcaInterface)ad.Interface;
                LcaLonMarkObjects lmObjs = (LcaLonMarkObjects)iFace.LonMarkObjects;
                int lmObjsInt = lmObjs.Count; // array is 1-based
                for (int i = 1; i <= lmObjsInt; i++)
                {
                    LcaLonMarkObject lmObj = (LcaLonMarkObject)lmObjs[i];                    
                    strList += lmObj.ProgrammaticName.ToString() + "^";
                    lmObj = null;
                }

            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
            return strList;
        }


        /// <summary>
        /// Finds the first LonMark object, in collection order, that owns a network variable with
        /// exactly this programmatic name. It wraps that object's name and programmatic name
        /// together with the two handles it was given. It returns null both when nothing matches
        /// and when any lookup throws.
        /// </summary>
        public cLnsLonMarkObject GetVariableLonMarkObject(int channelHandleDeviceIsOn, int deviceHandle, string variableProgramaticName)
        {

            try
            {
                LcaChannel newLcaChannel = (LcaChannel)channels.ItemByHandle(channelHandleDeviceIsOn);
                LcaAppDevices lad = (LcaAppDevices)newLcaChannel.AppDevices;
                LcaAppDevice ad = (LcaAppDevice)lad.ItemByHandle(deviceHandle);

                LcaInterface iface = (LcaInterface)ad.Interface;
                LcaLonMarkObjects lmObjs = (LcaLonMarkObjects)ad.Interface.LonMarkObjects;
                int lmObjsInt = lmObjs.Count; // array is 1-based
                for (int i = 1; i <= lmObjsInt; i++)
                {
                    LcaLonMarkObject lmObj = lmObjs[i];

                    LcaNetworkVariables nvs = (LcaNetworkVariables)lmObj.NetworkVariables;
                    int nvsInt = nvs.Count;
                    for (int j = 1; j <= nvsInt; j++)
                    {
                        if (((LcaNetworkVariable)nvs[j]).ProgrammaticName.ToString() == variableProgramaticName)
                        {                            
                            return new cLnsLonMarkObject(lmObj.Name, lmObj.ProgrammaticName, deviceHandle, channelHandleDeviceIsOn);                            
                        }
                    }
                }
                newLcaChannel = null;
                lad = null;
                ad = null;
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns Value1 of the first extension whose Key equals extentionName exactly, as a
        /// string. A missing key, a failed lookup and a Value1 that cannot be converted all yield
        /// String.Empty.
        /// </summary>
        public string GetDeviceExtention(int channelHandleDeviceIsOn, int deviceHandle, string extentionName)
        {
            try
            {
                LcaChannel newLcaChannel = (LcaChannel)channels.ItemByHandle(channelHandleDeviceIsOn);
                LcaAppDevices lad = (LcaAppDevices)newLcaChannel.AppDevices;
                LcaAppDevice ad = (LcaAppDevice)lad.ItemByHandle(deviceHandle);
                LcaExtensions exts = (LcaExtensions)ad.Extensions;
                int iExt = exts.Count;
                for (int i = 0; i < iExt; i++)
                {
                    // The loop index is 0-based, so i + 1 maps it onto the 1-based extensions
                    // collection.
                    LcaExtension item = (LcaExtension)exts[i + 1];
                    if (item.Key == extentionName)
                    {
                        string ext = String.Empty;
                        try
                        {
                            ext += Convert.ToString(item.Value1);
                        }
                        catch { }
                        return ext;
                    }
                }
                newLcaChannel = null;
                lad = null;
                ad = null;
            }
            catch (Exception)
            {

            }
            return String.Empty;
        }

        /// <summary>
        /// Overwrites Value1 of the first extension with a matching key, or adds a new extension
        /// when no key matches. It returns "" on success and the exception message on failure.
        /// </summary>
        public string SetDeviceExtention(int channelHandleDeviceIsOn, int deviceHandle, string extentionName, string extentionValue)
        {
            
            try
            {
                LcaChannel newLcaChannel = (LcaChannel)channels.ItemByHandle(channelHandleDeviceIsOn);
                LcaAppDevices lad = (LcaAppDevices)newLcaChannel.AppDevices;
                LcaAppDevice ad = (LcaAppDevice)lad.ItemByHandle(deviceHandle);                
                LcaExtensions exts = (LcaExtensions)ad.Extensions;
                int iExt = exts.Count;
                for (int i = 0; i < iExt; i++)
                {
                    LcaExtension item = (LcaExtension)exts[i + 1];
                    if (item.Key == extentionName)
                    {
                        item.Value1 = extentionValue;
                        return "";
                    }
                }
                // This line is reached only when no existing key matched, so this method never
                // adds a second extension with the same key.
                LcaExtension newItem = exts.Add(extentionName);
                newItem.Value1 = extentionValue;
                newLcaChannel = null;
                lad = null;
                ad = null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return String.Empty;
        }
    }
}
