/*
 * Drives the suite's setup wizard through the Setup helper on folders that Setup.Fresh prepares,
 * then checks files, plug-in entries, shortcuts, registry values and settings. Next moves between
 * wizard pages and Choose submits the three folders on the choices page; Messages lists what the
 * wizard reported, and the tests expect it empty on success. A first run reaches the choices page,
 * while a run over an existing install or over the older plug-ins reaches pgUnUp, whose radio
 * buttons pick upgrade, another install or uninstall. Tests that reinstall or upgrade reuse the
 * same folders across several Setup instances.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The setup wizard installs, upgrades and uninstalls the suite.
    /// </summary>
    public class InstallerTests
    {
        /// <summary>
        /// Plug-in types the suite adds to Plugins.xml; the fresh install expects each exactly
        /// once.
        /// </summary>
        private static readonly string[] Suite = { "FMSuite.FreqMgr.FreqMgrPlugin", "FMSuite.FreqEntry.FreqEntryPlugin", "FMSuite.ScannerMetrics.ScannerMetricsPlugin", "FMSuite.ActivityLogger.ActivityLoggerPlugin", "FMSuite.Scheduler.SchedulerPlugin" };

        private static void Install(string sharp, string docs, string db)
        {
            // Two Next calls reach the choices page, Choose then leads to the finish page, and a
            // last Next there disposes the wizard form.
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
            Setup.Fresh(out sharp, out docs, out db);
            Install(sharp, docs, db);

            Assert.True(File.Exists(Path.Combine(sharp, "FMSuite License.rtf")));
            Assert.Equal(6, Directory.GetFiles(docs).Length);
            var plugins = File.ReadAllText(Path.Combine(sharp, "Plugins.xml"));
            // Matching the type name with its trailing comma counts only entries naming that exact
            // type before the assembly, and Single fails when an entry appears twice.
            Assert.All(Suite, type => Assert.Single(Regex.Matches(plugins, Regex.Escape(type + ","))));
            Assert.Contains("Other.OtherPlugin,Other", plugins);
            Assert.Equal(8, Directory.GetFiles(Setup.Shortcuts, "*.lnk").Length);
            foreach (var link in Directory.GetFiles(Setup.Shortcuts, "*Guide.lnk"))
            {
                // The documents folder is the working folder, the last string: the link flags at
                // 0x14 hold HasWorkingDir (0x10) and not HasName (0x04).
                var bytes = File.ReadAllBytes(link);
                var folder = Encoding.Unicode.GetBytes(docs);
                Assert.Equal(0x10, BitConverter.ToInt32(bytes, 0x14) & 0x14);
                // Encoding.Unicode gives two bytes per character, so a 10-character folder is
                // compared against the 20 bytes that end 4 bytes before the end of the link file.
                Assert.Equal(folder, bytes.Skip(bytes.Length - 4 - folder.Length).Take(folder.Length));
            }
            Assert.Equal(sharp, Registry.GetValue(Setup.Key, "SDR# Folder", null));
            Assert.Equal(docs, Registry.GetValue(Setup.Key, "Docs Folder", null));
            Assert.Equal(db, Registry.GetValue(Setup.Key, "Db Folder", null));
            Assert.Equal(typeof(FMSuite.Installer.Installer).Assembly.GetName().Version.ToString(), Registry.GetValue(Setup.Key, "Installed Version", null));
            Assert.True(File.Exists(Path.Combine(db, "ScannerMetrics.db")));
            var config = Path.Combine(sharp, "FMSuite.FreqMgr.Config");
            // The suite's settings live in their own config file beside the host, with the
            // database path pointing into the chosen database folder.
            Assert.Equal(Path.Combine(db, "FreqMgr.db"), Host.AppSetting(config, "CurrentDatabase"));

            // Installing again over it (the upgrade page's "another" choice) keeps the config and
            // adds no plug-in entry twice.
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"UnidText\" value=\"Unidentified\"", "key=\"UnidText\" value=\"Mine\""));
            using (var setup = new Setup())
            {
                setup.Next();
                setup.Next();
                Assert.Equal("pgUnUp", setup.Page.Name);
                // This choice leads back through the choices page, reached by one more Next,
                // before the finish page.
                setup.Get<RadioButton>("choiceAnother").Checked = true;
                setup.Next();
                setup.Choose(sharp, docs, db);
                Assert.Equal("pgFinish", setup.Page.Name);
            }
            // Comparing the whole file catches any entry added a second time.
            Assert.Equal(plugins, File.ReadAllText(Path.Combine(sharp, "Plugins.xml")));
            Assert.Equal("Mine", Host.AppSetting(config, "UnidText"));
        }

        [Fact]
        public void ChoicesPageKeepsTheWizardThereOnAWrongFolderOrAnEmptyField()
        {
            string sharp, docs, db;
            Setup.Fresh(out sharp, out docs, out db);
            using (var setup = new Setup())
            {
                setup.Next();
                setup.Next();
                // An empty database field is refused first; each later Choose has all fields
                // filled in but runs after one more host file has been removed.
                setup.Choose(sharp, docs, "");
                File.Delete(Path.Combine(sharp, "Plugins.xml"));
                setup.Choose(sharp, docs, db);
                File.Delete(Path.Combine(sharp, "SDRSharp.exe"));
                setup.Choose(sharp, docs, db);
                Assert.Equal("pgChoices", setup.Page.Name);
                // All three attempts report an error and the wizard stays on the choices page, so
                // no installed version is recorded.
                Assert.Equal(new[] { "Error", "Error", "Error" }, setup.Messages);
            }
            Assert.Null(Registry.GetValue(Setup.Key, "Installed Version", null));
        }

        /// <summary>
        /// Runs one choice of pgUnUp through to the finish page without messages; deleteDocs is set
        /// on every call, so the checkbox is off unless a caller asks for it.
        /// </summary>
        private static void UpgradePageChoice(string choice, bool deleteDocs = false)
        {
            using (var setup = new Setup())
            {
                setup.Next();
                setup.Next();
                Assert.Equal("pgUnUp", setup.Page.Name);
                setup.Get<RadioButton>(choice).Checked = true;
                setup.Get<CheckBox>("deleteDocsFolder").Checked = deleteDocs;
                setup.Next();
                Assert.Equal("pgFinish", setup.Page.Name);
                Assert.Empty(setup.Messages);
            }
        }

        [Fact]
        public void UpgradeOverAnInstallOffersUpgradeAndCarriesItOut()
        {
            string sharp, docs, db;
            Setup.Fresh(out sharp, out docs, out db);
            Install(sharp, docs, db);
            var config = Path.Combine(sharp, "FMSuite.FreqMgr.Config");
            // The install writes this key with an empty value; AppSetting returns null only when
            // the add element is gone, so the later Null shows the key was removed, not emptied.
            Assert.Equal("", Host.AppSetting(config, "freqMgrAlternateDb"));
            // This wizard only checks that upgrade is preselected and is disposed without moving
            // on.
            using (var setup = new Setup())
            {
                setup.Next();
                setup.Next();
                Assert.True(setup.Get<RadioButton>("choiceUpgrade").Checked);
            }
            UpgradePageChoice("choiceUpgrade");
            // The database move leaves CurrentDatabase alone to name the database.
            Assert.Null(Host.AppSetting(config, "freqMgrAlternateDb"));
            Assert.Equal(Path.Combine(db, "FreqMgr.db"), Host.AppSetting(config, "CurrentDatabase"));
            Assert.Equal(sharp, Registry.GetValue(Setup.Key, "SDR# Folder", null));
        }

        /// <summary>
        /// The older plug-ins in the host folder: their file, plug-in entry, registry key, settings
        /// in SDRSharp.exe.config (naming an alternate database when one is given), and their
        /// database folder with their databases.
        /// </summary>
        private static string OlderPlugins(string sharp, string docs, string alternateDb)
        {
            // Empty content is enough: the tests only check whether this file is still there
            // afterwards.
            File.WriteAllText(Path.Combine(sharp, "SDRSharp.FreqMgr.dll"), "");
            File.WriteAllText(Path.Combine(sharp, "Plugins.xml"), File.ReadAllText(Path.Combine(sharp, "Plugins.xml")).Replace("</sharpPlugins>", "  <add key=\"Freq Mgr\" value=\"SDRSharp.FreqMgr.FreqMgrPlugin,SDRSharp.FreqMgr\" />\n</sharpPlugins>"));
            var alternate = alternateDb == null ? "" : "    <add key=\"freqMgrAlternateDb\" value=\"" + alternateDb + "\" />\n";
            // The host config is rewritten whole, holding only the older plug-ins' prefixed
            // settings, plus freqMgrAlternateDb when a path is given.
            File.WriteAllText(Path.Combine(sharp, "SDRSharp.exe.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <appSettings>\n    <add key=\"freqMgrPreset1\" value=\"12500|5\" />\n    <add key=\"freqMgrUnidText\" value=\"Unknown\" />\n" + alternate + "  </appSettings>\n</configuration>\n");
            var key = Registry.CurrentUser.CreateSubKey(@"Software\SDR# Plugins by Alex Morgan");
            key.SetValue("SDR# Folder", sharp);
            key.SetValue("Docs Folder", docs);
            var db = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "SDRSFM");
            // Deleted and created anew so databases left by an earlier test cannot leak into this
            // one.
            if (Directory.Exists(db))
                Directory.Delete(db, true);
            Directory.CreateDirectory(db);
            File.WriteAllText(Path.Combine(db, "FreqMgr.db"), "old data");
            File.WriteAllText(Path.Combine(db, "ScannerMetrics.db"), "old metrics");
            return db;
        }

        /// <summary>
        /// With the suite installed too, its database folder takes the older plug-ins' databases.
        /// </summary>
        [Theory]
        [InlineData(null, false)]
        [InlineData("Alternate.db", false)]
        [InlineData(null, true)]
        public void UpgradeFromTheOlderPluginsMovesTheirSettingsAndDatabase(string alternateDb, bool suiteInstalled)
        {
            string sharp, docs, suiteDb;
            Setup.Fresh(out sharp, out docs, out suiteDb);
            if (suiteInstalled)
                Install(sharp, docs, suiteDb);
            // The alternate database sits in the parent of the host folder and holds the same
            // content the default database would.
            var alternate = alternateDb == null ? null : Path.Combine(Path.GetDirectoryName(sharp), alternateDb);
            if (alternate != null)
                File.WriteAllText(alternate, "old data");
            var db = OlderPlugins(sharp, docs, alternate);
            // With the suite already installed, the expected database folder is the suite's, not
            // the older plug-ins' one.
            if (suiteInstalled)
                db = suiteDb;
            UpgradePageChoice("choiceUpgrade");

            Assert.False(File.Exists(Path.Combine(sharp, "SDRSharp.FreqMgr.dll")));
            var plugins = File.ReadAllText(Path.Combine(sharp, "Plugins.xml"));
            Assert.DoesNotContain("SDRSharp.FreqMgr", plugins);
            Assert.Contains("Other.OtherPlugin,Other", plugins);
            Assert.Contains("FMSuite.FreqMgr.FreqMgrPlugin", plugins);
            Assert.Null(Registry.GetValue(Setup.OldKey, "SDR# Folder", null));
            var config = Path.Combine(sharp, "FMSuite.FreqMgr.Config");
            // The preset is converted, not copied: 12500|5 becomes 12500|12500|5, while the
            // unidentified text drops its freqMgr prefix and keeps its value.
            Assert.Equal("12500|12500|5", Host.AppSetting(config, "Preset1"));
            Assert.Equal("Unknown", Host.AppSetting(config, "UnidText"));
            Assert.Null(Host.AppSetting(Path.Combine(sharp, "SDRSharp.exe.config"), "freqMgrPreset1"));
            Assert.False(File.Exists(Path.Combine(sharp, "SDRSharp.exe.Config")));
            // With alternateDb "Alternate.db", the file written beside the host folder must now be
            // db/Alternate.db and CurrentDatabase names that path; without one, FreqMgr.db keeps
            // its name.
            Assert.Equal("old data", File.ReadAllText(Path.Combine(db, alternateDb ?? "FreqMgr.db")));
            Assert.Equal("old metrics", File.ReadAllText(Path.Combine(db, "ScannerMetrics.db")));
            Assert.Equal(Path.Combine(db, alternateDb ?? "FreqMgr.db"), Host.AppSetting(config, "CurrentDatabase"));
            Assert.Null(Host.AppSetting(config, "freqMgrAlternateDb"));
            Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "fmstemp")));
        }

        [Fact]
        public void FailedUpgradeRestoresTheSdrFolder()
        {
            string sharp, docs, unused;
            Setup.Fresh(out sharp, out docs, out unused);
            // The test writes no file at this alternate database path.
            OlderPlugins(sharp, docs, Path.Combine(sharp, "missing.db"));
            var plugins = File.ReadAllText(Path.Combine(sharp, "Plugins.xml"));
            using (var setup = new Setup())
            {
                setup.Next();
                setup.Next();
                // No choice on the upgrade page is touched before this third Next; the messages
                // show a rollback followed by an error.
                setup.Next();
                Assert.Equal(new[] { "Rollback Error", "Error" }, setup.Messages);
            }
            // The rollback puts back the old assembly, its plug-in entry and its settings, and
            // leaves no suite config behind.
            Assert.True(File.Exists(Path.Combine(sharp, "SDRSharp.FreqMgr.dll")));
            Assert.Equal(plugins, File.ReadAllText(Path.Combine(sharp, "Plugins.xml")));
            Assert.Equal("12500|5", Host.AppSetting(Path.Combine(sharp, "SDRSharp.exe.config"), "freqMgrPreset1"));
            Assert.False(File.Exists(Path.Combine(sharp, "FMSuite.FreqMgr.Config")));
        }

        [Fact]
        public void UninstallRemovesTheSuiteAndTheDocumentsFolderOnlyWhenAsked()
        {
            string sharp, docs, db;
            Setup.Fresh(out sharp, out docs, out db);
            Install(sharp, docs, db);
            // A file the install did not put there, to tell it apart from the installed documents.
            File.WriteAllText(Path.Combine(docs, "notes.txt"), "mine");
            UpgradePageChoice("choiceUninstall");

            Assert.False(File.Exists(Path.Combine(sharp, "FMSuite License.rtf")));
            Assert.False(File.Exists(Path.Combine(sharp, "FMSuite.FreqMgr.Config")));
            var plugins = File.ReadAllText(Path.Combine(sharp, "Plugins.xml"));
            Assert.DoesNotContain("FMSuite", plugins);
            Assert.Contains("Other.OtherPlugin,Other", plugins);
            Assert.False(Directory.Exists(Setup.Shortcuts));
            Assert.Null(Registry.GetValue(Setup.Key, "Installed Version", null));
            // Without deleteDocs the installed documents go, but the folder stays with the user's
            // file in it.
            Assert.Equal(new[] { Path.Combine(docs, "notes.txt") }, Directory.GetFiles(docs));

            Install(sharp, docs, db);
            UpgradePageChoice("choiceUninstall", true);
            // With deleteDocs the whole folder goes, the user's file included.
            Assert.False(Directory.Exists(docs));
        }
    }
}
