/*
 * Connects the logger to the host application. The host passes its control interface to
 * Initialize, which builds the panel that GuiControl then returns. Before Initialize runs,
 * GuiControl returns null, and Close does nothing.
 */
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.SignalStrengthLogger
{

    public class SignalStrengthLogger : ISharpPlugin
    {

        private const string MyDisplayName = "Signal Strength Logger";
        private ISharpControl _controlInterface;
        private SignalStrengthLoggerPanel _sigLoggerPanel;
        public bool HasGui
        {
            get
            {
                return true;
            }
        }

        public UserControl GuiControl
        {
            get
            {
                return this._sigLoggerPanel;
            }
        }

        public string DisplayName
        {
            get
            {
                return MyDisplayName;
            }
        }

        public void Close()
        {
        }

        public void Initialize(ISharpControl control)
        {
            _controlInterface = control;
            // The panel reads the station file in its constructor, so this call is where that file
            // is first loaded.
            _sigLoggerPanel = new SignalStrengthLoggerPanel(_controlInterface);

        }
    }
}
