/*
 * Turns the notch settings, given as signed frequency offsets, into bin indices and runs the
 * DigitalProcessor on each IQ block. Setting SampleRate or Frequencies marks the filter stale. The
 * next Process call then rebuilds the gain table from a converted copy of the list and leaves the
 * caller's entries unchanged.
 */
using System;
using System.Collections.Generic;
using SDRSharp.Radio;

namespace SDRSharp.IFNotchFilter
{
    public unsafe class IFProcessor : IIQProcessor
    {
        private const int FFTSize = 4096;
        
        private DigitalProcessor _notchProcessor;
        private double _sampleRate = 0;
        private bool _enabled = false;
        private bool _needNewFilter = false;

        private List<NotchFilterEntry> _frequencies;

        public double SampleRate { get { return _sampleRate; } set { _sampleRate = value; _needNewFilter = true; } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; } }
        /// <summary>
        /// Only assigning the property marks the filter stale; editing the same list in place does
        /// not trigger a rebuild.
        /// </summary>
        public List<NotchFilterEntry> Frequencies { get { return _frequencies; } set { _frequencies = value; _needNewFilter = true; } }
        
        public void Process(Complex* buffer, Int32 length)
        {
            // With no notches the block passes through untouched and no processor is built.
            if (_frequencies == null || _frequencies.Count == 0)
            {
                return;
            }

            if (_notchProcessor == null)
            {
                _notchProcessor = new DigitalProcessor(FFTSize);                
            }

            if (_needNewFilter)
            {
                _needNewFilter = false;

                List<NotchFilterEntry> freqBins = new List<NotchFilterEntry>();
                foreach (var spec in _frequencies)
                {
                    var entry = new NotchFilterEntry();
                    entry.Attenuation = spec.Attenuation;
                    entry.FilterWidth = spec.FilterWidth;
                    entry.Frequency = FrequencyToBins(spec.Frequency);

                    freqBins.Add(entry);
                }

                _notchProcessor.BuildNotchFilter(freqBins);
            }

            _notchProcessor.Process(buffer, length);
        }

        // frequency convention: negative = lsb, positive = usb
        public long FrequencyToBins(long frequency)
        {
            // Without a sample rate, every frequency maps to bin 0.
            if (_sampleRate == 0)
            {
                return 0;
            }

            long bins = 0;

            if (frequency <= 0) // lower sideband
            {
                // At 48000 Hz, -1000 gives 4096/48000*1000 = 85.3, which is truncated to 85.
                bins = (long)((FFTSize / _sampleRate) * (-frequency));
            }
            else
            {
                // Positive offsets count down from the top of the table: +1000 at 48000 Hz gives
                // 4096 - 85.3 = 4010.7, which is truncated to 4010.
                bins = (long)(FFTSize - (FFTSize / SampleRate) * frequency);
            }

            // The result is clamped to the table's range 0..FFTSize-1.
            if (bins < 0)
            {
                bins = 0;
            }

            if (bins >= FFTSize)
            {
                bins = FFTSize - 1;
            }

            return bins;
        }
    }
}
