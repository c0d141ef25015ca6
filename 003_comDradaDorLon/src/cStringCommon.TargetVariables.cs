/*
 * Reads the existing targets of one network variable and turns pending bindings into LNS
 * connections. LoadTargetVariables walks from a channel handle to a device handle, then to that
 * device's interface and a variable index, and wraps each of the variable's targets in a
 * cLnsTargetVariable. BindPending groups pending bindings by hub variable and finds that hub's
 * network variable by the same walk. It then applies a connection template chosen by name, adds
 * each binding's target and connects. Both methods read the shared fields channels, activeSystem
 * and isLicensedForOtherDevices rather than taking them as arguments.
 */
using System;
using System.Linq;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// The collection is created before any lookup and is returned on every path, so callers
        /// get an empty or partly filled collection rather than null or an exception.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<cLnsTargetVariable> LoadTargetVariables(short variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
        {
            System.Collections.ObjectModel.ObservableCollection<cLnsTargetVariable> TargetVariables = new System.Collections.ObjectModel.ObservableCollection<cLnsTargetVariable>();

            try
            {
                Echelon.LNS.Interop.LcaChannel _Channel = (Echelon.LNS.Interop.LcaChannel)channels.ItemByHandle(channelHandleDeviceIsOn);
                Echelon.LNS.Interop.LcaAppDevices _LcaAppDevices = (Echelon.LNS.Interop.LcaAppDevices)_Channel.AppDevices;
                Echelon.LNS.Interop.LcaAppDevice _AppDevice = (Echelon.LNS.Interop.LcaAppDevice)_LcaAppDevices.ItemByHandle(deviceHandleVariableIsOn);
                // Without the license, only devices whose ProgramId, from its fifth character on,
                // begins with "C3" are read, e.g. "ABCDC3..." passes and "C3AB..." does not. A
                // ProgramId shorter than four characters makes Substring throw, which the outer
                // catch turns into an empty result.
                if (!isLicensedForOtherDevices && _AppDevice.ProgramId.Substring(4).StartsWith("C3") == false)
                {
                    return TargetVariables;
                }

                Echelon.LNS.Interop.LcaInterface _Interface = (Echelon.LNS.Interop.LcaInterface)_AppDevice.Interface;

                Echelon.LNS.Interop.LcaNetworkVariables _NetVariables = (Echelon.LNS.Interop.LcaNetworkVariables)_Interface.NetworkVariables;
                Echelon.LNS.Interop.LcaNetworkVariable _NetVariable = null;
                try
                {
                    // The variable is looked up by its index on the device interface, not by a
                    // handle.
                    _NetVariable = (Echelon.LNS.Interop.LcaNetworkVariable)_NetVariables.ItemByIndex(variableIndex);
                    // The targets collection is indexed from 1 to Count inclusive, so with three
                    // targets the loop reads items 1, 2 and 3.
                    for (int i = 1; i < _NetVariable.NVTargets.Count + 1; i++)
                    {
                        Echelon.LNS.Interop.LcaNetworkVariable var = (Echelon.LNS.Interop.LcaNetworkVariable)_NetVariable.NVTargets[i];
                        cLnsTargetVariable _TargetVariable = new cLnsTargetVariable(
                            var._Name,
                            var.ProgrammaticName,
                            var.Index,
                            var.AppDevice.Handle,
                            var.AppDevice.Channel.Handle,
                            (LnsNvDirection)var.Direction,
                            var.TypeSpec.TypeName,
                            var.Length);

                        _TargetVariable.DeviceName = var.AppDeviceName;
                        // Each loaded target starts with its remove checkbox shown and unchecked.
                        _TargetVariable.IsChkRemoveFlagVisibility = System.Windows.Visibility.Visible;
                        _TargetVariable.IsRemoveFlagChecked = false;
                        // LonHook points back at this instance.
                        _TargetVariable.LonHook = this;
                        _TargetVariable.ChannelName = var.AppDevice.Channel.Name;
                        TargetVariables.Add(_TargetVariable);
                    }
                
                }
                catch (Exception Exception)
                {
                    // If reading one target fails partway, the targets already added are still
                    // returned.
                    return TargetVariables;
                }

                // References are released only on the success path; the catch blocks return before
                // reaching here.
                _Channel = null;
                _LcaAppDevices = null;
                _AppDevice = null;
                _Interface = null;
                _NetVariables = null;
                _NetVariable = null;
            }
            catch (Exception Exception)
            {
                return TargetVariables;
            }

            return TargetVariables;
        }

        /// <summary>
        /// Returns only the bindings whose connection attempt threw, each with Error filled in; an
        /// empty result means every binding connected.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<cLnsBinding> BindPending(System.Collections.ObjectModel.ObservableCollection<cLnsBinding> BindingsPending, string strConnectionTemplateName)
        {
            System.Collections.ObjectModel.ObservableCollection<cLnsBinding> bindingsWithErrors = new System.Collections.ObjectModel.ObservableCollection<cLnsBinding>();
            System.Collections.ObjectModel.ObservableCollection<cLnsVariable> HubVariablesPending = new System.Collections.ObjectModel.ObservableCollection<cLnsVariable>();

            foreach (cLnsBinding binding in BindingsPending)
            {
                bool BindingDoesNotExist = false;
                // The flag becomes true when the hub variable is already listed, so each distinct
                // hub variable (by Equals) is kept once; bindings A→X, A→Y, B→Z give [A, B].
                for (int i = 0, max = HubVariablesPending.Count(); i < max; i++)
                {
                    if (HubVariablesPending[i].Equals(binding.HubVariable))
                    {
                        BindingDoesNotExist = true;
                    }
                }
                if (!BindingDoesNotExist)
                {
                    HubVariablesPending.Add(binding.HubVariable);
                }
            }

            foreach (cLnsVariable HubVariables in HubVariablesPending)
            {
                System.Collections.ObjectModel.ObservableCollection<cLnsBinding> BindingPending = new System.Collections.ObjectModel.ObservableCollection<cLnsBinding>();
                foreach (cLnsBinding binding in BindingsPending)
                {
                    if (binding.HubVariable.Equals(HubVariables))
                    {
                        BindingPending.Add(binding);
                    }
                }

                // Every hub variable came from these bindings, so this list always holds at least
                // one binding.
                if (BindingPending.Count > 0)
                {
                    // These lookups sit outside any try, so a failure here propagates out of
                    // BindPending instead of being recorded on a binding.
                    Echelon.LNS.Interop.LcaChannel _LcaChannel = (Echelon.LNS.Interop.LcaChannel)channels.ItemByHandle(HubVariables.ChannelHandleDeviceIsOn);
                    Echelon.LNS.Interop.LcaAppDevices _LcaAppDevices = (Echelon.LNS.Interop.LcaAppDevices)_LcaChannel.AppDevices;
                    Echelon.LNS.Interop.LcaAppDevice DeviceHandleVariableIsOn = (Echelon.LNS.Interop.LcaAppDevice)_LcaAppDevices.ItemByHandle(HubVariables.DeviceHandleVariableIsOn);
                    Echelon.LNS.Interop.LcaInterface _LcaInterface = (Echelon.LNS.Interop.LcaInterface)DeviceHandleVariableIsOn.Interface;
                    Echelon.LNS.Interop.LcaNetworkVariables _LcaNetworkVariables = (Echelon.LNS.Interop.LcaNetworkVariables)_LcaInterface.NetworkVariables;
                    Echelon.LNS.Interop.LcaTemplateLibrary _LcaTemplateLibrary = activeSystem.TemplateLibrary;
                    Echelon.LNS.Interop.LcaConnectDescTemplates _LcaConnectDescTemplates = (Echelon.LNS.Interop.LcaConnectDescTemplates)_LcaTemplateLibrary.ConnectDescTemplates;

                    Echelon.LNS.Interop.LcaConnectDescTemplate _LcaConnectDescTemplate = null;
                    // The search stops at the first template whose name matches by pushing i past
                    // max. If none matches, the template stays null and the variable's current
                    // template is left unchanged.
                    for (int i = 1, max = _LcaConnectDescTemplates.Count; i <= max; i++)
                    {
                        if (((Echelon.LNS.Interop.LcaConnectDescTemplate)_LcaConnectDescTemplates[i])._Name == strConnectionTemplateName)
                        {
                            _LcaConnectDescTemplate = (Echelon.LNS.Interop.LcaConnectDescTemplate)_LcaConnectDescTemplates[i];
                            i = max + 1;
                        }
                    }

                    // VariableIndex is cast to short to match ItemByIndex.
                    Echelon.LNS.Interop.LcaNetworkVariable _LcaNetworkVariable = (Echelon.LNS.Interop.LcaNetworkVariable)_LcaNetworkVariables.ItemByIndex((short)HubVariables.VariableIndex);

                    foreach (cLnsBinding binding in BindingPending)
                    {
                        try
                        {
                            Echelon.LNS.Interop.LcaNetworkVariable _TargetLonVariable = ConvertcLnsVariableToLcaVariable(binding.TargetVariable);
                            // When the target cannot be converted, AddTarget is skipped but
                            // Connect below still runs.
                            if (_TargetLonVariable != null)
                            {
                                _LcaNetworkVariable.AddTarget(_TargetLonVariable);
                            }
                            if (_LcaConnectDescTemplate != null)
                            {
                                _LcaNetworkVariable.ConnectDescTemplate = _LcaConnectDescTemplate;
                            }
                            // Connect is called once per binding, right after that binding's
                            // target is added.
                            _LcaNetworkVariable.Connect();
                        }
                        catch (Exception Exception)
                        {
                            // Error receives the full exception text, including its stack trace.
                            binding.Error = Exception.ToString();
                            bindingsWithErrors.Add(binding);
                        }
                    }
                }
            }

            return bindingsWithErrors;
        }
    }
}
