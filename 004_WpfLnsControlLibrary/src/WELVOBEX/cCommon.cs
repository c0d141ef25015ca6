/*
 * Shared WPF helpers for device screens. They refresh input controls with colour cues, enable or
 * disable a grid's children, walk Parent properties upward, and find the main device window
 * (ucGuiMain) to reach its q1Device or updater. The update methods leave a control White when a
 * value fills an empty control or is unchanged. They paint it Lavender when an existing value
 * changes, and Red with the value cleared when the number is out of range or rejected. The window
 * lookups start from Window.GetWindow or the application's window list, follow Owner links, and
 * return null rather than throwing when nothing matches.
 */
using DevComponents.WpfDock;
using DevComponents.WpfEditors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfLnsControlLibrary;

namespace WELVOBEX
{
    public class cCommon
    {
        /// <summary>
        /// Update an IntegerInput control, highlighting a changed value.
        /// </summary>
        /// <param name="ii">integer input from the IntegerInput control which has been casted as an Object</param>
        /// <param name="value">integer Value; out of range values clear the control</param>
        public void iiUpdate(ref IntegerInput ii, short value)
        {
            // White is set first so an unchanged value ends white; only the branches below
            // repaint.
            ii.Background = Brushes.White;
            if (ii.Value != value)//if value is null then there is force conversion error.
            {
                // Values beyond ±32700 count as invalid, so 32767 clears the control and shows
                // red.
                if (value > 32700 || value < -32700)
                {
                    ii.Background = Brushes.Red;
                    ii.Value = null;
                }
                else if (ii.Value == null)
                {
                    // Filling an empty control counts as a first load, not a change, so it stays
                    // white.
                    try
                    {
                        ii.Value = value;
                        ii.Background = Brushes.White;
                    }
                    catch (Exception)
                    {
                        ii.Background = Brushes.Red;
                        ii.Value = null;
                    }
                }
                else
                {
                    // Replacing a different existing value is marked lavender. A setter exception
                    // reverts to red and null.
                    try
                    {
                        ii.Value = value;
                        ii.Background = Brushes.Lavender;
                    }
                    catch (Exception)
                    {
                        ii.Background = Brushes.Red;
                        ii.Value = null;
                    }
                }
            }
        }

        /// <summary>
        /// Update an IntegerInput control from text, highlighting a changed value.
        /// </summary>
        /// <param name="ii">integer input from the IntegerInput control which has been casted as an Object</param>
        /// <param name="strValue">integer Value as text; invalid or out of range values clear the control</param>
        public void iiUpdate(ref IntegerInput ii, string strValue)
        {
            // 32767 is the fallback when parsing fails, and it lies outside ±32700. An unparsable
            // or overflowing string therefore ends red and cleared, even though the white reset
            // below briefly overwrites the catch's red. A null string converts to 0 instead of
            // failing.
            short value = 32767;
            try
            {
                value = Convert.ToInt16(strValue);
            }
            catch (Exception)
            {
                ii.Background = Brushes.Red;
                ii.Value = null;
            }
            ii.Background = Brushes.White;
            if (ii.Value != value)//if value is null then there is force conversion error.
            {
                if (value > 32700 || value < -32700)
                {
                    ii.Background = Brushes.Red;
                    ii.Value = null;
                }
                else if (ii.Value == null)
                {
                    try
                    {
                        ii.Value = value;
                        ii.Background = Brushes.White;
                    }
                    catch (Exception)
                    {
                        ii.Background = Brushes.Red;
                        ii.Value = null;
                    }
                }
                else
                {
                    try
                    {
                        ii.Value = value;
                        ii.Background = Brushes.Lavender;
                    }
                    catch (Exception)
                    {
                        ii.Background = Brushes.Red;
                        ii.Value = null;
                    }
                }
            }
        }

        public void TxtBoxUpdate(ref TextBox tb, string val)
        {
            // The text 32767 is shown as an empty box.
            if (val == "32767") { val = ""; }

            //Enabled 10/31
            if ((tb.Text == "") | (tb.Text == null))
            {
                // A box that was empty is filled without a highlight; the same text as before also
                // stays white.
                tb.Background = Brushes.White;
                tb.Text = val;
                return;
            }
            else if (tb.Text == val.ToString())
            {
                tb.Background = Brushes.White;
                tb.Text = val;
                return;
            }
            else
            {
                // Any different text replaces the old one and is marked lavender.
                tb.Background = Brushes.Lavender;
                tb.Text = val;
                return;
            }
        }

        /// <summary>
        /// Update a DoubleInput control but first checks to see if the value has changed.
        /// </summary>
        /// <param name="di"></param>
        /// <param name="value"></param>
        public void diUpdate(ref DoubleInput di, double value)
        {
            di.Background = Brushes.White;
            // Values are rounded to two places before comparing, so 1.004 against a shown 1.0
            // counts as unchanged and causes no repaint.
            value = Math.Round(value, 2);
            if (di.Value != value)
            {
                // This overload accepts up to 65500 on the high side while the string overload
                // stops at 32700; the low limit is -32700 in both.
                if (value > 65500 || value < -32700)
                {
                    di.Background = Brushes.Red;
                    di.Value = null;
                }
                else if (di.Value == null)
                {
                    try
                    {
                        di.Value = value;
                        di.Background = Brushes.White;
                    }
                    catch (Exception)
                    {
                        di.Background = Brushes.Red;
                        di.Value = null;
                    }
                }
                else
                {
                    try
                    {
                        di.Value = value;
                        di.Background = Brushes.Lavender;
                    }
                    catch (Exception)
                    {
                        di.Background = Brushes.Red;
                        di.Value = null;
                    }
                }
            }
        }

        public void diUpdate(ref DoubleInput di, string strValue)
        {
            double value = 32767;
            try
            {
                if (double.TryParse(strValue, out value))
                {
                    value = Math.Round(Convert.ToDouble(strValue), 2);
                }
                else
                {
                    di.Background = Brushes.White;
                    return;
                }
            }
            catch (Exception)
            {
                di.Background = Brushes.Red;
                di.Value = null;
                return;
            }
            di.Background = Brushes.White;
            if (di.Value != value)
            {
                // For example, "40000" parses but exceeds 32700, so the control is cleared and
                // shown red.
                if (value > 32700 || value < -32700)
                {
                    di.Background = Brushes.Red;
                    di.Value = null;
                }
                else if (di.Value == null)
                {
                    try
                    {
                        di.Value = value;
                        di.Background = Brushes.White;
                    }
                    catch (Exception)
                    {
                        di.Background = Brushes.Red;
                        di.Value = null;
                    }
                }
                else
                {
                    try
                    {
                        di.Value = value;
                        di.Background = Brushes.Lavender;
                    }
                    catch (Exception)
                    {
                        di.Background = Brushes.Red;
                        di.Value = null;
                    }
                }
            }
        }

        public bool IsNum(string val)
        {
            double pout = 0;
            // Uses the current culture's number format; null or empty text gives false.
            return double.TryParse(val, out pout);
        }

        public void EnableUserControl(ref Grid gd)
        {
            foreach (UIElement c in gd.Children)
            {
                // Every direct child is enabled, including row 0.
                c.IsEnabled = true;
            }
        }

        public void DisableUserControl(ref Grid gd)
        {
            foreach (UIElement c in gd.Children)
            {
                // Children in row 0 keep their current state; children in every other row are
                // disabled.
                if (Grid.GetRow(c) != 0)
                {
                    c.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Get Parent DockWindow
        /// </summary>
        /// <param name="child">Child To Search</param>
        /// <returns>DockWindow parent if found, else returns null</returns>
        public DockWindow GetParentDockWindow(DependencyObject child)
        {
            object parent = null;
            try
            {
                // Reads Parent by reflection so any element type that has one can be walked. If a
                // type has no Parent property, GetProperty returns null and the call throws, which
                // ends the search with null.
                parent = child.GetType().GetProperty("Parent").GetValue(child, null);
                if (parent == null)
                {
                    return null;
                }
                // The match is on the exact type, so a class derived from DockWindow is walked
                // past, not returned.
                if (parent.GetType() == typeof(DockWindow))
                {
                    return (parent as DockWindow);
                }
                // Recurses upward. A parent that is not a DependencyObject becomes null here, and
                // the next call throws, giving null.
                return GetParentDockWindow((parent as DependencyObject));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Get Parent Window
        /// </summary>
        /// <param name="child">Child To Search</param>
        /// <returns>Window parent if found, else returns null</returns>
        public System.Windows.Window GetParentWindow(DependencyObject child)
        {
            object parent = null;
            try
            {
                parent = child.GetType().GetProperty("Parent").GetValue(child, null);
                if (parent == null)
                {
                    return null;
                }
                // Unlike the DockWindow search, 'is' also accepts types derived from Window,
                // including ucGuiMain.
                if (parent is System.Windows.Window)
                {
                    return (parent as System.Windows.Window);
                }
                return GetParentWindow((parent as DependencyObject));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the Active Q1Device
        /// </summary>
        /// <param name="child">Dependency Object </param>
        /// <returns>Q1Device if not null</returns>
        public cQ1Device GetActiveQ1Device(DependencyObject child)
        {
            // GetWindow gives the window hosting the element, or null when the element is not in
            // one.
            System.Windows.Window wg = System.Windows.Window.GetWindow(child);
            if (wg == null)
            {
                return null;
            }
            if (wg.GetType() == typeof(ucGuiMain))
            {
                return (wg as ucGuiMain).q1Device;
            }
            // If the hosting window is not the device window itself, its Owner chain is searched.
            object ucGui = GetucGuiMainOwner(wg);
            if (ucGui == null)
            {
                return null;
            }
            if (ucGui.GetType() == typeof(ucGuiMain))
            {
                return (ucGui as ucGuiMain).q1Device;
            }
            return null;
        }

        public object GetActiveWidgetUpdater(DependencyObject child)
        {
            // Same lookup as GetActiveQ1Device, but it returns the window's V2AppUpdater as an
            // object.
            System.Windows.Window wg = System.Windows.Window.GetWindow(child);
            if (wg == null)
            {
                return null;
            }
            if (wg.GetType() == typeof(ucGuiMain))
            {
                return (wg as ucGuiMain).V2AppUpdater;
            }
            object ucGui = GetucGuiMainOwner(wg);
            if (ucGui == null)
            {
                return null;
            }
            if (ucGui.GetType() == typeof(ucGuiMain))
            {
                return (ucGui as ucGuiMain).V2AppUpdater;
            }
            return null;
        }

        /// <summary>
        /// Get ucGuiMain from Window
        /// </summary>
        /// <param name="child">Dependency Object</param>
        /// <returns>ucGuiMain if not null</returns>
        public ucGuiMain GetUcGuiMain(DependencyObject child)
        {
            // Same lookup again, returning the ucGuiMain window itself.
            System.Windows.Window wg = System.Windows.Window.GetWindow(child);
            if (wg == null)
            {
                return null;
            }
            if (wg.GetType() == typeof(ucGuiMain))
            {
                return wg as ucGuiMain;
            }
            object ucGui = GetucGuiMainOwner(wg);
            if (ucGui == null)
            {
                return null;
            }
            if (ucGui.GetType() == typeof(ucGuiMain))
            {
                return ucGui as ucGuiMain;
            }
            return null;
        }

        /// <summary>
        /// Finds a window's owner if it is of ucGuiMain, the main device Window
        /// </summary>
        /// <param name="child">Window to find owner from</param>
        /// <returns>ucGuiMain owner if exists, otherwise returns null.</returns>
        private object GetucGuiMainOwner(System.Windows.Window child)
        {
            // Follows Owner links upward until it finds a ucGuiMain or a window with no owner. For
            // a dialog owned by a settings window that ucGuiMain owns, the third window is
            // returned.
            if (child.Owner == null)
            {
                return null;
            }
            if (child.Owner.GetType() == typeof(ucGuiMain))
            {
                return child.Owner;
            }
            return GetucGuiMainOwner(child.Owner);
        }

        /// <summary>
        /// Get Device Window
        /// </summary>
        /// <returns>ucGuiMain if found by Id</returns>
        public ucGuiMain GetUcGuiMain(Guid id)
        {
            // Checks the main window first, then every open window, and returns the first
            // ucGuiMain whose InstanceID equals id.
            if (System.Windows.Application.Current.MainWindow == null)
            {
                return null;
            }
            if (System.Windows.Application.Current.MainWindow.GetType() == typeof(ucGuiMain) && (System.Windows.Application.Current.MainWindow as ucGuiMain).InstanceID.Equals(id))
            {
                return System.Windows.Application.Current.MainWindow as ucGuiMain;
            }
            foreach (System.Windows.Window item in Application.Current.Windows)
            {
                if (item.GetType() == typeof(ucGuiMain) && (item as ucGuiMain).InstanceID.Equals(id))
                {
                    return item as ucGuiMain;
                }
            }
            return null;
        }

        public ucGuiMain GetUcGuiMain()
        {
            // Without an id, the main window wins if it is a ucGuiMain. Otherwise the first
            // ucGuiMain in the open-window list is returned, so with several device windows the
            // result depends on that list's order.
            if (System.Windows.Application.Current.MainWindow == null)
            {
                return null;
            }
            if (System.Windows.Application.Current.MainWindow.GetType() == typeof(ucGuiMain))
            {
                return System.Windows.Application.Current.MainWindow as ucGuiMain;
            }
            foreach (System.Windows.Window item in Application.Current.Windows)
            {
                if (item.GetType() == typeof(ucGuiMain))
                {
                    return item as ucGuiMain;
                }
            }
            return null;
        }

        /// <summary>
        /// Notes in the device window's events when its device is offline or needs attention.
        /// Touches no control.
        /// </summary>
        public void UpdateConnectionStatus()
        {
            // Any failure while finding the window or writing the event is swallowed.
            try
            {
                ucGuiMain main = GetUcGuiMain();
                // Each link is null-checked, so a missing device or status object just skips the
                // event. A new event is added on every call while the device is not communicating.
                if (main != null && main.q1Device != null && main.q1Device.LnsStringCommon != null &&
                    !main.q1Device.LnsStringCommon.DeviceCommunicating)
                {
                    main.q1Device.UpdateEvents(main.q1Device.Name + " is offline or needs attention");
                }
            }
            catch { }
        }

        /// <summary>
        /// Updates and sets conversion based on raw Q1 coversion fields
        /// </summary>
        /// <param name="raw"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public double ConvertRawTo(string raw, UNIT_SYMBOL to)
        {
            try
            {
                // Only PRESSURE is converted; any other unit, or raw text that does not parse,
                // yields NaN.
                if (to == UNIT_SYMBOL.PRESSURE)
                {
                    if (WpfLnsControlLibrary.Properties.Settings.Default.isMeteric)
                    {
                        return Convert.ToDouble(raw);
                    }
                    else
                    {
                        // Non-metric display multiplies the raw value by 0.0040217, so raw 250
                        // gives 1.005425.
                        return Convert.ToDouble(raw) * 0.0040217;
                    }
                }
            }
            catch { }
            return double.NaN;
        }

        /// <summary>
        /// Converts and sets units back from engineered to raw for Q1
        /// </summary>
        /// <param name="engineeredUnits"></param>
        /// <param name="from"></param>
        /// <returns></returns>
        public string ConvertFrom(double engineeredUnits, UNIT_SYMBOL from)
        {
            try
            {
                // The inverse of ConvertRawTo: non-metric values are divided by the same factor,
                // so 1.005425 gives back 250. Other units return an empty string.
                if (from == UNIT_SYMBOL.PRESSURE)
                {
                    if (WpfLnsControlLibrary.Properties.Settings.Default.isMeteric)
                    {
                        return engineeredUnits.ToString();
                    }
                    else
                    {
                        return (Convert.ToDouble(engineeredUnits) / 0.0040217).ToString();
                    }
                }
            }
            catch { }
            return "";
        }
    }
}
