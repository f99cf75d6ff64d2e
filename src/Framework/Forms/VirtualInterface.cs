/*
 * Gives a manual front end to the main form's virtual interface. It shows a list of names, a value
 * box and three buttons that fire the selected name's event, set its value from the box, or read
 * its value into the box. The name list is reloaded each time the window becomes visible. Each
 * button call goes through Run, which shows either the success text or the exception message and
 * logs failures.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// The virtual interface window: lists the names of the main form's virtual interface and
    /// lets a user fire an event, set a value or read a value by name.
    /// </summary>
    public class VirtualInterface : DockForm
    {
        private readonly Logger.Logger logger;
        private readonly MainForm mainForm;

        public VirtualInterface(Logger.Logger logger, Trace trace, string title, VirtualInterfaceOptions virtualInterfaceOptions, MainForm mainForm)
        {
            this.logger = logger;
            this.mainForm = mainForm;
            InitializeComponent();
            Text = title;
        }

        /// <summary>
        /// Reads the names anew when the window is shown.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Reloads only when the window becomes visible, not when it is hidden.
            if (Visible)
            {
                RefreshNames();
            }
        }

        /// <summary>
        /// Lists the current names.
        /// </summary>
        public void RefreshNames()
        {
            namesListBox.Items.Clear();
            namesListBox.Items.AddRange(mainForm.GetVirtualInterfaceNames());
        }

        private string SelectedName
        {
            // With nothing selected the name is the empty string, and it is passed to the main
            // form as is.
            get { return namesListBox.SelectedItem as string ?? string.Empty; }
        }

        private void SetEventButtonClick(object sender, EventArgs e)
        {
            Run(() => { mainForm.VirtualSetEvent(SelectedName, false, false); return "Event fired"; });
        }

        private void SetValueButtonClick(object sender, EventArgs e)
        {
            // The box text is sent as typed, without parsing here.
            Run(() => { mainForm.VirtualSetValue(SelectedName, valueTextBox.Text, false, false); return "Value set"; });
        }

        private void GetValueButtonClick(object sender, EventArgs e)
        {
            Run(() =>
            {
                double value;
                mainForm.VirtualGetValue(SelectedName, out value, false, false);
                // The read value is shown in the current culture, so the same text can be sent
                // back with Set value.
                valueTextBox.Text = value.ToString(CultureInfo.CurrentCulture);
                return "Value read";
            });
        }

        /// <summary>
        /// The lambda returns the success text, which reaches the label only when no exception is
        /// thrown.
        /// </summary>
        private void Run(Func<string> call)
        {
            try
            {
                resultLabel.Text = call();
            }
            catch (Exception exception)
            {
                resultLabel.Text = exception.Message;
                logger.Log(GetType().ToString(), LogLevel.Error, exception);
            }
        }

        #region designer
        private ListBox namesListBox;
        private Panel bottomPanel;
        private TextBox valueTextBox;
        private Button setEventButton;
        private Button setValueButton;
        private Button getValueButton;
        private Label resultLabel;

        private void InitializeComponent()
        {
            namesListBox = new ListBox();
            bottomPanel = new Panel();
            valueTextBox = new TextBox();
            setEventButton = new Button();
            setValueButton = new Button();
            getValueButton = new Button();
            resultLabel = new Label();
            bottomPanel.SuspendLayout();
            SuspendLayout();
            // 
            // namesListBox
            // 
            namesListBox.Dock = DockStyle.Fill;
            namesListBox.Name = "namesListBox";
            // 
            // valueTextBox
            // 
            valueTextBox.Location = new Point(4, 4);
            valueTextBox.Name = "valueTextBox";
            valueTextBox.Size = new Size(100, 20);
            // 
            // setEventButton
            // 
            setEventButton.Location = new Point(108, 3);
            setEventButton.Name = "setEventButton";
            setEventButton.Size = new Size(75, 23);
            setEventButton.Text = "Set event";
            setEventButton.Click += SetEventButtonClick;
            // 
            // setValueButton
            // 
            setValueButton.Location = new Point(187, 3);
            setValueButton.Name = "setValueButton";
            setValueButton.Size = new Size(75, 23);
            setValueButton.Text = "Set value";
            setValueButton.Click += SetValueButtonClick;
            // 
            // getValueButton
            // 
            getValueButton.Location = new Point(266, 3);
            getValueButton.Name = "getValueButton";
            getValueButton.Size = new Size(75, 23);
            getValueButton.Text = "Get value";
            getValueButton.Click += GetValueButtonClick;
            // 
            // resultLabel
            // 
            resultLabel.AutoSize = true;
            resultLabel.Location = new Point(4, 32);
            resultLabel.Name = "resultLabel";
            // 
            // bottomPanel
            // 
            bottomPanel.Controls.Add(resultLabel);
            bottomPanel.Controls.Add(getValueButton);
            bottomPanel.Controls.Add(setValueButton);
            bottomPanel.Controls.Add(setEventButton);
            bottomPanel.Controls.Add(valueTextBox);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Height = 52;
            bottomPanel.Name = "bottomPanel";
            // 
            // VirtualInterface
            // 
            ClientSize = new Size(360, 300);
            Controls.Add(namesListBox);
            Controls.Add(bottomPanel);
            Name = "VirtualInterface";
            bottomPanel.ResumeLayout(false);
            bottomPanel.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
