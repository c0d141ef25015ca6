/*
 * Animates a WPF Panel open or closed by running width and height DoubleAnimations from its
 * current size either to zero or to the total measured height of its children. The two-argument
 * overloads work out the start and target sizes. One toggles depending on whether the height is
 * currently zero; the other follows an explicit ACTION. Both hand off to the five-argument
 * overload, which queues the animations on the calling thread's dispatcher at Render priority.
 * Only the height animation reports completion, and that report is relayed through the Completed
 * event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace WELVOBEX
{
    public class cAnimateContainer
    {
        public enum ACTION { OPEN, CLOSE };

        /// <summary>
        /// Raised once for each finished height animation, with a null sender and null event args.
        /// The width animation never raises it.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Toggles the panel and returns true when it starts opening. It returns false when it
        /// starts closing, or when anything throws, for example when Parent is not a
        /// FrameworkElement and reading its ActualWidth fails.
        /// </summary>
        public bool ContainerDoubleAnimation(Panel container)
        {
            try
            {
                // An unset (Auto) Height reads as NaN, so the rendered ActualHeight is used
                // instead. After an earlier animation, Height reads the held animated value, which
                // is what makes the toggle flip correctly.
                double from = container.Height;
                if (double.IsNaN(from))
                {
                    from = container.ActualHeight;
                }

                double fromW = container.Width;
                if (double.IsNaN(fromW))
                {
                    fromW = container.ActualWidth;
                }

                // A height of exactly zero counts as closed. Any other height, including a partly
                // open one, leads to a close.
                if (from == 0)
                {
                    double to = 0;
                    // When toggling open, the target width is the parent's ActualWidth alone;
                    // children's widths are not considered here.
                    double toW = (container.Parent as FrameworkElement).ActualWidth; ;

                    // The target height is the sum of the children's desired heights measured with
                    // unlimited space. For example, children wanting 30 and 50 give a target of
                    // 80.
                    foreach (UIElement element in container.Children)
                    {
                        element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        to += element.DesiredSize.Height;
                    }

                    container.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                    ContainerDoubleAnimation(container, from, to, fromW, toW);

                    return true;
                }
                else
                {
                    ContainerDoubleAnimation(container, from, 0, fromW, 0);

                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens or closes according to the action, whatever the current size, so OPEN on an open
        /// panel re-animates to the measured size. Unlike the toggle, this overload does not catch
        /// exceptions.
        /// </summary>
        public void ContainerDoubleAnimation(Panel container, ACTION action)
        {
            double from = container.Height;
            if (double.IsNaN(from))
            {
                from = container.ActualHeight;
            }

            double fromW = container.Width;
            if (double.IsNaN(fromW))
            {
                fromW = container.ActualWidth;
            }

            if (action == ACTION.OPEN)
            {
                double to = 0;
                // The target width is the largest of the current width, the parent's width and any
                // child's desired width.
                double toW = Math.Max(fromW, (container.Parent as FrameworkElement).ActualWidth);

                foreach (UIElement element in container.Children)
                {
                    element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    toW = Math.Max(element.DesiredSize.Width, toW);
                    to += element.DesiredSize.Height;
                }

                container.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                // Falls back to 400 when the parent and all children report zero width and the
                // panel itself has none, for example an unlaid-out parent with no children.
                if (toW == 0)
                {
                    toW = 400;
                }

                ContainerDoubleAnimation(container, from, to, fromW, toW);                
            }
            else
            {
                ContainerDoubleAnimation(container, from, 0, fromW, 0);
            }

        }

        /// <summary>
        /// Returns at once; the animations start only when the dispatcher reaches the queued
        /// Render-priority work. It must be called on the thread that owns the container. The
        /// duration is 3 ms per pixel of height change, with a floor of 0.65 s: an 80 px change
        /// lasts 0.65 s, and a 500 px change lasts 1.5 s. Width changes never lengthen the
        /// duration.
        /// </summary>
        public void ContainerDoubleAnimation(Panel container, double fromHeight, double toHeight, double fromWidth, double toWidth)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                TimeSpan duration = TimeSpan.FromSeconds(Math.Max((Math.Abs(toHeight - fromHeight)) * 0.003, 0.65)); 

                DoubleAnimation daWidth = new DoubleAnimation(fromWidth, toWidth, new Duration(duration));                
                // BeginAnimation replaces any animation already running on the property. The
                // default HoldEnd fill keeps the end value in force after completion.
                container.BeginAnimation(Panel.WidthProperty, daWidth);

                DoubleAnimation daHeight = new DoubleAnimation(fromHeight, toHeight, new Duration(duration));                                
                // A new animation object gets the handler on each run, so handlers do not pile up
                // across calls.
                daHeight.Completed += new EventHandler(da_Completed);
                container.BeginAnimation(Panel.HeightProperty, daHeight);

            }), System.Windows.Threading.DispatcherPriority.Render, new object[0]);
            
        }        

        void da_Completed(object sender, EventArgs e)
        {
            if (Completed != null)
            {
                Completed(null, null);
            }
        }

    }
}
