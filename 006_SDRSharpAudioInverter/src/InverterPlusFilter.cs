/*
 * Flips the audio spectrum by mixing it up against a 10 kHz oscillator, keeping one sideband and
 * mixing it back down. When inversion is off, it can band-pass the audio instead. All filters and
 * both oscillator frequencies are fixed at construction from the sample rate, tone and cutoffs,
 * and only the two enable flags change afterwards. Processing happens in place on the caller's
 * buffer.
 */
using SDRSharp.Radio;

namespace SDRSharp.AudioInverter
{
    unsafe public class InverterPlusFilter
    {
        FirFilter _lowFilterInput;
        FirFilter _lowFilterOutput;
        FirFilter _ifFilter;
        FirFilter _outBandFilter;
        Oscillator _oscillatorUpConversion;
        Oscillator _oscillatorDownConversion;
        bool _inverterEnable;
        bool _outAudioFilterEnable;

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

        public bool OutAudioFilterEnable
        {
            get
            {
                return _outAudioFilterEnable;
            }
            set
            {
                _outAudioFilterEnable = value;
            }
        }

        public InverterPlusFilter(double sampleRate, int tone, int lowCutoff, int highCutoff)
        {
            _lowFilterInput = new FirFilter();
            _lowFilterOutput = new FirFilter();
            _ifFilter = new FirFilter();
            _outBandFilter = new FirFilter();

            var fltKernel = FilterBuilder.MakeLowPassKernel(sampleRate, 400, 4500, WindowType.BlackmanHarris4);
            _lowFilterInput.SetCoefficients(fltKernel);
            fltKernel = FilterBuilder.MakeLowPassKernel(sampleRate, 400, 4500, WindowType.BlackmanHarris4);
            _lowFilterOutput.SetCoefficients(fltKernel);
            // Keeps the lower sideband of the 10 kHz mix; with tone 0, an input at 1000 Hz lands
            // at 9000 Hz, inside the 5000 to 9500 Hz pass band.
            fltKernel = FilterBuilder.MakeBandPassKernel(sampleRate, 400, 5000 + tone, 9500, WindowType.BlackmanHarris4);
            _ifFilter.SetCoefficients(fltKernel);
            fltKernel = FilterBuilder.MakeBandPassKernel(sampleRate, 400,  lowCutoff, highCutoff, WindowType.BlackmanHarris4);
            _outBandFilter.SetCoefficients(fltKernel);

            _oscillatorUpConversion = new Oscillator();
            _oscillatorUpConversion.SampleRate = sampleRate;
            _oscillatorUpConversion.Frequency = 10000;

            _oscillatorDownConversion = new Oscillator();
            _oscillatorDownConversion.SampleRate = sampleRate;
            // Mixing down by 5000 + tone maps a kept 10000 − f to 5000 − tone − f; with tone 0,
            // 1000 Hz becomes 4000 Hz and 4000 Hz becomes 1000 Hz.
            _oscillatorDownConversion.Frequency = 5000 + tone;
       }

        public void ProcessInterleaved(float* buffer, int length)
        {
            if (_inverterEnable)
            {
                _lowFilterInput.Process(buffer, length);
                _oscillatorUpConversion.Mix(buffer, length);
                _ifFilter.Process(buffer, length);
                _oscillatorDownConversion.Mix(buffer, length);
                // Removes the sum products of the down-mix, leaving only the inverted band below
                // 4500 Hz.
                _lowFilterOutput.Process(buffer, length);
                ScaleAudio(buffer, length);
            }
            if (_outAudioFilterEnable && (!_inverterEnable))
            {
                _outBandFilter.Process(buffer, length);
            }
        }

        void ScaleAudio(float* buffer,int length)
        {
            // Each real mix splits the signal into two half-amplitude products, so after two mixes
            // the kept band is at a quarter of its level, and multiplying by 4 restores it.
            for (int i = 0; i < length; i++)
            {
                buffer[i] *= 4.0f;
            }
        }
    }
}
