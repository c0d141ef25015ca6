using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WELVOBEX
{
    public class cBackgrounds
    {
        /// <summary>
        /// Gray color.
        /// </summary>
        public Brush DefaultBackgroundColor
        {
            get
            {
                return System.Windows.Media.Brushes.Gray;
            }
        }

        /// <summary>
        /// Default opacity is .4.
        /// </summary>
        public double DefaultBackgroundOpacity
        {
            get
            {
                return .4;
            }
        }

        /// <summary>
        /// Increase the Z-Index of all children by 1
        /// </summary>
        /// <param name="whoToDo"></param>
        public void PromoteGridChildrenZindex(Grid whoToDo)
        {
            foreach (UIElement c in whoToDo.Children)
            {
                int zindex = System.Windows.Controls.Panel.GetZIndex(c);
                // Stops at 1000 so repeated calls cannot raise the index without limit.
                if (zindex < 1000)
                {
                    System.Windows.Controls.Panel.SetZIndex(c, zindex + 1);
                }
            }
        }

        /// <summary>
        /// Using the default background color and transparency
        /// Adds a shaded gray rectangle underneat the current ControlCollection
        /// </summary>
        /// <param name="whoToDo">Grid Collection to add the rectangle to</param>
        /// <param name="rowStart">starting row</param>
        /// <param name="rowSpan">rows to span</param>
        /// <param name="columnStart"> column to start</param>
        /// <param name="columnSpan"> column to span</param>
        public Rectangle AddGridBackGround(Grid whoToDo, int rowStart, int rowSpan, int columnStart, int columnSpan)
        {
            Rectangle backgroundRec = new Rectangle();
            try
            {
                // The child count makes the name unique only while no children are removed.
                backgroundRec.Name = "backgroundRec" + whoToDo.Children.Count;
                backgroundRec.Fill = DefaultBackgroundColor;
                backgroundRec.Opacity= DefaultBackgroundOpacity;
                whoToDo.Children.Add(backgroundRec);
                //Put this on the bottom.
                System.Windows.Controls.Panel.SetZIndex(backgroundRec, 0);

                //place this row and column.
                Grid.SetRow(backgroundRec, rowStart);
                try
                {
                    // A span below 1 throws. It is ignored so the rectangle keeps a span of one.
                    Grid.SetRowSpan(backgroundRec, rowSpan);
                }
                catch { }

                Grid.SetColumn(backgroundRec, columnStart);
                try
                {
                    Grid.SetColumnSpan(backgroundRec, columnSpan);
                }
                catch { }
                return backgroundRec;
            }
            catch { }
            // Returns null only if adding or placing the rectangle failed. Callers must check for
            // null.
            return null;
        }

        /// <summary>
        /// Same as the overload above, with the caller's brush and opacity instead of the gray at
        /// 0.4.
        /// </summary>
        public Rectangle AddGridBackGround(Grid whoToDo, int rowStart, int rowSpan, int columnStart, int columnSpan, Brush color, double opacity)
        {
            Rectangle backgroundRec = new Rectangle();
            try
            {
                backgroundRec.Name = "backgroundRec" + whoToDo.Children.Count;
                backgroundRec.Fill = color;
                backgroundRec.Opacity = opacity;
                whoToDo.Children.Add(backgroundRec);
                //Put this on the bottom.
                System.Windows.Controls.Panel.SetZIndex(backgroundRec, 0);

                //place this row and column.
                Grid.SetRow(backgroundRec, rowStart);
                try
                {
                    Grid.SetRowSpan(backgroundRec, rowSpan);
                }
                catch { }

                Grid.SetColumn(backgroundRec, columnStart);
                try
                {
                    Grid.SetColumnSpan(backgroundRec, columnSpan);
                }
                catch { }
                return backgroundRec;
            }
            catch { }
            return null;
        }
    }
}
