/*
 * Applies a table of per-bin gains to the spectrum that the overlap-add base class passes in, with
 * one gain per FFT bin. BuildNotchFilter resets every gain to 1 and then writes each notch's
 * attenuation, so the notches apply to blocks processed after it runs.
 */
using System;
using System.Collections.Generic;
using SDRSharp.Radio;

namespace SDRSharp.IFNotchFilter
{
    public unsafe class DigitalProcessor : OverlapAddProcessor
    {
        private const int FftSize = 4096;

        private readonly UnsafeBuffer _gainBuffer;
        private readonly Single* _gainPtr;


        public DigitalProcessor(int fftSize = FftSize)
            : base(fftSize)
        {
            _gainBuffer = UnsafeBuffer.Create(fftSize, sizeof(float));
            _gainPtr = (Single*)_gainBuffer;            
        }
        
        public void BuildNotchFilter(List<NotchFilterEntry> frequencies)
        {
            for (var i = 0; i < FftSize; i++)
            {
                _gainPtr[i] = 1;
            }

            // Where notches overlap, the entry later in the list sets the shared bins.
            foreach (var entry in frequencies)
            {
                var filterWidth = entry.FilterWidth;
                // Converts decibels to linear amplitude: -20 gives 10^-1 = 0.1.
                var attenuation = (float)Math.Pow(10, entry.Attenuation * 0.05);

                // Frequency is already a bin index here. Bins from centre-(width-1) to
                // centre+(width-1) are set, wrapping at the table ends; centre 4095 with width 3
                // sets 4093, 4094, 4095, 0 and 1.
                var halfwayIndex = entry.Frequency;
                _gainPtr[halfwayIndex] = attenuation;
                for (var idx = 1; idx < filterWidth; idx++)
                {
                    var currentIndex = halfwayIndex + idx;

                    if (currentIndex >= FftSize)
                    {
                        currentIndex = currentIndex - FftSize;
                    }

                    _gainPtr[currentIndex] = attenuation;

                    currentIndex = halfwayIndex - idx;

                    if (currentIndex < 0)
                    {
                        currentIndex = currentIndex + FftSize;
                    }

                    _gainPtr[currentIndex] = attenuation;
                }
            }
        }

        protected override void ProcessFft(Complex* buffer, Int32 length)
        {
            for (int i = 0; i < length; i++)
            {
                // The gain at index i scales buffer element i, so both must refer to the same bin.
                buffer[i] *= _gainPtr[i];
            }
        }
    }
}
