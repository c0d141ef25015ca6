/*
 * Maps a device's program type to the monitoring pieces the GUI shows for it. MakeV2Updater picks
 * the updater object or objects that feed a widget, and MakeMonitoringApp picks a user control and
 * wraps it in a fixed document window from cGuiItemMaker. Both compare dev.WhatProgramType against
 * FB_NAMES constants in turn and return null for any type they do not list. The two lists differ:
 * FAN_COIL, HEAT_PUMP and ROOF_TOP get a screen but no updater, and VAV gets an updater only when
 * ProgramVersion is above 1, while its screen exists for any version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVOBEX;
using DevComponents.WpfDock;
using WpfLnsControlLibrary.Monitoring;

namespace WpfLnsControlLibrary.GUI
{
    static class cMonitoringCreater
    {
        /// <summary>
        /// Returns object because the result has three shapes: a single updater, a List of updaters
        /// (one per matching LonMark object, or a fixed four for AIR_COMP_BRANCH), or null. Callers
        /// have to test which one they got.
        /// </summary>
        static public object MakeV2Updater(WELVOBEX.cQ1Device dev)
        {
            if (dev.WhatProgramType == FB_NAMES.AIR_HANDLER)
            {
                return new AhuWidgetV2Updater(dev);
            }

            if (dev.WhatProgramType == FB_NAMES.XLV3)
            {
                return new Xlv3WidgetV2Updater(dev);
            }

            if (dev.WhatProgramType == FB_NAMES.ROTATION)
            {
                return new RotationControllerWidgetV2Updater(dev);
            }

            if (dev.WhatProgramType == FB_NAMES.AIR_COMP)
            {
                return new AirCompressorWidgetV2Updater(dev);
            }

            if (dev.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY)
            {
                return new ModbusGatewayWidgetV2Updater(dev);
            }

            if (dev.WhatProgramType == FB_NAMES.AIR_COMP_MASTER)
            {
                return new AirCompressorMasterWidgetV2Updater(dev);
            }

            // Multi-zone devices get one updater per zone. Each LonMark object whose
            // ProgrammaticName contains "spaceComfort" (case-sensitive) adds one, and the updaters
            // get indexes 0 to count-1. With three such objects the list holds updaters 0, 1 and
            // 2; with none it is an empty list, not null.
            if (dev.WhatProgramType == FB_NAMES.MULTI_ZONE || dev.WhatProgramType == FB_NAMES.MULTI_ZONE_Q2)
            {
                List<MultiZoneWidgetV2Updater> tmbs = new List<MultiZoneWidgetV2Updater>();

                int count = 0;
                // ToList copies the object collection into a new list before the loop walks it.
                foreach (com.DradaDor.Lon.cLnsLonMarkObject obj in dev.LnsStringCommon.LnsLonMarkObjects.ToList())
                {
                    if (obj.ProgrammaticName.Contains("spaceComfort")) count++;
                }

                for (int i = 0; i < count; i++)
                {
                    tmbs.Add(new MultiZoneWidgetV2Updater(dev,i));
                }

                return tmbs;
            }

            // Counts objects whose name contains the program type's own ToString text rather than
            // a fixed string, so the match depends on how that FB_NAMES value prints.
            if (dev.WhatProgramType == FB_NAMES.UNIT_VENT)
            {
                List<UnitVentilatorWidgetV2Updater> uvs = new List<UnitVentilatorWidgetV2Updater>();

                int count = 0;
                foreach (com.DradaDor.Lon.cLnsLonMarkObject obj in dev.LnsStringCommon.LnsLonMarkObjects.ToList())
                {
                    if (obj.ProgrammaticName.Contains(dev.WhatProgramType.ToString())) count++;
                }

                for (int i = 0; i < count; i++)
                {
                    uvs.Add(new UnitVentilatorWidgetV2Updater(dev, i));
                }

                return uvs;
            }

            if (dev.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH)
            {
                // The zone count is fixed at four here, with indexes 0 to 3, whatever LonMark
                // objects the device has.
                return new List<AirCompZoneWidgetV2Updater> { new AirCompZoneWidgetV2Updater(dev, 0),
                                                              new AirCompZoneWidgetV2Updater(dev, 1),
                                                              new AirCompZoneWidgetV2Updater(dev, 2),
                                                              new AirCompZoneWidgetV2Updater(dev, 3)
                                                            };
            }

            // Uses the same counting pattern as the multi-zone case, matching on "btuMeter".
            if (dev.WhatProgramType == FB_NAMES.BTU_METER)
            {
                List<BtuMeterWidgetV2Updater> upds = new List<BtuMeterWidgetV2Updater>();

                int count = 0;
                foreach (com.DradaDor.Lon.cLnsLonMarkObject obj in dev.LnsStringCommon.LnsLonMarkObjects.ToList())
                {
                    if (obj.ProgrammaticName.Contains("btuMeter")) count++;
                }

                for (int i = 0; i < count; i++)
                {
                    upds.Add(new BtuMeterWidgetV2Updater(dev, i));
                }

                return upds;
            }

            if (dev.WhatProgramType == FB_NAMES.NRG_MANAGER)
            {
                return new EnergyMangerWidgetV2Updater(dev);
            }

            // Uses the same pattern again, with one updater per object whose name contains
            // "stagedOutput".
            if (dev.WhatProgramType == FB_NAMES.STAGE_CONTROLLER)
            {
                List<StageControllerWidgetV2Updater> upds = new List<StageControllerWidgetV2Updater>();

                int count = 0;
                foreach (com.DradaDor.Lon.cLnsLonMarkObject obj in dev.LnsStringCommon.LnsLonMarkObjects.ToList())
                {
                    if (obj.ProgrammaticName.Contains("stagedOutput")) count++;
                }

                for (int i = 0; i < count; i++)
                {
                    upds.Add(new StageControllerWidgetV2Updater(dev, i));
                }

                return upds;
            }

            // All six wireless gateway and light controller types share one updater, and
            // MakeMonitoringApp gives the same group the shared wireless screen.
            if (dev.WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY || dev.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER
                || dev.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC || dev.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY
                || dev.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER || dev.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM)
            {
                return new EnOceanControllerWidgetV2Updater(dev);
            }

            if (dev.WhatProgramType == FB_NAMES.CHW || dev.WhatProgramType == FB_NAMES.HHW)
            {
                return new HhwChwWidgetV2Updater(dev);
            }

            // A VAV with a ProgramVersion of 1 or lower fails this test, falls through the P1
            // check and gets null.
            if (dev.WhatProgramType == FB_NAMES.VAV && dev.ProgramVersion > 1)
            {
                return new VavWidgetV2Updater(dev);
            }

            if (dev.WhatProgramType == FB_NAMES.P1)
            {
                return new P1WidgetV2Updater(dev);
            }

            return null;
        }

        /// <summary>
        /// Returns a fixed document window holding the type's monitoring control, or null when the
        /// type has no screen here. ELLALIX_MODBUS_GATEWAY has an updater above but no screen in
        /// this method, so it returns null.
        /// </summary>
        static public DevComponents.WpfDock.DockWindow MakeMonitoringApp(WELVOBEX.cQ1Device dev)
        {
            // This default window has the header "Device Monitoring" and the name
            // "dwDeviceMonitoring". The VAV and wireless branches below replace it with windows
            // that have other titles. It is built even when no branch matches, and is then
            // dropped.
            DevComponents.WpfDock.DockWindow monitorDoc = new WpfLnsControlLibrary.GUI.cGuiItemMaker().CreateConfigDocumentWindow("Device Monitoring");

            object myMon = null;
            if (dev.WhatProgramType == FB_NAMES.FAN_COIL || dev.WhatProgramType == FB_NAMES.HEAT_PUMP || dev.WhatProgramType == FB_NAMES.ROOF_TOP)
            {
                // Only this control is initialized here, with the device passed by ref; the other
                // screens are created bare.
                myMon = new ucMonitor();
                (myMon as ucMonitor).initialize(ref dev);
            }
            else if (dev.WhatProgramType == FB_NAMES.VAV)
            {
                // The calibration screen is chosen by program version, matching the split in
                // MakeV2Updater where only versions above 1 get a VavWidgetV2Updater.
                if (dev.ProgramVersion > 1)
                {
                    myMon = new Monitoring.ucVavFlowCalibV2();
                }
                else
                {
                    myMon = new Monitoring.ucVavFlowCalib();
                }

                monitorDoc = new WpfLnsControlLibrary.GUI.cGuiItemMaker().CreateConfigDocumentWindow("Air Flow Calibration");
            }
            else if (dev.WhatProgramType == FB_NAMES.XLV3)
            {
                myMon = new Monitoring.ucXlv3Monitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.HHW)
            {
                myMon = new Monitoring.ucHhwMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.CHW)
            {
                myMon = new Monitoring.ucChwMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.AIR_HANDLER)
            {
                myMon = new Monitoring.ucAhuMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.AIR_COMP)
            {
                myMon = new Monitoring.ucAirCompMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.MULTI_ZONE || dev.WhatProgramType == FB_NAMES.MULTI_ZONE_Q2)
            {
                myMon = new Monitoring.ucMultiZoneMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.UNIT_VENT)
            {
                myMon = new Monitoring.ucUnitVentMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH)
            {
                myMon = new Monitoring.ucAirCompZoneMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.AIR_COMP_MASTER)
            {
                myMon = new Monitoring.ucAirStationMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.BTU_METER)
            {
                myMon = new Monitoring.ucBtuMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.NRG_MANAGER)
            {
                myMon = new Monitoring.ucNrgManagerMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.STAGE_CONTROLLER)
            {
                myMon = new Monitoring.ucStageControllerMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY || dev.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER
                || dev.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC || dev.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY
                || dev.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER || dev.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM)
            {
                myMon = new Monitoring.ucEnOceanMonitoring();
                monitorDoc = new WpfLnsControlLibrary.GUI.cGuiItemMaker().CreateConfigDocumentWindow("Wireless Devices");
            }
            else if (dev.WhatProgramType == FB_NAMES.ROTATION)
            {
                myMon = new Monitoring.ucRotationMonitoring();
            }
            else if (dev.WhatProgramType == FB_NAMES.P1)
            {
                myMon = new Monitoring.ucP1Monitoring();
            }

            // myMon is typed object so each branch can assign a different control class, and the
            // chosen one becomes the window's content.
            if (myMon != null)
            {
                monitorDoc.Content = myMon;
                return monitorDoc;
            }

            return null;
        }
    }
}
