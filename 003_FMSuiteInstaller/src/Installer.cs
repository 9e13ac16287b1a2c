/*
 * Runs a setup wizard that looks in the current user's registry for an earlier install, asks
 * whether to install, upgrade or uninstall, checks three folders and locked files, then hands the
 * work to an FmsSetup object. The fields _action, _v1Exists and _upgradeSteps are set while the
 * user moves through the pages and are read when the progress page opens. The page flow is hello,
 * license, then the upgrade-or-uninstall page when an install was found, or the folder page
 * otherwise, then progress and finish. Every Back handler jumps to a fixed page. Progress events
 * from FmsSetup move the bar one step each.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FMSuite.Installer
{
    [Category("FMSuite")]
    [Description("FMSuite Installer")]
    public partial class Installer : Form
    {
        /// <summary>
        /// Starts as Install on load and becomes Upgrade when either registry key shows an earlier
        /// install. The Next handler of pgUnUp may then change it to Upgrade, Uninstall or Install.
        /// </summary>
        private Common.Actions _action;
        /// <summary>
        /// Set when the older plugin key holds an SDR# folder, or when SDRSharp.FreqMgr.dll is
        /// found. It chooses the database path for an upgrade and is passed on to FmsSetup.
        /// </summary>
        private bool _v1Exists;
        /// <summary>
        /// Copy of folderSharp taken at load time, so pgUnUp shows the detected folder even if the
        /// text box is edited later.
        /// </summary>
        private string _sharpFolder;
        /// <summary>
        /// Counts progress events for the whole run and is never reset.
        /// </summary>
        private int _cntr;
        private const int InstallSteps = 7;
        private const int UninstallSteps = 5;
        /// <summary>
        /// Used as the bar's Maximum for an upgrade. It keeps 15 unless pgUnUp finds only
        /// FMSuite.FreqMgr.dll, which lowers it to 9.
        /// </summary>
        private int _upgradeSteps = 15;
        public static string Copyright { get; } = "Copyright © Alex Morgan 2015";

        public Installer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registry.GetValue returns null when the key is missing and string.Empty when only the
        /// value is missing, and IsNullOrEmpty covers both. The FMSuite key is read second, so its
        /// folders override those from the older key.
        /// </summary>
        private void wizard_Load(object sender, EventArgs e)
        {
            _action = Common.Actions.Install;
            var v = Assembly.GetExecutingAssembly().GetName().Version;
            // For version 1.2.3 this appends "  -  v.1.2.3" to the window title.
            Text += string.Format(@"  -  v.{0}.{1}.{2}", v.Major, v.Minor, v.Build);

            var oldFolder = (string)Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\SDR# Plugins by Alex Morgan", "SDR# Folder", string.Empty);
            if (!string.IsNullOrEmpty(oldFolder))
            {
                _v1Exists = true;
                _action = Common.Actions.Upgrade;
                folderSharp.Text = oldFolder;
                folderApps.Text = (string)Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\SDR# Plugins by Alex Morgan", "Docs Folder", string.Empty);
                folderDb.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SDRSFM");
            }

            if (!string.IsNullOrEmpty((string)Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\FMSuite", "Installed Version", string.Empty)))
            {
                _action = Common.Actions.Upgrade;
                folderSharp.Text = (string)Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\FMSuite", "SDR# Folder", string.Empty);
                folderApps.Text = (string)Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\FMSuite", "Docs Folder", string.Empty);
                folderDb.Text = (string)Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\FMSuite", "Db Folder", string.Empty);
            }

            _sharpFolder = folderSharp.Text;

            // The relative path resolves against the working directory, so the DistFiles folder
            // must sit beside it.
            licenseDisplay.LoadFile(Path.Combine("DistFiles", "FMSuite License.rtf"));
        }

        /// <summary>
        /// Caps the bar at Maximum, because setting ProgressBar.Value above Maximum throws. Refresh
        /// repaints the label now, since the setup work blocks the UI thread. The 100 ms sleep
        /// keeps each stage readable, so a 15-step upgrade adds at least 1.5 s.
        /// </summary>
        private void UpdateProgress(object sender, Common.UpdateProgressEventArgs e)
        {
            _cntr++;
            if (_cntr <= progressBar1.Maximum)
            {
                progressBar1.Value = _cntr;
            }
            progressStep.Text = e.Stage;
            progressStep.Refresh();
            Thread.Sleep(100);
        }
        
        /// <summary>
        /// All three browse buttons share one dialog, so its last SelectedPath carries over to the
        /// next use. Cancel leaves the text box unchanged.
        /// </summary>
        private void findSharp_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowNewFolderButton = true;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                folderSharp.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void findApps_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowNewFolderButton = true;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                folderApps.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void findDb_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowNewFolderButton = true;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                folderDb.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// The checks run in order, and the first one that fails shows its message and keeps the
        /// wizard on this page. Only the SDR# folder is checked on disk, for SDRSharp.exe and
        /// Plugins.xml. The docs and database folders only need to be non-empty.
        /// </summary>
        private void pgChoices_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            if (string.IsNullOrEmpty(folderSharp.Text))
            {
                MessageBox.Show(@"You must select the folder that contains SDR#", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Page = pgChoices;
                return;
            }
            if (!File.Exists(Path.Combine(folderSharp.Text, "SDRSharp.exe")))
            {
                MessageBox.Show(@"The selected folder does not contain SDR#", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Page = pgChoices;
                return;
            }
            if (!File.Exists(Path.Combine(folderSharp.Text, "Plugins.xml")))
            {
                MessageBox.Show(@"The selected folder does not contain file Plugins.xml", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Page = pgChoices;
                return;
            }
            if (string.IsNullOrEmpty(folderApps.Text))
            {
                MessageBox.Show(@"You must select the folder that will contain FMSuite Applications", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Page = pgChoices;
                return;
            }
            if (string.IsNullOrEmpty(folderDb.Text))
            {
                MessageBox.Show(@"You must select the folder that will contains your first database", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Page = pgChoices;
                return;
            }

            e.Page = pgProgress;
        }

        private void pgHello_CloseFromNext(object sender, Gui.Wizard.PageEventArgs pageEventArgs)
        {
            pageEventArgs.Page = pgLicense;
        }

        private void pgLicense_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            // An upgrade first asks what to do with the existing install, and a fresh install goes
            // straight to the folder page.
            e.Page = _action == Common.Actions.Upgrade ? pgUnUp : pgChoices;
        }

        /// <summary>
        /// Preselects the radio button that matches _action. choiceAnother is left as it is.
        /// </summary>
        private void pgUnUp_ShowFromNext(object sender, EventArgs e)
        {
            installedFolder.Text = _sharpFolder;
            if (_action == Common.Actions.Upgrade)
            {
                choiceUpgrade.Checked = true;
                choiceUninstall.Checked = false;
            }
            else
            {
                choiceUpgrade.Checked = false;
                choiceUninstall.Checked = true;
            }
        }

        /// <summary>
        /// choiceAnother resets the action to Install and sends the user to the folder page. For
        /// the other choices e.Page is left unchanged, so the wizard's own next page applies.
        /// </summary>
        private void pgUnUp_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            if (choiceUpgrade.Checked)
            {
                _action = Common.Actions.Upgrade;
            }
            if (choiceUninstall.Checked)
            {
                _action = Common.Actions.Uninstall;
            }
            if (choiceAnother.Checked)
            {
                _action = Common.Actions.Install;
                e.Page = pgChoices;
                return;
            }

            // The step count depends on which plugin DLLs are present. With only the newer DLL it
            // is 9. With the older DLL it is 15, and _v1Exists is set. With both it is 15, because
            // this second check runs last. With neither, the earlier value stays.
            if (File.Exists(Path.Combine(folderSharp.Text, "FMSuite.FreqMgr.dll")))
            {
                _upgradeSteps = 9;
            }

            if (File.Exists(Path.Combine(folderSharp.Text, "SDRSharp.FreqMgr.dll")))
            {
                _v1Exists = true;
                _upgradeSteps = 15;
            }
        }

        /// <summary>
        /// Turns off Back, Next and Cancel so the user cannot leave while the work runs on the UI
        /// thread.
        /// </summary>
        private void pgProgress_ShowFromNext(object sender, EventArgs e)
        {
            label7.Refresh();
            wizard.BackEnabled = false;
            wizard.NextEnabled = false;
            wizard.CancelEnabled = false;
            progressStep.Text = string.Empty;

            try
            {
                var locked = false;
                var lockedFile = string.Empty;

                var sharpDir = new DirectoryInfo(folderSharp.Text);

                // Scans every file under the SDR# folder and DistFiles. Only the name of the last
                // locked file found is reported.
                foreach (var file in sharpDir.GetFiles(@"*.*", SearchOption.AllDirectories))
                {
                    if (Common.IsFileLocked(file))
                    {
                        locked = true;
                        lockedFile = file.Name;
                    }
                }

                var distDir = new DirectoryInfo("DistFiles");
                foreach (var file in distDir.GetFiles(@"*.*", SearchOption.AllDirectories))
                {
                    if (Common.IsFileLocked(file))
                    {
                        locked = true;
                        lockedFile = file.Name;
                    }
                }

                if (locked)
                {
                    throw new IOException(string.Format(@"Cannot install.  File {0} is in use.  Close all programs that might be using it and restart Setup.", lockedFile));
                }

                // An upgrade needs the existing database. If none exists yet, the bundled template
                // is copied there first, and then the file is checked for a lock.
                if (_action == Common.Actions.Upgrade)
                {
                    string dbPath;
                    if (_v1Exists)
                    {
                        dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SDRSFM", "FreqMgr.db");
                    }
                    else
                    {
                        dbPath = Path.Combine((string)Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\FMSuite", "Db Folder", string.Empty), "FreqMgr.db");
                    }

                    var dbFile = new FileInfo(dbPath);
                    if (!dbFile.Exists)
                    {
                        File.Copy(Path.Combine("DistFiles", "Db", "FreqMgr.db"), dbPath, true);
                    }
                    if (Common.IsFileLocked(dbFile))
                    {
                        throw new IOException(string.Format(@"Cannot upgrade.  File {0} is in use.  Close all programs that might be using it and restart Setup.", dbFile.FullName));
                    }
                }
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message + "\n\r\n\r" + @"ᶠᵐˢ FMSuite Setup Wizard ends at this time.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit(new CancelEventArgs(true));
                return;
            }

            // The progress handler is attached before any action runs, so every stage event moves
            // the bar.
            var fmSetup = new FmsSetup();
            fmSetup.UpdateProgress += UpdateProgress;
            fmSetup.AppsFolder = folderApps.Text;
            fmSetup.DbFolder = folderDb.Text;
            fmSetup.SharpFolder = folderSharp.Text;
            fmSetup.V1Exists = _v1Exists;

            // Maximum is set before the action runs, so UpdateProgress can cap against it: 7 for
            // install, _upgradeSteps for upgrade, 5 for uninstall.
            switch (_action)
            {
                case Common.Actions.Install:
                    progressBar1.Maximum = InstallSteps;
                    fmSetup.Action = Common.Actions.Install;
                    fmSetup.Install();
                    break;
                case Common.Actions.Upgrade:
                    progressBar1.Maximum = _upgradeSteps;
                    fmSetup.Action = Common.Actions.Upgrade;
                    try
                    {
                        fmSetup.Upgrade();
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show(x.Message + "\n\r\n\r" + @"Your shortcuts and documentation may have been deleted, but your original SDR# installation has been restored." + "\n\r\n\r" + @"Apologies for any inconvenience.  ᶠᵐˢ FMSuite Setup Wizard ends at this time.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit(new CancelEventArgs(true));
                        return;
                    }
                    break;
                case Common.Actions.Uninstall:
                    progressBar1.Maximum = UninstallSteps;
                    fmSetup.Action = Common.Actions.Uninstall;
                    // The delete-docs checkbox is passed on only for an uninstall.
                    fmSetup.DeleteDocsFolder = deleteDocsFolder.Checked;
                    fmSetup.Uninstall();
                    break;
            }

            // The setup call has already finished when this line runs, so the wizard jumps
            // straight to the finish page.
            wizard.NextTo(pgFinish);
        }

        /// <summary>
        /// Turns off Back and Cancel on the finish page.
        /// </summary>
        private void pgFinish_ShowFromNext(object sender, EventArgs e)
        {
            wizard.BackEnabled = false;
            wizard.CancelEnabled = false;
        }

        /// <summary>
        /// Back from the folder page always goes to the license page, even on the upgrade path that
        /// came through pgUnUp.
        /// </summary>
        private void pgChoices_CloseFromBack(object sender, Gui.Wizard.PageEventArgs e)
        {
            wizard.NextTo(pgLicense);
        }

        private void pgLicense_CloseFromBack(object sender, Gui.Wizard.PageEventArgs e)
        {
            wizard.NextTo(pgHello);
        }

        private void pgUnUp_CloseFromBack(object sender, Gui.Wizard.PageEventArgs e)
        {
            wizard.NextTo(pgLicense);
        }
    }
}
