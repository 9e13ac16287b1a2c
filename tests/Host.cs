using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SDRSharp.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SDRSharp.Tests
{
    /// <summary>
    /// Runs the host (bin/SDRSharp.exe under mono) in a copy of bin/ with the test driver among its
    /// plug-ins; the driver runs one scenario of this assembly inside the host and closes it.
    /// </summary>
    public static class Host
    {
        public static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Bin = Path.GetFullPath(Path.Combine(Here, "../../bin"));

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "sdrsharp-tests", Guid.NewGuid().ToString("N"));
            Copy(Bin, folder);
            foreach (var file in Directory.GetFiles(Here, "*.dll").Where(f => !File.Exists(Path.Combine(folder, Path.GetFileName(f)))))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            return folder;
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public static string Config(string folder)
        {
            return Path.Combine(folder, "SDRSharp.exe.config");
        }

        public static void Setting(string folder, string key, string value)
        {
            var doc = new XmlDocument();
            doc.Load(Config(folder));
            var settings = doc.SelectSingleNode("/configuration/appSettings");
            var node = (XmlElement)settings.SelectSingleNode("add[@key='" + key + "']");
            if (node == null)
            {
                node = doc.CreateElement("add");
                node.SetAttribute("key", key);
                settings.AppendChild(node);
            }
            node.SetAttribute("value", value);
            doc.Save(Config(folder));
        }

        public static string Setting(string folder, string key)
        {
            return AppSetting(Config(folder), key);
        }

        /// <summary>
        /// A value of the appSettings of a config file, or null.
        /// </summary>
        public static string AppSetting(string config, string key)
        {
            var doc = new XmlDocument();
            doc.Load(config);
            return ((XmlElement)doc.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']"))?.GetAttribute("value");
        }

        /// <summary>
        /// Lists these plug-ins (key, "Type,Assembly") in the host config, the driver last.
        /// </summary>
        public static void Plugins(string folder, params string[] entries)
        {
            var doc = new XmlDocument();
            doc.Load(Config(folder));
            var section = doc.SelectSingleNode("/configuration/sharpPlugins");
            section.RemoveAll();
            foreach (var entry in entries.Concat(new[] { "Test driver", typeof(Driver).FullName + ",SDRSharp.Tests" }).Select((e, i) => new { e, i }).GroupBy(x => x.i / 2))
            {
                var add = doc.CreateElement("add");
                add.SetAttribute("key", entry.First().e);
                add.SetAttribute("value", entry.Last().e);
                section.AppendChild(add);
            }
            doc.Save(Config(folder));
        }

        /// <summary>
        /// Starts the host in folder; the driver runs the static method scenario(MainForm) of this
        /// assembly's class "Class.Method" and closes the host.
        /// </summary>
        public static void Run(string folder, string scenario, int seconds = 60)
        {
            var result = Path.Combine(folder, "result.txt");
            for (var attempt = 1; ; attempt++)
            {
                File.Delete(result);
                var start = new ProcessStartInfo("mono", "SDRSharp.exe")
                {
                    WorkingDirectory = folder,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                start.EnvironmentVariables["SDRSHARP_TEST_SCENARIO"] = scenario;
                using (var process = Process.Start(start))
                {
                    var output = process.StandardError.ReadToEndAsync();
                    process.StandardOutput.ReadToEndAsync();
                    if (!process.WaitForExit(seconds * 1000))
                    {
                        process.Kill();
                        Assert.Fail("The host did not close in time: " + scenario);
                    }
                    // Now and then Xvfb refuses a connection: the host is started again.
                    if (!File.Exists(result) && output.Result.Contains("Could not open display") && attempt < 3)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }
                    Assert.True(File.Exists(result), "The host ran no scenario: " + output.Result);
                    Assert.True(File.ReadAllText(result) == "ok", File.ReadAllText(result));
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The test driver plug-in, loaded by the host from its config.
    /// </summary>
    public class Driver : ISharpPlugin
    {
        public string DisplayName { get { return "Test driver"; } }
        public bool HasGui { get { return false; } }
        public UserControl GuiControl { get { return null; } }

        public void Initialize(ISharpControl control)
        {
            var host = (MainForm)control;
            var name = Environment.GetEnvironmentVariable("SDRSHARP_TEST_SCENARIO").Split('.');
            var scenario = typeof(Driver).Assembly.GetType("SDRSharp.Tests." + name[0]).GetMethod(name[1], BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            host.Shown += (s, e) => new Thread(() =>
            {
                string result;
                try
                {
                    scenario.Invoke(null, new object[] { host });
                    result = "ok";
                }
                catch (TargetInvocationException ex)
                {
                    result = ex.InnerException.ToString();
                }
                File.WriteAllText("result.txt", result);
                host.BeginInvoke(new Action(() =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != host).ToList())
                        form.Close();
                    host.Close();
                }));
            }).Start();
        }

        public void Close()
        {
        }

        public static void Ui(Control control, Action action)
        {
            control.Invoke(action);
        }

        public static T Ui<T>(Control control, Func<T> func)
        {
            return (T)control.Invoke(func);
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return Ui(root, () => (T)root.Controls.Find(name, true).Single());
        }

        /// <summary>
        /// The host's box that shows the panel of the plug-in with this display name, or null.
        /// </summary>
        public static Control Panel(MainForm host, string displayName)
        {
            return Ui(host, () => All(host).FirstOrDefault(c => c is GroupBox && c.Text == displayName));
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control root)
        {
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>
        /// Raises a protected On... event method of a control, as a user's action does.
        /// </summary>
        public static void Raise(Control control, string method, EventArgs args = null)
        {
            Ui(control, () => control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args ?? EventArgs.Empty }));
        }

        public static void WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.ElapsedMilliseconds < milliseconds, "Timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Plays the radio for the given time, so that the audio lands in the WAV file.
        /// </summary>
        public static void Play(MainForm host, int milliseconds = 1500)
        {
            host.StartRadio();
            Thread.Sleep(milliseconds);
            host.StopRadio();
        }
    }

    public static class Wav
    {
        /// <summary>
        /// Level in dB of a tone in the left channel of a 48 kHz 16-bit stereo WAV file, past the
        /// first quarter second.
        /// </summary>
        public static double Level(string path, double frequency)
        {
            var bytes = File.ReadAllBytes(path);
            var left = new float[(bytes.Length - 44) / 4];
            for (var i = 0; i < left.Length; i++)
                left[i] = BitConverter.ToInt16(bytes, 44 + 4 * i) / 32768f;
            Assert.True(left.Length > 36000, "Too little audio in " + path);
            return Level(left, frequency, 12000, left.Length);
        }

        /// <summary>
        /// Level in dB of a tone in samples from..to of 48 kHz audio.
        /// </summary>
        public static double Level(float[] samples, double frequency, int from, int to)
        {
            double re = 0, im = 0;
            for (var i = from; i < to; i++)
            {
                re += samples[i] * Math.Cos(2 * Math.PI * frequency * i / 48000);
                im += samples[i] * Math.Sin(2 * Math.PI * frequency * i / 48000);
            }
            return 20 * Math.Log10(2 * Math.Sqrt(re * re + im * im) / (to - from) + 1e-12);
        }
    }
}
