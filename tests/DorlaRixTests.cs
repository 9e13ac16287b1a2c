/*
 * Tests the DorlaRix plug-in through host sessions named to Host.Run. The databridge test talks to
 * the plug-in through the shared memory file at Block: it reads the out fields and writes the in
 * fields at fixed byte offsets, as the other program would, and afterwards expects the file to be
 * gone. The direct input test types frequencies into the panel's text box and tries the tuning
 * modes and presets. A second session then checks that the choices were kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The DorlaRix databridge over shared memory, and its direct input.
    /// </summary>
    public class DorlaRixTests
    {
        private const string Block = "/dev/shm/CSV_sdrsharp_UB";

        private static string NewFolder()
        {
            var folder = Host.NewFolder();
            Host.Plugins(folder, "DorlaRix", "SDRSharp.DorlaRix.DorlaRix,SDRSharp.DorlaRix");
            return folder;
        }

        private static Control Panel(MainForm host)
        {
            return Driver.Panel(host, "DorlaRix");
        }

        /// <summary>
        /// Reads or writes the int or long at offset of the block, as the other program does.
        /// </summary>
        private static long Field(int offset, int size)
        {
            // Each read loads the whole file afresh, so a WaitFor poll sees the latest values;
            // BitConverter uses this machine's byte order.
            var bytes = File.ReadAllBytes(Block);
            return size == 8 ? BitConverter.ToInt64(bytes, offset) : BitConverter.ToInt32(bytes, offset);
        }

        private static void Field(int offset, long value, int size)
        {
            // FileShare.ReadWrite lets other handles on the block stay open. Of the long's eight
            // bytes, only the first size bytes are written; on a little-endian machine these are
            // the low-order ones, so a size of 4 stores the value as an int.
            using (var block = new FileStream(Block, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                block.Seek(offset, SeekOrigin.Begin);
                block.Write(BitConverter.GetBytes(value), 0, size);
            }
        }

        [Fact]
        public void DatabridgeTunesTheHostAndReportsItsState()
        {
            Host.Run(NewFolder(), "DorlaRixTests.Databridge");
            Assert.False(File.Exists(Block));
        }

        internal static void Databridge(MainForm host)
        {
            var enabled = Driver.Find<CheckBox>(Panel(host), "CheckEnabled");
            Driver.Ui(host, () => enabled.Checked = true);
            Assert.Equal(48, new FileInfo(Block).Length);
            // freqout 0, freqin 8, modeout 16, bandwidthout 20, doneout 24, modein 28,
            // bandwidthin 32, stereoin 36, squelchedout 40.
            Driver.WaitFor(() => Field(0, 8) == 7100000 && Field(16, 4) == 3 && Field(20, 4) == 10000);

            // The host starts in AM (modeout 3), so this request asks for mode 6, bandwidth 2400,
            // stereo on and 14200000 Hz, which the host must show as USB, 2400, FmStereo and that
            // frequency.
            Field(28, 6, 4);
            Field(32, 2400, 4);
            Field(36, 1, 4);
            Field(8, 14200000, 8);
            Driver.WaitFor(() => host.Frequency == 14200000);
            // 14200000 lies far beyond the 24000 Hz half span from the centre at 7100000, so
            // setting Frequency moves CenterFrequency along with it.
            Assert.Equal(14200000, host.CenterFrequency);
            Assert.Equal(DetectorType.USB, host.DetectorType);
            Assert.Equal(2400, host.FilterBandwidth);
            Assert.True(host.FmStereo);
            Driver.WaitFor(() => Field(0, 8) == 14200000);
            // After the plug-in has acted on them, freqin, modein, bandwidthin and stereoin must
            // all read 0 again.
            Assert.Equal(new long[] { 0, 0, 0, 0 }, new[] { Field(8, 8), Field(28, 4), Field(32, 4), Field(36, 4) });

            host.SquelchEnabled = true;
            host.DetectorType = DetectorType.WFM;
            // WFM must appear as 102 in modeout, and with the squelch on, squelchedout must read
            // 1.
            Driver.WaitFor(() => Field(16, 4) == 102 && Field(40, 4) == 1);

            var muted = new List<bool>();
            host.PropertyChanged += (s, e) => { if (e.PropertyName == "AudioIsMuted") muted.Add(host.AudioIsMuted); };
            host.DetectorType = DetectorType.RAW;
            Field(28, 3, 4);
            // Starting from RAW, a modein of 3 must bring the host to AM, and AudioIsMuted must go
            // true and then false along the way.
            Driver.WaitFor(() => host.DetectorType == DetectorType.AM && muted.Count == 2);
            Assert.Equal(new[] { true, false }, muted);

            Driver.Ui(host, () => enabled.Checked = false);
        }

        [Fact]
        public void DirectInputTunesAndItsChoicesAreKept()
        {
            var folder = NewFolder();
            Host.Setting(folder, "DF8RYDBStartRadio", "true");
            Host.Run(folder, "DorlaRixTests.DirectInput");
            // The choices from the first session end up in the setting ELMEDORDbConf, which is
            // read back here as "26".
            Assert.Equal("26", Host.Setting(folder, "ELMEDORDbConf"));
            Host.Run(folder, "DorlaRixTests.Kept");
        }

        private static void Type(Control panel, string text, Keys key = Keys.Return)
        {
            var box = Driver.Find<TextBox>(panel, "TBFreq");
            Driver.Ui(box, () => box.Text = text);
            Driver.Raise(box, "OnKeyDown", new KeyEventArgs(key));
        }

        internal static void DirectInput(MainForm host)
        {
            var panel = Panel(host);
            // The setting checks Autostart radio two seconds after the panel loads.
            Driver.WaitFor(() => host.IsPlaying);
            Driver.Ui(host, () => Driver.Find<RadioButton>(panel, "RBMHz").Checked = true);
            // In MHz mode, "7,074" is read with the comma as the decimal mark, tunes to 7074000
            // Hz, and is shown back as "7.074".
            Type(panel, "7,074");
            Assert.Equal(7074000, host.Frequency);
            Assert.Equal("7.074", Driver.Ui(host, () => Driver.Find<TextBox>(panel, "TBFreq").Text));

            Driver.Ui(host, () => Driver.Find<RadioButton>(panel, "RBOffset").PerformClick());
            // Offset mode puts the centre 15000 Hz above the tuned frequency: 7074000 + 15000 =
            // 7089000.
            Assert.Equal(7089000, host.CenterFrequency);
            Driver.Ui(host, () => Driver.Find<RadioButton>(panel, "RBCentered").PerformClick());
            Assert.Equal(7074000, host.CenterFrequency);
            Driver.Ui(host, () => Driver.Find<RadioButton>(panel, "RBAuto").PerformClick());
            Type(panel, "7,081");
            Assert.Equal(7081000, host.Frequency);
            // In auto mode the centre must stay at 7074000 for 7081000, which is only 7000 Hz
            // away.
            Assert.Equal(7074000, host.CenterFrequency);

            // Text that is not a number, 0.0001 MHz (100 Hz), and twenty nines, which exceed a
            // long even before any scaling to Hz, must all leave the frequency alone and empty the
            // box.
            Type(panel, "abc");
            Type(panel, "0,0001");
            Type(panel, "99999999999999999999");
            Assert.Equal(7081000, host.Frequency);
            Assert.Equal("", Driver.Ui(host, () => Driver.Find<TextBox>(panel, "TBFreq").Text));

            // PageUp and PageDown move to the neighbouring multiple of the host's 5000 Hz step:
            // 7081000 goes up to 7085000, and from there down to 7080000.
            Type(panel, "", Keys.PageUp);
            Assert.Equal(7085000, host.Frequency);
            Type(panel, "", Keys.PageDown);
            Assert.Equal(7080000, host.Frequency);

            host.DetectorType = DetectorType.USB;
            Driver.Ui(host, () =>
            {
                Driver.Find<ComboBox>(panel, "CBBWPresets").SelectedIndex = 5;
                Driver.Find<ComboBox>(panel, "CBAGC").SelectedIndex = 4;
            });
            // Preset index 5 under USB gives 2400 Hz, and AGC index 4 gives a decay of 2000.
            Assert.Equal(2400, host.FilterBandwidth);
            Assert.Equal(2000, host.AgcDecay);
            host.DetectorType = DetectorType.NFM;
            Driver.Ui(host, () => Driver.Find<ComboBox>(panel, "CBAGC").SelectedIndex = 1);
            // Under NFM, choosing AGC index 1 must leave AgcDecay at 2000.
            Assert.Equal(2000, host.AgcDecay);
            // Offset mode is left selected so that Kept can find it in the next session.
            Driver.Ui(host, () => Driver.Find<RadioButton>(panel, "RBOffset").PerformClick());
        }

        internal static void Kept(MainForm host)
        {
            var panel = Panel(host);
            Driver.Ui(host, () =>
            {
                Assert.True(Driver.Find<RadioButton>(panel, "RBOffset").Checked);
                Assert.True(Driver.Find<RadioButton>(panel, "RBMHz").Checked);
                Assert.True(Driver.Find<CheckBox>(panel, "CBAutostartRX").Checked);
                Assert.False(Driver.Find<CheckBox>(panel, "CheckEnabled").Checked);
                Assert.Equal(1, Driver.Find<ComboBox>(panel, "CBAGC").SelectedIndex);
            });
            // The autostart choice was kept, so this session is playing although Kept never starts
            // the radio.
            Assert.True(host.IsPlaying);
        }
    }
}
