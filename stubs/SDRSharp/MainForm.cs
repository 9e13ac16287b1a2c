// Stand-in for the radio host's main window: not the real receiver. It loads the plug-ins listed in
// its config, shows their panels, and plays a tunable receiver whose input is the list of carriers
// in its config (setting "carriers": Hz:dB,...). While playing, a stream thread makes 48 kHz
// complex baseband in real time, runs the registered stream hooks, the audio notches of
// MyAudioProcessor, and writes the audio as 16-bit stereo to the WAV file named by "audioFile"
// (the stand-in's sound card).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp
{
    /// <summary>
    /// Both answers are fixed here, while the real host takes them from the source that is
    /// currently selected.
    /// </summary>
    public unsafe class MainForm : Form, ISharpControl
    {
        private const int SampleRate = 48000;
        private const int BlockSize = 1024;
        private const float NoiseFloorDb = -130;

        private readonly List<ISharpPlugin> _plugins = new List<ISharpPlugin>();
        private readonly Dictionary<ProcessorType, List<object>> _hooks = new Dictionary<ProcessorType, List<object>>();
        private readonly List<KeyValuePair<long, float>> _carriers = new List<KeyValuePair<long, float>>();
        private readonly MyAudioProcessor _audioProcessor;
        private readonly Button _startButton = new Button { Name = "startButton", Text = "Start", AutoSize = true };
        private readonly Button _pluginsButton = new Button { Name = "pluginsButton", Text = "Plug-ins...", AutoSize = true };
        private readonly Label _frequencyLabel = new Label { AutoSize = true, Padding = new Padding(6) };
        private readonly FlowLayoutPanel _pluginPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        private Thread _streamThread;

        private long _frequency = 7100000;
        private long _centerFrequency = 7100000;
        private DetectorType _detectorType = DetectorType.AM;
        private int _filterBandwidth = 10000;
        private int _stepSize = 5000;
        private int _agcDecay = 500;
        private bool _fmStereo;
        private bool _audioIsMuted;
        private bool _squelchEnabled;
        private bool _isPlaying;
        private bool _frequencyShiftEnabled;
        private long _frequencyShift;

        public Waterfall waterfall = new Waterfall();

        public bool IsSpectrumHf { get; set; }

        /// <summary>
        /// Level in dB of the last audio block handed to ProcessNF; NaN until one arrives.
        /// </summary>
        public float NoiseFloor { get; private set; } = float.NaN;

        public event PropertyChangedEventHandler PropertyChanged;

        public MainForm()
        {
            Text = "Radio host (stand-in)";
            Width = 900;
            Height = 700;
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { _startButton, _pluginsButton, _frequencyLabel });
            Controls.Add(_pluginPanel);
            Controls.Add(bar);
            _startButton.Click += (s, e) => { if (IsPlaying) StopRadio(); else StartRadio(); };
            _pluginsButton.Click += (s, e) => new PluginSelection().ShowDialog(this);
            PropertyChanged += (s, e) => _frequencyLabel.Text = string.Format("{0:N0} Hz  {1}", Frequency, DetectorType);
            _frequencyLabel.Text = string.Format("{0:N0} Hz  {1}", Frequency, DetectorType);

            foreach (var carrier in Utils.GetStringSetting("carriers", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = carrier.Split(':');
                _carriers.Add(new KeyValuePair<long, float>(long.Parse(parts[0]), float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)));
            }
            foreach (var notch in Utils.GetStringSetting("audioNotches", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = notch.Split(':');
                waterfall.Notches.Add(new Notch { Frequency = int.Parse(parts[0]), Bandwidth = int.Parse(parts[1]) });
            }
            IsSpectrumHf = Utils.GetBooleanSetting("spectrumHf");
            _audioProcessor = new MyAudioProcessor(this);

            LoadPlugins();
        }

        private void LoadPlugins()
        {
            var section = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).GetSection("sharpPlugins");
            if (section == null)
                return;
            var document = new XmlDocument();
            document.LoadXml(section.SectionInformation.GetRawXml());
            var entries = (NameValueCollection)new NameValueSectionHandler().Create(null, null, document.DocumentElement);
            foreach (string key in entries.Keys)
            {
                // A leading '!' switches the plug-in off.
                if (key.StartsWith("!"))
                    continue;
                var plugin = (ISharpPlugin)Activator.CreateInstance(Type.GetType(entries[key], true));
                plugin.Initialize(this);
                _plugins.Add(plugin);
                if (plugin.HasGui && plugin.GuiControl != null)
                {
                    var box = new GroupBox { Text = plugin.DisplayName, AutoSize = true };
                    plugin.GuiControl.Location = box.DisplayRectangle.Location;
                    box.Controls.Add(plugin.GuiControl);
                    _pluginPanel.Controls.Add(box);
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            StopRadio();
            foreach (var plugin in _plugins)
                plugin.Close();
            base.OnFormClosing(e);
        }

        private void OnUi(Action action)
        {
            if (InvokeRequired && IsHandleCreated)
                Invoke(action);
            else
                action();
        }

        private void Change<T>(ref T field, T value, string name)
        {
            if (Equals(field, value))
                return;
            field = value;
            RaisePropertyChanged(name);
        }

        private void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// A tuned frequency outside the received span moves the centre to it.
        /// </summary>
        public long Frequency
        {
            get { return _frequency; }
            set
            {
                OnUi(() =>
                {
                    if (Math.Abs(value - _centerFrequency) > RFBandwidth / 2)
                        Change(ref _centerFrequency, value, "CenterFrequency");
                    Change(ref _frequency, value, "Frequency");
                });
            }
        }

        public long CenterFrequency { get { return _centerFrequency; } set { OnUi(() => Change(ref _centerFrequency, value, "CenterFrequency")); } }
        public DetectorType DetectorType { get { return _detectorType; } set { OnUi(() => Change(ref _detectorType, value, "DetectorType")); } }
        public int FilterBandwidth { get { return _filterBandwidth; } set { OnUi(() => Change(ref _filterBandwidth, value, "FilterBandwidth")); } }
        public int StepSize { get { return _stepSize; } set { OnUi(() => Change(ref _stepSize, value, "StepSize")); } }
        public int AgcDecay { get { return _agcDecay; } set { OnUi(() => Change(ref _agcDecay, value, "AgcDecay")); } }
        public bool FmStereo { get { return _fmStereo; } set { OnUi(() => Change(ref _fmStereo, value, "FmStereo")); } }
        public bool AudioIsMuted { get { return _audioIsMuted; } set { OnUi(() => Change(ref _audioIsMuted, value, "AudioIsMuted")); } }
        public bool SquelchEnabled { get { return _squelchEnabled; } set { OnUi(() => Change(ref _squelchEnabled, value, "SquelchEnabled")); } }
        public bool FrequencyShiftEnabled { get { return _frequencyShiftEnabled; } set { OnUi(() => Change(ref _frequencyShiftEnabled, value, "FrequencyShiftEnabled")); } }
        public long FrequencyShift { get { return _frequencyShift; } set { OnUi(() => Change(ref _frequencyShift, value, "FrequencyShift")); } }
        public bool IsPlaying { get { return _isPlaying; } }
        public bool SourceIsTunable { get { return true; } }
        public bool SourceIsWaveFile { get { return false; } }
        /// <summary>
        /// Fixed at the 48 kHz stream rate, so the Frequency setter moves the centre once the tuned
        /// frequency strays more than 24000 Hz from it; the real host reports the bandwidth of its
        /// selected source.
        /// </summary>
        public int RFBandwidth { get { return SampleRate; } }
        public int FFTResolution { get { return 4096; } }

        /// <summary>
        /// The squelch opens while a carrier lies inside the filter around the tuned frequency.
        /// </summary>
        public bool IsSquelchOpen
        {
            get { return _carriers.Exists(c => Math.Abs(c.Key - Frequency) <= FilterBandwidth / 2); }
        }

        public void SetFrequency(long frequency, bool onlyMoveCenterFrequency)
        {
            if (onlyMoveCenterFrequency)
                CenterFrequency = frequency;
            Frequency = frequency;
        }

        public void StartRadio()
        {
            OnUi(() =>
            {
                if (_isPlaying)
                    return;
                foreach (var hooks in _hooks.Values)
                {
                    foreach (var hook in hooks)
                    {
                        if (hook is IIQProcessor)
                            ((IIQProcessor)hook).SampleRate = SampleRate;
                        else
                            ((IRealProcessor)hook).SampleRate = SampleRate;
                    }
                }
                _audioProcessor.SampleRate = SampleRate;
                _isPlaying = true;
                _streamThread = new Thread(Stream) { IsBackground = true, Name = "Stream" };
                _streamThread.Start();
                _startButton.Text = "Stop";
                RaisePropertyChanged("StartRadio");
            });
        }

        public void StopRadio()
        {
            OnUi(() =>
            {
                if (!_isPlaying)
                    return;
                _isPlaying = false;
                _streamThread.Join();
                _startButton.Text = "Start";
                RaisePropertyChanged("StopRadio");
            });
        }

        public void GetSpectrumSnapshot(float[] destArray, float scale, float offset)
        {
            var length = destArray.Length;
            for (var i = 0; i < length; i++)
                destArray[i] = NoiseFloorDb;
            foreach (var carrier in _carriers)
            {
                var bin = length / 2 + (long)Math.Round((double)(carrier.Key - CenterFrequency) * length / RFBandwidth);
                if (bin >= 0 && bin < length)
                    destArray[bin] = carrier.Value;
            }
        }

        public void RegisterStreamHook(object hook, ProcessorType processorType)
        {
            var iq = processorType == ProcessorType.RawIQ || processorType == ProcessorType.DecimatedAndFilteredIQ;
            if (iq ? !(hook is IIQProcessor) : !(hook is IRealProcessor))
            {
                Console.Error.WriteLine("{0} registered at {1} lacks the {2} interface and never runs.", hook.GetType(), processorType, iq ? "IIQProcessor" : "IRealProcessor");
                return;
            }
            if (!_hooks.ContainsKey(processorType))
                _hooks[processorType] = new List<object>();
            _hooks[processorType].Add(hook);
        }

        /// <summary>
        /// Keeps the level of the audio block, as the noise floor reading of this stand-in.
        /// </summary>
        public void ProcessNF(float* buffer, int length, int sampleRate)
        {
            double sum = 0;
            for (var i = 0; i < length; i++)
                sum += buffer[i] * buffer[i];
            NoiseFloor = (float)(10 * Math.Log10(sum / length + 1e-20));
        }

        private List<object> Hooks(ProcessorType processorType)
        {
            List<object> hooks;
            return _hooks.TryGetValue(processorType, out hooks) ? hooks : new List<object>();
        }

        private void Stream()
        {
            var iq = new Complex[BlockSize];
            var audio = new float[BlockSize];
            var stereo = new float[BlockSize * 2];
            var phases = new double[_carriers.Count];
            var random = new Random();
            var clock = Stopwatch.StartNew();
            long produced = 0;
            using (var wav = new BinaryWriter(File.Create(Utils.GetStringSetting("audioFile", "audio.wav"))))
            {
                wav.Write(new byte[44]);
                while (_isPlaying)
                {
                    var wait = produced * 1000 / SampleRate - clock.ElapsedMilliseconds;
                    if (wait > 0)
                        Thread.Sleep((int)wait);
                    for (var i = 0; i < BlockSize; i++)
                        iq[i] = new Complex((float)(random.NextDouble() - 0.5) * 1e-5f, (float)(random.NextDouble() - 0.5) * 1e-5f);
                    for (var c = 0; c < _carriers.Count; c++)
                    {
                        var amplitude = (float)Math.Pow(10, _carriers[c].Value / 20);
                        var step = 2 * Math.PI * (_carriers[c].Key - Frequency) / SampleRate;
                        for (var i = 0; i < BlockSize; i++)
                        {
                            iq[i] += new Complex((float)Math.Cos(phases[c]), (float)Math.Sin(phases[c])) * amplitude;
                            phases[c] = (phases[c] + step) % (2 * Math.PI);
                        }
                    }
                    fixed (Complex* iqPtr = iq)
                    fixed (float* audioPtr = audio)
                    fixed (float* stereoPtr = stereo)
                    {
                        foreach (IIQProcessor hook in Hooks(ProcessorType.RawIQ))
                            if (hook.Enabled) hook.Process(iqPtr, BlockSize);
                        // These hooks get the same undecimated, unfiltered 48 kHz block as the
                        // RawIQ hooks, whereas the real host first decimates and filters the IQ
                        // down to the tuned channel.
                        foreach (IIQProcessor hook in Hooks(ProcessorType.DecimatedAndFilteredIQ))
                            if (hook.Enabled) hook.Process(iqPtr, BlockSize);
                        // The audio is only the in-phase part of the baseband, whatever
                        // DetectorType and FilterBandwidth say; the real host demodulates with the
                        // chosen detector and filter.
                        for (var i = 0; i < BlockSize; i++)
                            audio[i] = iq[i].Real;
                        foreach (IRealProcessor hook in Hooks(ProcessorType.DemodulatorOutput))
                            if (hook.Enabled) hook.Process(audioPtr, BlockSize);
                        foreach (IRealProcessor hook in Hooks(ProcessorType.FilteredAudioOutput))
                            if (hook.Enabled) hook.Process(audioPtr, BlockSize);
                        for (var i = 0; i < BlockSize; i++)
                            stereo[2 * i] = stereo[2 * i + 1] = audio[i];
                        _audioProcessor.Process(stereoPtr, BlockSize * 2);
                    }
                    if (!AudioIsMuted)
                    {
                        foreach (var sample in stereo)
                            wav.Write((short)Math.Max(short.MinValue, Math.Min(short.MaxValue, sample * short.MaxValue)));
                    }
                    produced += BlockSize;
                }
                WriteWavHeader(wav);
            }
        }

        private static void WriteWavHeader(BinaryWriter wav)
        {
            var dataLength = (int)wav.BaseStream.Length - 44;
            wav.Seek(0, SeekOrigin.Begin);
            wav.Write("RIFF".ToCharArray());
            wav.Write(36 + dataLength);
            wav.Write("WAVEfmt ".ToCharArray());
            wav.Write(16);
            wav.Write((short)1);
            wav.Write((short)2);
            wav.Write(SampleRate);
            wav.Write(SampleRate * 4);
            wav.Write((short)4);
            wav.Write((short)16);
            wav.Write("data".ToCharArray());
            wav.Write(dataLength);
        }
    }

    /// <summary>
    /// The host's sharpPlugins section: its XML is kept whole, as the plug-in selection dialog
    /// reads and rewrites it.
    /// </summary>
    public class PluginSection : ConfigurationSection
    {
        [ConfigurationProperty("loaded")]
        private bool Loaded { get { return (bool)this["loaded"]; } set { this["loaded"] = value; } }

        protected override void DeserializeSection(XmlReader reader)
        {
            reader.MoveToContent();
            SectionInformation.SetRawXml(reader.ReadOuterXml());
            // A changed property lets Save() write the section back.
            Loaded = true;
        }

        protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
        {
            return SectionInformation.GetRawXml();
        }
    }
}
