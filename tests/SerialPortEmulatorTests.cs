/*
 * Drives a serial port emulator plug-in through a pseudo-terminal pair created by socat, acting as
 * the program that controls the radio. The test prepares a host folder with the plug-in and
 * simulated carriers, then runs the host twice on that same folder. The first run turns the
 * emulator on and checks Kenwood-style replies and their effect on the host. The second run checks
 * that the choices made in the first run were kept and that the port opens again automatically.
 * Connect starts a reader thread that fills a shared buffer, and Ask compares that buffer with the
 * expected reply.
 */
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Kenwood-style commands on a virtual serial port pair made by socat, COM5 for the
    /// plug-in and COM5-client for the program that controls the radio.
    /// </summary>
    public class SerialPortEmulatorTests
    {
        private const string Name = "Serial Port Emulator";

        [Fact]
        public void CommandsOnTheVirtualPortControlTheRadioAndTheChoicesAreKept()
        {
            var folder = Host.NewFolder();
            Host.Plugins(folder, Name, "SDRSharp.SerialPortEmulator.SerialPortEmulatorPlugin,SDRSharp.SerialPortEmulator");
            // Each entry pairs a frequency with a level; the second, above 30 MHz, is the one the
            // comment in Commands refers to.
            Host.Setting(folder, "carriers", "14200000:-60,145000000:-53");
            // WorkingDirectory makes both links, COM5 and COM5-client, appear inside the test
            // folder, where the host looks for the port.
            var socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM5 pty,raw,echo=0,link=COM5-client") { WorkingDirectory = folder, UseShellExecute = false });
            try
            {
                // socat creates the client link asynchronously, so the host is not started until
                // it exists.
                Driver.WaitFor(() => File.Exists(Path.Combine(folder, "COM5-client")));
                Host.Run(folder, "SerialPortEmulatorTests.Commands");
                // This second run starts with no clicks, so it relies on the settings saved by the
                // first run.
                Host.Run(folder, "SerialPortEmulatorTests.AutoStart");
            }
            finally
            {
                // Killing socat in finally keeps it from outliving a failed run.
                socat.Kill();
            }
        }

        /// <summary>
        /// The reader thread and Ask share this buffer, so every access to it takes its lock.
        /// </summary>
        private static readonly StringBuilder Received = new StringBuilder();
        private static FileStream _client;

        private static void Connect()
        {
            // A buffer size of 1 keeps the stream from holding bytes back, so each reply reaches
            // Received as soon as it is read.
            var input = new FileStream("COM5-client", FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _client = new FileStream("COM5-client", FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            // The thread is marked background so it does not keep the process alive, and it ends
            // when Read returns 0.
            new Thread(() =>
            {
                var buffer = new byte[256];
                int count;
                while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    lock (Received)
                        Received.Append(Encoding.ASCII.GetString(buffer, 0, count));
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Sends a command and waits for the reply.
        /// </summary>
        private static void Ask(string command, string reply)
        {
            var bytes = Encoding.ASCII.GetBytes(command);
            _client.Write(bytes, 0, bytes.Length);
            _client.Flush();
            try
            {
                // If the wait times out, Assert.Equal reports the expected text next to what
                // actually arrived.
                Driver.WaitFor(() => { lock (Received) return Received.ToString() == reply; }, 5000);
            }
            catch (Xunit.Sdk.XunitException)
            {
                Assert.Equal(reply, Received.ToString());
            }
            // Clearing the buffer makes the next Ask compare only its own reply.
            lock (Received)
                Received.Clear();
        }

        internal static void Commands(MainForm host)
        {
            var panel = Driver.Panel(host, Name);
            var ports = Driver.Find<ComboBox>(panel, "comboBoxVirtualSerialPort");
            Driver.Ui(host, () =>
            {
                Assert.Contains("COM5", ports.Items.Cast<string>());
                Driver.Find<CheckBox>(panel, "enableCheckBox").Checked = true;
                // Auto start is set here so that the AutoStart run can find it already checked.
                Driver.Find<CheckBox>(panel, "checkBoxAutoStart").Checked = true;
                ports.SelectedItem = "COM5";
                Driver.Find<Button>(panel, "buttonStart").PerformClick();
            });
            // The port is opened only after Start, once the plug-in holds the other end.
            Connect();
            // A command cut after its first characters is answered once its rest arrives.
            Ask("ID;FA0001", "ID005;");
            Ask("4200000;", "FA00014200000;");
            Driver.WaitFor(() => host.Frequency == 14200000);
            Ask("MD2;", "MD2;");
            Driver.WaitFor(() => host.DetectorType == DetectorType.USB);
            Thread.Sleep(1000);
            // The reply holds the 11-digit frequency from the FA command and the mode digit 2 set
            // by MD2, with fixed fields in between.
            Ask("IF;", "IF00014200000" + "00100" + "        " + "000" + "2" + "00" + "     " + ";");
            Ask("SM;", "SM0015;");
            Ask("FW;", "FW9999;");
            // A set command gets no reply, so the expected text is empty and the effect is checked
            // on the host afterwards.
            Ask("FW2400;", "");
            Driver.WaitFor(() => host.FilterBandwidth == 2400);
            Ask("FW;", "FW2400;");
            Ask("ZZ1;", "ZZ1;");
            // Above 30 MHz the S9 threshold is 20 dB lower: -53 dB is 40 dB over it.
            Ask("FA00145000000;", "FA00145000000;");
            Driver.WaitFor(() => host.Frequency == 145000000);
            Thread.Sleep(1500);
            // The level reading here is the same as at 14.2 MHz, because of the lower threshold
            // described above.
            Ask("SM;", "SM0015;");
        }

        internal static void AutoStart(MainForm host)
        {
            var panel = Driver.Panel(host, Name);
            Driver.Ui(host, () =>
            {
                Assert.True(Driver.Find<CheckBox>(panel, "enableCheckBox").Checked);
                Assert.True(Driver.Find<CheckBox>(panel, "checkBoxAutoStart").Checked);
                Assert.Equal("COM5", Driver.Find<ComboBox>(panel, "comboBoxVirtualSerialPort").Text);
            });
            Connect();
            Ask("ID;", "ID005;");
        }
    }
}
