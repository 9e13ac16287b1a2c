/*
 * Checks the audio inverter plug-in in two ways. The first test runs two host sessions in one
 * scratch folder, each named to Host.Run as an internal static method of this class that gets the
 * MainForm: one switches the inverter and band filter on, and the next finds those choices
 * restored, then loses the inverter on tuning away. The other tests feed an AudioProcessor a
 * one-second unit cosine directly and read the level at one frequency with Wav.Level.
 */
using System.IO;
using System.Windows.Forms;
using SDRSharp.AudioInverter;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The inverter turns the audio spectrum over, remembers it per frequency, and filters
    /// the audio band.
    /// </summary>
    public unsafe class AudioInverterTests
    {
        private const string Plugin = "SDRSharp.AudioInverter.AudioInverterPlugin,SDRSharp.AudioInverter";

        [Fact]
        public void InverterTurnsTheToneOverAndIsRememberedForItsFrequency()
        {
            var folder = Host.NewFolder();
            var wav = Path.Combine(folder, "audio.wav");
            Host.Plugins(folder, "Audio inverter + filter", Plugin);
            // With the host tuned to 7100000 Hz, this carrier 1000 Hz above comes out as a 1000 Hz
            // audio tone at -20 dB, the tone the inverter has to move.
            Host.Setting(folder, "carriers", "7101000:-20");
            Host.Run(folder, "AudioInverterTests.InvertAtTheStart");
            // The host comes up at 7100000 Hz and the first session never tunes, so the inversion
            // must be stored under that frequency.
            Assert.Contains("<Frequency>7100000</Frequency>", File.ReadAllText(Path.Combine(folder, "inverted_frequencies.xml")));
            Host.Run(folder, "AudioInverterTests.RestoredAtTheStart");
            // 5000 - tone - f: the 1000 Hz tone comes out at 3000 Hz with tone 1000.
            Assert.True(Wav.Level(wav, 3000) > -23, "inverted tone " + Wav.Level(wav, 3000));
            // At least 25 dB below the carrier's -20 dB, the original tone must be gone rather
            // than merely joined by its mirror image.
            Assert.True(Wav.Level(wav, 1000) < -45, "original tone " + Wav.Level(wav, 1000));
        }

        /// <summary>
        /// Inverts at the frequency the host comes up on, without tuning.
        /// </summary>
        internal static void InvertAtTheStart(MainForm host)
        {
            var panel = Driver.Panel(host, "Audio inverter + filter");
            Driver.Ui(host, () =>
            {
                Driver.Find<CheckBox>(panel, "invertorCheckBox").Checked = true;
                Driver.Find<CheckBox>(panel, "audioFilterCheckBox").Checked = true;
                Driver.Find<NumericUpDown>(panel, "lowFilterFrequencyNumericUpDown").Value = 400;
                Driver.Find<NumericUpDown>(panel, "highFilterFrequencyNumericUpDown").Value = 2500;
            });
        }

        internal static void RestoredAtTheStart(MainForm host)
        {
            var panel = Driver.Panel(host, "Audio inverter + filter");
            Driver.Ui(host, () =>
            {
                Assert.True(Driver.Find<CheckBox>(panel, "audioFilterCheckBox").Checked);
                Assert.Equal(400, Driver.Find<NumericUpDown>(panel, "lowFilterFrequencyNumericUpDown").Value);
                Assert.Equal(2500, Driver.Find<NumericUpDown>(panel, "highFilterFrequencyNumericUpDown").Value);
                Assert.True(Driver.Find<CheckBox>(panel, "invertorCheckBox").Checked);
                Assert.Equal(1000, Driver.Find<TrackBar>(panel, "toneTrackBar").Value);
            });
            Driver.Play(host);
            // 14200000 Hz has no stored inversion, so the inverter box must clear once the host is
            // tuned there.
            host.Frequency = 14200000;
            Driver.Ui(host, () => Assert.False(Driver.Find<CheckBox>(panel, "invertorCheckBox").Checked));
        }

        [Fact]
        public void BandFilterCutsAboveTheBandAndPassesInside()
        {
            var processor = new AudioProcessor { SampleRate = 48000, LowAudioFilterFrequency = 0, HighAudioFilterFrequency = 1500, FilterEnable = true };
            // Above the 1500 Hz upper edge, 3000 Hz must lose more than 30 dB, while 1200 Hz
            // inside the band stays within 1 dB.
            Assert.True(Gain(processor, 3000) < -30);
            Assert.InRange(Gain(processor, 1200), -1, 1);
        }

        [Fact]
        public void InverterMovesAToneToFiveThousandLessToneLessItself()
        {
            var processor = new AudioProcessor { SampleRate = 48000, Tone = 1000, InverterEnable = true, LowAudioFilterFrequency = 300, HighAudioFilterFrequency = 3500 };
            var output = Run(processor, 1000);
            // The input is a unit tone, so the moved tone at 5000 - 1000 - 1000 = 3000 Hz must
            // stay near 0 dB.
            Assert.InRange(Wav.Level(output, 3000, 12000, 47104), -1.5, 1.5);
            Assert.True(Wav.Level(output, 1000, 12000, 47104) < -40);
        }

        /// <summary>
        /// Feeds a unit tone in blocks of 1024 samples as the host does.
        /// </summary>
        private static float[] Run(AudioProcessor processor, double frequency)
        {
            var samples = new float[48000];
            for (var i = 0; i < samples.Length; i++)
                samples[i] = (float)System.Math.Cos(2 * System.Math.PI * frequency * i / 48000);
            fixed (float* buffer = samples)
            {
                // Only whole blocks are fed: 48000 samples hold 46 blocks of 1024, which is 47104
                // samples, the same figure passed to Wav.Level; the last 896 samples are never
                // processed.
                for (var i = 0; i + 1024 <= samples.Length; i += 1024)
                    processor.Process(buffer + i, 1024);
            }
            // The test reads the processor's output from this same array, so it relies on Process
            // working in place.
            return samples;
        }

        private static double Gain(AudioProcessor processor, double frequency)
        {
            return Wav.Level(Run(processor, frequency), frequency, 12000, 47104);
        }
    }
}
