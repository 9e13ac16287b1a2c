/*
 * Connects the notch filter to the host. Initialize creates the processor, hooks it into the IQ
 * stream and builds the panel around both, and Close has the panel save its settings.
 */
using SDRSharp.Common;
using System.Windows.Forms;
using SDRSharp.Radio;
using System.ComponentModel;

namespace SDRSharp.IFNotchFilter
{
    public class IFNotchFilterPlugin : ISharpPlugin
    {
        private const string _displayName = "IF notch filter";

        private ISharpControl _control;
        private IFProcessor _ifProcessor;
        private IFNotchFilterPanel _guiControl;

        #region ISharpPlugin members

        public string DisplayName
        {
            get { return _displayName; }
        }

        public bool HasGui
        {
            get { return true; }
        }

        public UserControl GuiControl
        {
            get { return _guiControl; }
        }

        public void Initialize(ISharpControl control)
        {
            _control = control;

            _ifProcessor = new IFProcessor();
            // The processor sees the IQ stream after decimation and filtering.
            _control.RegisterStreamHook(_ifProcessor, ProcessorType.DecimatedAndFilteredIQ);

            // The panel receives the same processor instance that is registered as the stream
            // hook.
            _guiControl = new IFNotchFilterPanel(_ifProcessor, _control);
        }

        public void Close()
        {
            _guiControl.StoreSettings();
        }

        #endregion
    }
}
