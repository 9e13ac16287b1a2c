using System;
using System.IO;
using System.Windows.Forms;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Job 9: the logger tunes the scheduled station on air now, samples its level and logs it.
    /// </summary>
    public class SignalStrengthLoggerTests
    {
        private const string Name = "Signal Strength Logger";

        [Fact]
        public void ScanTunesTheStationOnAirAndLogsItsLevel()
        {
            var folder = Host.NewFolder();
            Host.Plugins(folder, Name, "SDRSharp.SignalStrengthLogger.SignalStrengthLogger,SDRSharp.SignalStrengthLogger");
            Host.Setting(folder, "carriers", "9420000:-47,14200000:-60");
            File.WriteAllLines(Path.Combine(folder, "SignalStrengthLogger.csv"), new[]
            {
                "# frequency,mode,filter,days,from,to,name",
                "14200000,LSB,2800,0,0000,2359,Never",
                "9420000,USB,2400,1234567,0000,2359,On air"
            });
            Host.Run(folder, "SignalStrengthLoggerTests.Scan");
            var log = File.ReadAllText(Path.Combine(folder, "SignalStrengthLogger-" + DateTime.Now.ToString("yyyy-MM-dd") + ".csv"));
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d;9420000;-47;On air\r?\n$", log);
        }

        internal static void Scan(MainForm host)
        {
            var panel = Driver.Panel(host, Name);
            host.StartRadio();
            Driver.Ui(host, () => Driver.Find<Button>(panel, "scanButt").PerformClick());
            Assert.Equal(9420000, host.Frequency);
            Assert.Equal(9420000, host.CenterFrequency);
            Assert.Equal(DetectorType.USB, host.DetectorType);
            Assert.Equal(2400, host.FilterBandwidth);
            Driver.WaitFor(() => File.Exists("SignalStrengthLogger-" + DateTime.Now.ToString("yyyy-MM-dd") + ".csv"));
            Driver.Ui(host, () => Driver.Find<Button>(panel, "scanButt").PerformClick());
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
                foreach (var entry in new[] { "1", "ten" })
                {
                    box.Text = entry;
                    apply.PerformClick();
                    Assert.Equal("5", box.Text);
                }
                box.Text = "3600";
                apply.PerformClick();
                Assert.Equal("3600", box.Text);
                Driver.Find<Button>(panel, "button2").PerformClick();
                Assert.Equal("5", box.Text);
            });
        }
    }
}
