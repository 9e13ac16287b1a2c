/*
 * Runs an endless polling loop, one pass every 80 ms, that links the shared RadioInfo fields to
 * the SDR# control interface. Each pass first applies any pending frequency, mode and filter
 * requests left by the serial side and clears each one. It then publishes the current frequency,
 * detector mode, filter width and RF bandwidth back into RadioInfo. It also takes a spectrum
 * snapshot and reads the bin at the tuned frequency, then passes that reading through a
 * five-sample moving average and the rate-limited gauge before turning the result into S-meter
 * text. UpdateSDR never returns, so it must run on its own thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.SerialPortEmulator
{
    public class SDRInterface
    {
        /// <summary>
        /// Lowest power level: passed to the spectrum snapshot call and returned whenever the tuned
        /// bin cannot be read.
        /// </summary>
        private const Int32 POWERLEVEL_MIN = -140;

        /// <summary>
        /// Sleep between loop passes, in milliseconds.
        /// </summary>
        private int _MEASURE_TIMER_INTERVAL = 80;
        /// <summary>
        /// Window size of the moving average applied to the tuned-bin power.
        /// </summary>
        private int _SIMPLE_AVERAGE_SAMPLE_CNT = 5;
        private int _SIMPLE_AVERAGE_MIN = POWERLEVEL_MIN;
        private ISharpControl _controlInterface;
        /// <summary>
        /// Reallocated and refilled on every pass; GetPowerTunedFreq reads it, so the snapshot must
        /// be taken before that call.
        /// </summary>
        private float[] _fft_buffer;
        /// <summary>
        /// Smoothed level that SetGauge moves toward each new reading; it starts at 0 and feeds
        /// GetSLevel.
        /// </summary>
        private float _gaugeValue;
        /// <summary>
        /// Scale for SetGauge's step sizes; at 100 the steps are 0.1, 0.5, 1 and 5.
        /// </summary>
        private float tbSmoothing = 100f;

        /// <summary>
        /// Thread entry point: the argument must be an ISharpControl, or the cast throws before the
        /// loop starts. The moving-average closure is created once, so its history carries across
        /// passes.
        /// </summary>
        public void UpdateSDR(Object control)
        {
            _controlInterface = (ISharpControl)control;

            Func<double, double> simpleAverageFunction = SimpleMovingAverage(_SIMPLE_AVERAGE_SAMPLE_CNT);

            while (true)
            {
                // SET RADIO FREQUENCY
                double setFrequency = RadioInfo.SetFrequency;
                if (setFrequency > 0)
                {
                    // A frequency above zero marks a pending request. Resetting it to 0 marks it
                    // done, unless a newer request came in meanwhile. Until then the serial server
                    // echoes the requested value.
                    _controlInterface.SetFrequency(Convert.ToInt64(setFrequency), true);

                    Interlocked.CompareExchange(ref RadioInfo.SetFrequency, 0, setFrequency);
                }

                // GET RADIO FREQUENCY
                RadioInfo.GetFrequency = _controlInterface.Frequency;

                // SET THE RADIO MODE
                if (!String.IsNullOrEmpty(RadioInfo.SetMode))
                {
                    // An unknown mode string leaves the detector unchanged, but it is still
                    // cleared below.
                    switch (RadioInfo.SetMode)
                    {
                        case "AM":
                            _controlInterface.DetectorType = DetectorType.AM;
                            break;
                        case "LSB":
                            _controlInterface.DetectorType = DetectorType.LSB;
                            break;
                        case "DSB":
                            _controlInterface.DetectorType = DetectorType.DSB;
                            break;
                        case "CW":
                            _controlInterface.DetectorType = DetectorType.CW;
                            break;
                         case "USB":
                            _controlInterface.DetectorType = DetectorType.USB;
                            break;
                        case "NFM":
                            _controlInterface.DetectorType = DetectorType.NFM;
                            break;
                        case "WFM":
                            _controlInterface.DetectorType = DetectorType.WFM;
                            break;
                        case "RAW":
                            _controlInterface.DetectorType = DetectorType.RAW;
                            break;
                    }

                    RadioInfo.SetMode = string.Empty;
                }

                // GET THE RADIO MODE
                switch (_controlInterface.DetectorType)
                {
                    case DetectorType.AM:
                        RadioInfo.GetMode = "AM";
                        break;
                    case DetectorType.CW:
                        RadioInfo.GetMode = "CW";
                        break;
                    case DetectorType.LSB:
                        RadioInfo.GetMode = "LSB";
                        break;
                    case DetectorType.NFM:
                        RadioInfo.GetMode = "NFM";
                        break;
                    case DetectorType.RAW:
                        RadioInfo.GetMode = "RAW";
                        break;
                    case DetectorType.USB:
                        RadioInfo.GetMode = "USB";
                        break;
                    case DetectorType.WFM:
                        RadioInfo.GetMode = "WFM";
                        break;
                    case DetectorType.DSB:
                        RadioInfo.GetMode = "DSB";
                        break;
                    // Any other detector type is reported as AM.
                    default:
                        RadioInfo.GetMode = "AM";
                        break;
                }
            
                // SET THE FILTER
                if (!string.IsNullOrEmpty(RadioInfo.SetFilter))
                {
                    // SetFilter is a decimal string from the serial side; it is cleared only after
                    // the conversion succeeds.
                    _controlInterface.FilterBandwidth = Convert.ToInt32(RadioInfo.SetFilter);
                    RadioInfo.SetFilter = string.Empty;
                }

                // GET THE FILTER
                RadioInfo.GetFilter = _controlInterface.FilterBandwidth;

                // GET THE BANDWIDTH
                RadioInfo.GetBandwidth = _controlInterface.RFBandwidth;

                // ***** S-METER *****
                _fft_buffer = new float[_controlInterface.FFTResolution];
                // A new buffer sized to the current FFT resolution is filled on each pass, so a
                // resolution change takes effect on the next pass.
                _controlInterface.GetSpectrumSnapshot(_fft_buffer, POWERLEVEL_MIN, 0);

                // With the five-sample window, readings of -100 and -90 average to -95 until five
                // values have arrived; after that, each new value pushes out the oldest.
                double powerFft = simpleAverageFunction(GetPowerTunedFreq());

                // Gauge
                SetGauge(Convert.ToSingle(powerFft));

                // The raw frequency picks the S-meter scale, and the smoothed gauge value gives
                // the level.
                RadioInfo.GetSMeterText = GetSLevel(_controlInterface.Frequency, _gaugeValue);

                Thread.Sleep(_MEASURE_TIMER_INTERVAL);
            }
        }

        /// <summary>
        /// Returns a closure that owns its own queue. Each call adds x, drops the oldest value once
        /// window values are held, and returns the mean of what remains, so early calls average
        /// fewer than window values.
        /// </summary>
        private static Func<double, double> SimpleMovingAverage(int window)
        {
            Queue<double> lastValues = new Queue<double>(window);

            return x =>
            {
                if (lastValues.Count >= window)
                    lastValues.Dequeue();

                lastValues.Enqueue(x);

                return lastValues.Average();
            };
        }

        /// <summary>
        /// Moves _gaugeValue toward f by a step chosen from the size of the gap. With tbSmoothing
        /// at 100, a gauge of -140 and an f of -100 give a gap of 40 and a step of 5, so the new
        /// value is -135. A gap of 50 or more is closed in one jump, and equal values leave the
        /// gauge untouched.
        /// </summary>
        private void SetGauge(float f)
        {
            if (_gaugeValue > f || _gaugeValue < f)
            {
                float diff = f - _gaugeValue;

                if (Math.Abs(diff) < 2)
                {
                    _gaugeValue += Math.Sign(diff) * 0.001f * tbSmoothing;
                }
                else if (Math.Abs(diff) < 5)
                {
                    _gaugeValue += Math.Sign(diff) * 0.005f * tbSmoothing;
                }
                else if (Math.Abs(diff) < 10)
                {
                    _gaugeValue += Math.Sign(diff) * 0.01f * tbSmoothing;
                }
                else if (Math.Abs(diff) < 50)
                {
                    _gaugeValue += Math.Sign(diff) * 0.05f * tbSmoothing;
                }
                else
                {
                    _gaugeValue += diff;
                }
            }
        }

        /// <summary>
        /// Maps a level to S-meter text in 6-unit steps; above 30 MHz every threshold is lowered by
        /// 20. At 14 MHz, -100 is below -97 but not -103, giving S4; above 30 MHz the same level
        /// falls below -99 and gives S7. From -73 up to -63 the result is plain S9.
        /// </summary>
        public string GetSLevel(float Frequency, float Level)
        {
            int S = 0;
            int over = 0;
            int offset = 0;

            if (Frequency > 30.00E6)
            {
                offset = 20;
            }

            if (Level < -121 - offset) { S = 0; }
            else if (Level < -115 - offset) { S = 1; }
            else if (Level < -109 - offset) { S = 2; }
            else if (Level < -103 - offset) { S = 3; }
            else if (Level < -97 - offset) { S = 4; }
            else if (Level < -91 - offset) { S = 5; }
            else if (Level < -85 - offset) { S = 6; }
            else if (Level < -79 - offset) { S = 7; }
            else if (Level < -73 - offset) { S = 8; }
            else if (Level < -63 - offset) { S = 9; }
            else
            {
                S = 9;
                // The (int) cast truncates toward zero. The excess over -73 is then rounded down
                // to a multiple of 3, so -50 gives 23, rounded to 21, and the result is S9+21.
                over = Math.Abs((int)Level + 73 + offset);
                over = (over / 3) * 3;
            }

            string rS = "S" + S.ToString();

            if (over != 0)
            {
                rS += "+" + over.ToString();
            }

            return rS;
        }

        /// <summary>
        /// Bin offset of the tuned frequency from the spectrum centre, after any active frequency
        /// shift is removed. Bin width is the RF bandwidth divided by the FFT resolution in integer
        /// arithmetic: 2,048,000 over 4096 gives 500, so a tuning 100,000 above centre gives +200.
        /// A bandwidth smaller than the resolution makes the width 0, and the division then throws,
        /// which GetPowerTunedFreq catches.
        /// </summary>
        private int Fft_GetCenterOffsetIndex()
        {
            long corrected = 0;

            if (_controlInterface.FrequencyShiftEnabled)
            {
                corrected = _controlInterface.FrequencyShift;
            }
            return (int)((_controlInterface.Frequency - _controlInterface.CenterFrequency - corrected) / (GetSamplerate() / _controlInterface.FFTResolution));
        }

        /// <summary>
        /// The RF bandwidth is used as the sample rate in the bin-width calculation.
        /// </summary>
        private int GetSamplerate()
        {
            return _controlInterface.RFBandwidth;
        }

        /// <summary>
        /// Index into the snapshot is half its length plus the centre offset. Positions left of the
        /// buffer return the -140 floor, and so does any exception (a position right of it, say).
        /// </summary>
        private float GetPowerTunedFreq()
        {
            int centerOffsetIndex;
            int FFT_TunedOffset;

            try
            {
                centerOffsetIndex = Fft_GetCenterOffsetIndex();
                // Example: a resolution of 4096 and an offset of +200 give index 2248.
                FFT_TunedOffset = _controlInterface.FFTResolution / 2 + centerOffsetIndex;

                if (FFT_TunedOffset < 0)
                {
                    return _SIMPLE_AVERAGE_MIN;
                }
                else
                {
                    return _fft_buffer[FFT_TunedOffset];
                }
            }
            catch
            {
                return _SIMPLE_AVERAGE_MIN;
            }
        }
    }
}
