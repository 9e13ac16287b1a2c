/*
 * Holds the inverter and filter settings and applies them to each audio block handed to Process.
 * The setters for sample rate, tone and cutoff frequencies only mark the filter chain stale, and
 * Process rebuilds the InverterPlusFilter on its next call, so a change takes effect at a block
 * boundary. The two enable flags need no rebuild and are copied onto the chain on every block.
 */
using SDRSharp.Radio;

namespace SDRSharp.AudioInverter
{
    unsafe public class AudioProcessor : IRealProcessor
    {
        double _sampleRate;
        int _tone;
        bool _enabled;
        InverterPlusFilter _inverter;
        /// <summary>
        /// Set by each setter whose value feeds a filter kernel or an oscillator frequency, and
        /// read and cleared only in Process.
        /// </summary>
        bool _needNewFilters;
        bool _inverterEnable;
        bool _filterEnable;
        int _lowCutoff;
        int _highCutoff;

        public double SampleRate
        {
            get
            {
                return _sampleRate;
            }
            set
            {
                _sampleRate = value;
                _needNewFilters = true;
            }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        public int Tone
        {
            get
            {
                return _tone;
            }
            set
            {
                _tone = value;
                _needNewFilters = true;
            }
        }

        public int LowAudioFilterFrequency
        {
            get
            {
                return _lowCutoff;
            }
            set
            {
                _lowCutoff = value;
                _needNewFilters = true;
            }
        }

        public int HighAudioFilterFrequency
        {
            get
            {
                return _highCutoff;
            }
            set
            {
                _highCutoff = value;
                _needNewFilters = true;
            }
        }

        public bool InverterEnable
        {
            get
            {
                return _inverterEnable;
            }
            set
            {
                _inverterEnable = value;
            }
        }

        public bool FilterEnable
        {
            get
            {
                return _filterEnable;
            }
            set
            {
                _filterEnable = value;
            }
        }

        public void Process(float* buffer, int length)
        {
            if (_needNewFilters)
            {
                // Cleared first, so a setting changed during the rebuild raises it again.
                _needNewFilters = false;
                // The rebuild creates fresh filters and oscillators, so their sample history and
                // phase restart instead of carrying over from the previous chain.
                _inverter = new InverterPlusFilter(_sampleRate, _tone, _lowCutoff,_highCutoff);
            }
            // Copied on every block, so toggling either enable flag takes effect without building
            // a new chain.
            _inverter.OutAudioFilterEnable = _filterEnable;
            _inverter.InverterEnable = _inverterEnable;
            _inverter.ProcessInterleaved(buffer, length);
        }
    }
}
