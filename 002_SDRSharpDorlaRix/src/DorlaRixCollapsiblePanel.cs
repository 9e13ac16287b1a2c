/*
 * Links SDR# to another program through a named shared memory block, and gives direct frequency
 * entry, bandwidth presets and AGC decay choice. When Enabled is checked, the panel maps the block
 * and timer1 polls it. Each tick copies the block into shm, applies any incoming mode, bandwidth,
 * stereo or frequency to the radio, fills the outgoing fields with the radio's state and writes
 * the block back. A three-step mute (ismuted 0, 1, 2) spreads a mode change in RAW mode over
 * several ticks. Every tuning path goes through setF, which also moves the center frequency when
 * the Center or 15 kHz-off option is set. Load reads the settings and StoreSettings writes them
 * back in the same format.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using SDRSharp.Radio;
using SDRSharp.Common;
using System.Text.RegularExpressions;

namespace SDRSharp.DorlaRix
{
    [System.ComponentModel.DesignTimeVisible(true)]
    [System.ComponentModel.Category("SDRSharp")]
    [System.ComponentModel.Description("DorlaRix Panel")]
    public sealed partial class DorlaRixCollapsiblePanel : UserControl
    {
        /// <summary>
        /// Marshal copies this struct byte for byte to and from the shared block, so field order
        /// and types must match the other program's view of it; its marshalled size also sets the
        /// mapping size. "out" fields are written by this panel and "in" fields are read by it,
        /// with 0 meaning nothing new.
        /// </summary>
        private struct shmstruct
        {
            public long freqout;		// new frequency in Hz that will be copied from SDR# to the flex - type long !!!
            public long freqin;		// new frequency in Hz that will be copied from the flex to SDR# - type long !!!
            public int modeout;	// new mode index that will be copied from SDR# to the flex - type int !!!
            public int bandwidthout;
            public int doneout;	// done out 
            public int modein; // new mode index thats copied to SDR#
            public int bandwidthin;
            public int stereoin;      // 0=mono, 1=stereo
            public int squelchedout;  // 0 = unsquelched
        }
        /// <summary>
        /// Local working copy of the block, overwritten from shared memory at the start of each
        /// tick and copied back near its end.
        /// </summary>
        private shmstruct shm;
        /// <summary>
        /// -1 is the Win32 INVALID_HANDLE_VALUE, which makes CreateFileMapping back the block with
        /// the paging file instead of a disk file.
        /// </summary>
        private static readonly IntPtr NoFileHandle = new IntPtr(-1);
        /// <summary>
        /// IntPtr.Zero in this and sharedmem means nothing is open, and the release code checks for
        /// it.
        /// </summary>
        private IntPtr fileHandle = IntPtr.Zero;
        private IntPtr sharedmem = IntPtr.Zero;
        private const string Copyright = "© ELMEDOR";
        private const string NumericFormat = "N0";
        private readonly ISharpControl _controlInterface;
        private readonly ISharpControl _radio;
        /// <summary>
        /// Preset string after filtering but before sorting; it is written back to the settings as
        /// is.
        /// </summary>
        private string bwpresets;
        private string defaultbwpresets = "300,600,1000,1200,1800,2400,2800,3000,3300,4000,5000,5500,5800,6000,6500,7000,8000,10000,12000,15000,20000,25000,50000,80000,110000,125000,150000,180000,230000";
        private string sortedbwpresets;
        private int AGCdecay;

        /// <summary>
        /// Interval for timer1 between polls; mutetimer replaces it while the mute sequence runs.
        /// </summary>
        private int normaltimer = 33;	// normal SDR# reaction time in ms, 30 fps should be enough
        private int mutetimer = 150;	// waning time in ms to unmute audio when changing modes
        /// <summary>
        /// 0 = normal, 1 = audio muted and the incoming mode not yet applied, 2 = mode applied and
        /// audio waiting to be unmuted.
        /// </summary>
        private int ismuted = 0;	// flag

        private System.Drawing.Size ctrlSize = new Size(70, 15);

        /// <summary>
        /// For a name that already exists this opens the existing mapping, so whichever program
        /// starts first creates the block.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true, EntryPoint = "CreateFileMapping")]
        private static extern IntPtr CreateFileMapping(
            IntPtr hFile,
            uint lpAttributes,
            uint flProtect,
            int dwMaximumSizeHigh,
            int dwMaximumSizeLow,
            string lpName);

        /// <summary>
        /// A byte count of 0 maps the whole mapping.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true, EntryPoint = "MapViewOfFile")]
        private static extern IntPtr MapViewOfFile(
            IntPtr hFileMappingObject,
            uint dwDesiredAccess,
            uint dwFileOffsetHigh,
            uint dwFileOffsetLow,
            uint dwNumberOfBytesToMap);

        [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "UnmapViewOfFile")]
        private static extern bool UnmapViewOfFile(IntPtr map);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        private static extern Int32 CloseHandle(IntPtr hObject);

        /// <summary>
        /// _radio and _controlInterface hold the same control. An exception during setup is shown
        /// in a message box and not rethrown, and in that case the Load handler is never attached.
        /// </summary>
        public DorlaRixCollapsiblePanel(ISharpControl control)
        {
            _radio = control;
            // create instance of our panel
            try
            {
                InitializeComponent();
                _controlInterface = control;
                Load += DorlaRixPanelLoad;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("An error occurred.  The error was: \n\r{0}", (ex.Message + "\n\r" + ex.StackTrace.Trim())), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Settings are read at Load rather than in the constructor. ELMEDORDbConf is a bit mask: 1
        /// Enabled, 2 Autostart, 4 Center, 8 15 kHz off, 16 MHz input; for example 21 = 16+4+1
        /// gives Enabled, Center and MHz.
        /// </summary>
        private void DorlaRixPanelLoad(Object sender, EventArgs e)
        {
            int inumber = 0;
            string[] presets;
            int[] presetvalues;
            int i;

            inumber = Convert.ToInt32(Utils.GetStringSetting("ELMEDORDbConf", "0"));
            if ((inumber & 1) == 1)
                CheckEnabled.Checked = true;
            if ((inumber & 2) == 2)
                CBAutostartRX.Checked = true;
            // Bit 4 wins over bit 8, and with neither set Auto is chosen.
            if ((inumber & 4) == 4)
                RBCentered.Checked = true;
            else if ((inumber & 8) == 8)
                RBOffset.Checked = true;
            else
                RBAuto.Checked = true;
            if ((inumber & 16) == 16)
                RBMHz.Checked = true;
            else
                RBkHz.Checked = true;

            bwpresets = Utils.GetStringSetting("ELMEDORDbBandwidthPresets", defaultbwpresets);
            // only numbers and commas allowed, sorted ascending
            bwpresets = Regex.Replace(bwpresets, "[^0-9,]", string.Empty);
            presets = bwpresets.Split(',');
            presetvalues = new int[presets.Length];
            for (i = 0; i < presets.Length; i++)            
                presetvalues[i] = Convert.ToInt32(presets[i]);
            // Sorting the numbers rather than the strings puts 1000 after 600 instead of before
            // it.
            Array.Sort(presetvalues);
            for (i = 0; i < presets.Length; i++)
                presets[i] = Convert.ToString(presetvalues[i]);
            sortedbwpresets = string.Join(",", presets);
            for (i = 0; i < presets.Length; i++)
            {
                if (presets[i] != "")
                    CBBWPresets.Items.Add(presets[i]);
            }
            CBBWPresets.SelectedIndexChanged -= CBBWPresets_SelectedIndexChanged;
            CBBWPresets.SelectedIndex = 0;
            CBBWPresets.SelectedIndexChanged += CBBWPresets_SelectedIndexChanged;

            // The order of these items must match the index-to-decay table in
            // CBAGC_SelectedIndexChanged.
            CBAGC.Items.Add("Very fast");
            CBAGC.Items.Add("Fast");
            CBAGC.Items.Add("Medium");
            CBAGC.Items.Add("Slow");
            CBAGC.Items.Add("Slowest");
            inumber = Convert.ToInt32(Utils.GetStringSetting("ELMEDORDbAGCDecay", "0"));
            // Values below 0 or above 5 fall back to 3 (Slow).
            if (inumber < 0 || inumber>5)
                inumber =3;
            // The designer has already attached the handler, so this selection also sends the
            // stored decay to the radio.
            CBAGC.SelectedIndex = inumber;  


            // Reads a separate boolean setting from the Autostart bit; when true, timer2 ticks the
            // Autostart box once after 2000 ms.
            if (Utils.GetBooleanSetting("DF8RYDBStartRadio"))	// only after successfull load.....
                timer2.Enabled = true;
        }

        private void CheckEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckEnabled.Checked)
            {
                // Any earlier view and handle are released first, so checking Enabled again does
                // not leave the old ones open.
                if (sharedmem != IntPtr.Zero)
                    UnmapViewOfFile(sharedmem);
                if (fileHandle != IntPtr.Zero)
                    CloseHandle(fileHandle);

                // Create a paged memory file
                fileHandle = CreateFileMapping(
                    NoFileHandle,
                    0,
                    0x10000000 | 0x08000000 | 0x04,
                    0,
                    Marshal.SizeOf(typeof(shmstruct)),
                    "CSV_sdrsharp_UB");

                // Get a pointer to the shared memory area.
                sharedmem = MapViewOfFile(
                    fileHandle,
                    0xF001F,
                    0,
                    0,
                    0);
                   // Create empty shm structure, just to be save

                if (sharedmem !=  IntPtr.Zero)
                {
                    // Polling only starts when the view was mapped; if it fails, Enabled stays
                    // checked but nothing is exchanged.
                    timer1.Enabled = true;
                    shm.freqout = 0;
                    shm.modeout = 0;
                    shm.doneout = 0;
                    shm.bandwidthout = 0;
                    shm.freqin = 0;
                    shm.modein = 0;
                    shm.bandwidthin = 0;
                }
            }
            else
            {
                // Stopping timer1 before unmapping means no later tick reads a released view.
                timer1.Enabled = false;
                if (sharedmem != IntPtr.Zero)
                    UnmapViewOfFile(sharedmem);
                if (fileHandle != IntPtr.Zero)
                    CloseHandle(fileHandle);
                // Zeroed handles stop a later enable or StoreSettings from releasing them a second
                // time.
                sharedmem = fileHandle = IntPtr.Zero;
            }

        }

        /// <summary>
        /// Only checking acts: if StartRadio throws, StopRadio is tried to reset the radio, and
        /// both errors are swallowed. Unchecking leaves the radio running.
        /// </summary>
        private void CBAutostartRX_CheckedChanged(object sender, EventArgs e)
        {
            if (CBAutostartRX.Checked)
            {
                try
                {
                    _radio.StartRadio();
                }
                catch
                {
                    try
                    {
                        _radio.StopRadio();
                    }
                    catch { }
                };
            }
        }

        /// <summary>
        /// One-shot: checking the box runs CBAutostartRX_CheckedChanged and so StartRadio, then the
        /// timer turns itself off.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e) // Autostart timer
        {
            CBAutostartRX.Checked = true;
            timer2.Enabled = false;
        }

        /// <summary>
        /// timer1 disables itself at entry and each exit re-enables it with the interval for the
        /// next state. If sharedmem is zero, polling stops for good.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e) // Reading shared mem
        {
            timer1.Enabled = false;

            if (sharedmem != IntPtr.Zero)
            {
                shm = (shmstruct)Marshal.PtrToStructure(sharedmem, typeof(shmstruct));	// copy data from shared memory
                // Example: in RAW mode with modein 3, this tick mutes, sets ismuted to 1 and
                // returns without applying anything. The next tick applies the mode and sets
                // ismuted to 2, and the one after that unmutes.
                if (ismuted == 0)
                {
                    // mute sound temporarily when a new mode arrives while SDR# is in RAW mode
                    if (_radio.DetectorType == DetectorType.RAW && !_radio.AudioIsMuted && shm.modein >0 && shm.modein < 8)
                    {
                        _radio.AudioIsMuted = true;		// mutes audio at least in the current sample
                        timer1.Interval = mutetimer;
                        ismuted = 1;
                        timer1.Enabled = true;
                        return;
                    }
                }
                else if (ismuted == 2)
                {
                    _radio.AudioIsMuted = false;
                    timer1.Interval = normaltimer;
                    ismuted = 0;	// back to normal
                    timer1.Enabled = true;
                    return;
                }

                // The other side's mode numbers are SDR# DetectorType values plus one, so 1
                // selects DetectorType 0 and 0 means no new mode.
                if (shm.modein > 0 && shm.modein < 10)		/* mode from flex has arrived, indices are shifted between SDR# and all other radios here */
                {
                    try
                    {
                        _radio.DetectorType = (DetectorType)(shm.modein - 1);
                    }
                    catch { }
                    // Clearing an "in" field marks it as used; the cleared value reaches the other
                    // side only when the struct is written back.
                    shm.modein = 0;
                }
                if (shm.bandwidthin != 0)		/* bandwidth from FLEX has arrived */
                {
                    try
                    {
                        _radio.FilterBandwidth = shm.bandwidthin;
                    }
                    catch { }
                    shm.bandwidthin = 0;
                }
                // 1 turns FM stereo on, any value above 1 turns it off, and 0 leaves it unchanged.
                if (shm.stereoin > 0)
                {
                    if (shm.stereoin == 1)
                    {
                        try
                        {
                            _radio.FmStereo = true;
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            _radio.FmStereo = false;
                        }
                        catch { }
                    }
                    shm.stereoin = 0;
                }

                // With no incoming frequency, the radio's state is reported outward. Otherwise the
                // radio is tuned and the outgoing fields keep their values until a later tick.
                if (shm.freqin == 0)
                {
                    shm.freqout = _radio.Frequency;
                    shm.bandwidthout = _radio.FilterBandwidth;
                    // WFM is reported as 2, or 102 when FM stereo is on; other detectors use the
                    // same plus-one shift as incoming modes.
                    if (_radio.DetectorType == DetectorType.WFM)
                    {
                        if (_radio.FmStereo)
                            shm.modeout = 102;
                        else
                            shm.modeout = 2;
                    }
                    else
                        shm.modeout = ((int)(_radio.DetectorType)) + 1;
                    shm.squelchedout = 0;
                    // Reported as squelched only when squelch is enabled and currently closed.
                    if (_radio.SquelchEnabled == true && _radio.IsSquelchOpen == false)
                        shm.squelchedout = 1;
                    shm.doneout = 0;
                }
                else
                {
                    setF(shm.freqin);
                    shm.freqin = 0;
                }

                // Second step of the mute: returns before the write-back, so the other side sees
                // no change from this tick.
                if (ismuted == 1)
                {
                    timer1.Interval = mutetimer;
                    ismuted = 2;
                    timer1.Enabled = true;
                    return;	// unmute afters timer event
                }
                // The third argument false means the previous contents are not freed first, which
                // suits a struct holding only numbers.
                Marshal.StructureToPtr(shm, sharedmem, false);		// copy data back to shared memory
                timer1.Interval = normaltimer;
                ismuted = 0;	// back to normal
                timer1.Enabled = true;
            }
        }

        private void TBFreq_KeyDown(object sender, KeyEventArgs e)
        {
            long roundup;
            long tmp;

            switch (e.KeyCode)
            {
                case Keys.Return:
                    setFFromTB(); break;
                case Keys.PageUp:
                    // PageUp goes to the next multiple of the step size above the current
                    // frequency: 7,074,300 Hz with a 1,000 Hz step gives (7,075,300 / 1,000) =
                    // 7,075, so 7,075,000 Hz.
                    roundup = (_radio.Frequency + _radio.StepSize) / _radio.StepSize;
                    tmp = roundup * _radio.StepSize;
                    if (tmp < 999999999999)
                        setF(tmp);
                    break;
                case Keys.PageDown:
                    // PageDown goes to the next multiple below: 7,074,300 - 1,000 = 7,073,300,
                    // 7,073.3 rounds up to 7,074, giving 7,074,000 Hz; from exactly 7,074,000 it
                    // gives 7,073,000.
                    double d = (_radio.Frequency - _radio.StepSize) / (double)_radio.StepSize;
                    roundup = (long)d;
                    if (d != roundup)
                        roundup += 1;
                    tmp = roundup * _radio.StepSize;
                    // Results of 1000 Hz or less are ignored, as are PageUp results of
                    // 999,999,999,999 Hz or more.
                    if (tmp > 1000)
                        setF(tmp);
                    break;
            }
        }

        private void setFFromTB()
        {
            double f = 0;
            long ifreq;
            string strf = TBFreq.Text;

            // A comma becomes a decimal point, other characters are dropped and runs of points
            // collapse, so "7,,074 MHz" becomes "7.074". Text with two separate points such as
            // "1.2.3" fails to parse and clears the box.
            strf = strf.Replace(",",".");
            strf = Regex.Replace(strf, "[^0-9\\.]", string.Empty);
            strf = Regex.Replace(strf, "\\.+", ".");
            if (double.TryParse(strf, System.Globalization.NumberStyles.Float,  System.Globalization.CultureInfo.InvariantCulture, out f))
            {
                // Input is in kHz, or in MHz when that option is selected: 7.074 MHz becomes
                // 7,074,000 Hz. Values outside 1000 Hz to 999,999,999,999 Hz are rejected and the
                // box is cleared; larger values are capped first so that they convert.
                f *= 1000;
                if (RBMHz.Checked == true)
                    f *= 1000;
                // Convert.ToInt64 rounds to the nearest whole hertz, with halves going to the even
                // value, so 7.0745 kHz gives 7074 Hz.
                ifreq = Convert.ToInt64(Math.Min(f, 1e12));
                if (ifreq < 1000 || ifreq>999999999999)
                    strf = "";
                else
                    setF(ifreq);
            }
            else
                strf = "";
            // After a valid entry the box shows the cleaned number, not what was typed.
            TBFreq.Text = strf;
        }

        /// <summary>
        /// Every tuning path goes through here. 15 kHz off sets the center to Hz + 15000, so the
        /// tuned signal lies 15 kHz below center. Center puts it at the center, and Auto leaves the
        /// center unchanged. Errors from the radio are swallowed at each step.
        /// </summary>
        private void setF(long Hz)
        {
            if (RBOffset.Checked)
            {
                try
                {
                    _radio.CenterFrequency = Hz + 15000;
                }
                catch { }
            }
            else if (RBCentered.Checked)
            {
                try
                {
                    _radio.CenterFrequency = Hz;
                }
                catch { }
            }
            try
            {
                _radio.Frequency = Hz;
            }
            catch { }
        }

        private void CBBWPresets_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Load selects the first preset without this handler, so the radio is left untouched
            // then, and any preset the user selects afterwards is applied.
            if (CBBWPresets.SelectedIndex >= 0) 
            {
                try
                {
                    _radio.FilterBandwidth = Convert.ToInt32(CBBWPresets.Text);
                }
                catch { }
            }
        }

        private void CBAGC_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index to decay value: 0→20, 1→100, 2→500, 3→1000, 4→2000.
            switch (CBAGC.SelectedIndex)
            {
                case 0: AGCdecay = 20; break;
                case 1: AGCdecay = 100; break;
                case 2: AGCdecay = 500; break;
                case 3: AGCdecay = 1000; break;
                case 4: AGCdecay = 2000; break;
            }
            // In NFM, WFM and RAW the value is only kept in AGCdecay; this panel sends it to the
            // radio only when the selection changes.
            if (_radio.DetectorType != DetectorType.NFM && _radio.DetectorType != DetectorType.WFM && _radio.DetectorType != DetectorType.RAW)
            {
                try
                {
                    _radio.AgcDecay = AGCdecay;
                }
                catch { }
            }
        }


        /// <summary>
        /// Switching units only returns focus to the input box; text already typed is not
        /// converted.
        /// </summary>
        private void RBkHz_CheckedChanged(object sender, EventArgs e)
        {
            TBFreq.Focus();
        }

        private void RBMHz_CheckedChanged(object sender, EventArgs e)
        {
            TBFreq.Focus();
        }


        /// <summary>
        /// Re-tunes the current frequency so that the new center placement takes effect at once.
        /// Auto has no click handler, so choosing it leaves the center as it is.
        /// </summary>
        private void RBOffset_Clicked(object sender, EventArgs e)
        {
            setF(_radio.Frequency);
        }

        private void RBCentered_Clicked(object sender, EventArgs e)
        {
            setF(_radio.Frequency);
        }

        /// <summary>
        /// Called from the plug-in's Close. Releases the shared memory, then builds the bit mask
        /// that Load decodes; for example Enabled with 15 kHz off and kHz input gives 1 + 8 = 9.
        /// </summary>
        public void StoreSettings()
        {
            int inumber = 0;
            if (sharedmem != IntPtr.Zero)
                UnmapViewOfFile(sharedmem);
            if (fileHandle != IntPtr.Zero)
                CloseHandle(fileHandle);

            if (CheckEnabled.Checked)
                inumber += 1;
            if (CBAutostartRX.Checked)
                inumber += 2;
            if (RBCentered.Checked)
                inumber += 4;
            else if (RBOffset.Checked)
                inumber += 8;
            if (RBMHz.Checked)
                inumber += 16;
            Utils.SaveSetting("ELMEDORDbConf", Convert.ToString(inumber));
            Utils.SaveSetting("ELMEDORDbBandwidthPresets", bwpresets);
            // The AGC choice is stored as its list index and mapped back to a decay value at the
            // next Load.
            Utils.SaveSetting("ELMEDORDbAGCDecay", Convert.ToString(CBAGC.SelectedIndex));

            // make sure sensible default for bandwidth presets is avalaible in the registry
            if ((bwpresets != sortedbwpresets) & (bwpresets == defaultbwpresets))
                Utils.SaveSetting("ELMEDORDbBandwidthPresets", sortedbwpresets);
        }
    }
}
