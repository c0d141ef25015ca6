using System;
using System.Collections.Generic;
using System.Linq;
using com.DradaDor.Lon;
using WpfLnsControlLibrary.P1;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// View model for a P1 controller: its network input (nviValue_) and output (nvoValue_)
    /// points, each list in ID order, all registered for polling.
    /// </summary>
    public class P1WidgetV2Updater
    {
        WELVOBEX.cQ1Device device;

        public List<cP1Point> InputPoints;
        public List<cP1Point> OutputPoints;

        public P1WidgetV2Updater(WELVOBEX.cQ1Device d)
        {
            device = d;
            InputPoints = MakePoints("nviValue_");
            OutputPoints = MakePoints("nvoValue_");
        }

        List<cP1Point> MakePoints(string nameMarker)
        {
            List<cP1Point> points = new List<cP1Point>();
            foreach (cLnsVariable var in device.LnsStringCommon.LnsNetworkVariables.ToList())
            {
                if (var.ProgrammaticName.Contains(nameMarker))
                {
                    points.Add(new cP1Point(ref device, var.ProgrammaticName));
                    device.LnsStringCommon.AddToUpdateList(var.ProgrammaticName);
                }
            }
            return points.OrderBy(x => x.ID).ToList();
        }
    }
}
