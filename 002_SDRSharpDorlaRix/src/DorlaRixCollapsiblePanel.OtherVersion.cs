/*
 * Adds a panel to the SDR host that exchanges tuning state with another process through a named
 * shared-memory block, and offers direct frequency, bandwidth-preset and AGC-decay inputs. On load
 * it restores a bit-packed configuration, the preset list and the AGC index from settings;
 * StoreSettings writes them back. Checking Enabled creates the mapping and starts timer1, which
 * polls the block: mode, bandwidth, stereo and frequency requests are applied to the radio and
 * cleared, and the radio's current state is written back as feedback. A mode request arriving
 * while the detector is RAW and unmuted is wrapped in muted ticks spaced at mutetimer. All tuning
 * goes through setF, which also moves the center frequency according to the Center/Offset choice.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.DorlaRix {
    [Description("DorlaRix Panel")]
    [DesignTimeVisible(true)]
    [Category("SDRSharp")]

    public sealed class DorlaRixCollapsiblePanel : UserControl {
    #region Constants, Constructor
        private const string Copyright = "© ELMEDOR";
        private const string NumericFormat = "N0";

        static readonly IntPtr NoFileHandle = new IntPtr(-1);

        /// <summary>
        /// Sequential layout with 4-byte packing fixes the byte offsets, and Marshal.SizeOf of this
        /// struct sets the mapping size. The "in" fields are requests read from the block, applied,
        /// then zeroed before the write-back. The "out" fields are feedback filled from the radio.
        /// The bool is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=4)]
        struct shmstruct   // structure of shared memory
        {
            public long freqout;
            public int modeout;
            public int bandwidthout;
            public long freqin;
            public int modein;
            public int bandwidthin;
            public int stereoin;
            public bool squelchedout;
        }
        
        /// <summary>
        /// Local copy of the block; each poll reloads it from memory at the start and may store it
        /// back at the end.
        /// </summary>
        private shmstruct shm;
        private IntPtr fileHandle;
        private IntPtr sharedmem;  // Pointer to shared memory
        private readonly ISharpControl _controlInterface;
        private readonly ISharpControl _radio;

        /// <summary>
        /// An exception while building the controls is shown in a message box and not rethrown.
        /// Settings are applied later, in the Load handler, once the controls exist.
        /// </summary>
        public DorlaRixCollapsiblePanel(ISharpControl control) {
            _radio = control;
            try {
                InitializeComponent();

                _controlInterface = control;
                this.Load += DorlaRixPanelLoad;
            }
            catch (Exception ex) {
                string errorMessage = String.Format("An error occurred.  The error was: \n\r{0}", ex.Message + "\n\r" + ex.StackTrace.Trim());
                MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        [DllImport("kernel32.dll", SetLastError=true)]
        static extern IntPtr CreateFileMapping(IntPtr hFile, uint lpAttributes, uint flProtect, int dwMaximumSizeHigh, int dwMaximumSizeLow, string lpName);

        [DllImport("kernel32.dll", SetLastError=true)]
        static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);

        [DllImport("Kernel32.dll")]
        private static extern bool UnmapViewOfFile(IntPtr map);

        [DllImport("kernel32.dll")]
        private static extern int CloseHandle(IntPtr hObject);
    #endregion

    #region On Panel Load
        /// <summary>
        /// Bits of ELMEDORDbConf: 1 Enabled, 2 autostart, 4 Center, 8 Offset (only read when 4 is
        /// clear, neither means Auto), 16 MHz else kHz. For example, 21 = 16+4+1 gives Enabled,
        /// Center and MHz. Checking boxes here fires their handlers, so Enabled opens the mapping
        /// and autostart starts the radio. Convert.ToInt32 throws on a non-numeric setting.
        /// </summary>
        private void DorlaRixPanelLoad(object sender, EventArgs e) {
            Int32 value = 0;
            string s_value = Utils.GetStringSetting("ELMEDORDbConf", "0");

            value = Convert.ToInt32(s_value);

            if ((value & 1) == 1) { CheckEnabled.Checked = true; }
            if ((value & 2) == 2) { CBAutostartRX.Checked = true; }
            if ((value & 4) == 4) { RBCentered.Checked = true; }
            else if ((value & 8) == 8) { RBOffset.Checked = true; }
            else { RBAuto.Checked = true; }
            if ((value & 16) == 16) { RBMHz.Checked = true ;} else { RBkHz.Checked = true; }

            bwpresets = Utils.GetStringSetting("ELMEDORDbBandwidthPresets", defaultbwpresets);
            // Anything but digits and commas is dropped, so "300, 600k" becomes "300,600".
            bwpresets = Regex.Replace(bwpresets, @"[^0-9,]", string.Empty);
           
            string[] pr = bwpresets.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int[] a_pr = new int[pr.Length];
            for (int i = 0; i < pr.Length; i++) { a_pr[i] = Convert.ToInt32(pr[i]); }
            // Sorts numerically, not as text, so 600 comes before 1000. The joined result is
            // compared with bwpresets in StoreSettings.
            Array.Sort(a_pr);
            for (int i = 0; i < pr.Length; i++) { pr[i] = Convert.ToString(a_pr[i]); }
            sortedbwpresets = string.Join(",", pr);
            for (int i = 0; i < pr.Length; i++) {
                if (pr[i] != "") { CBBWPresets.Items.Add(pr[i]); }
            }
            // This throws if no preset survives the cleanup. The change handler is detached
            // meanwhile, so loading does not push a bandwidth to the radio.
            CBBWPresets.SelectedIndexChanged -= CBBWPresets_SelectedIndexChanged;
            CBBWPresets.SelectedIndex = 0;
            CBBWPresets.SelectedIndexChanged += CBBWPresets_SelectedIndexChanged;

            CBAGC.Items.Add("Very fast"); 
            CBAGC.Items.Add("Fast");
            CBAGC.Items.Add("Medium");
            CBAGC.Items.Add("Slow");
            CBAGC.Items.Add("Slowest");

            s_value = Utils.GetStringSetting("ELMEDORDbAGCDecay", "0");
            value = Convert.ToInt32(s_value);
            if (value < 0 || value > 5) value = 3;

            // Setting the index fires CBAGC_SelectedIndexChanged, which turns it into a decay
            // value and may push that value to the radio.
            CBAGC.SelectedIndex = value;

            // When this separate setting is true, timer2 fires once after its 2000 ms interval and
            // checks the autostart box.
            if (SDRSharp.Radio.Utils.GetBooleanSetting("DF8RYDBStartRadio")) {
                timer2.Enabled = true;
            }
        }
    #endregion

    #region GUI feedback
        /// <summary>
        /// On each check, any earlier view and handle are released first; then the named mapping,
        /// sized to the struct, is created or opened and mapped. Polling starts only if the view
        /// maps. On uncheck, polling stops before the view is released, and both fields are zeroed
        /// so later checks see nothing mapped.
        /// </summary>
        private void CheckEnabled_CheckedChanged(object sender, EventArgs e) {
            if (CheckEnabled.Checked) {
                if (sharedmem != IntPtr.Zero) { UnmapViewOfFile(sharedmem); }
                if (fileHandle != IntPtr.Zero) { CloseHandle(fileHandle); }
                fileHandle = CreateFileMapping(NoFileHandle, 0, 0x18000004, 0, Marshal.SizeOf(typeof(shmstruct)), "sdrsharp.exe");
                // mapping type: read/write, commit
                sharedmem = MapViewOfFile(fileHandle, 0xF001F, 0, 0, 0 );
                // access type: file_read, file_write, file_map_all_access
                if (sharedmem != IntPtr.Zero) {
                    timer1.Enabled = true;
                    shm.freqout = 0;
                    shm.modeout = 0;
                    shm.bandwidthout = 0;
                    shm.freqin = 0;
                    shm.modein = 0;
                    shm.bandwidthin = 0;
                } 
            } else {
                timer1.Enabled = false;
                if (sharedmem != IntPtr.Zero) { UnmapViewOfFile(sharedmem); }
                if (fileHandle != IntPtr.Zero) { CloseHandle(fileHandle); }
                sharedmem = fileHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Only checking starts the radio; unchecking does nothing. If StartRadio throws, StopRadio
        /// is tried and its errors are ignored.
        /// </summary>
        private void CBAutostartRX_CheckedChanged(object sender, EventArgs e) {
            if (CBAutostartRX.Checked) {
                try { _radio.StartRadio(); } catch {
                     try { _radio.StopRadio(); } catch {}
                }
            } 
        }

        /// <summary>
        /// One-shot: checking the box runs the autostart handler, then this timer turns itself off.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e) {
            CBAutostartRX.Checked = true;
            timer2.Enabled = false;
        }

        /// <summary>
        /// The timer is stopped on entry and re-armed with the chosen interval on every path that
        /// has a mapped view. Mute trace for RAW, unmuted, modein 3: tick A mutes, sets ismuted 1
        /// and returns. Tick B applies detector 2 and sets ismuted 2, but does not write the block.
        /// Tick C unmutes. Tick D rereads the still-pending request, applies it again, clears it
        /// and writes.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e) {
            timer1.Enabled = false;
            if (sharedmem != IntPtr.Zero) {
                shm = (shmstruct) Marshal.PtrToStructure(sharedmem, typeof(shmstruct));
                // check if we must mute for mode switching ....
                if (ismuted == 0) {
                    if (_radio.DetectorType == DetectorType.RAW && !_radio.AudioIsMuted) {
                        if (shm.modein > 0 && shm.modein < 8) {
                            _radio.AudioIsMuted = true;
                            timer1.Interval = mutetimer; ismuted = 1; timer1.Enabled = true; return;
                        }
                    }
                } else if (ismuted == 2) {
                    _radio.AudioIsMuted = false;
                    timer1.Interval = normaltimer; ismuted = 0; timer1.Enabled = true; return;
                }
                
                // set SDR Sharp settings from the shared memory
                if (shm.modein > 0 && shm.modein < 10) {
                    try {
                        _radio.DetectorType = (DetectorType)(shm.modein - 1);
                    } catch {}
                    shm.modein = 0;
                }
                // Each request is cleared even if the radio rejects it, because errors are
                // ignored.
                if (shm.bandwidthin != 0) { 
                    try { _radio.FilterBandwidth = shm.bandwidthin; } catch {}
                    shm.bandwidthin = 0;
                }
                // A value of 1 turns stereo on, any other positive value turns it off, and zero or
                // less means no request.
                if (shm.stereoin > 0) { 
                    if (shm.stereoin == 1) {
                        try { _radio.FmStereo = true; } catch {}
                    } else {
                        try { _radio.FmStereo = false; } catch {}
                    }
                    shm.stereoin = 0;
                }

                // set shared memory feedback settings from Sharp
                if (shm.freqin == 0) {
                    shm.freqout = _radio.Frequency;
                    // important: do not set shm.freqin here directly, otherwise we get oscillation!
                    if (_radio.DetectorType == DetectorType.WFM) {
                        if (_radio.FmStereo) { shm.modeout = 102; } else { shm.modeout = 2; }
                    } else { shm.modeout = (int)_radio.DetectorType+1; }
                    shm.bandwidthout = _radio.FilterBandwidth;
                    shm.squelchedout = false;
                    if (_radio.SquelchEnabled && !_radio.IsSquelchOpen) { shm.squelchedout = true; }
                } else { setF(shm.freqin); shm.freqin = 0; }
                
                // Muted ticks skip the write-back, so requests still stored in memory are seen
                // again later.
                if (ismuted == 1) {
                    timer1.Interval = mutetimer; ismuted = 2; timer1.Enabled = true;
                } else {
                    // false: the old block contents are not freed before being overwritten.
                    Marshal.StructureToPtr(shm, sharedmem, false);
                    timer1.Interval = normaltimer; ismuted = 0; timer1.Enabled = true;
                }
            }
        }

        /// <summary>
        /// PageUp and PageDown snap to the next StepSize multiple. With step 12500 and 100010000
        /// Hz: up gives 8001.8 → 8001 → 100012500; down gives 7999.8, rounded up to 8000 →
        /// 100000000. On a grid value of 100000000, down gives 99987500. Up only tunes below
        /// 999999999999 Hz, and down only above 1000 Hz.
        /// </summary>
        private void TBFreq_KeyDown(object sender, KeyEventArgs e) {
            long Hz;
            switch (e.KeyCode) {
                case Keys.Return: 
                    setFFromTB();
                    break;
                case Keys.PageUp:
                    double d_freq = (_radio.Frequency + _radio.StepSize) / (double)_radio.StepSize;
                    long l_freq = (long)d_freq;
                    Hz = l_freq * _radio.StepSize;
                    if (Hz < 999999999999) setF(Hz);
                    break;
                case Keys.PageDown:
                    d_freq = (_radio.Frequency - _radio.StepSize) / (double)_radio.StepSize;
                    l_freq = (long)d_freq;
                    if (d_freq != l_freq) l_freq++;
                    Hz = l_freq * _radio.StepSize;
                    if (Hz > 1000) setF(Hz);
                    break;
            }
        }
        
        // set SDR Sharp frequency from the input of the textbox
        private void setFFromTB() {
            double d_Hz = 0;
            long l_Hz;
            string s_Hz = TBFreq.Text;
            s_Hz = s_Hz.Replace(",", ".");
            s_Hz = Regex.Replace(s_Hz, @"[^0-9\.]", string.Empty);
            s_Hz = Regex.Replace(s_Hz, @"\.+", ".");
            if (Double.TryParse(s_Hz, NumberStyles.Float, CultureInfo.InvariantCulture, out d_Hz)) {
                d_Hz = d_Hz * 1000;
                if (RBMHz.Checked) { d_Hz = d_Hz * 1000; }      
                // Convert.ToInt64 rounds to the nearest whole hertz; larger values are capped first
                // so that they convert.
                l_Hz = Convert.ToInt64(Math.Min(d_Hz, 1e12));
                if (l_Hz < 1000 || l_Hz > 999999999999) { s_Hz = ""; } else { setF(l_Hz); }
            } else { s_Hz = ""; }
            TBFreq.Text = s_Hz;
        }

        /// <summary>
        /// Releases the view and handle, then saves the bits in the same layout Load reads. The raw
        /// preset string is saved first. It is replaced by the sorted list only when it equals the
        /// built-in default and sorting changed it.
        /// </summary>
        public void StoreSettings() {
            Int32 value = 0;
            if (sharedmem != IntPtr.Zero) { UnmapViewOfFile(sharedmem); }
            if (fileHandle != IntPtr.Zero) { CloseHandle(fileHandle); }
            if (CheckEnabled.Checked) { value = value | 1; }
            if (CBAutostartRX.Checked) { value = value | 2; }
            if (RBCentered.Checked) { value = value | 4; }
            else if (RBOffset.Checked) { value = value | 8; }
            if (RBMHz.Checked) { value = value | 16; }
            Utils.SaveSetting("ELMEDORDbConf",Convert.ToString(value));
            Utils.SaveSetting("ELMEDORDbBandwidthPresets", bwpresets);
            Utils.SaveSetting("ELMEDORDbAGCDecay", Convert.ToString(CBAGC.SelectedIndex));
            //store sorted bandwidth presets if hardbaked values, otherwise keep user input
            if (bwpresets != sortedbwpresets && bwpresets == defaultbwpresets) { Utils.SaveSetting("ELMEDORDbBandwidthPresets", sortedbwpresets); }
        }

        /// <summary>
        /// Built-in preset list, used when no setting is stored. Each entry is passed to
        /// FilterBandwidth as is.
        /// </summary>
        private string defaultbwpresets = "300,600,1000,1200,1800,2400,2800,3000,3300,4000,5000,5500,5800,6000,6500,7000,8000,10000,12000,15000,20000,25000,50000,80000,110000,125000,150000,180000,230000";
        private string bwpresets;
        private string sortedbwpresets;

        /// <summary>
        /// Poll intervals in milliseconds; the designer gives timer1 the same 50 ms as normaltimer.
        /// </summary>
        private int normaltimer = 50;
        private int mutetimer = 150;
        private int AGCdecay;
        /// <summary>
        /// Mute state: 0 normal, 1 muted before applying a mode, 2 mode applied and waiting to
        /// unmute.
        /// </summary>
        private int ismuted = 0;

        /// <summary>
        /// The selected item's text goes straight to FilterBandwidth; errors from the radio are
        /// ignored.
        /// </summary>
        private void CBBWPresets_SelectedIndexChanged(object sender, EventArgs e) {
            if (CBBWPresets.SelectedIndex >= 0) { try { _radio.FilterBandwidth = Convert.ToInt32(CBBWPresets.Text); } catch {} }
        }
        /// <summary>
        /// Indexes 0 to 4 map to decays of 20 to 2000. The value reaches the radio only when the
        /// detector is not NFM, WFM or RAW; otherwise it stays only in AGCdecay.
        /// </summary>
        private void CBAGC_SelectedIndexChanged(object sender, EventArgs e) {
            switch (CBAGC.SelectedIndex) {
                case 0: AGCdecay = 20; break;
                case 1: AGCdecay = 100; break;
                case 2: AGCdecay = 500; break;
                case 3: AGCdecay = 1000; break;
                case 4: AGCdecay = 2000; break;
            }
            if (_radio.DetectorType != DetectorType.NFM && _radio.DetectorType != DetectorType.WFM && _radio.DetectorType != DetectorType.RAW) {
                try { _radio.AgcDecay = AGCdecay; } catch {}
            }
        }
        /// <summary>
        /// Switching units returns focus to the frequency box.
        /// </summary>
        private void RBkHz_CheckedChanged(object sender, EventArgs e) { TBFreq.Focus(); }
        private void RBMHz_CheckedChanged(object sender, EventArgs e) { TBFreq.Focus(); }
        /// <summary>
        /// Clicking Center or Offset retunes the current frequency, so the center frequency moves
        /// at once.
        /// </summary>
        private void RBOffset_Clicked(object sender, EventArgs e) { setF(_radio.Frequency); }
        private void RBCentered_Clicked(object sender, EventArgs e) { setF(_radio.Frequency); }

        /// <summary>
        /// Only the components container, which holds both timers, is disposed here. The
        /// shared-memory view is released by StoreSettings or by unchecking Enabled.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Offset places the center 15000 Hz above the target (7100000 → 7115000), Center places it
        /// on the target, and Auto leaves it alone. Each radio call swallows its own errors, so
        /// Frequency is still set when the center change fails.
        /// </summary>
        private void setF(long Hz) {
            if (RBOffset.Checked) {
                try { _radio.CenterFrequency = Hz + 15000; } catch {}
            } else if (RBCentered.Checked) {
                try { _radio.CenterFrequency = Hz; } catch {} 
            }
            try { _radio.Frequency = Hz; } catch {}
        }

        private System.Drawing.Size ctrlSize = new System.Drawing.Size(70, 15);
    #endregion

    #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox CheckEnabled;
        private System.Windows.Forms.Label labelMsg;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.RadioButton RBCentered;
        private System.Windows.Forms.RadioButton RBOffset;
        private System.Windows.Forms.RadioButton RBAuto;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TBFreq;
        private System.Windows.Forms.RadioButton RBkHz;
        private System.Windows.Forms.RadioButton RBMHz;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox CBBWPresets;
        private System.Windows.Forms.CheckBox CBAutostartRX;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.ComboBox CBAGC;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Designer layout: builds the two group boxes and wires each control's event to its
        /// handler. timer1 gets 50 ms and timer2 2000 ms; both stay disabled until code enables
        /// them.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.CheckEnabled = new System.Windows.Forms.CheckBox();
            this.labelMsg = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.RBCentered = new System.Windows.Forms.RadioButton();
            this.RBOffset = new System.Windows.Forms.RadioButton();
            this.RBAuto = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.TBFreq = new System.Windows.Forms.TextBox();
            this.RBkHz = new System.Windows.Forms.RadioButton();
            this.RBMHz = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CBAutostartRX = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.CBAGC = new System.Windows.Forms.ComboBox();
            this.CBBWPresets = new System.Windows.Forms.ComboBox();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // CheckEnabled
            // 
            this.CheckEnabled.AutoSize = true;
            this.CheckEnabled.Location = new System.Drawing.Point(4, 19);
            this.CheckEnabled.Name = "CheckEnabled";
            this.CheckEnabled.Size = new System.Drawing.Size(65, 17);
            this.CheckEnabled.TabIndex = 4;
            this.CheckEnabled.Text = "Enabled";
            this.CheckEnabled.UseVisualStyleBackColor = true;
            this.CheckEnabled.CheckedChanged += new System.EventHandler(this.CheckEnabled_CheckedChanged);
            // 
            // labelMsg
            // 
            this.labelMsg.AutoSize = true;
            this.labelMsg.Location = new System.Drawing.Point(86, 15);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(0, 13);
            this.labelMsg.TabIndex = 6;
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // RBCentered
            // 
            this.RBCentered.AutoSize = true;
            this.RBCentered.Location = new System.Drawing.Point(60, 55);
            this.RBCentered.Name = "RBCentered";
            this.RBCentered.Size = new System.Drawing.Size(56, 17);
            this.RBCentered.TabIndex = 9;
            this.RBCentered.Text = "Center";
            this.RBCentered.UseVisualStyleBackColor = true;
            this.RBCentered.Click += new System.EventHandler(this.RBCentered_Clicked);
            // 
            // RBOffset
            // 
            this.RBOffset.AutoSize = true;
            this.RBOffset.Location = new System.Drawing.Point(124, 55);
            this.RBOffset.Name = "RBOffset";
            this.RBOffset.Size = new System.Drawing.Size(74, 17);
            this.RBOffset.TabIndex = 10;
            this.RBOffset.Text = "15 kHz off";
            this.RBOffset.UseVisualStyleBackColor = true;
            this.RBOffset.Click += new System.EventHandler(this.RBOffset_Clicked);
            // 
            // RBAuto
            // 
            this.RBAuto.AutoSize = true;
            this.RBAuto.Location = new System.Drawing.Point(4, 55);
            this.RBAuto.Name = "RBAuto";
            this.RBAuto.Size = new System.Drawing.Size(47, 17);
            this.RBAuto.TabIndex = 11;
            this.RBAuto.Text = "Auto";
            this.RBAuto.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Tune ...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TBFreq
            // 
            this.TBFreq.AcceptsReturn = true;
            this.TBFreq.Location = new System.Drawing.Point(4, 21);
            this.TBFreq.Name = "TBFreq";
            this.TBFreq.Size = new System.Drawing.Size(85, 20);
            this.TBFreq.TabIndex = 13;
            this.TBFreq.WordWrap = false;
            this.TBFreq.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TBFreq_KeyDown);
            // 
            // RBkHz
            // 
            this.RBkHz.AutoSize = true;
            this.RBkHz.Location = new System.Drawing.Point(99, 21);
            this.RBkHz.Name = "RBkHz";
            this.RBkHz.Size = new System.Drawing.Size(44, 17);
            this.RBkHz.TabIndex = 14;
            this.RBkHz.Text = "kHz";
            this.RBkHz.UseVisualStyleBackColor = true;
            this.RBkHz.CheckedChanged += new System.EventHandler(this.RBkHz_CheckedChanged);
            // 
            // RBMHz
            // 
            this.RBMHz.AutoSize = true;
            this.RBMHz.Location = new System.Drawing.Point(148, 21);
            this.RBMHz.Name = "RBMHz";
            this.RBMHz.Size = new System.Drawing.Size(47, 17);
            this.RBMHz.TabIndex = 15;
            this.RBMHz.Text = "MHz";
            this.RBMHz.UseVisualStyleBackColor = true;
            this.RBMHz.CheckedChanged += new System.EventHandler(this.RBMHz_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CBAutostartRX);
            this.groupBox1.Controls.Add(this.RBOffset);
            this.groupBox1.Controls.Add(this.RBCentered);
            this.groupBox1.Controls.Add(this.RBAuto);
            this.groupBox1.Controls.Add(this.CheckEnabled);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(214, 81);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Databridge";
            // 
            // CBAutostartRX
            // 
            this.CBAutostartRX.AutoSize = true;
            this.CBAutostartRX.Location = new System.Drawing.Point(105, 19);
            this.CBAutostartRX.Name = "CBAutostartRX";
            this.CBAutostartRX.Size = new System.Drawing.Size(94, 17);
            this.CBAutostartRX.TabIndex = 13;
            this.CBAutostartRX.Text = "Autostart radio";
            this.CBAutostartRX.UseVisualStyleBackColor = true;
            this.CBAutostartRX.CheckedChanged += new System.EventHandler(this.CBAutostartRX_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.CBAGC);
            this.groupBox2.Controls.Add(this.CBBWPresets);
            this.groupBox2.Controls.Add(this.TBFreq);
            this.groupBox2.Controls.Add(this.RBkHz);
            this.groupBox2.Controls.Add(this.RBMHz);
            this.groupBox2.Location = new System.Drawing.Point(0, 90);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(217, 91);
            this.groupBox2.TabIndex = 18;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Direct input";
            // 
            // CBAGC
            // 
            this.CBAGC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBAGC.FormattingEnabled = true;
            this.CBAGC.Location = new System.Drawing.Point(127, 62);
            this.CBAGC.Name = "CBAGC";
            this.CBAGC.Size = new System.Drawing.Size(84, 21);
            this.CBAGC.TabIndex = 17;
            this.CBAGC.SelectedIndexChanged += new System.EventHandler(this.CBAGC_SelectedIndexChanged);
            // 
            // CBBWPresets
            // 
            this.CBBWPresets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBBWPresets.FormattingEnabled = true;
            this.CBBWPresets.Location = new System.Drawing.Point(4, 62);
            this.CBBWPresets.Name = "CBBWPresets";
            this.CBBWPresets.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.CBBWPresets.Size = new System.Drawing.Size(112, 21);
            this.CBBWPresets.TabIndex = 16;
            this.CBBWPresets.SelectedIndexChanged += new System.EventHandler(this.CBBWPresets_SelectedIndexChanged);
            // 
            // timer2
            // 
            this.timer2.Interval = 2000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(2, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "Bandwidth Presets";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(125, 45);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 13);
            this.label3.TabIndex = 19;
            this.label3.Text = "AGC Decay";
            // 
            // DorlaRixCollapsiblePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelMsg);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "DorlaRixCollapsiblePanel";
            this.Size = new System.Drawing.Size(225, 212);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    #endregion
    }
}
