// Stand-in for the radio host's plug-in interfaces (SDRSharp.Common): only the members that the
// plug-ins of this project call. The host stand-in (stubs/SDRSharp) implements ISharpControl.
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.Common
{
    public interface ISharpPlugin
    {
        string DisplayName { get; }
        bool HasGui { get; }
        UserControl GuiControl { get; }
        void Initialize(ISharpControl control);
        void Close();
    }

    public interface ISharpControl : INotifyPropertyChanged
    {
        long Frequency { get; set; }
        long CenterFrequency { get; set; }
        DetectorType DetectorType { get; set; }
        int FilterBandwidth { get; set; }
        int StepSize { get; set; }
        int AgcDecay { get; set; }
        bool FmStereo { get; set; }
        bool AudioIsMuted { get; set; }
        bool SquelchEnabled { get; set; }
        bool IsSquelchOpen { get; }
        bool IsPlaying { get; }
        bool SourceIsTunable { get; }
        bool SourceIsWaveFile { get; }
        int RFBandwidth { get; }
        int FFTResolution { get; }
        bool FrequencyShiftEnabled { get; set; }
        long FrequencyShift { get; set; }

        void SetFrequency(long frequency, bool onlyMoveCenterFrequency);
        void StartRadio();
        void StopRadio();
        void GetSpectrumSnapshot(float[] destArray, float scale, float offset);
        void RegisterStreamHook(object hook, ProcessorType processorType);
    }
}
