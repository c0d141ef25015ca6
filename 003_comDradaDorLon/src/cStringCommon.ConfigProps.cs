/*
 * Reads the configuration properties of LNS network objects into lists of cLnsConfigProp, either
 * for every variable in a collection or for one network variable or LonMark object. Each method
 * walks from the shared channels field to a channel, then to a device, its interface, and the
 * target's ConfigProperties. A gate on isLicensedForOtherDevices and the device ProgramId decides
 * whether any properties are read. Exceptions are swallowed, so callers get a partial or empty
 * list rather than an error.
 */
using Echelon.LNS.Interop;
using System.Collections.ObjectModel;

namespace com.DradaDor.Lon
{
   public partial class cStringCommon
   {

      /// <summary>
      /// Fills ConfigProps of each variable in place. All variables are looked up on the same
      /// channel and device handles.
      /// </summary>
      public void GetConfigPropsAll(ObservableCollection<cLnsVariable> Variables, int channelHandleDeviceIsOn, int deviceHandleVariableIsOn)
      {
         // Declared outside the loop, so device-read failures accumulate across all variables.
         // After two failures, later properties get placeholder text instead of a device read.
         int errorCtr = 0;
         foreach (cLnsVariable v in Variables)
         {
            // Existing properties are dropped first, so a variable that fails or is gated ends
            // with only what this pass collects.
            v.ConfigProps.Clear();
            ObservableCollection<cLnsConfigProp> props = new ObservableCollection<cLnsConfigProp>();

            bool licensed = false;
            try
            {

                 LcaChannel ch = channels.ItemByHandle(channelHandleDeviceIsOn);
                 LcaAppDevices devices = ch.AppDevices;
                 ILcaAppDevice device = devices.ItemByHandle(deviceHandleVariableIsOn);
                 if (isLicensedForOtherDevices)
                 {
                     licensed = true;
                 }
                 else
                 {
                     // Substring(4) throws when ProgramId is shorter than four characters; the
                     // outer catch then leaves the variable with an empty list.
                     if (device.ProgramId.Substring(4).StartsWith("C3"))
                     {
                         licensed = true;
                     }
                     else
                     {
                         v.ConfigProps = props;
                     }
                 }
               
               if(licensed == true)
                  {
                     LcaInterface iface = device.Interface;
                        LcaNetworkVariables nvs = iface.NetworkVariables;
                        LcaNetworkVariable nv = nvs.ItemByIndex((short)v.VariableIndex);

                        LcaConfigProperties cps = nv.ConfigProperties;
                        // LNS collections are indexed from 1, so the loop runs from 1 to Count
                        // inclusive. The count is read once before the first pass.
                        for (int nvc = cps.Count, i = 1; i <= nvc; i++)
                        {
                           LcaConfigProperty cp = cps[i];

                           // -1 fills the slot that the LonMark-object overload fills with the
                           // object index.
                           cLnsConfigProp c = new cLnsConfigProp(cp._Name, cp.Handle, (short)v.VariableIndex, deviceHandleVariableIsOn, channelHandleDeviceIsOn, -1);
                           try
                           {
                              // A non-string Value makes the cast throw, which leaves
                              // ConfigPropValue unset.
                              c.ConfigPropValue = (string)cp.Value;
                           }
                           catch (System.Exception)
                           {
						   }

                           try
                           {
                              if (errorCtr < 2)
                                 c.ConfigPropValue_FromDevice = cp.ValueFromDevice;
                              else
                                 c.ConfigPropValue_FromDevice = "Error Reading from device";
                           }
                           catch
                           {
                              // Unlike the other overloads, a failed device read leaves
                              // ConfigPropValue_FromDevice unset here.
                              errorCtr++;
						   }
                           try
                           {
                              c.LonHook = this;
                           }
                           catch
                           {
                           }
                           props.Add(c);
                        }
                    }
                    else
                    {
                        v.ConfigProps = new ObservableCollection<cLnsConfigProp>();
                    }
            }
            catch
            {
               // Whatever properties were added before the failure are kept.
               v.ConfigProps = props;
            }
			// Runs on every path, so this assignment is what each variable finally holds: empty
			// when gated, partial after an error.
			v.ConfigProps = props;
         }

      }


      /// <summary>
      /// Returns the properties of one network variable. The result is empty when the device is
      /// gated out or any lookup fails.
      /// </summary>
      public ObservableCollection<cLnsConfigProp> GetConfigProps(short variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
      {
         ObservableCollection<cLnsConfigProp> props = new ObservableCollection<cLnsConfigProp>();
         int errorCtr = 0;
         try
         {
            LcaChannel ch = channels.ItemByHandle(channelHandleDeviceIsOn);
            LcaAppDevices devices = ch.AppDevices;
            ILcaAppDevice device = devices.ItemByHandle(deviceHandleVariableIsOn);

             // Properties are read only when the flag is set or ProgramId from its fifth character
             // starts with "C3".
             if (isLicensedForOtherDevices == false)
             {
                 if (device.ProgramId.Substring(4).StartsWith("C3") == false)
                 {
                       return props;
                 }
             }
                
            
             LcaInterface iface = device.Interface;
             LcaNetworkVariables nvs = iface.NetworkVariables;
             LcaNetworkVariable nv = nvs.ItemByIndex(variableIndex);

             LcaConfigProperties cps = nv.ConfigProperties;
             for (int nvc = cps.Count, i = 1; i <= nvc; i++)
             {
                 LcaConfigProperty cp = cps[i];

                 cLnsConfigProp c = new cLnsConfigProp(cp._Name, cp.Handle, variableIndex, deviceHandleVariableIsOn, channelHandleDeviceIsOn, -1);

                 try
                 {
                     c.ConfigPropValue = cp.Value;
                 }
                 catch (System.Exception)
                 {
                 }

                 try
                 {
                     // Threshold is 1, so only the first failing property triggers a device read
                     // attempt. Example: property 1 throws, errorCtr becomes 1, and properties 2,
                     // 3 and onward get the error text without a read.
                     if (errorCtr < 1)
                         c.ConfigPropValue_FromDevice = cp.ValueFromDevice;
                     else
                         c.ConfigPropValue_FromDevice = "Error Reading CP from device";
                 }
                 catch (System.Exception)
                 {
                     errorCtr++;
                     c.ConfigPropValue_FromDevice = "Error Reading CP from device";
                 }

                 try
                 {
                     c.LonHook = this;
                 }
                 catch (System.Exception)
                 {
                 }

                 props.Add(c);
             }
         }

         catch (System.Exception)
         {
            // Properties added before the exception are returned.
            return props;
		 }
         return props;
      }

      /// <summary>
      /// Same flow as the variable overload, but it reads the properties of the LonMark object
      /// found by programmatic name on the device interface.
      /// </summary>
      public ObservableCollection<cLnsConfigProp> GetConfigProps(string lonMarkObjectProgrammaticName, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
      {
         ObservableCollection<cLnsConfigProp> props = new ObservableCollection<cLnsConfigProp>();
         int errorCtr = 0;
         try
         {
            LcaChannel ch = channels.ItemByHandle(channelHandleDeviceIsOn);
            LcaAppDevices devices = ch.AppDevices;
            ILcaAppDevice device = devices.ItemByHandle(deviceHandleVariableIsOn);

             if (isLicensedForOtherDevices == false)
             {
                 if (device.ProgramId.Substring(4).StartsWith("C3") == false)
                 {
                     return props;
                 }
             }

             LcaLonMarkObjects lonMarkObjects = device.Interface.LonMarkObjects;
             LcaLonMarkObject loo = lonMarkObjects.ItemByProgrammaticName(lonMarkObjectProgrammaticName);
             int nvc = (loo.ConfigProperties as LcaConfigProperties).Count;
             for (short i = 0; i < nvc; i++)
             {
                 LcaConfigProperty cp = loo.ConfigProperties[i + 1] as LcaConfigProperty;
                 // -1 fills the variable-index slot, and the object index is passed last instead.
                 cLnsConfigProp c = new cLnsConfigProp(cp._Name, cp.Handle, -1, deviceHandleVariableIsOn, channelHandleDeviceIsOn, loo.Index);
                 try
                 {
                     c.ConfigPropValue = cp.Value;
                 }
                 catch (System.Exception)
                 {
                 }
                 try
                 {
                     if (errorCtr < 1)
                         c.ConfigPropValue_FromDevice = cp.ValueFromDevice;
                     else
                         c.ConfigPropValue_FromDevice = "Error Reading CP from device";
                 }
                 catch (System.Exception)
                 {
                     errorCtr++;
                     c.ConfigPropValue_FromDevice = "Error Reading CP from device";
                 }
                 try
                 {
                     c.LonHook = this;
                 }
                 catch (System.Exception)
                 {
                 }
                 props.Add(c);
             }
         }
         catch (System.Exception)
         {
            return props;
		 }
         return props;
      }
   }
}
