/*
 * Main window position, size, window state and menu visibility, kept with the settings. Nested
 * point and size classes hold plain int properties.
 */
using System;
using System.Windows.Forms;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Position, size and state of the main window.
    /// </summary>
    [Serializable]
    public class MainFormLayout
    {
        /// <summary>
        /// Defaults for a missing layout: window at 50,50, 1024 by 768, normal state, main menu
        /// shown.
        /// </summary>
        public MainFormLayout()
        {
            Location = new PointInt(50, 50);
            Size = new SizeInt(1024, 768);
            WindowState = FormWindowState.Normal;
            ShowMainMenu = true;
        }

        public PointInt Location { get; set; }

        public SizeInt Size { get; set; }

        public FormWindowState WindowState { get; set; }

        public bool ShowMainMenu { get; set; }

        /// <summary>
        /// A screen position.
        /// </summary>
        [Serializable]
        public class PointInt
        {
            /// <summary>
            /// Leaves X and Y at 0, so an object can be created empty and its properties set one at
            /// a time.
            /// </summary>
            public PointInt()
            {
            }

            public PointInt(int x, int y)
            {
                X = x;
                Y = y;
            }

            public int X { get; set; }

            public int Y { get; set; }
        }

        /// <summary>
        /// A window size.
        /// </summary>
        [Serializable]
        public class SizeInt
        {
            public SizeInt()
            {
            }

            public SizeInt(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }
}
