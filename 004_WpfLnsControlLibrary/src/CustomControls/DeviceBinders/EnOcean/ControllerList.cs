/*
 * Scans on a background worker every device on every channel reported by the device's string
 * interface, except the device itself, and wraps each in a Controller. It keeps all of them in one
 * list and those that can connect in another. Callers subscribe to ListIsFIlled, call
 * GetThePotentialChildren and read the lists when the event fires; the Move and Pull methods then
 * edit the connectable list by hand.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.EnOcean
{
  public class ControllerList
  {
    private WELVOBEX.cQ1Device device = null;

    public ControllerList(WELVOBEX.cQ1Device thisDevice)
    {
      device = thisDevice;
      BwWorker.DoWork += new DoWorkEventHandler(Bw_DoWork);
      BwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Bw_RunWorkerCompleted);
    }

    public event EventHandler ListIsFIlled;
    void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Raised after every run, even one the catch ended early; the lists then hold only what was
      // added before the failure.
      if (ListIsFIlled != null) ListIsFIlled(this, null);
    }

    public BackgroundWorker BwWorker = new BackgroundWorker();
    void Bw_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        // New lists replace the old ones, so references taken earlier keep the previous contents.
        Devices = new List<Controller>();
        AllDevices = new List<Controller>();
        // Names arrive as one string joined by '^'; an empty string still splits into one empty
        // name.
        string[] chans = device.LnsStringCommon.GetChannels().Split('^');
        for (int loop = 0; loop < chans.Length; loop++)
        {
          string[] devices = device.LnsStringCommon.GetDevices(chans[loop]).Split('^');
          for (int innerLoop = 0; innerLoop < devices.Length; innerLoop++)
          {
            // Skips the entry that is this device on its own channel.
            if ((device.Channel == chans[loop]) && (device.Name == devices[innerLoop]))
              continue;
            int ch = device.LnsStringCommon.GetChannelHandleFromName(chans[loop]);
            int dev = device.LnsStringCommon.GetDeviceHandle(ch, devices[innerLoop]);
            Controller nd = new Controller(new com.DradaDor.Lon.cLnsDevice(devices[innerLoop],chans[loop],dev,ch), device);
            AllDevices.Add(nd);
            if (nd.CanConnect) Devices.Add(nd);
          }
        }
      }
      catch { }
    }

    public List<Controller> Devices = new List<Controller>();
    public List<Controller> AllDevices = new List<Controller>();
    public void MoveToCanConnect(Controller c)
    {
      // Adds c only if no entry compares equal with ==, so repeated calls add no duplicate.
      foreach (Controller d in Devices) if (d == c) return;
      Devices.Add(c);
    }
    public void PullFromCanConnect(Controller c)
    {
      // Iterates a copy so the removal does not disturb the enumeration; only the first match is
      // removed.
      foreach (Controller d in Devices.ToList()) if (d == c) { Devices.Remove(c); return; }
    }

    public void GetThePotentialChildren()
    {
      // RunWorkerAsync throws if an earlier scan is still running.
      BwWorker.RunWorkerAsync();
    }

  }
}
