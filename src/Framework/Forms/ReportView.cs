/*
 * Lists, for every card among the shared forms, each virtual-interface value the card returns, as
 * rows of window title, name and value. RefreshReport rebuilds the list from scratch, and the
 * Refresh button calls it. Nothing updates the list in between, so the rows show the values as of
 * the last refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// A report of the current values: every value the cards offer by name, read anew on Refresh.
    /// </summary>
    public class ReportView : DockForm
    {
        /// <summary>
        /// Only the forms in this list at the time of a refresh are reported; forms that are not
        /// cards are skipped.
        /// </summary>
        private readonly List<LORREVEXForm> forms;
        private readonly int index;

        public ReportView(Logger.Logger logger, ReportViewOptions reportViewOptions, List<LORREVEXForm> forms, int index, MainForm mainForm)
        {
            this.forms = forms;
            this.index = index;
            InitializeComponent();
            Text = "Report view " + index;
        }

        public override string GetPersistString()
        {
            // For index 3 the persist string ends in ",3", so the strings of several report views
            // differ by their number.
            return base.GetPersistString() + "," + index;
        }

        /// <summary>
        /// The report lines.
        /// </summary>
        public ListView.ListViewItemCollection Lines
        {
            get { return listView.Items; }
        }

        /// <summary>
        /// Reads every value anew.
        /// </summary>
        public void RefreshReport()
        {
            listView.Items.Clear();
            foreach (LORREVEXForm form in forms)
            {
                Card card = form as Card;
                if (card == null)
                {
                    continue;
                }
                foreach (string name in card.VirtualInterfaceNames)
                {
                    double value;
                    // A row is added only when GetValue returns more than zero; names it answers
                    // with zero or less are left out. The value is formatted in the current
                    // culture, so the decimal separator follows the user's settings.
                    if (card.GetValue(name, out value, false, false) > 0)
                    {
                        listView.Items.Add(new ListViewItem(new[] { card.Text, name, value.ToString(CultureInfo.CurrentCulture) }));
                    }
                }
            }
        }

        private void RefreshButtonClick(object sender, EventArgs e)
        {
            RefreshReport();
        }

        #region designer
        private ListView listView;
        private Button refreshButton;

        private void InitializeComponent()
        {
            listView = new ListView();
            refreshButton = new Button();
            SuspendLayout();
            listView.Dock = DockStyle.Fill;
            listView.FullRowSelect = true;
            listView.Name = "listView";
            listView.View = View.Details;
            listView.Columns.Add("Window", 150);
            listView.Columns.Add("Name", 120);
            listView.Columns.Add("Value", 100);
            refreshButton.Dock = DockStyle.Bottom;
            refreshButton.Name = "refreshButton";
            refreshButton.Text = "Refresh";
            refreshButton.Click += RefreshButtonClick;
            ClientSize = new Size(400, 300);
            Controls.Add(listView);
            Controls.Add(refreshButton);
            Name = "ReportView";
            ResumeLayout(false);
        }
        #endregion
    }
}
