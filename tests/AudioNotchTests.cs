/*
 * Runs the host three times in one scratch folder with carriers 1000 Hz and 2500 Hz above the
 * starting 7100000 Hz, which come out as audio tones. The first run, without notches, gives the
 * reference levels. The second adds a 100 Hz wide notch at 1000 Hz, which must take at least 20 dB
 * off that tone and leave the 2500 Hz tone within 1 dB. The third switches spectrumHf on, and
 * there Play expects NoiseFloor to stay NaN.
 */
using System.IO;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The waterfall's notches are cut out of the stereo audio, then ProcessNF gets it.
    /// </summary>
    public class AudioNotchTests
    {
        [Fact]
        public void NotchCutsItsToneAndProcessNFGetsTheAudioOutsideHf()
        {
            var folder = Host.NewFolder();
            var wav = Path.Combine(folder, "audio.wav");
            Host.Plugins(folder);
            Host.Setting(folder, "carriers", "7101000:-20,7102500:-20");
            Host.Run(folder, "AudioNotchTests.Play");
            var open1000 = Wav.Level(wav, 1000);
            var open2500 = Wav.Level(wav, 2500);

            Host.Setting(folder, "audioNotches", "1000:100");
            Host.Run(folder, "AudioNotchTests.Play");
            Assert.True(Wav.Level(wav, 1000) <= open1000 - 20, Wav.Level(wav, 1000) + " against " + open1000);
            Assert.InRange(Wav.Level(wav, 2500), open2500 - 1, open2500 + 1);

            Host.Setting(folder, "spectrumHf", "true");
            Host.Run(folder, "AudioNotchTests.Play");
        }

        internal static void Play(MainForm host)
        {
            Driver.Play(host);
            Assert.Equal(host.IsSpectrumHf, float.IsNaN(host.NoiseFloor));
        }
    }
}
