/*
 * Checks a signal strength logger plug-in that reads a schedule file, tunes the stations on air,
 * samples their level and appends lines to a daily log. Each fact prepares a host folder with the
 * plug-in, simulated carriers and, for the scan, a schedule, then runs one of the internal methods
 * inside the host. Scan walks through the stations by clicking the scan button and locks the log
 * for a while. Afterwards the outer test checks that exactly the expected lines were written.
 * Apply checks how the interval box is validated.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The logger tunes the scheduled station on air now, samples its level and logs it.
    /// </summary>
    public class SignalStrengthLoggerTests
    {
        private const string Name = "Signal Strength Logger";

        [Fact]
        public void ScanTunesTheStationOnAirAndLogsItsLevel()
        {
            var folder = Host.NewFolder();
            Host.Plugins(folder, Name, "SDRSharp.SignalStrengthLogger.SignalStrengthLogger,SDRSharp.SignalStrengthLogger");
            // Only these two frequencies carry a signal; 7 MHz has none.
            Host.Setting(folder, "carriers", "9420000:-47,14200000:-60");
            // The first row's days field is 0; the other two cover every day from 0000 to 2359, so
            // they are on air whenever the test runs.
            File.WriteAllLines(Path.Combine(folder, "SignalStrengthLogger.csv"), new[]
            {
                "# frequency,mode,filter,days,from,to,name",
                "7000000,AM,8000,0,0000,2359,Never",
                "9420000,USB,2400,1234567,0000,2359,On air",
                "14200000,LSB,2800,1234567,0000,2359,Second"
            });
            Host.Run(folder, "SignalStrengthLoggerTests.Scan");
            var log = File.ReadAllText(Path.Combine(folder, Log));
            // Exactly two lines are expected, both for the second station, so neither sample of
            // the first station may reach the log.
            Assert.Matches(@"^(\d{4}/\d\d/\d\d \d\d:\d\d:\d\d;14200000;-60;Second\r?\n){2}$", log);
        }

        private static string Log
        {
            // The name is built from today's date at each call, so the run and the check must fall
            // on the same day.
            get { return "SignalStrengthLogger-" + DateTime.Now.ToString("yyyy-MM-dd") + ".csv"; }
        }

        /// <summary>
        /// With a 2 s pause: the first station is stopped after a sample, the second is logged at
        /// its own level, the first again while the log is locked (the error shows), then the
        /// second once more. Applying settings right after a start stops the scan before its first
        /// sample.
        /// </summary>
        internal static void Scan(MainForm host)
        {
            var panel = Driver.Panel(host, Name);
            var scan = Driver.Find<Button>(panel, "scanButt");
            var apply = Driver.Find<Button>(panel, "button1");
            host.StartRadio();
            Driver.Ui(host, () =>
            {
                Driver.Find<TextBox>(panel, "textBox1").Text = "2";
                apply.PerformClick();
                scan.PerformClick();
            });
            // The first station is tuned as soon as the scan starts, with its mode and filter
            // taken from the schedule.
            Assert.Equal(9420000, host.Frequency);
            Assert.Equal(9420000, host.CenterFrequency);
            Assert.Equal(DetectorType.USB, host.DetectorType);
            Assert.Equal(2400, host.FilterBandwidth);
            // The label leaves TBD once a level has been sampled.
            Driver.WaitFor(() => Driver.Ui(host, () => Driver.Find<Label>(panel, "labelSignal").Text) != "TBD");
            Driver.Ui(host, () => scan.PerformClick());
            Driver.Ui(host, () => scan.PerformClick());
            Assert.Equal(14200000, host.Frequency);
            Driver.WaitFor(() => File.Exists(Log));
            // Opening the log with FileShare.None blocks the plug-in's writes until the status
            // label changes to show the error.
            using (new FileStream(Log, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Driver.WaitFor(() => Driver.Ui(host, () => Driver.Find<Label>(panel, "status").Text) != "Loaded 3 Frequencies");
            // After the lock is released, the following sample of the second station brings the
            // log to two lines.
            Driver.WaitFor(() => File.ReadAllLines(Log).Length == 2);
            Driver.Ui(host, () => scan.PerformClick());
            Driver.Ui(host, () =>
            {
                // Clicking start and then apply inside a single UI call places apply right after
                // the start.
                scan.PerformClick();
                apply.PerformClick();
            });
            Thread.Sleep(1500);
            // After 1.5 s the label still reading TBD shows that no sample was taken.
            Assert.Equal("TBD", Driver.Ui(host, () => Driver.Find<Label>(panel, "labelSignal").Text));
        }

        [Fact]
        public void ApplySettingsFallsBackToFiveOutsideTwoToThreeThousandSixHundred()
        {
            var folder = Host.NewFolder();
            Host.Plugins(folder, Name, "SDRSharp.SignalStrengthLogger.SignalStrengthLogger,SDRSharp.SignalStrengthLogger");
            Host.Run(folder, "SignalStrengthLoggerTests.Apply");
        }

        internal static void Apply(MainForm host)
        {
            var panel = Driver.Panel(host, Name);
            var box = Driver.Find<TextBox>(panel, "textBox1");
            var apply = Driver.Find<Button>(panel, "button1");
            Driver.Ui(host, () =>
            {
                // A value below 2 and a value that is not a number are both replaced by 5.
                foreach (var entry in new[] { "1", "ten" })
                {
                    box.Text = entry;
                    apply.PerformClick();
                    Assert.Equal("5", box.Text);
                }
                box.Text = "3600";
                apply.PerformClick();
                Assert.Equal("3600", box.Text);
                // button2 restores the default of 5.
                Driver.Find<Button>(panel, "button2").PerformClick();
                Assert.Equal("5", box.Text);
            });
        }
    }
}
