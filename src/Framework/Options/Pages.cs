/*
 * Builds the framework's pages of the options dialog as OptionsControl subclasses. Each page's
 * constructor calls a private InitializeComponent, which creates the controls, sets the page's
 * Title and, for most controls, puts a Tag naming the OptionsData property that control edits.
 * UserSettingsControl is the exception: it edits a caller's List<PersistentValue> in place.
 * SetupList fills its grid and tags each row with that row's item, then cell edits and row
 * removals call WriteList, which rebuilds the list from the rows. A caller reads the list after
 * CommitLastChanges, which first ends any pending cell edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Controls;

namespace LORREVEX.Framework.Options
{
    // The framework's pages of the options dialog. Their controls are bound by Tag
    // ("ControlProperty:Path.In.OptionsData", see OptionsBaseControl.SetBinding).

    #region General
    /// <summary>
    /// Page "General": remote control of the program (the same options as the Remoting page).
    /// </summary>
    public class GerneralOptionsControl : OptionsControl
    {
        private LORREVEXCheckBox remotingCheckBox;
        private Label channelLabel;
        private LORREVEXTextBox channelTextBox;

        /// <summary>Builds the page.</summary>
        public GerneralOptionsControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            remotingCheckBox = new LORREVEXCheckBox();
            channelLabel = new Label();
            channelTextBox = new LORREVEXTextBox();
            SuspendLayout();
            remotingCheckBox.AutoSize = true;
            remotingCheckBox.Location = new Point(12, 12);
            remotingCheckBox.Name = "remotingCheckBox";
            remotingCheckBox.TabIndex = 0;
            remotingCheckBox.Tag = "Checked:GeneralOptions.Remoting";
            remotingCheckBox.Text = "Remote control (virtual interface served by remoting)";
            channelLabel.AutoSize = true;
            channelLabel.Location = new Point(12, 42);
            channelLabel.Text = "Remoting channel";
            channelTextBox.Location = new Point(130, 39);
            channelTextBox.Name = "channelTextBox";
            channelTextBox.Size = new Size(200, 20);
            channelTextBox.TabIndex = 2;
            channelTextBox.Tag = "Text:GeneralOptions.RemotingChannel";
            Controls.Add(remotingCheckBox);
            Controls.Add(channelLabel);
            Controls.Add(channelTextBox);
            Name = "GerneralOptionsControl";
            Title = "General";
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region Remoting
    /// <summary>
    /// Page "Remoting": whether the virtual interface is served by remoting, and on which channel.
    /// </summary>
    public class RemotingOptionsControl : OptionsControl
    {
        private LORREVEXCheckBox remotingCheckBox;
        private Label channelLabel;
        private LORREVEXTextBox channelTextBox;
        private Label hintLabel;

        /// <summary>Builds the page with a generic hint for the default channel.</summary>
        public RemotingOptionsControl() : this(null)
        {
        }

        /// <summary>
        /// Builds the page; defaultChannel is the channel used when none is given, e.g.
        /// "LORREVEX.PowerSupply".
        /// </summary>
        public RemotingOptionsControl(string defaultChannel)
        {
            InitializeComponent();
            // The label's text can only be set after InitializeComponent has created it. For
            // example, a null or empty defaultChannel gives the first line "Empty channel:
            // LORREVEX.<program>", while "LORREVEX.PowerSupply" appears there as given.
            hintLabel.Text = string.Format("Empty channel: {0}\n\"port:name\" serves TCP on that port as well.",
                string.IsNullOrEmpty(defaultChannel) ? "LORREVEX.<program>" : defaultChannel);
        }

        private void InitializeComponent()
        {
            remotingCheckBox = new LORREVEXCheckBox();
            channelLabel = new Label();
            channelTextBox = new LORREVEXTextBox();
            hintLabel = new Label();
            SuspendLayout();
            remotingCheckBox.AutoSize = true;
            remotingCheckBox.Location = new Point(12, 12);
            remotingCheckBox.Name = "remotingCheckBox";
            remotingCheckBox.TabIndex = 0;
            remotingCheckBox.Tag = "Checked:GeneralOptions.Remoting";
            remotingCheckBox.Text = "Remoting active";
            channelLabel.AutoSize = true;
            channelLabel.Location = new Point(12, 42);
            channelLabel.Text = "Channel";
            channelTextBox.Location = new Point(130, 39);
            channelTextBox.Name = "channelTextBox";
            channelTextBox.Size = new Size(200, 20);
            channelTextBox.TabIndex = 2;
            channelTextBox.Tag = "Text:GeneralOptions.RemotingChannel";
            hintLabel.AutoSize = true;
            hintLabel.Location = new Point(127, 66);
            Controls.Add(remotingCheckBox);
            Controls.Add(channelLabel);
            Controls.Add(channelTextBox);
            Controls.Add(hintLabel);
            Name = "RemotingOptionsControl";
            Title = "Remoting";
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region Logger
    /// <summary>
    /// Page "Logger": the lowest level logged.
    /// </summary>
    public class LoggerOptionsControl : OptionsControl
    {
        private Label logLevelLabel;
        private LORREVEXComboBox logLevelComboBox;

        /// <summary>Builds the page.</summary>
        public LoggerOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The items are the member names of LogLevel, so SelectedItem holds a string such as
        /// "Info" rather than a LogLevel value.
        /// </summary>
        private void InitializeComponent()
        {
            logLevelLabel = new Label();
            logLevelComboBox = new LORREVEXComboBox();
            SuspendLayout();
            logLevelLabel.AutoSize = true;
            logLevelLabel.Location = new Point(12, 15);
            logLevelLabel.Text = "Log level";
            logLevelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            logLevelComboBox.Items.AddRange(Enum.GetNames(typeof(LogLevel)));
            logLevelComboBox.Location = new Point(130, 12);
            logLevelComboBox.Name = "logLevelComboBox";
            logLevelComboBox.Size = new Size(150, 21);
            logLevelComboBox.TabIndex = 1;
            logLevelComboBox.Tag = "SelectedItem:LoggerOptions.LogLevel";
            Controls.Add(logLevelLabel);
            Controls.Add(logLevelComboBox);
            Name = "LoggerOptionsControl";
            Title = "Logger";
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region Script engine
    /// <summary>
    /// Page "Script engine": number of user screens and whether the designer menus are shown.
    /// </summary>
    public class ScriptOptionsControl : OptionsControl
    {
        private Label userScreensLabel;
        private LORREVEXNumericUpDown userScreensNumericUpDown;
        private LORREVEXCheckBox designerMenusCheckBox;

        /// <summary>Builds the page.</summary>
        public ScriptOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BeginInit/EndInit hold back the NumericUpDown's value checks until the whole setup is
        /// done. Maximum caps the count at 50, and the default Minimum of 0 is kept. Value is a
        /// decimal, while the bound property is an int.
        /// </summary>
        private void InitializeComponent()
        {
            userScreensLabel = new Label();
            userScreensNumericUpDown = new LORREVEXNumericUpDown();
            designerMenusCheckBox = new LORREVEXCheckBox();
            ((ISupportInitialize)userScreensNumericUpDown).BeginInit();
            SuspendLayout();
            userScreensLabel.AutoSize = true;
            userScreensLabel.Location = new Point(12, 14);
            userScreensLabel.Text = "Number of user screens";
            userScreensNumericUpDown.Location = new Point(160, 12);
            userScreensNumericUpDown.Maximum = new decimal(50);
            userScreensNumericUpDown.Name = "userScreensNumericUpDown";
            userScreensNumericUpDown.Size = new Size(60, 20);
            userScreensNumericUpDown.TabIndex = 1;
            userScreensNumericUpDown.Tag = "Value:ScriptEngineOptions.NumberUserScreens";
            designerMenusCheckBox.AutoSize = true;
            designerMenusCheckBox.Location = new Point(160, 42);
            designerMenusCheckBox.Name = "designerMenusCheckBox";
            designerMenusCheckBox.TabIndex = 2;
            designerMenusCheckBox.Tag = "Checked:ScriptEngineOptions.ShowDesignerMenus";
            designerMenusCheckBox.Text = "Show designer menus";
            Controls.Add(userScreensLabel);
            Controls.Add(userScreensNumericUpDown);
            Controls.Add(designerMenusCheckBox);
            Name = "ScriptOptionsControl";
            Title = "Script engine";
            ((ISupportInitialize)userScreensNumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region Reports
    /// <summary>Page "Reports": number of report views.</summary>
    public class ReportOptionsControl : OptionsControl
    {
        private Label reportFormsLabel;
        private LORREVEXNumericUpDown reportFormsNumericUpDown;

        /// <summary>Builds the page.</summary>
        public ReportOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The same setup as the script engine page, with the cap lowered to 20 report views.
        /// </summary>
        private void InitializeComponent()
        {
            reportFormsLabel = new Label();
            reportFormsNumericUpDown = new LORREVEXNumericUpDown();
            ((ISupportInitialize)reportFormsNumericUpDown).BeginInit();
            SuspendLayout();
            reportFormsLabel.AutoSize = true;
            reportFormsLabel.Location = new Point(12, 14);
            reportFormsLabel.Text = "Number of report views";
            reportFormsNumericUpDown.Location = new Point(160, 12);
            reportFormsNumericUpDown.Maximum = new decimal(20);
            reportFormsNumericUpDown.Name = "reportFormsNumericUpDown";
            reportFormsNumericUpDown.Size = new Size(60, 20);
            reportFormsNumericUpDown.TabIndex = 1;
            reportFormsNumericUpDown.Tag = "Value:ScriptEngineOptions.NumberReportForms";
            Controls.Add(reportFormsLabel);
            Controls.Add(reportFormsNumericUpDown);
            Name = "ReportOptionsControl";
            Title = "Reports";
            ((ISupportInitialize)reportFormsNumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region Visualization
    /// <summary>
    /// Page "Visualization": the most verbose level the line traffic trace shows.
    /// </summary>
    public class VisualizationOptionsControl : OptionsControl
    {
        private Label traceLevelLabel;
        private LORREVEXComboBox traceLevelComboBox;

        /// <summary>Builds the page.</summary>
        public VisualizationOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// As on the logger page, the items are TraceLevel member names, so the selected item is
        /// the name string.
        /// </summary>
        private void InitializeComponent()
        {
            traceLevelLabel = new Label();
            traceLevelComboBox = new LORREVEXComboBox();
            SuspendLayout();
            traceLevelLabel.AutoSize = true;
            traceLevelLabel.Location = new Point(12, 15);
            traceLevelLabel.Text = "Trace level";
            traceLevelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            traceLevelComboBox.Items.AddRange(Enum.GetNames(typeof(TraceLevel)));
            traceLevelComboBox.Location = new Point(130, 12);
            traceLevelComboBox.Name = "traceLevelComboBox";
            traceLevelComboBox.Size = new Size(150, 21);
            traceLevelComboBox.TabIndex = 1;
            traceLevelComboBox.Tag = "SelectedItem:TraceOptions.TraceLevel";
            Controls.Add(traceLevelLabel);
            Controls.Add(traceLevelComboBox);
            Name = "VisualizationOptionsControl";
            Title = "Visualization";
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region Status light
    /// <summary>Page "Status light": whether the status light window is shown.</summary>
    public class StatusLightOptionsControl : OptionsControl
    {
        private LORREVEXCheckBox activeCheckBox;

        /// <summary>Builds the page.</summary>
        public StatusLightOptionsControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            activeCheckBox = new LORREVEXCheckBox();
            SuspendLayout();
            activeCheckBox.AutoSize = true;
            activeCheckBox.Location = new Point(12, 12);
            activeCheckBox.Name = "activeCheckBox";
            activeCheckBox.TabIndex = 0;
            activeCheckBox.Tag = "Checked:StatusLightOptions.Active";
            activeCheckBox.Text = "Status light active";
            Controls.Add(activeCheckBox);
            Name = "StatusLightOptionsControl";
            Title = "Status light";
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region Logic designer
    /// <summary>Page "Logic designer": number of logic designers.</summary>
    public class LayoutConstructorOptionsControl : OptionsControl
    {
        private Label designersLabel;
        private LORREVEXNumericUpDown designersNumericUpDown;

        /// <summary>Builds the page.</summary>
        public LayoutConstructorOptionsControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            designersLabel = new Label();
            designersNumericUpDown = new LORREVEXNumericUpDown();
            ((ISupportInitialize)designersNumericUpDown).BeginInit();
            SuspendLayout();
            designersLabel.AutoSize = true;
            designersLabel.Location = new Point(12, 14);
            designersLabel.Text = "Number of logic designers";
            designersNumericUpDown.Location = new Point(160, 12);
            designersNumericUpDown.Maximum = new decimal(20);
            designersNumericUpDown.Name = "designersNumericUpDown";
            designersNumericUpDown.Size = new Size(60, 20);
            designersNumericUpDown.TabIndex = 1;
            designersNumericUpDown.Tag = "Value:LogicDesignerBaseOptions.NumberDesigners";
            Controls.Add(designersLabel);
            Controls.Add(designersNumericUpDown);
            Name = "LayoutConstructorOptionsControl";
            Title = "Logic designer";
            ((ISupportInitialize)designersNumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region Tools
    /// <summary>
    /// Page "Tools": number of tools and the hardware switch handed to them. The pages of the
    /// tools themselves (ToolOptionsControl) sit below it.
    /// </summary>
    public class ToolOptionsControlBase : OptionsControl
    {
        private Label countLabel;
        private LORREVEXNumericUpDown countNumericUpDown;
        private LORREVEXCheckBox hardwareActiveCheckBox;
        private Label hintLabel;

        /// <summary>Builds the page.</summary>
        public ToolOptionsControlBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Allows up to 20 tools. The hint tells the user that pages for newly added tools appear
        /// only after the dialog is opened again.
        /// </summary>
        private void InitializeComponent()
        {
            countLabel = new Label();
            countNumericUpDown = new LORREVEXNumericUpDown();
            hardwareActiveCheckBox = new LORREVEXCheckBox();
            hintLabel = new Label();
            ((ISupportInitialize)countNumericUpDown).BeginInit();
            SuspendLayout();
            countLabel.AutoSize = true;
            countLabel.Location = new Point(12, 14);
            countLabel.Text = "Number of tools";
            countNumericUpDown.Location = new Point(160, 12);
            countNumericUpDown.Maximum = new decimal(20);
            countNumericUpDown.Name = "countNumericUpDown";
            countNumericUpDown.Size = new Size(60, 20);
            countNumericUpDown.TabIndex = 1;
            countNumericUpDown.Tag = "Value:ToolsOptions.Count";
            hardwareActiveCheckBox.AutoSize = true;
            hardwareActiveCheckBox.Location = new Point(160, 42);
            hardwareActiveCheckBox.Name = "hardwareActiveCheckBox";
            hardwareActiveCheckBox.TabIndex = 2;
            hardwareActiveCheckBox.Tag = "Checked:ToolsOptions.HardwareActive";
            hardwareActiveCheckBox.Text = "Hardware active";
            hintLabel.AutoSize = true;
            hintLabel.Location = new Point(12, 72);
            hintLabel.Text = "The pages of added tools show when the options\nare opened again.";
            Controls.Add(countLabel);
            Controls.Add(countNumericUpDown);
            Controls.Add(hardwareActiveCheckBox);
            Controls.Add(hintLabel);
            Name = "ToolOptionsControlBase";
            Title = "Tools";
            ((ISupportInitialize)countNumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
    #endregion

    #region User settings
    /// <summary>Page "User settings": the named values a user keeps with the setup.</summary>
    public class UserSettingsOptionsControl : OptionsControl
    {
        private UserSettingsControl userSettingsControl;

        /// <summary>Builds the page.</summary>
        public UserSettingsOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The table of the page; the dialog sets its SetupList to OptionsData.UserSettings.
        /// </summary>
        public UserSettingsControl GetUserSettingsControl()
        {
            // Returns the one table created in InitializeComponent, which lives as long as the
            // page.
            return userSettingsControl;
        }

        private void InitializeComponent()
        {
            userSettingsControl = new UserSettingsControl();
            SuspendLayout();
            userSettingsControl.Dock = DockStyle.Fill;
            userSettingsControl.Name = "userSettingsControl";
            userSettingsControl.TabIndex = 0;
            Controls.Add(userSettingsControl);
            Name = "UserSettingsOptionsControl";
            Title = "User settings";
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// A table of Name/Value rows that edits a list of PersistentValue in place: edited cells
    /// change the list's items, rows the user adds or deletes are added to or removed from it.
    /// </summary>
    public class UserSettingsControl : UserControl
    {
        private DataGridView dataGridView;
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewTextBoxColumn valueColumn;
        /// <summary>
        /// Starts out as an empty list so that WriteList and CommitLastChanges also work before
        /// SetupList is ever set.
        /// </summary>
        private List<PersistentValue> setupList = new List<PersistentValue>();
        /// <summary>
        /// Set while SetupList rebuilds the rows. Without it, a change event raised during the
        /// clear or the adds would run WriteList, which empties setupList (by then the caller's
        /// list) and refills it from a half-built table.
        /// </summary>
        private bool loading;

        /// <summary>Builds an empty table.</summary>
        public UserSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>The list shown and edited; null shows an empty table.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<PersistentValue> SetupList
        {
            get { return setupList; }
            set
            {
                // The caller's list itself is kept, not copied, so later edits change that list.
                // Null is replaced by a new empty list.
                setupList = value ?? new List<PersistentValue>();
                loading = true;
                try
                {
                    dataGridView.Rows.Clear();
                    foreach (PersistentValue persistentValue in setupList)
                    {
                        // Rows.Add returns the new row's index. The Tag links the row to its item,
                        // so WriteList updates that same object instead of creating a new one.
                        int index = dataGridView.Rows.Add(persistentValue.Name, persistentValue.Value);
                        dataGridView.Rows[index].Tag = persistentValue;
                    }
                }
                finally
                {
                    // The finally block clears the flag even if filling the rows throws, so later
                    // edits still reach the list.
                    loading = false;
                }
            }
        }

        /// <summary>Ends a pending cell edit so that its value reaches the list.</summary>
        public void CommitLastChanges()
        {
            // While a cell is in edit mode, its typed text has not reached the cell yet, so
            // EndEdit commits it. WriteList then runs again in case no change event fired.
            if (dataGridView.IsCurrentCellInEditMode)
            {
                dataGridView.EndEdit();
            }
            WriteList();
        }

        /// <summary>
        /// Makes the list follow the rows: each row keeps its item, a new row gets a new one, and
        /// items of deleted rows and wholly empty rows leave the list.
        /// </summary>
        private void WriteList()
        {
            if (loading)
            {
                return;
            }
            // The list is rebuilt on every call, so its order follows the rows. Items of deleted
            // rows drop out because no row carries them any more.
            setupList.Clear();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                // A cell that was never filled holds null, which becomes an empty string here.
                string name = Convert.ToString(row.Cells[0].Value) ?? string.Empty;
                string value = Convert.ToString(row.Cells[1].Value) ?? string.Empty;
                // A row whose name and value are both empty is left out of the list. It keeps its
                // Tag, so if it is filled in again it gets back the same item.
                if (name.Length == 0 && value.Length == 0)
                {
                    continue;
                }
                // A row added by the user has no Tag yet, so it gets a new PersistentValue.
                // Storing that item in the Tag makes later calls reuse it.
                PersistentValue persistentValue = row.Tag as PersistentValue ?? new PersistentValue();
                persistentValue.Name = name;
                persistentValue.Value = value;
                row.Tag = persistentValue;
                setupList.Add(persistentValue);
            }
        }

        /// <summary>
        /// One handler serves both CellValueChanged and RowsRemoved, since delegate variance lets a
        /// method taking EventArgs accept both events' argument types.
        /// </summary>
        private void DataGridViewChanged(object sender, EventArgs e)
        {
            WriteList();
        }

        private void InitializeComponent()
        {
            dataGridView = new DataGridView();
            nameColumn = new DataGridViewTextBoxColumn();
            valueColumn = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            nameColumn.HeaderText = "Name";
            nameColumn.Name = "nameColumn";
            nameColumn.Width = 150;
            valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            valueColumn.HeaderText = "Value";
            valueColumn.Name = "valueColumn";
            dataGridView.AllowUserToAddRows = true;
            dataGridView.AllowUserToDeleteRows = true;
            dataGridView.Columns.AddRange(new DataGridViewColumn[] { nameColumn, valueColumn });
            dataGridView.Dock = DockStyle.Fill;
            dataGridView.Name = "dataGridView";
            dataGridView.RowHeadersWidth = 24;
            dataGridView.TabIndex = 0;
            dataGridView.CellValueChanged += new DataGridViewCellEventHandler(DataGridViewChanged);
            dataGridView.RowsRemoved += new DataGridViewRowsRemovedEventHandler(DataGridViewChanged);
            Controls.Add(dataGridView);
            Name = "UserSettingsControl";
            Size = new Size(400, 300);
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }
    }
    #endregion
}
