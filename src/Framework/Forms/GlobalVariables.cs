/*
 * Two docked windows built in code. The first is a grid bound to the program's list of persistent
 * variables. The second is a read-only view of the program's interface help. Neither keeps the
 * logger, trace or options it is given.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// The global variables of the program: names and values a user can add and edit.
    /// </summary>
    public class GlobalVariables : DockForm
    {
        public GlobalVariables(Logger.Logger logger, Trace trace, GlobalVariablesOptions globalVariablesOptions, List<PersistentValue> variables)
        {
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.Name = "grid";
            // The grid edits the list's own PersistentValue objects through the BindingSource.
            grid.DataSource = new BindingSource(variables, null);
            Controls.Add(grid);
            ClientSize = new Size(300, 200);
            Text = "Global variables";
        }
    }

    /// <summary>
    /// Help of the program's script interface.
    /// </summary>
    public class InterfaceHelp : DockForm
    {
        public InterfaceHelp(Logger.Logger logger, Program program)
        {
            TextBox textBox = new TextBox();
            textBox.Dock = DockStyle.Fill;
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Both;
            // The help text is read once here, so a later change to program.InterfaceHelp is not
            // shown.
            textBox.Text = program.InterfaceHelp;
            Controls.Add(textBox);
            ClientSize = new Size(400, 300);
            Text = "Interface";
        }
    }
}
