using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.DorlaRix
{
    public class DorlaRix : ISharpPlugin
    {
        private const string MyDisplayName = "DorlaRix";
        private ISharpControl _controlInterface;
        private DorlaRixCollapsiblePanel _DorlaRixPanel;

        public bool HasGui { get { return true; } }  // the plug-in has GUI
        /// <summary>
        /// Stays null until Initialize has created the panel.
        /// </summary>
        public UserControl GuiControl { get { return _DorlaRixPanel; } }   // the plug-in GUI is a collapsible panel
        public string DisplayName { get { return MyDisplayName; } }

        public void Close()
        {
            // Also releases the shared memory mapping held by the panel.
            _DorlaRixPanel.StoreSettings();
        }
        public void Initialize(ISharpControl control)
        {// this method is called at instantiation interface reference save, create GUI
            _controlInterface = control;
            _DorlaRixPanel = new DorlaRixCollapsiblePanel(_controlInterface);
        }
    }
}
