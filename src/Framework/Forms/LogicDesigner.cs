/*
 * Two cards for logic designers. A designer lists the captions of the other designers once
 * SetDesigners hands it the full set. The overview lists every designer it is given and shows one
 * on a double click. Both pass -1 as the instance, so their captions carry no number.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// A logic designer window; it knows the other designers of the program.
    /// </summary>
    public class LogicDesigner : Card
    {
        public LogicDesigner(Logger.Logger logger, Trace trace, LogicDesignerOptions logicDesignerOptions, string cardName, MainForm mainForm)
            : base(logger, trace, cardName, -1, logicDesignerOptions)
        {
            listBox = new ListBox();
            listBox.Dock = DockStyle.Fill;
            listBox.Name = "listBox";
            ClientSize = new Size(300, 200);
            Controls.Add(listBox);
        }

        /// <summary>
        /// The designers of the program.
        /// </summary>
        public LogicDesigner[] Designers { get; private set; }

        /// <summary>
        /// Hands over the designers of the program and lists the others.
        /// </summary>
        public void SetDesigners(LogicDesigner[] designers)
        {
            // The whole array is kept, this designer included; only the shown list skips it.
            // Clearing first makes a repeated call replace the list instead of appending.
            Designers = designers;
            listBox.Items.Clear();
            foreach (LogicDesigner designer in designers)
            {
                // Compared by reference, so only this very window is left out, even if another
                // designer has the same caption.
                if (designer != this)
                {
                    listBox.Items.Add(designer.Text);
                }
            }
        }

        private ListBox listBox;
    }

    /// <summary>
    /// Lists the logic designers; a double click shows one.
    /// </summary>
    public class LogicDesignersOverview : Card
    {
        private readonly LogicDesigner[] designers;

        public LogicDesignersOverview(Logger.Logger logger, Trace trace, CardParameter cardParameter, LogicDesigner[] designers)
            : base(logger, trace, cardParameter.CardName, -1, cardParameter)
        {
            this.designers = designers;
            listBox = new ListBox();
            listBox.Dock = DockStyle.Fill;
            listBox.Name = "listBox";
            listBox.DoubleClick += ListBoxDoubleClick;
            foreach (LogicDesigner designer in designers)
            {
                listBox.Items.Add(designer.Text);
            }
            ClientSize = new Size(300, 200);
            Controls.Add(listBox);
        }

        private void ListBoxDoubleClick(object sender, EventArgs e)
        {
            // SelectedIndex is -1 with no selection, and DockPanel stays null until the overview
            // is hosted, so there would be no panel to show the designer in.
            if (listBox.SelectedIndex >= 0 && DockPanel != null)
            {
                // The row index maps straight to the array because the list was filled from it in
                // order and is not changed afterwards.
                LogicDesigner designer = designers[listBox.SelectedIndex];
                // The designer opens on the overview's panel in its own stored DockState.
                designer.Show(DockPanel, designer.DockState);
            }
        }

        private ListBox listBox;
    }
}
