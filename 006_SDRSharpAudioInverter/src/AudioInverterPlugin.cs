/*
 * Hooks an AudioProcessor into the radio's filtered audio output stream and exposes an
 * AudioInverterPanel that drives it. Initialize must run before GuiControl or Close are used,
 * because both rely on the panel it creates, and Close leaves settings storage to that panel.
 */
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AudioInverter
{
    public class AudioInverterPlugin : ISharpPlugin
    {
        AudioProcessor _audioProcessor;
        const string _displayName = "Audio inverter + filter";
        ISharpControl _control;
        AudioInverterPanel _guiControl;

        public string DisplayName { get { return _displayName; } }

        public bool HasGui { get { return true; } }

        public UserControl GuiControl { get { return _guiControl; } }

        public void Initialize(ISharpControl control)
        {
            _control = control;
            _audioProcessor = new AudioProcessor();
            _control.RegisterStreamHook(_audioProcessor, ProcessorType.FilteredAudioOutput);
            _guiControl = new AudioInverterPanel(_audioProcessor,_control);
        }

        public void Close()
        {
            _guiControl.StoreSettings();
        }
    }
}
