/*
 * Checks that the host loads just the plug-ins its config switches on, and that the plug-in
 * dialog's choice carries over to the next start. Each test starts the host with a scenario method
 * of this class, which runs inside the host and checks the panels shown; the dialog test starts it
 * twice in the same folder.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The host loads the plug-ins its config lists, and the plug-in selection
    /// dialog switches them off and on.
    /// </summary>
    public class HostTests
    {
        private const string Inverter = "Audio inverter + filter";
        private const string Logger = "Signal Strength Logger";

        private static string NewFolder()
        {
            var folder = Host.NewFolder();
            // The leading "!" keeps the logger switched off; Host.Plugins adds the test driver
            // after these two entries, so the dialog lists three items.
            Host.Plugins(folder, Inverter, "SDRSharp.AudioInverter.AudioInverterPlugin,SDRSharp.AudioInverter",
                "!" + Logger, "SDRSharp.SignalStrengthLogger.SignalStrengthLogger,SDRSharp.SignalStrengthLogger");
            return folder;
        }

        [Fact]
        public void ListedPluginShowsAndClosesASwitchedOffOneIsNotLoaded()
        {
            var folder = NewFolder();
            Host.Run(folder, "HostTests.InverterOnly");
            // The inverter's Close stores its settings.
            Assert.True(File.Exists(Path.Combine(folder, "inverted_frequencies.xml")));
        }

        internal static void InverterOnly(MainForm host)
        {
            Assert.NotNull(Driver.Panel(host, Inverter));
            Assert.Null(Driver.Panel(host, Logger));
        }

        [Fact]
        public void DialogSavesTheChoiceForTheNextStart()
        {
            var folder = NewFolder();
            Host.Run(folder, "HostTests.SwapInDialog");
            var config = File.ReadAllText(Host.Config(folder));
            // The saved config moves the "!" from the logger's key to the inverter's.
            Assert.Contains("key=\"!" + Inverter + "\"", config);
            Assert.Contains("key=\"" + Logger + "\"", config);
            Host.Run(folder, "HostTests.LoggerOnly");
        }

        internal static void SwapInDialog(MainForm host)
        {
            // BeginInvoke queues the click without waiting for its handler, so this thread stays
            // free to poll for the dialog and work it while the click is still running.
            host.BeginInvoke(new System.Action(() => Driver.Find<Button>(host, "pluginsButton").PerformClick()));
            Driver.WaitFor(() => Driver.Ui(host, () => Application.OpenForms.OfType<PluginSelection>().Any()));
            var dialog = Driver.Ui(host, () => Application.OpenForms.OfType<PluginSelection>().Single());
            var list = Driver.Find<CheckedListBox>(dialog, "checkedListBox");
            Driver.Ui(dialog, () =>
            {
                Assert.Equal(new[] { Inverter, Logger, "Test driver" }, list.Items.Cast<string>());
                // Check states follow the config keys: a key with no "!" is checked, one with a
                // leading "!" is unchecked.
                Assert.Equal(CheckState.Checked, list.GetItemCheckState(0));
                Assert.Equal(CheckState.Unchecked, list.GetItemCheckState(1));
                list.SetItemChecked(0, false);
                list.SetItemChecked(1, true);
                Driver.Find<Button>(dialog, "button1").PerformClick();
            });
            // Waiting here keeps the scenario, and so the driver's closing of the host, until
            // after the dialog has handled the click and closed.
            Driver.WaitFor(() => Driver.Ui(host, () => !Application.OpenForms.OfType<PluginSelection>().Any()));
        }

        internal static void LoggerOnly(MainForm host)
        {
            Assert.Null(Driver.Panel(host, Inverter));
            Assert.NotNull(Driver.Panel(host, Logger));
        }
    }
}
