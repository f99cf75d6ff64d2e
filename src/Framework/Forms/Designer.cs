/*
 * Editor for a user screen's layout text. The constructor lists the names of the offered control
 * types and loads the screen's content with its line breaks turned into the platform's. Add
 * appends a default line for the selected type, and Apply writes the whole text back to the
 * screen's Content, so the screen sees no edit before Apply.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// The user screen designer: edits a screen's layout text, with the offered control types to
    /// add a line for; Apply rebuilds the screen.
    /// </summary>
    public class Designer : Form
    {
        private readonly UserScreen userScreen;

        public Designer(Logger.Logger logger, UserScreen userScreen, ToolStripMenuItem menuItem, ScriptEngine scriptEngine, Type[] userControls, Program program)
        {
            this.userScreen = userScreen;
            InitializeComponent();
            Text = "Designer - " + userScreen.Text;
            foreach (Type type in userControls)
            {
                typesListBox.Items.Add(type.Name);
            }
            // "\r\n" goes to "\n" first, so that the second step does not double the breaks in
            // lines that already end in CRLF.
            contentTextBox.Text = userScreen.Content.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        /// <summary>
        /// Closes the designer.
        /// </summary>
        public void Deinitialize()
        {
            Close();
            Dispose();
        }

        private void AddButtonClick(object sender, EventArgs e)
        {
            if (typesListBox.SelectedItem != null)
            {
                // The line count plus one gives both the name and a field scaled by 30: with 3
                // lines and type Foo the entry is "Foo;control4;10;120;120;25;Foo;;;0".
                int number = contentTextBox.Lines.Length + 1;
                // A newline is prepended only when the text is non-empty and lacks a trailing one,
                // so the entry always starts its own line.
                contentTextBox.AppendText((contentTextBox.Text.Length > 0 && !contentTextBox.Text.EndsWith(Environment.NewLine) ? Environment.NewLine : string.Empty) + typesListBox.SelectedItem + ";control" + number + ";10;" + (number * 30) + ";120;25;" + typesListBox.SelectedItem + ";;;0" + Environment.NewLine);
            }
        }

        private void ApplyButtonClick(object sender, EventArgs e)
        {
            userScreen.Content = contentTextBox.Text;
        }

        #region designer
        private ListBox typesListBox;
        private TextBox contentTextBox;
        private Button addButton;
        private Button applyButton;
        private Panel leftPanel;

        private void InitializeComponent()
        {
            typesListBox = new ListBox();
            contentTextBox = new TextBox();
            addButton = new Button();
            applyButton = new Button();
            leftPanel = new Panel();
            leftPanel.SuspendLayout();
            SuspendLayout();
            typesListBox.Dock = DockStyle.Fill;
            typesListBox.Name = "typesListBox";
            addButton.Dock = DockStyle.Bottom;
            addButton.Name = "addButton";
            addButton.Text = "Add";
            addButton.Click += AddButtonClick;
            applyButton.Dock = DockStyle.Bottom;
            applyButton.Name = "applyButton";
            applyButton.Text = "Apply";
            applyButton.Click += ApplyButtonClick;
            leftPanel.Controls.Add(typesListBox);
            leftPanel.Controls.Add(addButton);
            leftPanel.Controls.Add(applyButton);
            leftPanel.Dock = DockStyle.Left;
            leftPanel.Width = 180;
            leftPanel.Name = "leftPanel";
            contentTextBox.Dock = DockStyle.Fill;
            contentTextBox.Font = new Font(FontFamily.GenericMonospace, 9F);
            contentTextBox.Multiline = true;
            contentTextBox.Name = "contentTextBox";
            contentTextBox.ScrollBars = ScrollBars.Both;
            contentTextBox.WordWrap = false;
            ClientSize = new Size(700, 400);
            Controls.Add(contentTextBox);
            Controls.Add(leftPanel);
            Name = "Designer";
            leftPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
