/*
 * Copies the user script into the options on every edit and compiles it in memory with the C# code
 * provider. After a compile with no errors, the first non-abstract compiled type that the
 * program's script type accepts becomes the active user script. The constructor compiles at once
 * when the stored script is not blank, so a saved script is active without pressing the button.
 * Each compile clears the error list first; errors go to the list and the logger, and warnings are
 * dropped.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Interface;
using LORREVEX.Framework.Options;
using Microsoft.CSharp;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// The script editor: edits the user script kept in the setup, compiles it against the
    /// framework and the program, lists the compile errors and makes the class deriving from the
    /// program's script type the active user script, with the program's interface object.
    /// </summary>
    public class ScriptEngine : DockForm
    {
        private readonly MainForm mainForm;
        private readonly ScriptEngineOptions scriptEngineOptions;
        private readonly Type interfaceType;
        /// <summary>
        /// Set only by a successful Compile; a failed compile leaves the earlier script active.
        /// </summary>
        private object activeUserScript;

        public ScriptEngine(MainForm mainForm, ScriptEngineOptions scriptEngineOptions, Type interfaceType)
        {
            this.mainForm = mainForm;
            this.scriptEngineOptions = scriptEngineOptions;
            this.interfaceType = interfaceType;
            InitializeComponent();
            sourceTextBox.Text = scriptEngineOptions.UserScript;
            if (scriptEngineOptions.UserScript.Trim() != string.Empty)
            {
                Compile();
            }
        }

        /// <summary>
        /// The compile errors of the last compile.
        /// </summary>
        public ListBox.ObjectCollection Errors
        {
            get { return errorListBox.Items; }
        }

        /// <summary>
        /// The source shown in the editor.
        /// </summary>
        public string Source
        {
            get { return sourceTextBox.Text; }
            set { sourceTextBox.Text = value; }
        }

        /// <summary>
        /// The active user script, or null when none compiled.
        /// </summary>
        public object GetActiveUserScript()
        {
            return activeUserScript;
        }

        /// <summary>
        /// Compiles the user script; on success its script class becomes the active user script.
        /// </summary>
        /// <returns>The script compiled without errors and holds a script class.</returns>
        public bool Compile()
        {
            // Clearing comes first because the number of entries in this list decides success
            // below.
            errorListBox.Items.Clear();
            Type scriptType = mainForm.Program.ScriptType;
            CompilerParameters parameters = new CompilerParameters();
            // No assembly file is written; the compiled assembly is loaded into the running
            // process.
            parameters.GenerateInMemory = true;
            parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll", "System.Windows.Forms.dll" });
            // The assembly defining Script and the one defining the interface type are always
            // referenced, so the script can derive from the script type and use the interface.
            parameters.ReferencedAssemblies.Add(typeof(Script).Assembly.Location);
            parameters.ReferencedAssemblies.Add(interfaceType.Assembly.Location);
            // The script type may sit in an assembly already referenced above; the check avoids
            // adding it twice.
            if (!parameters.ReferencedAssemblies.Contains(scriptType.Assembly.Location))
            {
                parameters.ReferencedAssemblies.Add(scriptType.Assembly.Location);
            }
            CompilerResults results;
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                // The options' text is compiled, not the text box; the two stay equal because
                // TextChanged copies each edit into the options.
                results = provider.CompileAssemblyFromSource(parameters, scriptEngineOptions.UserScript);
            }
            foreach (CompilerError error in results.Errors)
            {
                if (!error.IsWarning)
                {
                    // Only errors are listed, so a script with warnings alone still activates; an
                    // entry reads like "(12,5): CS1002 ; expected".
                    errorListBox.Items.Add(string.Format("({0},{1}): {2} {3}", error.Line, error.Column, error.ErrorNumber, error.ErrorText));
                }
            }
            if (errorListBox.Items.Count > 0)
            {
                mainForm.Logger.Log(GetType().ToString(), LogLevel.Error, "User script has " + errorListBox.Items.Count + " compile errors");
                return false;
            }
            foreach (Type type in results.CompiledAssembly.GetTypes())
            {
                // The first matching type in GetTypes order wins; abstract types are skipped
                // because Activator cannot create them.
                if (scriptType.IsAssignableFrom(type) && !type.IsAbstract)
                {
                    Script script = (Script)Activator.CreateInstance(type);
                    // A new interface object is made on each successful compile through its
                    // parameterless constructor and is pointed at the main form before the script
                    // gets it.
                    ProgramInterface programInterface = (ProgramInterface)Activator.CreateInstance(interfaceType);
                    programInterface.MainForm = mainForm;
                    script.Interface = programInterface;
                    activeUserScript = script;
                    mainForm.Logger.Log(GetType().ToString(), LogLevel.Info, "Active user script: " + type.FullName);
                    return true;
                }
            }
            // A script that compiles cleanly but has no such class shows one line in the error
            // list and returns false.
            errorListBox.Items.Add("No class derives from " + scriptType.FullName);
            mainForm.Logger.Log(GetType().ToString(), LogLevel.Error, "User script holds no class deriving from " + scriptType.FullName);
            return false;
        }

        private void SourceTextBoxTextChanged(object sender, EventArgs e)
        {
            // The setup holds the latest text even if it is never compiled.
            scriptEngineOptions.UserScript = sourceTextBox.Text;
        }

        private void CompileButtonClick(object sender, EventArgs e)
        {
            // Exceptions thrown during a compile, such as from a script class's constructor, are
            // caught here so the editor stays usable; the message joins the error list.
            try
            {
                Compile();
            }
            catch (Exception exception)
            {
                errorListBox.Items.Add(exception.Message);
                mainForm.Logger.Log(GetType().ToString(), LogLevel.Error, exception);
            }
        }

        #region designer
        private TextBox sourceTextBox;
        private ListBox errorListBox;
        private Button compileButton;
        private Panel bottomPanel;

        private void InitializeComponent()
        {
            sourceTextBox = new TextBox();
            errorListBox = new ListBox();
            compileButton = new Button();
            bottomPanel = new Panel();
            bottomPanel.SuspendLayout();
            SuspendLayout();
            // 
            // sourceTextBox
            // 
            sourceTextBox.AcceptsTab = true;
            sourceTextBox.Dock = DockStyle.Fill;
            sourceTextBox.Font = new Font(FontFamily.GenericMonospace, 9F);
            sourceTextBox.Multiline = true;
            sourceTextBox.Name = "sourceTextBox";
            sourceTextBox.ScrollBars = ScrollBars.Both;
            sourceTextBox.WordWrap = false;
            sourceTextBox.TextChanged += SourceTextBoxTextChanged;
            // 
            // errorListBox
            // 
            errorListBox.Dock = DockStyle.Fill;
            errorListBox.ForeColor = Color.Red;
            errorListBox.Name = "errorListBox";
            // 
            // compileButton
            // 
            compileButton.Dock = DockStyle.Right;
            compileButton.Name = "compileButton";
            compileButton.Size = new Size(140, 80);
            compileButton.Text = "Compile and activate";
            compileButton.Click += CompileButtonClick;
            // 
            // bottomPanel
            // 
            bottomPanel.Controls.Add(errorListBox);
            bottomPanel.Controls.Add(compileButton);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Height = 80;
            bottomPanel.Name = "bottomPanel";
            // 
            // ScriptEngine
            // 
            ClientSize = new Size(600, 400);
            Controls.Add(sourceTextBox);
            Controls.Add(bottomPanel);
            Name = "ScriptEngine";
            Text = "Script editor";
            bottomPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
