namespace WX_CT200_Console
{
    public partial class NewMainView : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewMainView));
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.comboBoxConnectDeviceKind = new System.Windows.Forms.ComboBox();
            this.labelConnectDevice = new System.Windows.Forms.Label();
            this.labelConnectState = new System.Windows.Forms.Label();
            this.tabFunction = new System.Windows.Forms.TabControl();
            this.tabFunctionSlotMonitor = new System.Windows.Forms.TabPage();
            this.comboBoxSlotMonitorAntennaNum = new System.Windows.Forms.ComboBox();
            this.labelSlotMonitorAntennaNum = new System.Windows.Forms.Label();
            this.tableLayoutPanelSlotMonitorLegend = new System.Windows.Forms.TableLayoutPanel();
            this.labelSlotMonitorLegendTitle1 = new System.Windows.Forms.Label();
            this.labelSlotMonitorLegendContent1 = new System.Windows.Forms.Label();
            this.labelSlotMonitorLegendTitle2 = new System.Windows.Forms.Label();
            this.labelSlotMonitorLegendContent2 = new System.Windows.Forms.Label();
            this.labelSlotMonitorLegendTitle3 = new System.Windows.Forms.Label();
            this.labelSlotMonitorLegendContent3 = new System.Windows.Forms.Label();
            this.tableLayoutPanelSlotMonitor = new System.Windows.Forms.TableLayoutPanel();
            this.buttonSlotMonitorStop = new System.Windows.Forms.Button();
            this.buttonSlotMonitorStart = new System.Windows.Forms.Button();
            this.tabFunctionSpeAna = new System.Windows.Forms.TabPage();
            this.comboBoxSpeAnaAntennaNum = new System.Windows.Forms.ComboBox();
            this.labelSpeAnaAntennaNum = new System.Windows.Forms.Label();
            this.chartSpeAna = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.buttonSpeAnaStop = new System.Windows.Forms.Button();
            this.buttonSpeAnaStart = new System.Windows.Forms.Button();
            this.tabFunctionWalkTest = new System.Windows.Forms.TabPage();
            this.comboBoxWalkTestMicNum = new System.Windows.Forms.ComboBox();
            this.labelWalkTestMicNum = new System.Windows.Forms.Label();
            this.buttonWalkTestDataSave = new System.Windows.Forms.Button();
            this.chartWalkTest = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.buttonWalkTestStop = new System.Windows.Forms.Button();
            this.buttonWalkTestStart = new System.Windows.Forms.Button();
            this.tabFunctionCoax = new System.Windows.Forms.TabPage();
            this.panelCoax = new System.Windows.Forms.Panel();
            this.labelCoaxTransQty = new System.Windows.Forms.Label();
            this.labelCoaxAntenna = new System.Windows.Forms.Label();
            this.tbCoaxQuality8 = new System.Windows.Forms.TextBox();
            this.tbCoaxState8 = new System.Windows.Forms.TextBox();
            this.labelCoaxAntenna8 = new System.Windows.Forms.Label();
            this.buttonTransQltyExec8 = new System.Windows.Forms.Button();
            this.tbCoaxQuality7 = new System.Windows.Forms.TextBox();
            this.tbCoaxState7 = new System.Windows.Forms.TextBox();
            this.labelCoaxAntenna7 = new System.Windows.Forms.Label();
            this.buttonTransQltyExec7 = new System.Windows.Forms.Button();
            this.tbCoaxQuality6 = new System.Windows.Forms.TextBox();
            this.tbCoaxState6 = new System.Windows.Forms.TextBox();
            this.labelCoaxAntenna6 = new System.Windows.Forms.Label();
            this.buttonTransQltyExec6 = new System.Windows.Forms.Button();
            this.tbCoaxQuality5 = new System.Windows.Forms.TextBox();
            this.tbCoaxState5 = new System.Windows.Forms.TextBox();
            this.labelCoaxAntenna5 = new System.Windows.Forms.Label();
            this.buttonTransQltyExec5 = new System.Windows.Forms.Button();
            this.tbCoaxQuality4 = new System.Windows.Forms.TextBox();
            this.tbCoaxState4 = new System.Windows.Forms.TextBox();
            this.labelCoaxAntenna4 = new System.Windows.Forms.Label();
            this.buttonTransQltyExec4 = new System.Windows.Forms.Button();
            this.tbCoaxQuality3 = new System.Windows.Forms.TextBox();
            this.tbCoaxState3 = new System.Windows.Forms.TextBox();
            this.labelCoaxAntenna3 = new System.Windows.Forms.Label();
            this.buttonTransQltyExec3 = new System.Windows.Forms.Button();
            this.tbCoaxQuality2 = new System.Windows.Forms.TextBox();
            this.tbCoaxState2 = new System.Windows.Forms.TextBox();
            this.labelCoaxAntenna2 = new System.Windows.Forms.Label();
            this.buttonTransQltyExec2 = new System.Windows.Forms.Button();
            this.tbCoaxQuality1 = new System.Windows.Forms.TextBox();
            this.tbCoaxState1 = new System.Windows.Forms.TextBox();
            this.labelCoaxAntenna1 = new System.Windows.Forms.Label();
            this.buttonTransQltyExec1 = new System.Windows.Forms.Button();
            this.tabFunctionVersionUp = new System.Windows.Forms.TabPage();
            this.labelVersionInfo = new System.Windows.Forms.Label();
            this.txt_LogMessage = new System.Windows.Forms.TextBox();
            this.groupBoxVersionUp = new System.Windows.Forms.GroupBox();
            this.checkBoxVersionUpEncription = new System.Windows.Forms.CheckBox();
            this.comboBoxVersionUpUnitNum = new System.Windows.Forms.ComboBox();
            this.labelVersionUpUnitNum = new System.Windows.Forms.Label();
            this.comboBoxVersionUpTarget = new System.Windows.Forms.ComboBox();
            this.labelVersionUpTarget = new System.Windows.Forms.Label();
            this.buttonVersionUpExec = new System.Windows.Forms.Button();
            this.buttonVersionUpFileRefer = new System.Windows.Forms.Button();
            this.textBoxVersionUpFile = new System.Windows.Forms.TextBox();
            this.tabFunctionLog = new System.Windows.Forms.TabPage();
            this.groupBoxLogSave = new System.Windows.Forms.GroupBox();
            this.buttonLogSaveExec = new System.Windows.Forms.Button();
            this.buttonLogFileRefer = new System.Windows.Forms.Button();
            this.textBoxLogFile = new System.Windows.Forms.TextBox();
            this.tabFunctionConsole = new System.Windows.Forms.TabPage();
            this.gb_Command = new System.Windows.Forms.GroupBox();
            this.btn_LogSave = new System.Windows.Forms.Button();
            this.btn_Clear = new System.Windows.Forms.Button();
            this.btn_Send = new System.Windows.Forms.Button();
            this.txt_Command = new WX_CT200_Console.TextBoxExt();
            this.txt_LogMessageC = new System.Windows.Forms.TextBox();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.buttonDebug = new System.Windows.Forms.Button();
            this.timer_keepaliveCU = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.tabFunction.SuspendLayout();
            this.tabFunctionSlotMonitor.SuspendLayout();
            this.tableLayoutPanelSlotMonitorLegend.SuspendLayout();
            this.tabFunctionSpeAna.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartSpeAna)).BeginInit();
            this.tabFunctionWalkTest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartWalkTest)).BeginInit();
            this.tabFunctionCoax.SuspendLayout();
            this.tabFunctionVersionUp.SuspendLayout();
            this.groupBoxVersionUp.SuspendLayout();
            this.tabFunctionLog.SuspendLayout();
            this.groupBoxLogSave.SuspendLayout();
            this.tabFunctionConsole.SuspendLayout();
            this.gb_Command.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemHelp});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Text = global::WX_CT200_Console.Properties.Resources.WordID_MenuStrip;
            // 
            // toolStripMenuItemHelp
            // 
            resources.ApplyResources(this.toolStripMenuItemHelp, "toolStripMenuItemHelp");
            this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemVersion});
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            this.toolStripMenuItemHelp.Text = global::WX_CT200_Console.Properties.Resources.WordID_Help;
            // 
            // toolStripMenuItemVersion
            // 
            resources.ApplyResources(this.toolStripMenuItemVersion, "toolStripMenuItemVersion");
            this.toolStripMenuItemVersion.Name = "toolStripMenuItemVersion";
            this.toolStripMenuItemVersion.Text = global::WX_CT200_Console.Properties.Resources.WordID_Version;
            this.toolStripMenuItemVersion.Click += new System.EventHandler(this.toolStripMenuItemVersionInfo_Click);
            // 
            // comboBoxConnectDeviceKind
            // 
            resources.ApplyResources(this.comboBoxConnectDeviceKind, "comboBoxConnectDeviceKind");
            this.comboBoxConnectDeviceKind.FormattingEnabled = true;
            this.comboBoxConnectDeviceKind.Name = "comboBoxConnectDeviceKind";
            this.comboBoxConnectDeviceKind.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnectDeviceKind_SelectedIndexChanged);
            // 
            // labelConnectDevice
            // 
            resources.ApplyResources(this.labelConnectDevice, "labelConnectDevice");
            this.labelConnectDevice.Name = "labelConnectDevice";
            this.labelConnectDevice.Text = global::WX_CT200_Console.Properties.Resources.WordID_ConnectedEquipment;
            // 
            // labelConnectState
            // 
            resources.ApplyResources(this.labelConnectState, "labelConnectState");
            this.labelConnectState.BackColor = System.Drawing.Color.DimGray;
            this.labelConnectState.ForeColor = System.Drawing.Color.White;
            this.labelConnectState.Name = "labelConnectState";
            this.labelConnectState.Text = global::WX_CT200_Console.Properties.Resources.WordID_Label;
            // 
            // tabFunction
            // 
            resources.ApplyResources(this.tabFunction, "tabFunction");
            this.tabFunction.Controls.Add(this.tabFunctionSlotMonitor);
            this.tabFunction.Controls.Add(this.tabFunctionSpeAna);
            this.tabFunction.Controls.Add(this.tabFunctionWalkTest);
            this.tabFunction.Controls.Add(this.tabFunctionCoax);
            this.tabFunction.Controls.Add(this.tabFunctionVersionUp);
            this.tabFunction.Controls.Add(this.tabFunctionLog);
            this.tabFunction.Controls.Add(this.tabFunctionConsole);
            this.tabFunction.Name = "tabFunction";
            this.tabFunction.SelectedIndex = 0;
            this.tabFunction.Selecting +=
            new System.Windows.Forms.TabControlCancelEventHandler(
            this.tabFunction_Selecting);
            this.tabFunction.SelectedIndexChanged += new System.EventHandler(this.tabFunction_SelectedIndexChanged);
            // 
            // tabFunctionSlotMonitor
            // 
            resources.ApplyResources(this.tabFunctionSlotMonitor, "tabFunctionSlotMonitor");
            this.tabFunctionSlotMonitor.BackColor = System.Drawing.Color.FromArgb(29, 29, 31);
            this.tabFunctionSlotMonitor.Controls.Add(this.comboBoxSlotMonitorAntennaNum);
            this.tabFunctionSlotMonitor.Controls.Add(this.labelSlotMonitorAntennaNum);
            this.tabFunctionSlotMonitor.Controls.Add(this.tableLayoutPanelSlotMonitorLegend);
            this.tabFunctionSlotMonitor.Controls.Add(this.tableLayoutPanelSlotMonitor);
            this.tabFunctionSlotMonitor.Controls.Add(this.buttonSlotMonitorStop);
            this.tabFunctionSlotMonitor.Controls.Add(this.buttonSlotMonitorStart);
            this.tabFunctionSlotMonitor.Name = "tabFunctionSlotMonitor";
            this.tabFunctionSlotMonitor.Text = global::WX_CT200_Console.Properties.Resources.WordID_Slot_Monitor;
            // 
            // comboBoxSlotMonitorAntennaNum
            // 
            resources.ApplyResources(this.comboBoxSlotMonitorAntennaNum, "comboBoxSlotMonitorAntennaNum");
            this.comboBoxSlotMonitorAntennaNum.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxSlotMonitorAntennaNum.FormattingEnabled = true;
            this.comboBoxSlotMonitorAntennaNum.Name = "comboBoxSlotMonitorAntennaNum";
            this.comboBoxSlotMonitorAntennaNum.SelectedIndexChanged += new System.EventHandler(this.comboBoxSlotMonitorAntennaNum_SelectedIndexChanged);
            // 
            // labelSlotMonitorAntennaNum
            // 
            resources.ApplyResources(this.labelSlotMonitorAntennaNum, "labelSlotMonitorAntennaNum");
            this.labelSlotMonitorAntennaNum.BackColor = System.Drawing.Color.Transparent;
            this.labelSlotMonitorAntennaNum.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelSlotMonitorAntennaNum.Name = "labelSlotMonitorAntennaNum";
            this.labelSlotMonitorAntennaNum.Text = global::WX_CT200_Console.Properties.Resources.WordID_Select_TargetAntenna;
            // 
            // tableLayoutPanelSlotMonitorLegend
            // 
            resources.ApplyResources(this.tableLayoutPanelSlotMonitorLegend, "tableLayoutPanelSlotMonitorLegend");
            this.tableLayoutPanelSlotMonitorLegend.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelSlotMonitorLegend.Controls.Add(this.labelSlotMonitorLegendTitle1, 0, 0);
            this.tableLayoutPanelSlotMonitorLegend.Controls.Add(this.labelSlotMonitorLegendContent1, 1, 0);
            this.tableLayoutPanelSlotMonitorLegend.Controls.Add(this.labelSlotMonitorLegendTitle2, 0, 1);
            this.tableLayoutPanelSlotMonitorLegend.Controls.Add(this.labelSlotMonitorLegendContent2, 1, 1);
            this.tableLayoutPanelSlotMonitorLegend.Controls.Add(this.labelSlotMonitorLegendTitle3, 0, 2);
            this.tableLayoutPanelSlotMonitorLegend.Controls.Add(this.labelSlotMonitorLegendContent3, 1, 2);
            this.tableLayoutPanelSlotMonitorLegend.Name = "tableLayoutPanelSlotMonitorLegend";
            // 
            // labelSlotMonitorLegendTitle1
            // 
            resources.ApplyResources(this.labelSlotMonitorLegendTitle1, "labelSlotMonitorLegendTitle1");
            this.labelSlotMonitorLegendTitle1.BackColor = System.Drawing.Color.Transparent;
            this.labelSlotMonitorLegendTitle1.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelSlotMonitorLegendTitle1.Name = "labelSlotMonitorLegendTitle1";
            this.labelSlotMonitorLegendTitle1.Text = global::WX_CT200_Console.Properties.Resources.WordID_Label_Blank;
            // 
            // labelSlotMonitorLegendContent1
            // 
            resources.ApplyResources(this.labelSlotMonitorLegendContent1, "labelSlotMonitorLegendContent1");
            this.labelSlotMonitorLegendContent1.BackColor = System.Drawing.Color.Transparent;
            this.labelSlotMonitorLegendContent1.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelSlotMonitorLegendContent1.Name = "labelSlotMonitorLegendContent1";
            this.labelSlotMonitorLegendContent1.Text = global::WX_CT200_Console.Properties.Resources.WordID_Label_Unused;
            // 
            // labelSlotMonitorLegendTitle2
            // 
            resources.ApplyResources(this.labelSlotMonitorLegendTitle2, "labelSlotMonitorLegendTitle2");
            this.labelSlotMonitorLegendTitle2.BackColor = System.Drawing.Color.Transparent;
            this.labelSlotMonitorLegendTitle2.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelSlotMonitorLegendTitle2.Name = "labelSlotMonitorLegendTitle2";
            this.labelSlotMonitorLegendTitle2.Text = global::WX_CT200_Console.Properties.Resources.WordID_Used;
            // 
            // labelSlotMonitorLegendContent2
            // 
            resources.ApplyResources(this.labelSlotMonitorLegendContent2, "labelSlotMonitorLegendContent2");
            this.labelSlotMonitorLegendContent2.BackColor = System.Drawing.Color.Transparent;
            this.labelSlotMonitorLegendContent2.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelSlotMonitorLegendContent2.Name = "labelSlotMonitorLegendContent2";
            this.labelSlotMonitorLegendContent2.Text = global::WX_CT200_Console.Properties.Resources.WordID_Label_Used;
            // 
            // labelSlotMonitorLegendTitle3
            // 
            resources.ApplyResources(this.labelSlotMonitorLegendTitle3, "labelSlotMonitorLegendTitle3");
            this.labelSlotMonitorLegendTitle3.BackColor = System.Drawing.Color.Transparent;
            this.labelSlotMonitorLegendTitle3.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelSlotMonitorLegendTitle3.Name = "labelSlotMonitorLegendTitle3";
            this.labelSlotMonitorLegendTitle3.Text = global::WX_CT200_Console.Properties.Resources.WordID_PHS;
            // 
            // labelSlotMonitorLegendContent3
            // 
            resources.ApplyResources(this.labelSlotMonitorLegendContent3, "labelSlotMonitorLegendContent3");
            this.labelSlotMonitorLegendContent3.BackColor = System.Drawing.Color.Transparent;
            this.labelSlotMonitorLegendContent3.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelSlotMonitorLegendContent3.Name = "labelSlotMonitorLegendContent3";
            this.labelSlotMonitorLegendContent3.Text = global::WX_CT200_Console.Properties.Resources.WordID_Label_PHS;
            // 
            // tableLayoutPanelSlotMonitor
            // 
            resources.ApplyResources(this.tableLayoutPanelSlotMonitor, "tableLayoutPanelSlotMonitor");
            this.tableLayoutPanelSlotMonitor.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanelSlotMonitor.Name = "tableLayoutPanelSlotMonitor";
            // 
            // buttonSlotMonitorStop
            // 
            resources.ApplyResources(this.buttonSlotMonitorStop, "buttonSlotMonitorStop");
            this.buttonSlotMonitorStop.BackColor = System.Drawing.Color.FromArgb(70, 70, 71);
            this.buttonSlotMonitorStop.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonSlotMonitorStop.ForeColor = System.Drawing.Color.FromArgb(189, 198, 208);
            this.buttonSlotMonitorStop.Name = "buttonSlotMonitorStop";
            this.buttonSlotMonitorStop.Text = global::WX_CT200_Console.Properties.Resources.WordID_Stop;
            this.buttonSlotMonitorStop.UseVisualStyleBackColor = false;
            this.buttonSlotMonitorStop.Click += new System.EventHandler(this.buttonSlotMonitorStop_Click);
            // 
            // buttonSlotMonitorStart
            // 
            resources.ApplyResources(this.buttonSlotMonitorStart, "buttonSlotMonitorStart");
            this.buttonSlotMonitorStart.BackColor = System.Drawing.Color.FromArgb(70, 70, 71);
            this.buttonSlotMonitorStart.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonSlotMonitorStart.ForeColor = System.Drawing.Color.FromArgb(189, 198, 208);
            this.buttonSlotMonitorStart.Name = "buttonSlotMonitorStart";
            this.buttonSlotMonitorStart.Text = global::WX_CT200_Console.Properties.Resources.WordID_Start;
            this.buttonSlotMonitorStart.UseVisualStyleBackColor = false;
            this.buttonSlotMonitorStart.Click += new System.EventHandler(this.buttonSlotMonitorStart_Click);
            // 
            // tabFunctionSpeAna
            // 
            resources.ApplyResources(this.tabFunctionSpeAna, "tabFunctionSpeAna");
            this.tabFunctionSpeAna.BackColor = System.Drawing.Color.FromArgb(29, 29, 31);
            this.tabFunctionSpeAna.Controls.Add(this.comboBoxSpeAnaAntennaNum);
            this.tabFunctionSpeAna.Controls.Add(this.labelSpeAnaAntennaNum);
            this.tabFunctionSpeAna.Controls.Add(this.chartSpeAna);
            this.tabFunctionSpeAna.Controls.Add(this.buttonSpeAnaStop);
            this.tabFunctionSpeAna.Controls.Add(this.buttonSpeAnaStart);
            this.tabFunctionSpeAna.Name = "tabFunctionSpeAna";
            this.tabFunctionSpeAna.Text = global::WX_CT200_Console.Properties.Resources.WordID_SimpleSpectrumAnalyzer;
            // 
            // comboBoxSpeAnaAntennaNum
            // 
            resources.ApplyResources(this.comboBoxSpeAnaAntennaNum, "comboBoxSpeAnaAntennaNum");
            this.comboBoxSpeAnaAntennaNum.FormattingEnabled = true;
            this.comboBoxSpeAnaAntennaNum.Name = "comboBoxSpeAnaAntennaNum";
            this.comboBoxSpeAnaAntennaNum.SelectedIndexChanged += new System.EventHandler(this.comboBoxSpeAnaAntennaNum_SelectedIndexChanged);
            // 
            // labelSpeAnaAntennaNum
            // 
            resources.ApplyResources(this.labelSpeAnaAntennaNum, "labelSpeAnaAntennaNum");
            this.labelSpeAnaAntennaNum.BackColor = System.Drawing.Color.Transparent;
            this.labelSpeAnaAntennaNum.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelSpeAnaAntennaNum.Name = "labelSpeAnaAntennaNum";
            this.labelSpeAnaAntennaNum.Text = global::WX_CT200_Console.Properties.Resources.WordID_Select_TargetAntenna;
            // 
            // chartSpeAna
            // 
            resources.ApplyResources(this.chartSpeAna, "chartSpeAna");
            chartArea1.Name = "ChartArea1";
            this.chartSpeAna.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.chartSpeAna.Legends.Add(legend1);
            this.chartSpeAna.Name = "chartSpeAna";
            series1.ChartArea = "ChartArea1";
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chartSpeAna.Series.Add(series1);
            this.chartSpeAna.Text = global::WX_CT200_Console.Properties.Resources.WordID_Chart1;
            // 
            // buttonSpeAnaStop
            // 
            resources.ApplyResources(this.buttonSpeAnaStop, "buttonSpeAnaStop");
            this.buttonSpeAnaStop.BackColor = System.Drawing.Color.FromArgb(70, 70, 71);
            this.buttonSpeAnaStop.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonSpeAnaStop.ForeColor = System.Drawing.Color.FromArgb(189, 198, 208);
            this.buttonSpeAnaStop.Name = "buttonSpeAnaStop";
            this.buttonSpeAnaStop.Text = global::WX_CT200_Console.Properties.Resources.WordID_Stop;
            this.buttonSpeAnaStop.UseVisualStyleBackColor = false;
            this.buttonSpeAnaStop.Click += new System.EventHandler(this.buttonSpeAnaStop_Click);
            // 
            // buttonSpeAnaStart
            // 
            resources.ApplyResources(this.buttonSpeAnaStart, "buttonSpeAnaStart");
            this.buttonSpeAnaStart.BackColor = System.Drawing.Color.FromArgb(70, 70, 71);
            this.buttonSpeAnaStart.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonSpeAnaStart.ForeColor = System.Drawing.Color.FromArgb(189, 198, 208);
            this.buttonSpeAnaStart.Name = "buttonSpeAnaStart";
            this.buttonSpeAnaStart.Text = global::WX_CT200_Console.Properties.Resources.WordID_Start;
            this.buttonSpeAnaStart.UseVisualStyleBackColor = false;
            this.buttonSpeAnaStart.Click += new System.EventHandler(this.buttonSpeAnaStart_Click);
            // 
            // tabFunctionWalkTest
            // 
            resources.ApplyResources(this.tabFunctionWalkTest, "tabFunctionWalkTest");
            this.tabFunctionWalkTest.BackColor = System.Drawing.Color.FromArgb(29, 29, 31);
            this.tabFunctionWalkTest.Controls.Add(this.comboBoxWalkTestMicNum);
            this.tabFunctionWalkTest.Controls.Add(this.labelWalkTestMicNum);
            this.tabFunctionWalkTest.Controls.Add(this.buttonWalkTestDataSave);
            this.tabFunctionWalkTest.Controls.Add(this.chartWalkTest);
            this.tabFunctionWalkTest.Controls.Add(this.buttonWalkTestStop);
            this.tabFunctionWalkTest.Controls.Add(this.buttonWalkTestStart);
            this.tabFunctionWalkTest.Name = "tabFunctionWalkTest";
            this.tabFunctionWalkTest.Text = global::WX_CT200_Console.Properties.Resources.WordID_WalkTest;
            // 
            // comboBoxWalkTestMicNum
            // 
            resources.ApplyResources(this.comboBoxWalkTestMicNum, "comboBoxWalkTestMicNum");
            this.comboBoxWalkTestMicNum.FormattingEnabled = true;
            this.comboBoxWalkTestMicNum.Name = "comboBoxWalkTestMicNum";
            this.comboBoxWalkTestMicNum.SelectedIndexChanged += new System.EventHandler(this.comboBoxWalkTestMicNum_SelectedIndexChanged);
            // 
            // labelWalkTestMicNum
            // 
            resources.ApplyResources(this.labelWalkTestMicNum, "labelWalkTestMicNum");
            this.labelWalkTestMicNum.BackColor = System.Drawing.Color.Transparent;
            this.labelWalkTestMicNum.ForeColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.labelWalkTestMicNum.Name = "labelWalkTestMicNum";
            this.labelWalkTestMicNum.Text = global::WX_CT200_Console.Properties.Resources.WordID_Select_TargetMic;
            // 
            // buttonWalkTestDataSave
            // 
            resources.ApplyResources(this.buttonWalkTestDataSave, "buttonWalkTestDataSave");
            this.buttonWalkTestDataSave.BackColor = System.Drawing.Color.FromArgb(70, 70, 71);
            this.buttonWalkTestDataSave.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonWalkTestDataSave.ForeColor = System.Drawing.Color.FromArgb(189, 198, 208);
            this.buttonWalkTestDataSave.Name = "buttonWalkTestDataSave";
            this.buttonWalkTestDataSave.Text = global::WX_CT200_Console.Properties.Resources.WordID_Save;
            this.buttonWalkTestDataSave.UseVisualStyleBackColor = false;
            this.buttonWalkTestDataSave.Click += new System.EventHandler(this.buttonWalkTestDataSave_Click);
            // 
            // chartWalkTest
            // 
            resources.ApplyResources(this.chartWalkTest, "chartWalkTest");
            chartArea2.Name = "ChartArea1";
            this.chartWalkTest.ChartAreas.Add(chartArea2);
            legend2.Name = "Legend1";
            this.chartWalkTest.Legends.Add(legend2);
            this.chartWalkTest.Name = "chartWalkTest";
            series2.ChartArea = "ChartArea1";
            series2.Legend = "Legend1";
            series2.Name = "Series1";
            this.chartWalkTest.Series.Add(series2);
            this.chartWalkTest.Text = global::WX_CT200_Console.Properties.Resources.WordID_Chart2;
            // 
            // buttonWalkTestStop
            // 
            resources.ApplyResources(this.buttonWalkTestStop, "buttonWalkTestStop");
            this.buttonWalkTestStop.BackColor = System.Drawing.Color.FromArgb(70, 70, 71);
            this.buttonWalkTestStop.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonWalkTestStop.ForeColor = System.Drawing.Color.FromArgb(189, 198, 208);
            this.buttonWalkTestStop.Name = "buttonWalkTestStop";
            this.buttonWalkTestStop.Text = global::WX_CT200_Console.Properties.Resources.WordID_Stop;
            this.buttonWalkTestStop.UseVisualStyleBackColor = false;
            this.buttonWalkTestStop.Click += new System.EventHandler(this.buttonWalkTestStop_Click);
            // 
            // buttonWalkTestStart
            // 
            resources.ApplyResources(this.buttonWalkTestStart, "buttonWalkTestStart");
            this.buttonWalkTestStart.BackColor = System.Drawing.Color.FromArgb(70, 70, 71);
            this.buttonWalkTestStart.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonWalkTestStart.ForeColor = System.Drawing.Color.FromArgb(189, 198, 208);
            this.buttonWalkTestStart.Name = "buttonWalkTestStart";
            this.buttonWalkTestStart.Text = global::WX_CT200_Console.Properties.Resources.WordID_Start;
            this.buttonWalkTestStart.UseVisualStyleBackColor = false;
            this.buttonWalkTestStart.Click += new System.EventHandler(this.buttonWalkTestStart_Click);
            // 
            // tabFunctionCoax
            // 
            resources.ApplyResources(this.tabFunctionCoax, "tabFunctionCoax");
            this.tabFunctionCoax.BackColor = System.Drawing.SystemColors.Control;
            this.tabFunctionCoax.Controls.Add(this.panelCoax);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxTransQty);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxQuality8);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxState8);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna8);
            this.tabFunctionCoax.Controls.Add(this.buttonTransQltyExec8);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxQuality7);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxState7);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna7);
            this.tabFunctionCoax.Controls.Add(this.buttonTransQltyExec7);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxQuality6);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxState6);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna6);
            this.tabFunctionCoax.Controls.Add(this.buttonTransQltyExec6);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxQuality5);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxState5);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna5);
            this.tabFunctionCoax.Controls.Add(this.buttonTransQltyExec5);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxQuality4);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxState4);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna4);
            this.tabFunctionCoax.Controls.Add(this.buttonTransQltyExec4);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxQuality3);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxState3);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna3);
            this.tabFunctionCoax.Controls.Add(this.buttonTransQltyExec3);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxQuality2);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxState2);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna2);
            this.tabFunctionCoax.Controls.Add(this.buttonTransQltyExec2);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxQuality1);
            this.tabFunctionCoax.Controls.Add(this.tbCoaxState1);
            this.tabFunctionCoax.Controls.Add(this.labelCoaxAntenna1);
            this.tabFunctionCoax.Controls.Add(this.buttonTransQltyExec1);
            this.tabFunctionCoax.Name = "tabFunctionCoax";
            this.tabFunctionCoax.Text = global::WX_CT200_Console.Properties.Resources.WordID_Tab_Coax;
            // 
            // panelCoax
            // 
            resources.ApplyResources(this.panelCoax, "panelCoax");
            this.panelCoax.Name = "panelCoax";
            // 
            // labelCoaxTransQty
            // 
            resources.ApplyResources(this.labelCoaxTransQty, "labelCoaxTransQty");
            this.labelCoaxTransQty.Name = "labelCoaxTransQty";
            this.labelCoaxTransQty.Text = global::WX_CT200_Console.Properties.Resources.WordID_Coax_TransQty;
            // 
            // labelCoaxAntenna
            // 
            resources.ApplyResources(this.labelCoaxAntenna, "labelCoaxAntenna");
            this.labelCoaxAntenna.Name = "labelCoaxAntenna";
            this.labelCoaxAntenna.Text = global::WX_CT200_Console.Properties.Resources.WordID_Coax_Antenna;
            // 
            // tbCoaxQuality8
            // 
            resources.ApplyResources(this.tbCoaxQuality8, "tbCoaxQuality8");
            this.tbCoaxQuality8.Name = "tbCoaxQuality8";
            this.tbCoaxQuality8.ReadOnly = true;
            // 
            // tbCoaxState8
            // 
            resources.ApplyResources(this.tbCoaxState8, "tbCoaxState8");
            this.tbCoaxState8.Name = "tbCoaxState8";
            this.tbCoaxState8.ReadOnly = true;
            // 
            // labelCoaxAntenna8
            // 
            resources.ApplyResources(this.labelCoaxAntenna8, "labelCoaxAntenna8");
            this.labelCoaxAntenna8.Name = "labelCoaxAntenna8";
            this.labelCoaxAntenna8.Text = global::WX_CT200_Console.Properties.Resources.wID_1013;
            // 
            // buttonTransQltyExec8
            // 
            resources.ApplyResources(this.buttonTransQltyExec8, "buttonTransQltyExec8");
            this.buttonTransQltyExec8.Name = "buttonTransQltyExec8";
            this.buttonTransQltyExec8.Text = global::WX_CT200_Console.Properties.Resources.WordID_Update;
            this.buttonTransQltyExec8.UseVisualStyleBackColor = true;
            this.buttonTransQltyExec8.Click += new System.EventHandler(this.buttonTransQltyExec8_Click);
            // 
            // tbCoaxQuality7
            // 
            resources.ApplyResources(this.tbCoaxQuality7, "tbCoaxQuality7");
            this.tbCoaxQuality7.Name = "tbCoaxQuality7";
            this.tbCoaxQuality7.ReadOnly = true;
            // 
            // tbCoaxState7
            // 
            resources.ApplyResources(this.tbCoaxState7, "tbCoaxState7");
            this.tbCoaxState7.Name = "tbCoaxState7";
            this.tbCoaxState7.ReadOnly = true;
            // 
            // labelCoaxAntenna7
            // 
            resources.ApplyResources(this.labelCoaxAntenna7, "labelCoaxAntenna7");
            this.labelCoaxAntenna7.Name = "labelCoaxAntenna7";
            this.labelCoaxAntenna7.Text = global::WX_CT200_Console.Properties.Resources.wID_1012;
            // 
            // buttonTransQltyExec7
            // 
            resources.ApplyResources(this.buttonTransQltyExec7, "buttonTransQltyExec7");
            this.buttonTransQltyExec7.Name = "buttonTransQltyExec7";
            this.buttonTransQltyExec7.Text = global::WX_CT200_Console.Properties.Resources.WordID_Update;
            this.buttonTransQltyExec7.UseVisualStyleBackColor = true;
            this.buttonTransQltyExec7.Click += new System.EventHandler(this.buttonTransQltyExec7_Click);
            // 
            // tbCoaxQuality6
            // 
            resources.ApplyResources(this.tbCoaxQuality6, "tbCoaxQuality6");
            this.tbCoaxQuality6.Name = "tbCoaxQuality6";
            this.tbCoaxQuality6.ReadOnly = true;
            // 
            // tbCoaxState6
            // 
            resources.ApplyResources(this.tbCoaxState6, "tbCoaxState6");
            this.tbCoaxState6.Name = "tbCoaxState6";
            this.tbCoaxState6.ReadOnly = true;
            // 
            // labelCoaxAntenna6
            // 
            resources.ApplyResources(this.labelCoaxAntenna6, "labelCoaxAntenna6");
            this.labelCoaxAntenna6.Name = "labelCoaxAntenna6";
            this.labelCoaxAntenna6.Text = global::WX_CT200_Console.Properties.Resources.wID_1011;
            // 
            // buttonTransQltyExec6
            // 
            resources.ApplyResources(this.buttonTransQltyExec6, "buttonTransQltyExec6");
            this.buttonTransQltyExec6.Name = "buttonTransQltyExec6";
            this.buttonTransQltyExec6.Text = global::WX_CT200_Console.Properties.Resources.WordID_Update;
            this.buttonTransQltyExec6.UseVisualStyleBackColor = true;
            this.buttonTransQltyExec6.Click += new System.EventHandler(this.buttonTransQltyExec6_Click);
            // 
            // tbCoaxQuality5
            // 
            resources.ApplyResources(this.tbCoaxQuality5, "tbCoaxQuality5");
            this.tbCoaxQuality5.Name = "tbCoaxQuality5";
            this.tbCoaxQuality5.ReadOnly = true;
            // 
            // tbCoaxState5
            // 
            resources.ApplyResources(this.tbCoaxState5, "tbCoaxState5");
            this.tbCoaxState5.Name = "tbCoaxState5";
            this.tbCoaxState5.ReadOnly = true;
            // 
            // labelCoaxAntenna5
            // 
            resources.ApplyResources(this.labelCoaxAntenna5, "labelCoaxAntenna5");
            this.labelCoaxAntenna5.Name = "labelCoaxAntenna5";
            this.labelCoaxAntenna5.Text = global::WX_CT200_Console.Properties.Resources.wID_1010;
            // 
            // buttonTransQltyExec5
            // 
            resources.ApplyResources(this.buttonTransQltyExec5, "buttonTransQltyExec5");
            this.buttonTransQltyExec5.Name = "buttonTransQltyExec5";
            this.buttonTransQltyExec5.Text = global::WX_CT200_Console.Properties.Resources.WordID_Update;
            this.buttonTransQltyExec5.UseVisualStyleBackColor = true;
            this.buttonTransQltyExec5.Click += new System.EventHandler(this.buttonTransQltyExec5_Click);
            // 
            // tbCoaxQuality4
            // 
            resources.ApplyResources(this.tbCoaxQuality4, "tbCoaxQuality4");
            this.tbCoaxQuality4.Name = "tbCoaxQuality4";
            this.tbCoaxQuality4.ReadOnly = true;
            // 
            // tbCoaxState4
            // 
            resources.ApplyResources(this.tbCoaxState4, "tbCoaxState4");
            this.tbCoaxState4.Name = "tbCoaxState4";
            this.tbCoaxState4.ReadOnly = true;
            // 
            // labelCoaxAntenna4
            // 
            resources.ApplyResources(this.labelCoaxAntenna4, "labelCoaxAntenna4");
            this.labelCoaxAntenna4.Name = "labelCoaxAntenna4";
            this.labelCoaxAntenna4.Text = global::WX_CT200_Console.Properties.Resources.wID_1009;
            // 
            // buttonTransQltyExec4
            // 
            resources.ApplyResources(this.buttonTransQltyExec4, "buttonTransQltyExec4");
            this.buttonTransQltyExec4.Name = "buttonTransQltyExec4";
            this.buttonTransQltyExec4.Text = global::WX_CT200_Console.Properties.Resources.WordID_Update;
            this.buttonTransQltyExec4.UseVisualStyleBackColor = true;
            this.buttonTransQltyExec4.Click += new System.EventHandler(this.buttonTransQltyExec4_Click);
            // 
            // tbCoaxQuality3
            // 
            resources.ApplyResources(this.tbCoaxQuality3, "tbCoaxQuality3");
            this.tbCoaxQuality3.Name = "tbCoaxQuality3";
            this.tbCoaxQuality3.ReadOnly = true;
            // 
            // tbCoaxState3
            // 
            resources.ApplyResources(this.tbCoaxState3, "tbCoaxState3");
            this.tbCoaxState3.Name = "tbCoaxState3";
            this.tbCoaxState3.ReadOnly = true;
            // 
            // labelCoaxAntenna3
            // 
            resources.ApplyResources(this.labelCoaxAntenna3, "labelCoaxAntenna3");
            this.labelCoaxAntenna3.Name = "labelCoaxAntenna3";
            this.labelCoaxAntenna3.Text = global::WX_CT200_Console.Properties.Resources.wID_1008;
            // 
            // buttonTransQltyExec3
            // 
            resources.ApplyResources(this.buttonTransQltyExec3, "buttonTransQltyExec3");
            this.buttonTransQltyExec3.Name = "buttonTransQltyExec3";
            this.buttonTransQltyExec3.Text = global::WX_CT200_Console.Properties.Resources.WordID_Update;
            this.buttonTransQltyExec3.UseVisualStyleBackColor = true;
            this.buttonTransQltyExec3.Click += new System.EventHandler(this.buttonTransQltyExec3_Click);
            // 
            // tbCoaxQuality2
            // 
            resources.ApplyResources(this.tbCoaxQuality2, "tbCoaxQuality2");
            this.tbCoaxQuality2.Name = "tbCoaxQuality2";
            this.tbCoaxQuality2.ReadOnly = true;
            // 
            // tbCoaxState2
            // 
            resources.ApplyResources(this.tbCoaxState2, "tbCoaxState2");
            this.tbCoaxState2.Name = "tbCoaxState2";
            this.tbCoaxState2.ReadOnly = true;
            // 
            // labelCoaxAntenna2
            // 
            resources.ApplyResources(this.labelCoaxAntenna2, "labelCoaxAntenna2");
            this.labelCoaxAntenna2.Name = "labelCoaxAntenna2";
            this.labelCoaxAntenna2.Text = global::WX_CT200_Console.Properties.Resources.wID_1007;
            // 
            // buttonTransQltyExec2
            // 
            resources.ApplyResources(this.buttonTransQltyExec2, "buttonTransQltyExec2");
            this.buttonTransQltyExec2.Name = "buttonTransQltyExec2";
            this.buttonTransQltyExec2.Text = global::WX_CT200_Console.Properties.Resources.WordID_Update;
            this.buttonTransQltyExec2.UseVisualStyleBackColor = true;
            this.buttonTransQltyExec2.Click += new System.EventHandler(this.buttonTransQltyExec2_Click);
            // 
            // tbCoaxQuality1
            // 
            resources.ApplyResources(this.tbCoaxQuality1, "tbCoaxQuality1");
            this.tbCoaxQuality1.Name = "tbCoaxQuality1";
            this.tbCoaxQuality1.ReadOnly = true;
            // 
            // tbCoaxState1
            // 
            resources.ApplyResources(this.tbCoaxState1, "tbCoaxState1");
            this.tbCoaxState1.Name = "tbCoaxState1";
            this.tbCoaxState1.ReadOnly = true;
            // 
            // labelCoaxAntenna1
            // 
            resources.ApplyResources(this.labelCoaxAntenna1, "labelCoaxAntenna1");
            this.labelCoaxAntenna1.Name = "labelCoaxAntenna1";
            this.labelCoaxAntenna1.Text = global::WX_CT200_Console.Properties.Resources.wID_1006;
            // 
            // buttonTransQltyExec1
            // 
            resources.ApplyResources(this.buttonTransQltyExec1, "buttonTransQltyExec1");
            this.buttonTransQltyExec1.Name = "buttonTransQltyExec1";
            this.buttonTransQltyExec1.Text = global::WX_CT200_Console.Properties.Resources.WordID_Update;
            this.buttonTransQltyExec1.UseVisualStyleBackColor = true;
            this.buttonTransQltyExec1.Click += new System.EventHandler(this.buttonTransQltyExec1_Click);
            // 
            // tabFunctionVersionUp
            // 
            resources.ApplyResources(this.tabFunctionVersionUp, "tabFunctionVersionUp");
            this.tabFunctionVersionUp.BackColor = System.Drawing.SystemColors.Control;
            this.tabFunctionVersionUp.Controls.Add(this.labelVersionInfo);
            this.tabFunctionVersionUp.Controls.Add(this.txt_LogMessage);
            this.tabFunctionVersionUp.Controls.Add(this.groupBoxVersionUp);
            this.tabFunctionVersionUp.Name = "tabFunctionVersionUp";
            this.tabFunctionVersionUp.Text = global::WX_CT200_Console.Properties.Resources.WordID_VersionUp_New;
            // 
            // labelVersionInfo
            // 
            resources.ApplyResources(this.labelVersionInfo, "labelVersionInfo");
            this.labelVersionInfo.Name = "labelVersionInfo";
            this.labelVersionInfo.Text = global::WX_CT200_Console.Properties.Resources.WordID_TargetDeviceVerInfo;
            // 
            // txt_LogMessage
            // 
            resources.ApplyResources(this.txt_LogMessage, "txt_LogMessage");
            this.txt_LogMessage.BackColor = System.Drawing.SystemColors.Control;
            this.txt_LogMessage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txt_LogMessage.Name = "txt_LogMessage";
            this.txt_LogMessage.ReadOnly = true;
            // 
            // groupBoxVersionUp
            // 
            resources.ApplyResources(this.groupBoxVersionUp, "groupBoxVersionUp");
            this.groupBoxVersionUp.Controls.Add(this.checkBoxVersionUpEncription);
            this.groupBoxVersionUp.Controls.Add(this.comboBoxVersionUpUnitNum);
            this.groupBoxVersionUp.Controls.Add(this.labelVersionUpUnitNum);
            this.groupBoxVersionUp.Controls.Add(this.comboBoxVersionUpTarget);
            this.groupBoxVersionUp.Controls.Add(this.labelVersionUpTarget);
            this.groupBoxVersionUp.Controls.Add(this.buttonVersionUpExec);
            this.groupBoxVersionUp.Controls.Add(this.buttonVersionUpFileRefer);
            this.groupBoxVersionUp.Controls.Add(this.textBoxVersionUpFile);
            this.groupBoxVersionUp.Name = "groupBoxVersionUp";
            this.groupBoxVersionUp.TabStop = false;
            this.groupBoxVersionUp.Text = global::WX_CT200_Console.Properties.Resources.WordID_VersionUp_New;
            // 
            // checkBoxVersionUpEncription
            // 
            resources.ApplyResources(this.checkBoxVersionUpEncription, "checkBoxVersionUpEncription");
            this.checkBoxVersionUpEncription.Checked = true;
            this.checkBoxVersionUpEncription.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVersionUpEncription.Name = "checkBoxVersionUpEncription";
            this.checkBoxVersionUpEncription.Text = global::WX_CT200_Console.Properties.Resources.WordID_EncryptedFile;
            this.checkBoxVersionUpEncription.UseVisualStyleBackColor = true;
            // 
            // comboBoxVersionUpUnitNum
            // 
            resources.ApplyResources(this.comboBoxVersionUpUnitNum, "comboBoxVersionUpUnitNum");
            this.comboBoxVersionUpUnitNum.FormattingEnabled = true;
            this.comboBoxVersionUpUnitNum.Name = "comboBoxVersionUpUnitNum";
            this.comboBoxVersionUpUnitNum.SelectedIndexChanged += new System.EventHandler(this.comboBoxVersionUpUnitNum_SelectedIndexChanged);
            // 
            // labelVersionUpUnitNum
            // 
            resources.ApplyResources(this.labelVersionUpUnitNum, "labelVersionUpUnitNum");
            this.labelVersionUpUnitNum.Name = "labelVersionUpUnitNum";
            this.labelVersionUpUnitNum.Text = global::WX_CT200_Console.Properties.Resources.WordID_TargetUnit;
            // 
            // comboBoxVersionUpTarget
            // 
            resources.ApplyResources(this.comboBoxVersionUpTarget, "comboBoxVersionUpTarget");
            this.comboBoxVersionUpTarget.FormattingEnabled = true;
            this.comboBoxVersionUpTarget.Name = "comboBoxVersionUpTarget";
            this.comboBoxVersionUpTarget.SelectedIndexChanged += new System.EventHandler(this.comboBoxVersionUpTarget_SelectedIndexChanged);
            // 
            // labelVersionUpTarget
            // 
            resources.ApplyResources(this.labelVersionUpTarget, "labelVersionUpTarget");
            this.labelVersionUpTarget.Name = "labelVersionUpTarget";
            this.labelVersionUpTarget.Text = global::WX_CT200_Console.Properties.Resources.WordID_SelectTarget;
            // 
            // buttonVersionUpExec
            // 
            resources.ApplyResources(this.buttonVersionUpExec, "buttonVersionUpExec");
            this.buttonVersionUpExec.Name = "buttonVersionUpExec";
            this.buttonVersionUpExec.Text = global::WX_CT200_Console.Properties.Resources.WordID_Exec;
            this.buttonVersionUpExec.UseVisualStyleBackColor = true;
            this.buttonVersionUpExec.Click += new System.EventHandler(this.buttonVersionUpExec_Click);
            // 
            // buttonVersionUpFileRefer
            // 
            resources.ApplyResources(this.buttonVersionUpFileRefer, "buttonVersionUpFileRefer");
            this.buttonVersionUpFileRefer.Name = "buttonVersionUpFileRefer";
            this.buttonVersionUpFileRefer.Text = global::WX_CT200_Console.Properties.Resources.WordID_Refer;
            this.buttonVersionUpFileRefer.UseVisualStyleBackColor = true;
            this.buttonVersionUpFileRefer.Click += new System.EventHandler(this.buttonVersionUpFileRefer_Click);
            // 
            // textBoxVersionUpFile
            // 
            resources.ApplyResources(this.textBoxVersionUpFile, "textBoxVersionUpFile");
            this.textBoxVersionUpFile.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxVersionUpFile.Name = "textBoxVersionUpFile";
            this.textBoxVersionUpFile.ReadOnly = true;
            // 
            // tabFunctionLog
            // 
            resources.ApplyResources(this.tabFunctionLog, "tabFunctionLog");
            this.tabFunctionLog.BackColor = System.Drawing.SystemColors.Control;
            this.tabFunctionLog.Controls.Add(this.groupBoxLogSave);
            this.tabFunctionLog.Name = "tabFunctionLog";
            this.tabFunctionLog.Text = global::WX_CT200_Console.Properties.Resources.WordID_Log;
            // 
            // groupBoxLogSave
            // 
            resources.ApplyResources(this.groupBoxLogSave, "groupBoxLogSave");
            this.groupBoxLogSave.Controls.Add(this.buttonLogSaveExec);
            this.groupBoxLogSave.Controls.Add(this.buttonLogFileRefer);
            this.groupBoxLogSave.Controls.Add(this.textBoxLogFile);
            this.groupBoxLogSave.Name = "groupBoxLogSave";
            this.groupBoxLogSave.TabStop = false;
            this.groupBoxLogSave.Text = global::WX_CT200_Console.Properties.Resources.WordID_SaveFile;
            // 
            // buttonLogSaveExec
            // 
            resources.ApplyResources(this.buttonLogSaveExec, "buttonLogSaveExec");
            this.buttonLogSaveExec.Name = "buttonLogSaveExec";
            this.buttonLogSaveExec.Text = global::WX_CT200_Console.Properties.Resources.WordID_Exec;
            this.buttonLogSaveExec.UseVisualStyleBackColor = true;
            this.buttonLogSaveExec.Click += new System.EventHandler(this.buttonLogSaveExec_Click);
            // 
            // buttonLogFileRefer
            // 
            resources.ApplyResources(this.buttonLogFileRefer, "buttonLogFileRefer");
            this.buttonLogFileRefer.Name = "buttonLogFileRefer";
            this.buttonLogFileRefer.Text = global::WX_CT200_Console.Properties.Resources.WordID_Refer;
            this.buttonLogFileRefer.UseVisualStyleBackColor = true;
            this.buttonLogFileRefer.Click += new System.EventHandler(this.buttonLogFileRefer_Click);
            // 
            // textBoxLogFile
            // 
            resources.ApplyResources(this.textBoxLogFile, "textBoxLogFile");
            this.textBoxLogFile.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxLogFile.Name = "textBoxLogFile";
            this.textBoxLogFile.ReadOnly = true;
            // 
            // tabFunctionConsole
            // 
            resources.ApplyResources(this.tabFunctionConsole, "tabFunctionConsole");
            this.tabFunctionConsole.BackColor = System.Drawing.SystemColors.Control;
            this.tabFunctionConsole.Controls.Add(this.gb_Command);
            this.tabFunctionConsole.Name = "tabFunctionConsole";
            this.tabFunctionConsole.Text = global::WX_CT200_Console.Properties.Resources.WordID_Console;
            // 
            // gb_Command
            // 
            resources.ApplyResources(this.gb_Command, "gb_Command");
            this.gb_Command.Controls.Add(this.btn_LogSave);
            this.gb_Command.Controls.Add(this.btn_Clear);
            this.gb_Command.Controls.Add(this.btn_Send);
            this.gb_Command.Controls.Add(this.txt_Command);
            this.gb_Command.Controls.Add(this.txt_LogMessageC);
            this.gb_Command.Name = "gb_Command";
            this.gb_Command.TabStop = false;
            this.gb_Command.Text = global::WX_CT200_Console.Properties.Resources.WordID_Command_New;
            // 
            // btn_LogSave
            // 
            resources.ApplyResources(this.btn_LogSave, "btn_LogSave");
            this.btn_LogSave.Name = "btn_LogSave";
            this.btn_LogSave.Text = global::WX_CT200_Console.Properties.Resources.WordID_LogSave_New;
            this.btn_LogSave.UseVisualStyleBackColor = true;
            this.btn_LogSave.Click += new System.EventHandler(this.btn_LogSave_Click);
            // 
            // btn_Clear
            // 
            resources.ApplyResources(this.btn_Clear, "btn_Clear");
            this.btn_Clear.Name = "btn_Clear";
            this.btn_Clear.Text = global::WX_CT200_Console.Properties.Resources.WordID_Clear_New;
            this.btn_Clear.UseVisualStyleBackColor = true;
            this.btn_Clear.Click += new System.EventHandler(this.btn_Clear_Click);
            // 
            // btn_Send
            // 
            resources.ApplyResources(this.btn_Send, "btn_Send");
            this.btn_Send.Name = "btn_Send";
            this.btn_Send.Text = global::WX_CT200_Console.Properties.Resources.WordID_Send_New;
            this.btn_Send.UseVisualStyleBackColor = true;
            this.btn_Send.Click += new System.EventHandler(this.btn_Send_Click);
            // 
            // txt_Command
            // 
            resources.ApplyResources(this.txt_Command, "txt_Command");
            this.txt_Command.Mask = "";
            this.txt_Command.Name = "txt_Command";
            this.txt_Command.TextChanged += new System.EventHandler(this.txt_Command_TextChanged);
            this.txt_Command.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_Command_KeyDown);
            // 
            // txt_LogMessageC
            // 
            resources.ApplyResources(this.txt_LogMessageC, "txt_LogMessageC");
            this.txt_LogMessageC.BackColor = System.Drawing.Color.Black;
            this.txt_LogMessageC.ForeColor = System.Drawing.Color.White;
            this.txt_LogMessageC.Name = "txt_LogMessageC";
            this.txt_LogMessageC.ReadOnly = true;
            // 
            // buttonConnect
            // 
            resources.ApplyResources(this.buttonConnect, "buttonConnect");
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Text = global::WX_CT200_Console.Properties.Resources.WordID_Button;
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // buttonDebug
            // 
            resources.ApplyResources(this.buttonDebug, "buttonDebug");
            this.buttonDebug.Name = "buttonDebug";
            this.buttonDebug.Text = global::WX_CT200_Console.Properties.Resources.WordID_DEBUG;
            this.buttonDebug.UseVisualStyleBackColor = true;
            this.buttonDebug.Click += new System.EventHandler(this.buttonDebug_Click);
            // 
            // timer_keepaliveCU
            // 
            this.timer_keepaliveCU.Interval = 5000;
            this.timer_keepaliveCU.Tick += new System.EventHandler(this.timer_keepaliveCU_Tick);
            // 
            // NewMainView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None; 
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.buttonDebug);
            this.Controls.Add(this.tabFunction);
            this.Controls.Add(this.comboBoxConnectDeviceKind);
            this.Controls.Add(this.labelConnectDevice);
            this.Controls.Add(this.labelConnectState);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "NewMainView";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.NewMainView_FormClosed);
            this.Load += new System.EventHandler(this.NewMainView_Load);
            this.Shown += new System.EventHandler(this.NewMainView_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabFunction.ResumeLayout(false);
            this.tabFunctionSlotMonitor.ResumeLayout(false);
            this.tabFunctionSlotMonitor.PerformLayout();
            this.tableLayoutPanelSlotMonitorLegend.ResumeLayout(false);
            this.tableLayoutPanelSlotMonitorLegend.PerformLayout();
            this.tabFunctionSpeAna.ResumeLayout(false);
            this.tabFunctionSpeAna.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartSpeAna)).EndInit();
            this.tabFunctionWalkTest.ResumeLayout(false);
            this.tabFunctionWalkTest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartWalkTest)).EndInit();
            this.tabFunctionCoax.ResumeLayout(false);
            this.tabFunctionCoax.PerformLayout();
            this.tabFunctionVersionUp.ResumeLayout(false);
            this.tabFunctionVersionUp.PerformLayout();
            this.groupBoxVersionUp.ResumeLayout(false);
            this.groupBoxVersionUp.PerformLayout();
            this.tabFunctionLog.ResumeLayout(false);
            this.groupBoxLogSave.ResumeLayout(false);
            this.groupBoxLogSave.PerformLayout();
            this.tabFunctionConsole.ResumeLayout(false);
            this.gb_Command.ResumeLayout(false);
            this.gb_Command.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemVersion;
        private System.Windows.Forms.ComboBox comboBoxConnectDeviceKind;
        private System.Windows.Forms.Label labelConnectDevice;
        private System.Windows.Forms.Label labelConnectState;
        private System.Windows.Forms.TabControl tabFunction;
        private System.Windows.Forms.TabPage tabFunctionConsole;
        private System.Windows.Forms.GroupBox gb_Command;
        private System.Windows.Forms.Button btn_LogSave;
        private System.Windows.Forms.Button btn_Clear;
        private System.Windows.Forms.Button btn_Send;
        private WX_CT200_Console.TextBoxExt txt_Command;
        private System.Windows.Forms.TextBox txt_LogMessageC;
        private System.Windows.Forms.TabPage tabFunctionVersionUp;
        private System.Windows.Forms.Label labelVersionInfo;
        private System.Windows.Forms.TextBox txt_LogMessage;
        private System.Windows.Forms.GroupBox groupBoxVersionUp;
        private System.Windows.Forms.CheckBox checkBoxVersionUpEncription;
        private System.Windows.Forms.ComboBox comboBoxVersionUpUnitNum;
        private System.Windows.Forms.Label labelVersionUpUnitNum;
        private System.Windows.Forms.ComboBox comboBoxVersionUpTarget;
        private System.Windows.Forms.Label labelVersionUpTarget;
        private System.Windows.Forms.Button buttonVersionUpExec;
        private System.Windows.Forms.Button buttonVersionUpFileRefer;
        private System.Windows.Forms.TextBox textBoxVersionUpFile;
        private System.Windows.Forms.TabPage tabFunctionLog;
        private System.Windows.Forms.GroupBox groupBoxLogSave;
        private System.Windows.Forms.Button buttonLogSaveExec;
        private System.Windows.Forms.Button buttonLogFileRefer;
        private System.Windows.Forms.TextBox textBoxLogFile;
        private System.Windows.Forms.TabPage tabFunctionSlotMonitor;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.Button buttonSlotMonitorStop;
        private System.Windows.Forms.Button buttonSlotMonitorStart;
        private System.Windows.Forms.TabPage tabFunctionSpeAna;
        private System.Windows.Forms.Button buttonSpeAnaStop;
        private System.Windows.Forms.Button buttonSpeAnaStart;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartSpeAna;
        private System.Windows.Forms.ComboBox comboBoxSpeAnaAntennaNum;
        private System.Windows.Forms.Label labelSpeAnaAntennaNum;
        private System.Windows.Forms.ComboBox comboBoxSlotMonitorAntennaNum;
        private System.Windows.Forms.Label labelSlotMonitorAntennaNum;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSlotMonitorLegend;
        private System.Windows.Forms.Label labelSlotMonitorLegendTitle1;
        private System.Windows.Forms.Label labelSlotMonitorLegendContent1;
        private System.Windows.Forms.Label labelSlotMonitorLegendTitle2;
        private System.Windows.Forms.Label labelSlotMonitorLegendContent2;
        private System.Windows.Forms.Label labelSlotMonitorLegendTitle3;
        private System.Windows.Forms.Label labelSlotMonitorLegendContent3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSlotMonitor;
        private System.Windows.Forms.Button buttonWalkTestStart;
        private System.Windows.Forms.TabPage tabFunctionWalkTest;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartWalkTest;
        private System.Windows.Forms.Button buttonWalkTestStop;
        private System.Windows.Forms.Button buttonWalkTestDataSave;
        private System.Windows.Forms.ComboBox comboBoxWalkTestMicNum;
        private System.Windows.Forms.Label labelWalkTestMicNum;
        private System.Windows.Forms.TabPage tabFunctionCoax;
        private System.Windows.Forms.Panel panelCoax;
        private System.Windows.Forms.Label labelCoaxTransQty;
        private System.Windows.Forms.Label labelCoaxAntenna;
        private System.Windows.Forms.TextBox tbCoaxQuality8;
        private System.Windows.Forms.TextBox tbCoaxState8;
        private System.Windows.Forms.Label labelCoaxAntenna8;
        private System.Windows.Forms.Button buttonTransQltyExec8;
        private System.Windows.Forms.TextBox tbCoaxQuality7;
        private System.Windows.Forms.TextBox tbCoaxState7;
        private System.Windows.Forms.Label labelCoaxAntenna7;
        private System.Windows.Forms.Button buttonTransQltyExec7;
        private System.Windows.Forms.TextBox tbCoaxQuality6;
        private System.Windows.Forms.TextBox tbCoaxState6;
        private System.Windows.Forms.Label labelCoaxAntenna6;
        private System.Windows.Forms.Button buttonTransQltyExec6;
        private System.Windows.Forms.TextBox tbCoaxQuality5;
        private System.Windows.Forms.TextBox tbCoaxState5;
        private System.Windows.Forms.Label labelCoaxAntenna5;
        private System.Windows.Forms.Button buttonTransQltyExec5;
        private System.Windows.Forms.TextBox tbCoaxQuality4;
        private System.Windows.Forms.TextBox tbCoaxState4;
        private System.Windows.Forms.Label labelCoaxAntenna4;
        private System.Windows.Forms.Button buttonTransQltyExec4;
        private System.Windows.Forms.TextBox tbCoaxQuality3;
        private System.Windows.Forms.TextBox tbCoaxState3;
        private System.Windows.Forms.Label labelCoaxAntenna3;
        private System.Windows.Forms.Button buttonTransQltyExec3;
        private System.Windows.Forms.TextBox tbCoaxQuality2;
        private System.Windows.Forms.TextBox tbCoaxState2;
        private System.Windows.Forms.Label labelCoaxAntenna2;
        private System.Windows.Forms.Button buttonTransQltyExec2;
        private System.Windows.Forms.TextBox tbCoaxQuality1;
        private System.Windows.Forms.TextBox tbCoaxState1;
        private System.Windows.Forms.Label labelCoaxAntenna1;
        private System.Windows.Forms.Button buttonTransQltyExec1;
        private System.Windows.Forms.Button buttonDebug;
        private System.Windows.Forms.Timer timer_keepaliveCU;
    }
}
