using System;
using System.Windows.Forms;

namespace PowerSupply.Tests
{
    /// <summary>
    /// Finds controls and menu entries of the program's windows the way a user sees them.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// The control of the given name inside a window.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Brings a docked window to the front and presses one of its buttons.
        /// </summary>
        public static void Press(LORREVEX.Framework.Forms.DockForm window, string buttonName)
        {
            window.Show(window.DockPanel, window.DockState);
            Find<Button>(window, buttonName).PerformClick();
        }

        /// <summary>
        /// The menu entry at the given path of menu texts, from the window's main menu.
        /// </summary>
        public static ToolStripMenuItem Menu(Form form, params string[] path)
        {
            ToolStripItemCollection items = form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                item = null;
                foreach (ToolStripItem candidate in items)
                {
                    if (candidate.Text == text && candidate is ToolStripMenuItem)
                    {
                        item = (ToolStripMenuItem)candidate;
                    }
                }
                Assert(item != null, "No menu entry " + text);
                items = item.DropDownItems;
            }
            return item;
        }

        /// <summary>
        /// Opens a modal dialog and, while it is shown, acts on it like a user; the dialog is
        /// closed if the action leaves it open.
        /// </summary>
        public static void WhileModal<T>(Action open, Action<T> act) where T : Form
        {
            Exception error = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    T dialog = form as T;
                    if (dialog != null && dialog.Visible)
                    {
                        timer.Stop();
                        try
                        {
                            act(dialog);
                        }
                        catch (Exception exception)
                        {
                            error = exception;
                        }
                        if (dialog.Visible)
                        {
                            dialog.Close();
                        }
                        return;
                    }
                }
            };
            timer.Start();
            open();
            timer.Dispose();
            if (error != null)
            {
                throw error;
            }
        }

        /// <summary>
        /// Shows the options page of the given title.
        /// </summary>
        public static void ShowPage(LORREVEX.Framework.Options.OptionsDialog dialog, string title)
        {
            TreeView tree = dialog.GetTree().TreeView;
            foreach (TreeNode node in tree.Nodes)
            {
                if (node.Text == title)
                {
                    tree.SelectedNode = node;
                }
            }
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new Xunit.Sdk.XunitException(message);
            }
        }
    }
}

namespace PowerSupply.Tests
{
    using System.Linq;
    using LORREVEX.Forms;
    using LORREVEX.Options;

    /// <summary>
    /// What a chart holds, read from its options.
    /// </summary>
    internal static class ChartContent
    {
        public static ChartOptions Options(this Chart chart)
        {
            return (ChartOptions)chart.CardParameter;
        }

        public static double AimVoltage(this Chart chart)
        {
            return chart.Options().AimVoltageDataPoints.Last().Value;
        }

        public static int Points(this Chart chart)
        {
            ChartOptions options = chart.Options();
            return options.AimVoltageDataPoints.Count + options.MaximumCurrentDataPoints.Count + options.VoltageDataPoints.Count + options.CurrentDataPoints.Count;
        }
    }
}
