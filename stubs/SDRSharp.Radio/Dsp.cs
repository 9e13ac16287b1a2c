// Stand-in for the signal processing of the radio host's library (SDRSharp.Radio): FIR filters,
// windowed-sinc kernels, a mixing oscillator and streaming FFT filters, doing the real work.
using System;

namespace SDRSharp.Radio
{
    public enum WindowType
    {
        BlackmanHarris4
    }

    public static class FilterBuilder
    {
        public static float[] MakeLowPassKernel(double sampleRate, int length, double cutoff, WindowType window)
        {
            var kernel = new float[length];
            var fc = cutoff / sampleRate;
            var middle = (length - 1) / 2.0;
            double sum = 0;
            for (var i = 0; i < length; i++)
            {
                var n = i - middle;
                var sinc = n == 0 ? 2 * fc : Math.Sin(2 * Math.PI * fc * n) / (Math.PI * n);
                kernel[i] = (float)(sinc * Window(window, i, length));
                sum += kernel[i];
            }
            // Unity gain at 0 Hz; a 0 Hz cutoff passes nothing and its kernel stays zero.
            if (sum == 0)
                return kernel;
            for (var i = 0; i < length; i++)
                kernel[i] = (float)(kernel[i] / sum);
            return kernel;
        }

        public static float[] MakeBandPassKernel(double sampleRate, int length, double lowCutoff, double highCutoff, WindowType window)
        {
            var kernel = MakeLowPassKernel(sampleRate, length, highCutoff, window);
            var low = MakeLowPassKernel(sampleRate, length, lowCutoff, window);
            for (var i = 0; i < length; i++)
                kernel[i] -= low[i];
            return kernel;
        }

        private static double Window(WindowType window, int i, int length)
        {
            var x = 2 * Math.PI * i / (length - 1);
            return 0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x);
        }
    }

    /// <summary>
    /// Convolves in place; the last samples of each block are kept for the next one.
    /// </summary>
    public unsafe class FirFilter
    {
        private float[] _kernel = { 1f };
        private float[] _history = new float[0];

        public void SetCoefficients(float[] coefficients)
        {
            _kernel = coefficients;
            _history = new float[coefficients.Length - 1];
        }

        public void Process(float* buffer, int length)
        {
            var taps = _kernel.Length;
            var work = new float[_history.Length + length];
            Array.Copy(_history, work, _history.Length);
            for (var i = 0; i < length; i++)
                work[_history.Length + i] = buffer[i];
            for (var i = 0; i < length; i++)
            {
                float acc = 0;
                for (var k = 0; k < taps; k++)
                    acc += _kernel[k] * work[i + taps - 1 - k];
                buffer[i] = acc;
            }
            Array.Copy(work, length, _history, 0, _history.Length);
        }
    }

    /// <summary>
    /// Multiplies by a cosine carrier whose phase runs on from block to block.
    /// </summary>
    public unsafe class Oscillator
    {
        private double _phase;

        public double SampleRate { get; set; }

        public double Frequency { get; set; }

        public void Mix(float* buffer, int length)
        {
            var step = 2 * Math.PI * Frequency / SampleRate;
            for (var i = 0; i < length; i++)
            {
                buffer[i] *= (float)Math.Cos(_phase);
                _phase += step;
                if (_phase > 2 * Math.PI)
                    _phase -= 2 * Math.PI;
            }
        }
    }

    /// <summary>
    /// Continuous block filtering in the frequency domain. Frames of fftSize samples overlap by
    /// overlapRatio of a frame; each is shaped by a window whose overlapping edges add up to one,
    /// transformed, handed to ProcessFft to scale its bins, transformed back and added to the
    /// output, which runs one frame behind the input. An offset +f above zero lies at bin
    /// N - f*N/rate and -f at f*N/rate.
    /// </summary>
    public abstract unsafe class FftProcessor
    {
        private readonly int _fftSize;
        private readonly int _hop;
        private readonly float[] _window;
        private readonly Complex[] _frame;
        private readonly Complex[] _work;
        private readonly Complex[] _sum;
        private readonly Complex[] _ready;
        private int _filled;
        private int _readyCount;
        private int _readyPos;

        protected FftProcessor(int fftSize, float overlapRatio)
        {
            _fftSize = fftSize;
            var overlap = (int)(fftSize * overlapRatio);
            _hop = fftSize - overlap;
            _window = new float[fftSize];
            for (var i = 0; i < fftSize; i++)
                _window[i] = 1;
            for (var i = 0; i < overlap; i++)
            {
                var rise = Math.Sin(Math.PI / 2 * (i + 0.5) / overlap);
                _window[i] = (float)(rise * rise);
                _window[fftSize - 1 - i] = _window[i];
            }
            _frame = new Complex[fftSize];
            _work = new Complex[fftSize];
            _sum = new Complex[fftSize];
            _ready = new Complex[fftSize];
        }

        protected abstract void ProcessFft(Complex* buffer, int length);

        /// <summary>
        /// Filters every step-th sample of buffer as the real part of a complex stream.
        /// </summary>
        public void Process(float* buffer, int length, int step)
        {
            for (var i = 0; i < length; i += step)
                buffer[i] = Next(new Complex(buffer[i], 0)).Real;
        }

        public void Process(Complex* buffer, int length)
        {
            for (var i = 0; i < length; i++)
                buffer[i] = Next(buffer[i]);
        }

        private Complex Next(Complex sample)
        {
            _frame[_filled++] = sample;
            if (_filled == _fftSize)
                ProcessFrame();
            return _readyPos < _readyCount ? _ready[_readyPos++] : new Complex();
        }

        private void ProcessFrame()
        {
            for (var i = 0; i < _fftSize; i++)
                _work[i] = _frame[i] * _window[i];
            fixed (Complex* work = _work)
            {
                Transform(work, _fftSize, 1);
                ProcessFft(work, _fftSize);
                Transform(work, _fftSize, -1);
            }
            for (var i = 0; i < _fftSize; i++)
                _sum[i] += _work[i] * (1f / _fftSize);

            // The first hop samples are complete: hand them out, and move the rest forward.
            Array.Copy(_sum, _ready, _hop);
            _readyCount = _hop;
            _readyPos = 0;
            Array.Copy(_sum, _hop, _sum, 0, _fftSize - _hop);
            Array.Clear(_sum, _fftSize - _hop, _hop);
            Array.Copy(_frame, _hop, _frame, 0, _fftSize - _hop);
            _filled = _fftSize - _hop;
        }

        /// <summary>
        /// In-place radix-2 transform with the kernel exp(sign * j * 2 pi k n / N).
        /// </summary>
        private static void Transform(Complex* data, int n, int sign)
        {
            for (int i = 1, j = 0; i < n; i++)
            {
                var bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    var t = data[i];
                    data[i] = data[j];
                    data[j] = t;
                }
            }
            for (var len = 2; len <= n; len <<= 1)
            {
                var angle = sign * 2 * Math.PI / len;
                var wlen = new Complex((float)Math.Cos(angle), (float)Math.Sin(angle));
                for (var i = 0; i < n; i += len)
                {
                    var w = new Complex(1, 0);
                    for (var k = 0; k < len / 2; k++)
                    {
                        var u = data[i + k];
                        var v = data[i + k + len / 2] * w;
                        data[i + k] = u + v;
                        data[i + k + len / 2] = u - v;
                        w = w * wlen;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The same filtering with half-overlapping frames.
    /// </summary>
    public abstract class OverlapAddProcessor : FftProcessor
    {
        protected OverlapAddProcessor(int fftSize)
            : base(fftSize, 0.5f)
        {
        }
    }
}
