using System.Windows.Forms;
using LORREVEX.Framework.WinFormsUI.Docking;

namespace LORREVEX.Framework.Forms
{
    public partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;
        private MenuStrip mainMenuStrip;
        private ToolStripMenuItem setupToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem presetsToolStripMenuItem;
        private ToolStripMenuItem importToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem windowsToolStripMenuItem;
        private ToolStripMenuItem loggerToolStripMenuItem;
        private ToolStripMenuItem traceToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem virtualInterfaceToolStripMenuItem;
        private ToolStripMenuItem scriptEditorToolStripMenuItem;
        private ToolStripSeparator globalVariablesSplitterToolStripMenuItem;
        private ToolStripMenuItem globalVariablesToolStripMenuItem;
        private ToolStripMenuItem statusLightToolStripMenuItem;
        private ToolStripSeparator layoutSpaceToolStripMenuItem;
        private ToolStripMenuItem layoutToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem resetWindowPositionsToolStripMenuItem;
        private ToolStripMenuItem visualizationToolStripMenuItem;
        private ToolStripMenuItem reportToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem contentToolStripMenuItem;
        private ToolStripMenuItem interfaceToolStripMenuItem;
        private ToolStripMenuItem generalHelpToolStripMenuItem;
        private ContextMenuStrip dockPanelContextMenuStrip;
        private ToolStripMenuItem showMainMenuToolStripMenuItem;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private Panel pleaseWaitPanel;
        private Label pleaseWaitLabel;
        private DockPanel dockPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            mainMenuStrip = new MenuStrip();
            setupToolStripMenuItem = new ToolStripMenuItem();
            optionsToolStripMenuItem = new ToolStripMenuItem();
            presetsToolStripMenuItem = new ToolStripMenuItem();
            importToolStripMenuItem = new ToolStripMenuItem();
            exportToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem3 = new ToolStripSeparator();
            windowsToolStripMenuItem = new ToolStripMenuItem();
            loggerToolStripMenuItem = new ToolStripMenuItem();
            traceToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            virtualInterfaceToolStripMenuItem = new ToolStripMenuItem();
            scriptEditorToolStripMenuItem = new ToolStripMenuItem();
            globalVariablesSplitterToolStripMenuItem = new ToolStripSeparator();
            globalVariablesToolStripMenuItem = new ToolStripMenuItem();
            statusLightToolStripMenuItem = new ToolStripMenuItem();
            layoutSpaceToolStripMenuItem = new ToolStripSeparator();
            layoutToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem2 = new ToolStripSeparator();
            resetWindowPositionsToolStripMenuItem = new ToolStripMenuItem();
            visualizationToolStripMenuItem = new ToolStripMenuItem();
            reportToolStripMenuItem = new ToolStripMenuItem();
            toolsToolStripMenuItem = new ToolStripMenuItem();
            helpToolStripMenuItem = new ToolStripMenuItem();
            contentToolStripMenuItem = new ToolStripMenuItem();
            interfaceToolStripMenuItem = new ToolStripMenuItem();
            generalHelpToolStripMenuItem = new ToolStripMenuItem();
            dockPanelContextMenuStrip = new ContextMenuStrip(components);
            showMainMenuToolStripMenuItem = new ToolStripMenuItem();
            statusStrip = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            pleaseWaitPanel = new Panel();
            pleaseWaitLabel = new Label();
            dockPanel = new DockPanel();
            mainMenuStrip.SuspendLayout();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // mainMenuStrip
            // 
            mainMenuStrip.Items.AddRange(new ToolStripItem[] {
            setupToolStripMenuItem,
            windowsToolStripMenuItem,
            visualizationToolStripMenuItem,
            reportToolStripMenuItem,
            toolsToolStripMenuItem,
            helpToolStripMenuItem});
            mainMenuStrip.Name = "mainMenuStrip";
            mainMenuStrip.Text = "mainMenuStrip";
            // 
            // setupToolStripMenuItem
            // 
            setupToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            optionsToolStripMenuItem,
            toolStripMenuItem3,
            presetsToolStripMenuItem});
            setupToolStripMenuItem.Name = "setupToolStripMenuItem";
            setupToolStripMenuItem.Text = "Setup";
            // 
            // optionsToolStripMenuItem
            // 
            optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            optionsToolStripMenuItem.Text = "Options...";
            optionsToolStripMenuItem.Click += OptionsToolStripMenuItemClick;
            // 
            // presetsToolStripMenuItem
            // 
            presetsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            importToolStripMenuItem,
            exportToolStripMenuItem});
            presetsToolStripMenuItem.Name = "presetsToolStripMenuItem";
            presetsToolStripMenuItem.Text = "Presets";
            // 
            // importToolStripMenuItem
            // 
            importToolStripMenuItem.Name = "importToolStripMenuItem";
            importToolStripMenuItem.Text = "Import";
            // 
            // exportToolStripMenuItem
            // 
            exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            exportToolStripMenuItem.Text = "Export";
            // 
            // windowsToolStripMenuItem
            // 
            windowsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            loggerToolStripMenuItem,
            traceToolStripMenuItem,
            toolStripMenuItem1,
            virtualInterfaceToolStripMenuItem,
            scriptEditorToolStripMenuItem,
            globalVariablesSplitterToolStripMenuItem,
            globalVariablesToolStripMenuItem,
            statusLightToolStripMenuItem,
            layoutSpaceToolStripMenuItem,
            layoutToolStripMenuItem,
            toolStripMenuItem2,
            resetWindowPositionsToolStripMenuItem});
            windowsToolStripMenuItem.Name = "windowsToolStripMenuItem";
            windowsToolStripMenuItem.Text = "Windows";
            // 
            // loggerToolStripMenuItem
            // 
            loggerToolStripMenuItem.Name = "loggerToolStripMenuItem";
            loggerToolStripMenuItem.Text = "Logger";
            // 
            // traceToolStripMenuItem
            // 
            traceToolStripMenuItem.Name = "traceToolStripMenuItem";
            traceToolStripMenuItem.Text = "Trace";
            // 
            // virtualInterfaceToolStripMenuItem
            // 
            virtualInterfaceToolStripMenuItem.Name = "virtualInterfaceToolStripMenuItem";
            virtualInterfaceToolStripMenuItem.Text = "Virtual interface";
            // 
            // scriptEditorToolStripMenuItem
            // 
            scriptEditorToolStripMenuItem.Name = "scriptEditorToolStripMenuItem";
            scriptEditorToolStripMenuItem.Text = "Script editor";
            // 
            // globalVariablesToolStripMenuItem
            // 
            globalVariablesToolStripMenuItem.Name = "globalVariablesToolStripMenuItem";
            globalVariablesToolStripMenuItem.Text = "Global variables";
            // 
            // statusLightToolStripMenuItem
            // 
            statusLightToolStripMenuItem.Name = "statusLightToolStripMenuItem";
            statusLightToolStripMenuItem.Text = "Status light";
            // 
            // layoutToolStripMenuItem
            // 
            layoutToolStripMenuItem.Name = "layoutToolStripMenuItem";
            layoutToolStripMenuItem.Text = "Logic designers";
            // 
            // resetWindowPositionsToolStripMenuItem
            // 
            resetWindowPositionsToolStripMenuItem.Name = "resetWindowPositionsToolStripMenuItem";
            resetWindowPositionsToolStripMenuItem.Text = "Reset window positions";
            resetWindowPositionsToolStripMenuItem.Click += OnResetWindowPositionsClick;
            // 
            // visualizationToolStripMenuItem
            // 
            visualizationToolStripMenuItem.Name = "visualizationToolStripMenuItem";
            visualizationToolStripMenuItem.Text = "Visualization";
            // 
            // reportToolStripMenuItem
            // 
            reportToolStripMenuItem.Name = "reportToolStripMenuItem";
            reportToolStripMenuItem.Text = "Report";
            // 
            // toolsToolStripMenuItem
            // 
            toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            toolsToolStripMenuItem.Text = "Tools";
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            contentToolStripMenuItem,
            interfaceToolStripMenuItem,
            generalHelpToolStripMenuItem});
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Text = "Help";
            // 
            // contentToolStripMenuItem
            // 
            contentToolStripMenuItem.Name = "contentToolStripMenuItem";
            contentToolStripMenuItem.Text = "Help";
            contentToolStripMenuItem.Click += ContentToolStripMenuItemClick;
            // 
            // interfaceToolStripMenuItem
            // 
            interfaceToolStripMenuItem.Name = "interfaceToolStripMenuItem";
            interfaceToolStripMenuItem.Text = "Interface";
            // 
            // generalHelpToolStripMenuItem
            // 
            generalHelpToolStripMenuItem.Name = "generalHelpToolStripMenuItem";
            generalHelpToolStripMenuItem.Text = "General help";
            generalHelpToolStripMenuItem.Click += GeneralHelpToolStripMenuItemClick;
            // 
            // dockPanelContextMenuStrip
            // 
            dockPanelContextMenuStrip.Items.AddRange(new ToolStripItem[] {
            showMainMenuToolStripMenuItem});
            dockPanelContextMenuStrip.Name = "dockPanelContextMenuStrip";
            // 
            // showMainMenuToolStripMenuItem
            // 
            showMainMenuToolStripMenuItem.CheckOnClick = true;
            showMainMenuToolStripMenuItem.Name = "showMainMenuToolStripMenuItem";
            showMainMenuToolStripMenuItem.Text = "Show main menu";
            showMainMenuToolStripMenuItem.Click += ShowMainMenuToolStripMenuItemClick;
            // 
            // statusStrip
            // 
            statusStrip.Items.AddRange(new ToolStripItem[] {
            statusLabel});
            statusStrip.Name = "statusStrip";
            // 
            // statusLabel
            // 
            statusLabel.Name = "statusLabel";
            // 
            // pleaseWaitPanel
            // 
            pleaseWaitPanel.Controls.Add(pleaseWaitLabel);
            pleaseWaitPanel.Dock = DockStyle.Fill;
            pleaseWaitPanel.Name = "pleaseWaitPanel";
            // 
            // pleaseWaitLabel
            // 
            pleaseWaitLabel.Dock = DockStyle.Fill;
            pleaseWaitLabel.Name = "pleaseWaitLabel";
            pleaseWaitLabel.Text = "Please wait...";
            pleaseWaitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dockPanel
            // 
            dockPanel.ContextMenuStrip = dockPanelContextMenuStrip;
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.Name = "dockPanel";
            dockPanel.Visible = false;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1024, 768);
            Controls.Add(dockPanel);
            Controls.Add(pleaseWaitPanel);
            Controls.Add(statusStrip);
            Controls.Add(mainMenuStrip);
            MainMenuStrip = mainMenuStrip;
            Name = "MainForm";
            mainMenuStrip.ResumeLayout(false);
            mainMenuStrip.PerformLayout();
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
