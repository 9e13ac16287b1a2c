/*
 * Lets the user enable or disable entries in the sharpPlugins section of the executable's .config
 * file. The constructor parses that section into key/value pairs and shows one checkbox per key,
 * where a leading '!' on a key means disabled. Pressing OK rebuilds the section from the same keys
 * in the same order, writes it back to the file and closes the form.
 */
using System;
using System.Windows.Forms;
using System.Configuration;
using System.Xml;
using System.Collections.Specialized;
using System.IO;

namespace SDRSharp
{
    public partial class PluginSelection : Form
    {
        Configuration _config;
        ConfigurationSection _pluginSection;
        NameValueCollection _collection;


        public PluginSelection()
        {
            
            InitializeComponent();

            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            // The file beside the executable is opened by its path, so saving writes to that file
            // on disk.
            map.ExeConfigFilename = Application.ExecutablePath + ".config";
            _config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            _pluginSection = _config.GetSection("sharpPlugins");

            string xml = _pluginSection.SectionInformation.GetRawXml();

            XmlDocument document = new XmlDocument();
            document.Load(new StringReader(xml));

            NameValueSectionHandler handler = new NameValueSectionHandler();

            // The standard handler turns the section's add elements into key/value pairs.
            _collection = handler.Create(null, null, document.DocumentElement) as NameValueCollection;

            foreach (string key in _collection.Keys)
            {
                // Every leading '!' is trimmed for display, and the check state carries the
                // enabled flag instead.
                checkedListBox.Items.Add(key.TrimStart(new char[] { '!' }));
                checkedListBox.SetItemCheckState(checkedListBox.Items.Count - 1, (key.StartsWith("!") ? CheckState.Unchecked : CheckState.Checked));
            }
        }

        
        private void btnOk_Click(object sender, EventArgs e)
        {
            
            string xml = "";
            string prefix = "";

            int index = 0;
            foreach (string key in _collection.Keys)
            {
                
                // Check states are read by position, which depends on the list having been filled
                // from this same collection in the same key order.
                prefix = (checkedListBox.GetItemCheckState(index++) == CheckState.Checked) ? "" : "!";
                xml += "<add key=\"" + prefix + key.TrimStart(new char[] { '!' }) + "\" value=\"" + _collection[key] + "\" />" + Environment.NewLine;
            }

            xml =  "<sharpPlugins>" +   Environment.NewLine + xml + "</sharpPlugins>";

            // SetRawXml replaces the whole section, so every entry is rewritten here with its
            // original value.
            _pluginSection.SectionInformation.SetRawXml(xml);
            _config.Save();

            this.Close();
        }
    }
}
