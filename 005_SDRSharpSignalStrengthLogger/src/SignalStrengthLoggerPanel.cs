/*
 * Scans a list of scheduled stations read from a comma-separated file. It tunes to each station
 * whose day list and time window cover the present moment, averages four level readings from the
 * middle spectrum bin, and appends that average to a log file for the day. Two timers drive the
 * loop: getAndSetNextFrequency retunes, stops the sampler and arms the change timer. That timer's
 * single tick takes the first sample and starts the sampler, whose ticks take the rest. The fourth
 * sample logs, clears the data and retunes again. The labels hold the current station's values,
 * and logData reads them back.
 */
using System.Timers;
using SDRSharp.Common;
using SDRSharp.Radio;
using System.Windows.Forms;
using System;
using System.ComponentModel;
using System.IO;
 
namespace SDRSharp.SignalStrengthLogger
{
    [Description("Signal Strength Logger")]
    [Category("SDRSharp")]
    [DesignTimeVisible(true)]
    public partial class SignalStrengthLoggerPanel : UserControl
    {
        /// <summary>
        /// This is a relative name, so it resolves against the process's working directory. The
        /// file is read at construction and again on Apply Settings.
        /// </summary>
        private const string freqFilename = "SignalStrengthLogger.csv";
        /// <summary>
        /// Settling delay after each retune. Its tick disables it and takes the first sample, so it
        /// fires once per station.
        /// </summary>
        private readonly System.Timers.Timer _changeFreqSleepTimer = new System.Timers.Timer(1000.0);
        private readonly ISharpControl _controlInterface;
        /// <summary>
        /// Takes samples two to four for each station. Start Scan replaces this interval with a
        /// quarter of the pause, and 1250 equals the default 5000 / 4.
        /// </summary>
        private readonly System.Timers.Timer _signalSamplerTimer = new System.Timers.Timer(1250.0);
        /// <summary>
        /// Running sum, count and mean of the middle-bin readings for the current station.
        /// resetData zeroes all three, and a count of 4 ends the station.
        /// </summary>
        private float _sigTotal;
        private int _sigTotalContributors;
        private float _sigAverage;
        /// <summary>
        /// Set when the last search found a station on air. Rounds sampled while it is false are
        /// not logged.
        /// </summary>
        private bool activeStations = false;

        /// <summary>
        /// Loaded rows fill this array from index 0. A file with more than 2000 rows throws out of
        /// loadMemFrequencies.
        /// </summary>
        private MemFrequencies[] memFreqs = new MemFrequencies[2000];
        /// <summary>
        /// Number of loaded rows: -1 before the first load, and 0 after a load that found no file
        /// or no rows.
        /// </summary>
        private int memFreqsMax = -1;
        /// <summary>
        /// Index of the station now tuned. It is incremented before each search, so every search
        /// starts at the next row.
        /// </summary>
        private int memFreqPtr = -1;

        private double _PauseTimeMillis = 5000;


        /// <summary>
        /// One row of the station file: frequency, mode text, filter bandwidth, day digits, From
        /// and To as HHMM numbers, and a name.
        /// </summary>
        private class MemFrequencies
        {

            private long mFrequency;
            private String mName;
            private String mMode;
            private int mFrom = 0;
            private int mTo = 0;
            private String mDays;
            private int mFilter;

            public void memFrequencies()
            {

            }

            public void setFrom(int from)
            {
                this.mFrom = from;
            }

            public int getFrom()
            {
                return this.mFrom;
            }

            public void setTo(int to)
            {
                this.mTo = to;
            }

            public int getTo()
            {
                return this.mTo;
            }

            public void setFilter(int filter)
            {
                this.mFilter = filter;
            }

            public int getFilter()
            {
                return this.mFilter;
            }

            public void setDays(String days)
            {
                this.mDays = days;
            }

            public String getDays()
            {
                return this.mDays;
            }

            public void setMode(String mode)
            {
                this.mMode = mode;
            }

            public String getMode()
            {
                return this.mMode;
            }



            public void setFrequency(long freq)
            {
                this.mFrequency = freq;
            }

            public long getFrequency()
            {
                return this.mFrequency;
            }

            public void setName(String name)
            {
                this.mName = name;
            }
            public String getName()
            {
                return this.mName;
            }
        }


        /// <summary>
        /// A malformed row makes Convert throw. The message box reports the error, and the rows
        /// read before it stay loaded.
        /// </summary>
        public SignalStrengthLoggerPanel(ISharpControl control)
        {
            try
            {
                InitializeComponent();
                _controlInterface = control;
                this.Load += new System.EventHandler(SignalStrengthLoggerPanelLoad);
                loadMemFrequencies();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error {0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Timers are wired here but stay disabled until a scan is started. Their events run on
        /// the panel's thread, which owns the labels.
        /// </summary>
        private void SignalStrengthLoggerPanelLoad(object sender, EventArgs e)
        {

            try
            {
                this._signalSamplerTimer.AutoReset = true;
                this._signalSamplerTimer.Enabled = false;
                this._signalSamplerTimer.SynchronizingObject = this;
                this._signalSamplerTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.SignalSamplerTimerEvent);

                this._changeFreqSleepTimer.AutoReset = true;
                this._changeFreqSleepTimer.Enabled = false;
                this._changeFreqSleepTimer.SynchronizingObject = this;
                this._changeFreqSleepTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.ChangeFreqSleepTimerEvent);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error {0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }

        /// <summary>
        /// Clears the station labels and the sample sums, but not labelTime. It runs before each
        /// station's sampling, so an average never spans two stations.
        /// </summary>
        public void resetData()
        {

            this.labelSignal.Text = "TBD";
            this.labelName.Text = "TBD";
            this.labelFreq.Text = "TBD";
            this.labelFrom.Text = "0000";
            this.labelTo.Text = "0000";
            this._sigAverage = 0;
            this._sigTotalContributors = 0;
            this._sigTotal = 0;
        }

        private void dumpSpectrum(float[] _spectrumValues)
        {

            String spectrum = "";
            DateTime logTime = DateTime.Now;

            for (int i = 0; i < 1000; i++)
            {
                spectrum += _spectrumValues[i] + ",";
            }

            StreamWriter wrt = new StreamWriter("SignalStrengthLoggerSpectrum-" + logTime.ToString("yyyy-MM-dd") + ".csv", true);

            wrt.WriteLine(logTime.ToString("yyyy/MM/dd HH:mm") + "," + labelFreq.Text + "," + labelSignal.Text + "," + labelName.Text + "," + spectrum);
            wrt.Close();

        }

        /// <summary>
        /// Returns before counting while the radio is not playing. The sampler keeps ticking in
        /// that case, so the round simply waits.
        /// </summary>
        private void sampleSignalStrength()
        {
            if (this._controlInterface.IsPlaying == false)
            {
                return;
            }

            if ((this._controlInterface.SourceIsTunable == false) && (this._controlInterface.SourceIsWaveFile == false))
            {
                this.status.Text = "Source not Tunable";
                return;
            }

            float[] _spectrumValues = new float[1000];

            this._controlInterface.GetSpectrumSnapshot(_spectrumValues, 1, 0);

            // Bin 500 is the middle of the 1000 values. setFrequency sets the centre and tuned
            // frequency to the same value.
            this._sigTotal += _spectrumValues[500];
            this._sigTotalContributors++;

            // For example, readings of -40, -42, -44 and -46 give -172 / 4 = -43. The label shows
            // each running mean, and the fourth mean is the one logged.
            this._sigAverage = this._sigTotal / this._sigTotalContributors;
            this.labelSignal.Text = this._sigAverage.ToString();

            if (this._sigTotalContributors == 4)
            {
                // Only logs when the tuned row was found to be on air. A log file that can't be
                // written (locked by another program) costs this line only, shown in the status.
                if (activeStations == true)
                {
                    try
                    {
                        logData();
                    }
                    catch (IOException ex)
                    {
                        this.status.Text = ex.Message;
                    }
                }
                // logData must read the labels before resetData clears them.
                // getAndSetNextFrequency then refills the labels.
                resetData();
                getAndSetNextFrequency();
            }

        }

        private void ChangeFreqSleepTimerEvent(object sender, ElapsedEventArgs e)
        {
            // Disabling the timer first makes it tick only once, even though AutoReset is true.
            this._changeFreqSleepTimer.Enabled = false;
            sampleSignalStrength();
            this._signalSamplerTimer.Enabled = true;
        }

        private void SignalSamplerTimerEvent(object sender, ElapsedEventArgs e)
        {
            sampleSignalStrength();
        }

        /// <summary>
        /// Searches the rows in a circle for one that is on air, trying each row at most once, then
        /// tunes to it. The timers are switched before the search, so a round with no station found
        /// still ends in another search.
        /// </summary>
        private void getAndSetNextFrequency()
        {

            int arrayIndex = -1;
            int ptrCount = 0;
            bool broadcasting = false;

            _signalSamplerTimer.Enabled = false;
            _changeFreqSleepTimer.Enabled = true;

            memFreqPtr++;

            // For example, with 3 rows and the pointer at 2, the pointer becomes 3, wraps to 0,
            // and rows 0, 1 and 2 are tried in that order. With no rows, the loop never runs.
            if (memFreqPtr >= memFreqsMax) memFreqPtr = 0;



            while ((arrayIndex != memFreqPtr) && ((broadcasting == false) && (ptrCount < memFreqsMax)))
            {


                if (arrayIndex == -1)
                {
                    arrayIndex = memFreqPtr;
                    if (arrayIndex >= memFreqsMax) arrayIndex = 0;
                }

                ptrCount++;

                broadcasting = isBroadcasting(arrayIndex);
                if (broadcasting == false)
                {

                    arrayIndex++;
                    if (arrayIndex >= memFreqsMax) arrayIndex = 0;
                }
                else
                {
                    broadcasting = true;
                    activeStations = true;
                    memFreqPtr = arrayIndex;
                }

            }

            if (broadcasting == false)
            {
                this.status.Text = "No Active Stations";
                this.activeStations = false;
                return;
            }


            this.labelFreq.Text = memFreqs[memFreqPtr].getFrequency().ToString();
            this.labelName.Text = memFreqs[memFreqPtr].getName();
            this.labelFrom.Text = memFreqs[memFreqPtr].getFrom().ToString().PadLeft(4, '0');
            this.labelTo.Text = memFreqs[memFreqPtr].getTo().ToString().PadLeft(4, '0');
            setFrequency(memFreqs[memFreqPtr].getFrequency());
            setMode();
            _controlInterface.FilterBandwidth = memFreqs[memFreqPtr].getFilter();
            
        }

        /// <summary>
        /// Compares the mode text exactly, with case, against eight names. Any other text leaves
        /// the detector unchanged.
        /// </summary>
        private void setMode()
        {

            if (memFreqs[memFreqPtr].getMode().Equals("AM"))
            {
                _controlInterface.DetectorType = DetectorType.AM;
                return;
            }
            if (memFreqs[memFreqPtr].getMode().Equals("CW"))
            {
                _controlInterface.DetectorType = DetectorType.CW;
                return;
            }
            if (memFreqs[memFreqPtr].getMode().Equals("DSB"))
            {
                _controlInterface.DetectorType = DetectorType.DSB;
                return;
            }
            if (memFreqs[memFreqPtr].getMode().Equals("LSB"))
            {
                _controlInterface.DetectorType = DetectorType.LSB;
                return;
            }
            if (memFreqs[memFreqPtr].getMode().Equals("NFM"))
            {
                _controlInterface.DetectorType = DetectorType.NFM;
                return;
            }
            if (memFreqs[memFreqPtr].getMode().Equals("USB"))
            {
                _controlInterface.DetectorType = DetectorType.USB;
                return;
            }
            if (memFreqs[memFreqPtr].getMode().Equals("WFM"))
            {
                _controlInterface.DetectorType = DetectorType.WFM;
                return;
            }
            if (memFreqs[memFreqPtr].getMode().Equals("RAW"))
            {
                _controlInterface.DetectorType = DetectorType.RAW;
                return;
            }

        }

        /// <summary>
        /// Appends one semicolon-separated line to a file named for today's date, so each day
        /// starts a new file. The line holds the time to the second, frequency, mean level and
        /// name, all taken from the labels.
        /// </summary>
        private void logData()
        {
            DateTime logTime =  DateTime.Now;

            StreamWriter wrt = new StreamWriter("SignalStrengthLogger-"+logTime.ToString("yyyy-MM-dd") +".csv", true);

            wrt.WriteLine(logTime.ToString("yyyy/MM/dd HH:mm:ss") + ";" + labelFreq.Text + ";" + labelSignal.Text + ";" + labelName.Text);
            wrt.Close();

        }

        private void setFrequency(long freq)
        {
            this._controlInterface.CenterFrequency = freq;
            this._controlInterface.Frequency = freq;
        }

        
        /// <summary>
        /// Overwrites rows from index 0 and resets the count. Old rows past the new count are never
        /// reached. A missing file leaves zero rows and keeps the old status text.
        /// </summary>
        private void loadMemFrequencies()
        {
            String line = "";
            memFreqsMax = 0;

            if (!File.Exists(freqFilename))
            {
                return;
            }

            StreamReader scheduleFile = new StreamReader(freqFilename);
            while ((line = scheduleFile.ReadLine()) != null)
            {
                // Blank lines, lines starting with '#' and lines without a comma are skipped.
                if (line.Trim().Equals("", StringComparison.Ordinal) == false)
                {
                    if (!line.StartsWith("#"))
                    {
                        if (line.Contains(","))
                        {
                            // A line needs seven fields. For example,
                            // 6070000,AM,10000,17,0600,1800,Test means Sunday and Saturday, from
                            // 06:00 to 18:00. A comma inside a name cuts the name off at that
                            // point.
                            string[] splitLine = line.Split(',');
                            MemFrequencies tmpFreq = new MemFrequencies();
                            tmpFreq.setFrequency(Convert.ToInt64(splitLine[0]));
                            tmpFreq.setMode(splitLine[1]);
                            tmpFreq.setFilter(Convert.ToInt32(splitLine[2]));
                            tmpFreq.setDays(splitLine[3]);
                            tmpFreq.setFrom(Convert.ToInt32(splitLine[4]));
                            tmpFreq.setTo(Convert.ToInt32(splitLine[5]));
                            tmpFreq.setName(splitLine[6]);
                            memFreqs[memFreqsMax] = tmpFreq;
                            memFreqsMax++;
                            // Because the pointer is set to 0, the first search after a load
                            // starts at row 1 and tries row 0 last.
                            memFreqPtr = 0;
                        }
                    }
                }
            }

            this.status.Text = "Loaded " + memFreqsMax + " Frequencies";
            scheduleFile.Close();
        }

        private bool isBroadcasting(int arrayIndex)
        {

            DateTime rightNow = DateTime.Now;
            int dotw;
            int timeNow;

            dotw = (int)rightNow.DayOfWeek;
            // DayOfWeek counts Sunday as 0, so the day digits run from 1 (Sunday) to 7 (Saturday).
            dotw++;
            // The time is compared as an HHMM integer, for example 14:05 → 1405, inclusive at both
            // ends. A From later than To matches no time.
            timeNow = ((rightNow.Hour * 100) + rightNow.Minute);
            labelTime.Text = timeNow.ToString().PadLeft(4, '0');

            if (memFreqs[arrayIndex].getDays().Contains(dotw.ToString()) == false)
            {
                return false;
            }

            if ((timeNow >= memFreqs[arrayIndex].getFrom()) &&
                (timeNow <= memFreqs[arrayIndex].getTo()))
            {
                    return true;
            }

            return false;

        }

        /// <summary>
        /// The source checks run before the toggle, so while the radio is stopped the button
        /// neither starts nor stops a scan.
        /// </summary>
        private void scanButt_Click(object sender, System.EventArgs e)
        {

            if (_controlInterface.IsPlaying == false)
            {
                return;
            }

            if ((_controlInterface.SourceIsTunable == false) && (_controlInterface.SourceIsWaveFile == false))
            {
                status.Text = "Source not Tunable";
                return;
            }

            if (scanButt.Text == "Start Scan")
            {
                scanButt.Text = "Stop Scan";
                // Four samples per station, so each sample gets a quarter of the pause. Samples
                // left from a stopped scan are dropped.
                this._signalSamplerTimer.Interval = (_PauseTimeMillis / 4);
                resetData();
                getAndSetNextFrequency();
            }
            else
            {
                scanButt.Text = "Start Scan";
                this._signalSamplerTimer.Enabled = false;
                this._changeFreqSleepTimer.Enabled = false;
            }
        }

        private void button2_Click(object sender, System.EventArgs e)
        {
            textBox1.Text = "5";
        }

        /// <summary>
        /// Stops any scan and reloads the file. Pause text that is not a whole number from 2 to
        /// 3600 becomes 5, so "1" gives 5000 ms and "10" gives 10000 ms. The new pause takes effect
        /// at the next Start.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {

            this._signalSamplerTimer.Enabled = false;
            this._changeFreqSleepTimer.Enabled = false;
            scanButt.Text = "Start Scan";
            activeStations = false;

            loadMemFrequencies();

            int newValue;

            if (!int.TryParse(textBox1.Text, out newValue) || (newValue > 3600) || (newValue < 2))
            {
                this.textBox1.Text = "5";
            }

            newValue = Convert.ToInt32(textBox1.Text);
            _PauseTimeMillis = newValue * 1000;

        }
    }
}
