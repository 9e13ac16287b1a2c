/*
 * SDR# plug-in entry point. Initialize loads the saved enabled flag, auto-start flag and port into
 * the processor and the static properties, then builds the panel, which reads them in its
 * constructor. Close writes the three settings back and aborts the server and SDR threads if they
 * are still running.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.SerialPortEmulator
{
	public class SerialPortEmulatorPlugin : ISharpPlugin
	{
		private const string _displayName = "Serial Port Emulator";
		private ISharpControl _control;
		private SerialPortEmulatorProcessor _processor;
        private SerialPortEmulatorPanel _guiControl;

		#region ISharpPlugin Members
		public string DisplayName
		{
            get { return _displayName; }
		}

		public bool HasGui
		{
			get { return true; }
		}

		public UserControl GuiControl
		{
			get { return _guiControl; }
		}

        /// <summary>
        /// Static so the panel can read and update them without a reference to the plug-in.
        /// </summary>
        public static bool AutoStart { get; set; }
        public static string COMPort { get; set; }

		public void Initialize(ISharpControl control)
		{
			_control = control;
			_control.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);
			// Settings are loaded before the panel is created because its constructor acts on
			// them, including auto-start.
			_processor = new SerialPortEmulatorProcessor();
            _processor.Enabled = Radio.Utils.GetBooleanSetting("SerialPortEmulatorEnabled");
            AutoStart = Radio.Utils.GetBooleanSetting("SerialPortEmulatorAutoStart");
            COMPort = Radio.Utils.GetStringSetting("SerialPortEmulatorCOMPort", "");
            _guiControl = new SerialPortEmulatorPanel(_processor, _control);
		}

		public void Close()
		{
            Radio.Utils.SaveSetting("SerialPortEmulatorEnabled", _processor.Enabled);
            Radio.Utils.SaveSetting("SerialPortEmulatorAutoStart", AutoStart);
            // A null port is saved as an empty string.
            if (!String.IsNullOrEmpty(COMPort))
            {
                Radio.Utils.SaveSetting("SerialPortEmulatorCOMPort", COMPort);
            }
            else
            {
                Radio.Utils.SaveSetting("SerialPortEmulatorCOMPort", "");
            }

            // Kill the serial port server and SDR interface threads if not already done so
            try
            {
                // If Start never ran, the thread field is null and the resulting exception is
                // swallowed by the catch; any failure from Abort is swallowed the same way.
                if (SerialPortEmulatorPanel.threadSerialPortServer.ThreadState != System.Threading.ThreadState.Stopped)
                {
                    SerialPortEmulatorPanel.threadSerialPortServer.Abort();
                }
            }
            catch (Exception)
            {
                // Prevent errors on leaving if this thread is aborted early
            }
            try
            {
                // Handled the same way as the server thread.
                if (SerialPortEmulatorPanel.threadSDRInterface.ThreadState != System.Threading.ThreadState.Stopped)
                {
                    SerialPortEmulatorPanel.threadSDRInterface.Abort();
                }
            }
            catch (Exception)
            {
                // Prevent errors on leaving if this thread is aborted early
            }
		}

		#endregion
		
		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "StartRadio":
					break;
				case "StopRadio":
					break;
			}
		}
	}
}
