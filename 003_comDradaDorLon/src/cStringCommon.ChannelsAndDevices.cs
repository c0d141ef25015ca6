/*
 * Reads the channels and application devices held in channels and AppDevice, and returns them as
 * caret-separated strings, lists of names or handles, or cLnsDevice collections. It also renames
 * LonMark objects on AppDevice. Channel and device collections are walked through their indexer
 * from 1 to Count, while LonMarkObjects is walked with ItemByIndex from 0. Failures are mostly
 * absorbed. List methods return whatever was gathered before the exception, string methods return
 * an error text in place of names, and the handle lookup returns -2.
 */
using System;
using System.Collections.ObjectModel;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        public bool IsQ2
        {
            get
            {
                try
                {
                    // Reads the LonMark object at index 5. If that lookup throws, for example
                    // because there are fewer objects, the property reports false.
                    return AppDevice.Interface.LonMarkObjects.ItemByIndex(5).ProgrammaticName.Contains("HwAnalogOut");
                }
                catch
                {
                    return false;
                }
            }
        }

        public void UpdateLonMarkObjectName(cLnsLonMarkObject who)
        {
            // An empty or null name is ignored, so nothing is renamed and device properties are
            // not updated.
            if (string.IsNullOrEmpty(who.Name))
                return;
            LcaLonMarkObjects temp = AppDevice.Interface.LonMarkObjects;
            var cnt = temp.Count;
            // The loop does not stop at the first match. Every object sharing the programmatic
            // name receives the new name.
            for (short i = 0; i < cnt; i++)
            {
                LcaLonMarkObject _to = temp.ItemByIndex(i);
                if (_to.ProgrammaticName == who.ProgrammaticName)
                    _to._Name = who.Name;
            }
            // Runs after the loop, so it sees the renamed objects.
            UpdateDeviceProperties(who);
        }

        public string GetChannels()
        {
            var p = "";
            try
            {
                var cnt = channels.Count;
                for (var i = 1; i <= cnt; i++)
                {
                    var ch = (LcaChannel) channels[i];
                    // Names are joined as "A^B^C". After the loop, the trailing caret is trimmed
                    // off.
                    p += ch._Name.ToString() + "^";
                    ch = null;
                }
            }
            catch (Exception ex)
            {
                // Replaces any names already collected, so callers get either the full list or
                // only the error text.
                p = "Error1: " + ex;
            }

            // TrimEnd removes every trailing caret, not just the last separator. An empty channel
            // set returns "".
            if (p.EndsWith("^"))
                p = p.TrimEnd('^');
            return p;
        }

        public System.Collections.Generic.List<int> GetChannels(int p)
        {
            var s = new System.Collections.Generic.List<int>();
            try
            {
                var cnt = channels.Count;
                for (var i = 1; i <= cnt; i++)
                {
                    var ch = (LcaChannel) channels[i];
                    s.Add(ch.Handle);
                    ch = null;
                }
            }
            catch (Exception)
            {
            }
            return s;
        }

        public System.Collections.Generic.List<string> GetChannels(string something)
        {
            var s = new System.Collections.Generic.List<string>();
            try
            {
                var cnt = channels.Count;
                for (var i = 1; i <= cnt; i++)
                {
                    var ch = (LcaChannel)channels[i];
                    s.Add(ch._Name);
                    ch = null;
                }
            }
            catch (Exception)
            {
            }
            return s;
        }

        public int GetChannelHandleFromName(string channelName)
        {
            try
            {
                var cnt = channels.Count;
                for (var i = 1; i <= cnt; i++)
                {
                    var ch = (LcaChannel)channels[i];
                    // Compares against Name, while the other listing methods read _Name.
                    if (ch.Name == channelName)
                        return ch.Handle;
                }
            }
            catch
            {
                // -2 means the walk failed, and -1 means no channel matched.
                return -2;
            }
            return -1;

        }

        public ObservableCollection<cLnsDevice> GetDevices(int channelHandle)
        {
            var temp = new ObservableCollection<cLnsDevice>();

            try
            {
                // Looks the channel up by handle. An unknown handle lands in the catch and yields
                // an empty collection.
                var ch = (LcaChannel)channels.ItemByHandle(channelHandle);
                var devices = (LcaAppDevices)ch.AppDevices;
                var cnt = devices.Count;
                for (var i = 1; i <= cnt; i++)
                {
                    var dev = (LcaAppDevice)devices[i];
                    // Each device keeps the channel handle it was listed under.
                    var d = new cLnsDevice(dev.Name, dev.Handle, channelHandle);
                    temp.Add(d);
                }
            }
            catch (Exception)
            {
                return temp;
            }
            return temp;
        }

        public string GetDevices(string channelName)
        {
            var p = "";
            try
            {
                // Looks the channel up by name through the indexer. Device names are joined with
                // '^' in the same format as GetChannels().
                var ch = (LcaChannel) channels[channelName];
                var devices = (LcaAppDevices) ch.AppDevices;
                var cnt = devices.Count;
                for (var i = 1; i <= cnt; i++)
                {
                    var dev = (LcaAppDevice) devices[i];
                    p += dev._Name.ToString() + "^";
                    dev = null;
                }
            }
            catch (Exception ex)
            {
                p = "Error: " + ex;
            }

            if (p.EndsWith("^"))
                p = p.TrimEnd('^');
            return p;
        }
    }
}
