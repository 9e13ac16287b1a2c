/*
 * Builds the plug-in's settings panel and starts the emulator. On construction it lists the
 * virtual serial ports found through WMI and restores the saved enable, auto-start and port
 * choices. When auto-start applies, it presses Start itself after a one-second pause. Start locks
 * the controls and launches two threads: one runs SerialPortServer on the chosen port, the other
 * runs the SDRInterface polling loop against the SDR# control. The threads sit in static fields so
 * the plug-in's Close can end them, and the check box and combo box handlers write straight to the
 * plug-in's static settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using SDRSharp.Common;

namespace SDRSharp.SerialPortEmulator
{
	[Description("Serial Port Emulator Panel")]
	[DesignTimeVisible(true)]
	[System.ComponentModel.Category("SDRSharp")]
	public class SerialPortEmulatorPanel : UserControl
	{
        /// <summary>
        /// Shared with the plug-in; the Enabled check box writes its flag here.
        /// </summary>
        private SerialPortEmulatorProcessor _processor;
        /// <summary>
        /// Both this and sdri are created only when Start runs.
        /// </summary>
        private SerialPortServer sps;
        private SDRInterface sdri;
		private ISharpControl _control;
		private CheckBox enableCheckBox;
        private ComboBox comboBoxVirtualSerialPort;
        private Label labelSerialPorts;
        private PictureBox pictureBoxHelp;
        private ToolTip toolTipSerialPortEmulation;
        private Button buttonStart;
        private Label labelActive;
        private CheckBox checkBoxAutoStart;

        /// <summary>
        /// Public and static so SerialPortEmulatorPlugin.Close can reach and abort them; both are
        /// null until Start runs.
        /// </summary>
        public static Thread threadSerialPortServer;
        public static Thread threadSDRInterface;

        public SerialPortEmulatorPanel(SerialPortEmulatorProcessor processor, ISharpControl control)
        {
			_processor = processor;
			_control = control;
			InitializeComponent();

            // The baud rate shown matches the rate SerialPortServer opens the port with.
            labelActive.Text = "Serial Port Emulation Active" + "\n" + "57,600 baud 8-N-1";

            // Checked before the enable handler runs below, so a disabled plug-in unchecks it
            // again, and that clears the saved auto-start flag through
            // checkBoxAutoStart_CheckedChanged.
            if (SerialPortEmulatorPlugin.AutoStart)
            {
                checkBoxAutoStart.Checked = true;
            }

            toolTipSerialPortEmulation.IsBalloon = true;
            toolTipSerialPortEmulation.Active = true;

            toolTipSerialPortEmulation.SetToolTip(this.labelSerialPorts,
                "Emulates a Kenwood TS-570 or R-5000." + '\n' +
                "This is compatible with Shortwave Log and other programs that provide Kenwood control.");

            toolTipSerialPortEmulation.SetToolTip(this.comboBoxVirtualSerialPort,
                "Enumerates the available virtual serial ports." + '\n' +
                "Works with Eltima or N0CALL VSP Manager software.");

            toolTipSerialPortEmulation.SetToolTip(this.pictureBoxHelp, "Click for help on serial port emulation.");

            // Must run before the saved port is restored below, because the combo box is a
            // drop-down list and gets its entries only here.
            PopulateVirtualSerialPorts();
			enableCheckBox.Checked = _processor.Enabled;
			// Called directly because setting Checked raises CheckedChanged only when the value
			// changes; this keeps the control states right even when Enabled stays false.
			enableCheckBox_CheckedChanged(null, null);

            if (!String.IsNullOrEmpty(SerialPortEmulatorPlugin.COMPort))
            {
                comboBoxVirtualSerialPort.Text = SerialPortEmulatorPlugin.COMPort;
            }

            // Auto-start if enabled
            if (SerialPortEmulatorPlugin.AutoStart && !String.IsNullOrEmpty(SerialPortEmulatorPlugin.COMPort) && _processor.Enabled)
            {
                // Waits one second, then starts the emulator the same way the Start button does,
                // including its check that the combo box shows a port.
                Thread.Sleep(1000);
                buttonStart_Click(null, null);
            }
		}
		
        /// <summary>
        /// Copies the check box into the processor and enables or disables the port controls to
        /// match. Turning it off also unchecks and locks Auto-Start, which clears the saved flag.
        /// </summary>
        private void enableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _processor.Enabled = enableCheckBox.Checked;

            if (enableCheckBox.Checked == false)
            {
                labelSerialPorts.Enabled = false;
                comboBoxVirtualSerialPort.Enabled = false;
                buttonStart.Enabled = false;

                checkBoxAutoStart.Checked = false;
                checkBoxAutoStart.Enabled = false;
            }
            else
            {
                labelSerialPorts.Enabled = true;
                comboBoxVirtualSerialPort.Enabled = true;
                buttonStart.Enabled = true;

                checkBoxAutoStart.Enabled = true;
            }
        }

        /// <summary>
        /// Queries Win32_PnPEntity for device captions containing "(COM" and keeps only those that
        /// name a pair with "-&gt;". From a caption such as "Virtual port (COM5-&gt;COM6)" the
        /// entry added is "COM5". Captions without "-&gt;", such as a plain "(COM3)", are skipped.
        /// A WMI failure shows its message, and the method goes on with any captions already
        /// gathered.
        /// </summary>
        private void PopulateVirtualSerialPorts()
        {
            List<string> VirtualSerialPortList = new List<string>(); //A list where we can add found ports.

            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity");

                foreach (ManagementObject queryObj in searcher.Get())
                {
                    if (queryObj["Caption"] != null && queryObj["Caption"].ToString().Contains("(COM"))
                    {
                        VirtualSerialPortList.Add(queryObj["Caption"].ToString());
                    }
                }
            }
            catch (ManagementException e)
            {
                MessageBox.Show(e.Message);
            }

            // Now populate the combobox selector with the serial ports that have the match value
            for (int index = 0; index < VirtualSerialPortList.Count; index++)
            {
                int startposn = VirtualSerialPortList[index].IndexOf('(');

                if (startposn != -1)
                {
                    int endposn = VirtualSerialPortList[index].IndexOf("->", startposn);

                    if (endposn != -1)
                    {
                        comboBoxVirtualSerialPort.Items.Add(VirtualSerialPortList[index].Substring(startposn + 1, endposn - startposn - 1));
                    }
                }
            }

            // With no usable ports, the Enabled box is locked so the emulator cannot be turned on,
            // and the user is offered the virtual port software pages.
            if (comboBoxVirtualSerialPort.Items.Count == 0)
            {
                enableCheckBox.Enabled = false;

                string sMessage = "No virtual serial ports detected." +
                    "\n\r" + "\n\r" +
                    "This port of SDR# links to the Radio Control Server through either the Eltima or N0CALL VSP Manager software." +
                    "\n\r" + "\n\r" +
                    "Do you wish to view the web sites for the virtual serial port software?";

                DialogResult dialogResult = MessageBox.Show(sMessage, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                if (dialogResult == DialogResult.Yes)
                {
                    ShowWebSites();
                }
            }
        }

 		/// <summary>
 		/// Shows the help text and, on Yes, opens the same pages as the no-ports prompt.
 		/// </summary>
 		private void pictureBoxHelp_Click(object sender, EventArgs e)
        {
            String sMessage = "This plug-in provides serial port emulation through the Kenwood TS-570 command set with a few proprietary extensions to fully support the features of SDR#." + 
                "\r\n" +
                "\r\n" + "This plug-in was written by the author of Shortwave Log (SWLog) and is intended as an interface to its Radio Control Server program.  Since this plug-in uses the Kenwood TS-570 command set, it can also be used to connect to Ham Radio Deluxe, although not all features will function." +
                "\r\n" +
                "\r\n" + "To communicate with the Radio Control Server, a virtual serial port pairing must exist.  The Eltima (commercial) or N0CALL VSP Manager software (free for licensed amateurs) is supported.  Do you wish to open the web pages for the virtual serial port software?";

            DialogResult dialogResult = MessageBox.Show(sMessage, "About the Serial Port Emulator", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (dialogResult == DialogResult.Yes)
            {
                ShowWebSites();
            }
        }

        /// <summary>
        /// Starts a browser process for each of the two pages, 400 ms apart.
        /// </summary>
        private void ShowWebSites()
        {
            System.Diagnostics.Process.Start("IEXPLORE.EXE", "http://n0call.example/ddutilwiki/index.php?title=VSP_Manager");
            Thread.Sleep(400);
            System.Diagnostics.Process.Start("IEXPLORE.EXE", "http://www.eltima.com/products/vspdxp");
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialPortEmulatorPanel));
            this.enableCheckBox = new System.Windows.Forms.CheckBox();
            this.comboBoxVirtualSerialPort = new System.Windows.Forms.ComboBox();
            this.labelSerialPorts = new System.Windows.Forms.Label();
            this.pictureBoxHelp = new System.Windows.Forms.PictureBox();
            this.toolTipSerialPortEmulation = new System.Windows.Forms.ToolTip(this.components);
            this.buttonStart = new System.Windows.Forms.Button();
            this.labelActive = new System.Windows.Forms.Label();
            this.checkBoxAutoStart = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // enableCheckBox
            // 
            this.enableCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.enableCheckBox.AutoSize = true;
            this.enableCheckBox.Location = new System.Drawing.Point(12, 8);
            this.enableCheckBox.Name = "enableCheckBox";
            this.enableCheckBox.Size = new System.Drawing.Size(65, 17);
            this.enableCheckBox.TabIndex = 0;
            this.enableCheckBox.Text = "Enabled";
            this.enableCheckBox.UseVisualStyleBackColor = true;
            this.enableCheckBox.CheckedChanged += new System.EventHandler(this.enableCheckBox_CheckedChanged);
            // 
            // comboBoxVirtualSerialPort
            // 
            this.comboBoxVirtualSerialPort.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.comboBoxVirtualSerialPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVirtualSerialPort.FormattingEnabled = true;
            this.comboBoxVirtualSerialPort.Location = new System.Drawing.Point(123, 31);
            this.comboBoxVirtualSerialPort.Name = "comboBoxVirtualSerialPort";
            this.comboBoxVirtualSerialPort.Size = new System.Drawing.Size(66, 21);
            this.comboBoxVirtualSerialPort.TabIndex = 4;
            this.comboBoxVirtualSerialPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxVirtualSerialPort_SelectedIndexChanged);
            // 
            // labelSerialPorts
            // 
            this.labelSerialPorts.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelSerialPorts.AutoSize = true;
            this.labelSerialPorts.Location = new System.Drawing.Point(8, 34);
            this.labelSerialPorts.Name = "labelSerialPorts";
            this.labelSerialPorts.Size = new System.Drawing.Size(95, 13);
            this.labelSerialPorts.TabIndex = 3;
            this.labelSerialPorts.Text = "Virtual Serial Ports:";
            // 
            // pictureBoxHelp
            // 
            this.pictureBoxHelp.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureBoxHelp.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHelp.Image")));
            this.pictureBoxHelp.Location = new System.Drawing.Point(185, 8);
            this.pictureBoxHelp.Name = "pictureBoxHelp";
            this.pictureBoxHelp.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxHelp.TabIndex = 3;
            this.pictureBoxHelp.TabStop = false;
            this.pictureBoxHelp.Click += new System.EventHandler(this.pictureBoxHelp_Click);
            // 
            // buttonStart
            // 
            this.buttonStart.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonStart.Location = new System.Drawing.Point(123, 59);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(66, 23);
            this.buttonStart.TabIndex = 5;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // labelActive
            // 
            this.labelActive.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelActive.Location = new System.Drawing.Point(27, 59);
            this.labelActive.Name = "labelActive";
            this.labelActive.Size = new System.Drawing.Size(146, 49);
            this.labelActive.TabIndex = 6;
            this.labelActive.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelActive.Visible = false;
            // 
            // checkBoxAutoStart
            // 
            this.checkBoxAutoStart.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxAutoStart.AutoSize = true;
            this.checkBoxAutoStart.Enabled = false;
            this.checkBoxAutoStart.Location = new System.Drawing.Point(102, 8);
            this.checkBoxAutoStart.Name = "checkBoxAutoStart";
            this.checkBoxAutoStart.Size = new System.Drawing.Size(73, 17);
            this.checkBoxAutoStart.TabIndex = 1;
            this.checkBoxAutoStart.Text = "Auto-Start";
            this.checkBoxAutoStart.UseVisualStyleBackColor = true;
            this.checkBoxAutoStart.CheckedChanged += new System.EventHandler(this.checkBoxAutoStart_CheckedChanged);
            // 
            // SerialPortEmulatorPanel
            // 
            this.Controls.Add(this.checkBoxAutoStart);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.pictureBoxHelp);
            this.Controls.Add(this.labelSerialPorts);
            this.Controls.Add(this.comboBoxVirtualSerialPort);
            this.Controls.Add(this.enableCheckBox);
            this.Controls.Add(this.labelActive);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "SerialPortEmulatorPanel";
            this.Size = new System.Drawing.Size(204, 122);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHelp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Refuses to start unless the combo box shows a port. The COM prefix is stripped, so
        /// "COM5" passes "5", and SerialPortServer.Start adds "COM" back. All inputs are then
        /// locked and the Start button is hidden, so Start cannot run twice from this panel.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(comboBoxVirtualSerialPort.Text))
            {
                MessageBox.Show("No virtual serial port selected." +
                    "\n\r" + "\n\r" +
                    "Either the Eltima or N0CALL virtual serial port drivers must be installed.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string port = comboBoxVirtualSerialPort.Text.Replace("COM", "").Trim();

            enableCheckBox.Enabled = false;
            comboBoxVirtualSerialPort.Enabled = false;
            buttonStart.Enabled = false;
            buttonStart.Visible = false;
            labelSerialPorts.Enabled = false;
            labelActive.Visible = true;

            // Both threads take their argument through the parameterized Start overload: the port
            // number for the server and the SDR# control for the polling loop. Both run at
            // below-normal priority.
            sps = new SerialPortServer();
            threadSerialPortServer = new Thread(sps.Start);
            threadSerialPortServer.Name = "SDR# Plug-In Serial Port Server";
            threadSerialPortServer.Priority = ThreadPriority.BelowNormal;
            threadSerialPortServer.Start(port);

            sdri = new SDRInterface();
            threadSDRInterface = new Thread(sdri.UpdateSDR);
            threadSDRInterface.Name = "Interface to SDR#";
            threadSDRInterface.Priority = ThreadPriority.BelowNormal;
            threadSDRInterface.Start(_control);
        }

        /// <summary>
        /// Stored in the plug-in's static property, which Close saves.
        /// </summary>
        private void checkBoxAutoStart_CheckedChanged(object sender, EventArgs e)
        {
            SerialPortEmulatorPlugin.AutoStart = checkBoxAutoStart.Checked;
        }

        /// <summary>
        /// The displayed text, such as "COM5", becomes the saved port for the next auto-start.
        /// </summary>
        private void comboBoxVirtualSerialPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            SerialPortEmulatorPlugin.COMPort = comboBoxVirtualSerialPort.Text;
        }
	}
}
