/*
 * Acts on routers and channels of the open network system through interop collections, reporting
 * each outcome as a string instead of throwing. The router methods look up a subsystem by name,
 * scan its routers for a matching name and act on the first match. They return "0" on success, an
 * empty string when the system is closed or no router matches, and "Error: " plus the exception
 * text on any failure.
 */
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        public string RouterDeCommission(string SubsystemName, string routerToDeCommission)
        {
            try
            {
                LcaSubsystems subsystems = activeSystem.Subsystems;
                if (activeSystem.IsOpen)
                {
                    LcaSubsystem ss = subsystems[SubsystemName];
                    LcaRouters routers = ss.RouterDevices;
                    // The router collection is indexed from 1, so the loop runs r = 1..Count; with
                    // 3 routers it visits 1, 2 and 3.
                    for (int r = 1; r < routers.Count + 1; r++)
                    {
                        LcaRouter ro = routers[r];
                        if (ro._Name == routerToDeCommission)
                        {
                            ro.DeCommission();
                            return "0";
                        }
                    }
                }
                return "";
            }
            catch (System.Exception ex)
            {
                return "Error: " + ex.ToString();
            }
        }

        public string RouterReset(string SubsystemName, string routerToReset)
        {
            try
            {
                LcaSubsystems subsystems = activeSystem.Subsystems;
                if (activeSystem.IsOpen)
                {
                    LcaSubsystem ss = subsystems[SubsystemName];
                    LcaRouters routers = ss.RouterDevices;
                    // Same 1-based scan as in RouterDeCommission.
                    for (int r = 1; r < routers.Count + 1; r++)
                    {
                        LcaRouter ro = routers[r];
                        if (ro._Name == routerToReset)
                        {
                            ro.Reset();
                            return "0";
                        }
                    }
                }
                return "";
            }
            catch (System.Exception ex)
            {
                return "Error: " + ex.ToString();
            }
        }

        public string ChannelRemove(string ChannelNameToRemove)
        {
            try
            {
                // Success returns an empty string, and any exception from the removal becomes an
                // "Error: " string.
                channels.Remove(ChannelNameToRemove);
                return "";
            }
            catch (System.Exception ex)
            {
                return "Error: " + ex.ToString();
            }
        }
    }
}
