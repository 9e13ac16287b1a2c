/*
 * Filters each stereo float audio block in place with one notch filter per channel, using the
 * notch list held by the main form's waterfall. It then hands the block to the main form's
 * ProcessNF, unless the form reports HF spectrum mode. Filter settings are copied in on every
 * block, so edits to the waterfall's notches apply from the next block onward.
 */
using SDRSharp.Radio;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing.Drawing2D;
using SDRSharp.PanView;
using System.Diagnostics;

namespace SDRSharp
{
    public unsafe class MyAudioProcessor : IRealProcessor
    {
        private MainForm _mainForm;
        List<NotchFilter> _notchL = new List<NotchFilter>();
        List<NotchFilter> _notchR = new List<NotchFilter>();

        public MyAudioProcessor(MainForm mainForm)
        {
            _mainForm = mainForm;
            Enabled = true;               
		
            // The loop runs once, giving one filter per channel; Process indexes both lists with
            // the same i, so they must stay equal in length.
            for (int i = 0; i < 1; i++)
            {
                
                _notchL.Add( new NotchFilter());
                _notchR.Add( new NotchFilter());
            }
        }

        double _sampleRate;
        public double SampleRate { get { return _sampleRate; } set { this._sampleRate = value; } }

        bool _enabled;
        public bool Enabled { get { return _enabled; } set { this._enabled = value; } }

        public void Process(float* buffer, int length)
        {                        
            // With no notches both filters are skipped and the audio passes through unchanged.
            if (_mainForm.waterfall.Notches.Count > 0)
            {
                for (var i = 0; i < _notchR.Count; i++)
                {
                    // Both filters share the waterfall's list by reference rather than holding
                    // their own copy.
                    _notchL[i].Notches = _notchR[i].Notches = _mainForm.waterfall.Notches;
                    _notchL[i].SampleRate = _notchR[i].SampleRate = (int)SampleRate;                    
                    _notchL[i].Process(buffer, length,2);
                    // The right filter starts one float after the left and both get 2 as the last
                    // argument, which matches interleaved left/right samples.
                    _notchR[i].Process(buffer + 1, length,2);
                }
            }

            if (_mainForm.IsSpectrumHf)
                return;

            _mainForm.ProcessNF(buffer, length, (int)SampleRate);
        }       
    }
}
