/*
 * One notch: a signed frequency offset or bin index, a width in bins and an attenuation in dB.
 */
using System;

namespace SDRSharp.IFNotchFilter
{
    public class NotchFilterEntry
    {
        public Int64 Frequency;
        public Int32 FilterWidth;
        public Int32 Attenuation;
        public NotchFilterEntry()
        {
        }
    }
}
