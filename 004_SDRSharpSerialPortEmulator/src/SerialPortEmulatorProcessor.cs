/*
 * Holds the emulator's enabled flag, shared by plug-in and panel.
 */
using SDRSharp.Radio;

namespace SDRSharp.SerialPortEmulator
{
	public class SerialPortEmulatorProcessor
	{
		private bool _enabled;

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}
	}
}
