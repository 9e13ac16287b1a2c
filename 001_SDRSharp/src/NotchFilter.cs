/*
 * Builds a per-bin gain table and multiplies each FFT block by it, cutting a V-shaped notch at
 * every frequency in Notches and at its mirror image near the top of the spectrum. The base
 * FftProcessor is given a 4096-point size and 0.1 overlap and calls ProcessFft with each
 * transformed block. Notches must be set before the first block, since iterating a null list
 * throws. SampleRate defaults to 48000.
 */
using SDRSharp.Radio;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SDRSharp.PanView;

namespace SDRSharp
{
    public unsafe class NotchFilter : FftProcessor
    {
        private const int FftSize = 4096;
        private const float OverlapRatio = 0.1f;    
        private readonly UnsafeBuffer _gainBuffer;
        private readonly float* _gainPtr;

        private IList<Notch> _notches;

        int _sampleRate;

        public NotchFilter()
            : base(FftSize, OverlapRatio)
        {
            _gainBuffer = UnsafeBuffer.Create(FftSize, sizeof(float));
            _gainPtr = (float*)_gainBuffer;            
            SampleRate = 48000;            
        }

        protected override void ProcessFft(Complex* buffer, int length)
        {
            // Calculate bins per Hz
            float binsPerHz = (float)length / SampleRate;                       

            // Prepare a default gain buffer
            for (var i = 0; i < FftSize; i++)
                _gainPtr[i] = 1;


            foreach (var notch in Notches)
            {
                
               // The width is truncated to whole bins: a 100 Hz bandwidth at 48000 Hz gives 8
               // bins. A bandwidth under one bin gives 0, which skips the ramp and cuts only the
               // centre bin.
               int notchSize = (int)(notch.Bandwidth * binsPerHz);
                float deltaAtt = 1.0f / notchSize;
                float belowThreshold = 0.00000001f;
                // A real signal's spectrum mirrors about the middle, so the same notch is cut at
                // length minus the offset.
                for (var side = 0; side < 2; side++) //make notch on both sides of the spectrum
                {
                    var notchOffset = (int)(notch.Frequency * binsPerHz);
                    if (side == 1)
                        notchOffset = length - notchOffset;
                    // Offsets outside the table (0 Hz on the mirrored side, negative or beyond the
                    // sample rate) wrap around it, as the ramp below does.
                    notchOffset = (notchOffset % length + length) % length;
                    // The centre bin is set, not multiplied, to a near-zero gain.
                    _gainPtr[notchOffset] = belowThreshold;
                    for (var i = 1; i < notchSize; i++)
                    {
                        // The gain rises linearly from the floor at the centre toward 1 at
                        // notchSize bins away; with notchSize 8, the bins 4 away get about 0.5.
                        // Multiplying into the table lets overlapping notches deepen each other.
                        var attenuation = i * deltaAtt;
                        float gain = attenuation + (1.0f - attenuation) * belowThreshold;
                        var bin = notchOffset + i;
                        if (bin >= FftSize)
                        { 
                            bin -= FftSize;
                        }
                        _gainPtr[bin] *= gain;

                        bin = notchOffset - i;
                        if (bin < 0)
                        {
                            bin += FftSize;
                        }
                        _gainPtr[bin] *= gain;
                    }
                }
            }               
             

           

            // Apply gain in frequency domain
            for (var i = 0; i < length; i++)
                buffer[i] *= _gainPtr[i];

            

            
        }

        public IList<Notch> Notches
        {
            get { return _notches; }
            set { this._notches = value; }
        }
        public int SampleRate
        {
            get
            {
                return _sampleRate;
            }
            set
            {
                _sampleRate = value;
            }
        }
    }
}
