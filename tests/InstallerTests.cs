using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Jobs 5, 6 and 7: the setup wizard installs, upgrades and uninstalls the suite.
    /// </summary>
    public class InstallerTests
    {
        private static readonly string[] Suite = { "FMSuite.FreqMgr.FreqMgrPlugin", "FMSuite.FreqEntry.FreqEntryPlugin", "FMSuite.ScannerMetrics.ScannerMetricsPlugin", "FMSuite.ActivityLogger.ActivityLoggerPlugin", "FMSuite.Scheduler.SchedulerPlugin" };

        private static string Setting(string config, string key)
        {
            var doc = new XmlDocument();
            doc.Load(config);
            return ((XmlElement)doc.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']"))?.GetAttribute("value");
        }

        private static void Install(string sharp, string docs, string db)
        {
            using (var setup = new Setup())
            {
                setup.Next();
                setup.Next();
                Assert.Equal("pgChoices", setup.Page.Name);
                setup.Choose(sharp, docs, db);
                Assert.Equal("pgFinish", setup.Page.Name);
                Assert.Empty(setup.Messages);
                setup.Next();
                Assert.True(setup.Form.IsDisposed);
            }
        }

        [Fact]
        public void FreshInstallPutsEverythingInPlace()
        {
            string sharp, docs, db;
            Setup.Fresh(out sharp, out docs, out db).Dispose();
            Install(sharp, docs, db);

            Assert.True(File.Exists(Path.Combine(sharp, "FMSuite License.rtf")));
            Assert.Equal(6, Directory.GetFiles(docs).Length);
            var plugins = File.ReadAllText(Path.Combine(sharp, "Plugins.xml"));
            Assert.All(Suite, type => Assert.Single(Regex.Matches(plugins, Regex.Escape(type + ","))));
            Assert.Contains("Other.OtherPlugin,Other", plugins);
            Assert.Equal(8, Directory.GetFiles(Setup.Shortcuts, "*.lnk").Length);
            Assert.Equal(sharp, Registry.GetValue(Setup.Key, "SDR# Folder", null));
            Assert.Equal(docs, Registry.GetValue(Setup.Key, "Docs Folder", null));
            Assert.Equal(db, Registry.GetValue(Setup.Key, "Db Folder", null));
            Assert.Equal(typeof(FMSuite.Installer.Installer).Assembly.GetName().Version.ToString(), Registry.GetValue(Setup.Key, "Installed Version", null));
            Assert.True(File.Exists(Path.Combine(db, "ScannerMetrics.db")));
            var config = Path.Combine(sharp, "FMSuite.FreqMgr.Config");
            Assert.Equal(Path.Combine(db, "FreqMgr.db"), Setting(config, "CurrentDatabase"));

            // Installing again over it (the upgrade page's "another" choice) keeps the config and
            // adds no plug-in entry twice.
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"UnidText\" value=\"Unidentified\"", "key=\"UnidText\" value=\"Mine\""));
            using (var setup = new Setup())
            {
                setup.Next();
                setup.Next();
                Assert.Equal("pgUnUp", setup.Page.Name);
                setup.Get<RadioButton>("choiceAnother").Checked = true;
                setup.Next();
                setup.Choose(sharp, docs, db);
                Assert.Equal("pgFinish", setup.Page.Name);
            }
            Assert.Equal(plugins, File.ReadAllText(Path.Combine(sharp, "Plugins.xml")));
            Assert.Equal("Mine", Setting(config, "UnidText"));
        }

        [Fact]
        public void ChoicesPageKeepsTheWizardThereOnAWrongFolderOrAnEmptyField()
        {
            string sharp, docs, db;
            using (var setup = Setup.Fresh(out sharp, out docs, out db))
            {
                setup.Next();
                setup.Next();
                setup.Choose(sharp, docs, "");
                File.Delete(Path.Combine(sharp, "Plugins.xml"));
                setup.Choose(sharp, docs, db);
                File.Delete(Path.Combine(sharp, "SDRSharp.exe"));
                setup.Choose(sharp, docs, db);
                Assert.Equal("pgChoices", setup.Page.Name);
                Assert.Equal(new[] { "Error", "Error", "Error" }, setup.Messages);
            }
            Assert.Null(Registry.GetValue(Setup.Key, "Installed Version", null));
        }
    }
}
