// Stand-in for the radio host's spectrum and waterfall view (SDRSharp.PanView): only the notch
// list that the audio notch processor reads.
using System.Collections.Generic;

namespace SDRSharp.PanView
{
    /// <summary>
    /// An audio notch: centre frequency and width, both in Hz.
    /// </summary>
    public class Notch
    {
        public int Frequency { get; set; }
        public int Bandwidth { get; set; }
    }

    public class Waterfall
    {
        public IList<Notch> Notches { get; } = new List<Notch>();
    }
}
