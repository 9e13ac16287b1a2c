/*
 * Measures in audio.wav that a notch added on the plug-in panel cuts a tone only on its own side,
 * and that the notch list survives a restart. The first run records open levels at 1000 and 3000
 * Hz and compares each later play against them; the second run, in the same folder, checks what
 * the panel lists.
 */
using System.Windows.Forms;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The notches of the plug-in panel are cut from the IQ stream and kept.
    /// </summary>
    public class IFNotchFilterTests
    {
        private const string Name = "IF notch filter";

        [Fact]
        public void NotchCutsTheToneOnItsSideAndComesBackAfterARestart()
        {
            var folder = Host.NewFolder();
            Host.Plugins(folder, Name, "SDRSharp.IFNotchFilter.IFNotchFilterPlugin,SDRSharp.IFNotchFilter");
            // Written to the config before the first start, so both runs read it.
            Host.Setting(folder, "carriers", "7101000:-20,7103000:-20");
            Host.Run(folder, "IFNotchFilterTests.Notch");
            Host.Run(folder, "IFNotchFilterTests.Kept");
        }

        internal static void Notch(MainForm host)
        {
            var panel = Driver.Panel(host, Name);
            var enabled = Driver.Find<CheckBox>(panel, "enableCheckBox");
            Driver.Play(host);
            // The relative name resolves in the host folder, the working directory Host.Run gives
            // the process, where each Play leaves its audio.
            var open1000 = Wav.Level("audio.wav", 1000);
            var open3000 = Wav.Level("audio.wav", 3000);

            Add(panel, 1000);
            Driver.Ui(host, () => enabled.Checked = true);
            Driver.Play(host);
            Assert.True(Wav.Level("audio.wav", 1000) <= open1000 - 20, Wav.Level("audio.wav", 1000) + " against " + open1000);
            Assert.InRange(Wav.Level("audio.wav", 3000), open3000 - 1, open3000 + 1);

            Driver.Ui(host, () => enabled.Checked = false);
            Driver.Play(host);
            Assert.InRange(Wav.Level("audio.wav", 1000), open1000 - 1, open1000 + 1);

            Driver.Ui(host, () =>
            {
                Driver.Find<ListBox>(panel, "notchListBox").SelectedIndex = 0;
                Driver.Find<Button>(panel, "removeButton").PerformClick();
                enabled.Checked = true;
            });
            // The +1000 notch was removed just before, so the only notch sits at -1000 and the
            // 1000 Hz tone must come through within 1 dB.
            Add(panel, -1000);
            Driver.Play(host);
            Assert.InRange(Wav.Level("audio.wav", 1000), open1000 - 1, open1000 + 1);
        }

        private static void Add(Control panel, int offset)
        {
            Driver.Ui(panel, () =>
            {
                Driver.Find<NumericUpDown>(panel, "frequencyNumericUpDown").Value = offset;
                Driver.Find<NumericUpDown>(panel, "widthNumericUpDown").Value = 5;
                Driver.Find<NumericUpDown>(panel, "attenuationNumericUpDown").Value = -40;
                Driver.Find<Button>(panel, "addButton").PerformClick();
            });
        }

        internal static void Kept(MainForm host)
        {
            var list = Driver.Find<ListBox>(Driver.Panel(host, Name), "notchListBox");
            // After the restart only the -1000 notch remains, listed as offset, width in bins and
            // attenuation.
            Assert.Equal(new object[] { "-1000 Hz, 5 bins, -40 dB" }, Driver.Ui(host, () => new System.Collections.ArrayList(list.Items).ToArray()));
        }
    }
}
