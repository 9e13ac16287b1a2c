/*
 * Installs, upgrades, uninstalls and rolls back a set of SDR# plugins, their documentation, Start
 * Menu shortcuts, a per-user registry key, a plugin configuration file and two database files. A
 * caller sets the folder, action and flag properties, subscribes to the events, then calls
 * Install, Upgrade or Uninstall, and each step reports its text through UpdateProgress. Install
 * runs its steps in a fixed order, and each step that finishes sets its own _installed flag so
 * that Rollback undoes only those steps. Upgrade backs up the SDR# folder, strips the version 1
 * files, settings and registry key with the methods ending in 1, and then calls Install; the
 * methods ending in 2 remove what the current version lays down. Source files are read from
 * DistFiles relative to the working directory.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;

namespace FMSuite.Installer
{
    /// <summary>
    /// One instance holds one run's state. The _installed flags are never reset, so if the same
    /// instance runs Install twice, Rollback also acts on steps that finished in the earlier run.
    /// </summary>
    internal class FmsSetup
    {
        /// <summary>
        /// Each flag is set by its install step only after the step ends without throwing. Rollback
        /// reads the flags to choose which removals to run.
        /// </summary>
        private bool _installedApps;
        private bool _installedDb;
        private bool _installedExecutables;
        private bool _installedPlugins;
        private bool _installedRegKeys;
        private bool _installedShortcuts;
        /// <summary>
        /// Enables the upgrade-only steps in Install, FmConfigUpgrade and DbMove. Rollback deletes
        /// the database folder only when this is Install.
        /// </summary>
        private Common.Actions _action;
        /// <summary>
        /// Filled by BuildConfigValueList, which only Upgrade calls, and only when V1Exists is set.
        /// In any other case FmConfigUpgrade finds the list empty and saves both files with no key
        /// changed.
        /// </summary>
        private List<ConfigValue> _configs = new List<ConfigValue>();
        /// <summary>
        /// Serves as the subkey name under HKCU\Software and as the substring that
        /// PluginsUninstall2 searches for in Plugins.xml lines.
        /// </summary>
        private const string NewRegistryKey = "FMSuite";
        /// <summary>
        /// Start Menu folder name left by the version 1 install. Only ShortcutsUninstall1 uses it.
        /// </summary>
        private const string OldProgramFolder = "SDR# Plugins";
        /// <summary>
        /// Registry subkey left by the version 1 install. Only RegKeysUninstall1 removes it.
        /// </summary>
        private const string OldRegistryKey = "SDR# Plugins by Alex Morgan";
        private const string ProgramFolder = "Frequency Manager Suite";
        /// <summary>
        /// This is a relative path, so every source lookup resolves against the process's current
        /// directory, and Setup has to run with its own folder as the working directory.
        /// </summary>
        private const string SourceFilesFolder = "DistFiles";
        /// <summary>
        /// The three target folders are written only through the setters at the end of the class
        /// and are read directly by every step.
        /// </summary>
        private string _appsFolder;
        private string _dbFolder;
        private string _sharpFolder;
        /// <summary>
        /// Set by ExecutablesInstall when FMSuite.FreqMgr.Config already exists in the SDR# folder.
        /// Install then skips writing the database path unless V1Exists is set.
        /// </summary>
        private bool _v2ConfigExists;

        /// <summary>
        /// ActionComplete and Cancelled are raised with null event args. Cancelled always follows a
        /// Rollback.
        /// </summary>
        internal event EventHandler ActionComplete;

        internal event EventHandler Cancelled;

        internal event EventHandler<Common.UpdateProgressEventArgs> UpdateProgress;

        /// <summary>
        /// Raised at the end of every Rollback, even when one of its removal steps failed.
        /// </summary>
        internal event EventHandler RolledBack;

        public static string Copyright { get; } = "Copyright © Elsavex Jalmevo 2015";

        /// <summary>
        /// Runs the install steps in order and returns true on success. Every step sits inside the
        /// UpdateProgress null check, so with no subscriber nothing is installed, yet
        /// ActionComplete is still raised and true is returned. A false result always comes after
        /// Rollback and Cancelled.
        /// </summary>
        internal bool Install()
        {
            try
            {
                var error = false;

                if (UpdateProgress != null)
                {
                    UpdateProgress(this, new Common.UpdateProgressEventArgs("Installing executables..."));
                    // Steps other than DbMove report failure by throwing IOException, which goes
                    // to the catch below; DbMove returns false. Either way Rollback runs.
                    if (!ExecutablesInstall(_sharpFolder))
                        error = true;
                    UpdateProgress(this, new Common.UpdateProgressEventArgs("Installing documentation..."));
                    if (!AppsInstall(_appsFolder))
                        error = true;

                    UpdateProgress(this, new Common.UpdateProgressEventArgs("Installing plugins..."));
                    if (!PluginsInstall(_sharpFolder))
                        error = true;
                    UpdateProgress(this, new Common.UpdateProgressEventArgs("Installing program shortcuts..."));
                    if (!ShortcutsInstall(_sharpFolder, _appsFolder, ProgramFolder))
                        error = true;
                    UpdateProgress(this, new Common.UpdateProgressEventArgs("Updating Registry..."));
                    if (!RegistryKeysInstall())
                        error = true;
                    // ExecutablesInstall has to run before this check because it sets
                    // _v2ConfigExists. The database path is written when upgrading from version 1
                    // or when the config file was freshly copied, so an existing version 2 config
                    // keeps its settings.
                    if (V1Exists || !_v2ConfigExists)
                    {
                        UpdateProgress(this, new Common.UpdateProgressEventArgs("Installing configuration..."));
                        if (!FmsDbConfigInstall(_sharpFolder, _dbFolder))
                            error = true;
                        // FmConfigUpgrade runs after FmsDbConfigInstall and writes every mapped
                        // key, including CurrentDatabase with its default under
                        // LocalApplicationData\SDRSFM. The path just written is therefore replaced
                        // by the version 1 location, which DbMove reads next.
                        if (_action == Common.Actions.Upgrade)
                        {
                            UpdateProgress(this, new Common.UpdateProgressEventArgs("Updating configuration with your personal settings..."));
                            if (!FmConfigUpgrade(_sharpFolder))
                                error = true;
                        }
                    }
                    // DbFolderInstall has to precede DbMove. It seeds fresh FreqMgr.db and
                    // ScannerMetrics.db files into the folder, and DbMove then overwrites any of
                    // them whose name matches the user's moved databases.
                    UpdateProgress(this, new Common.UpdateProgressEventArgs("Creating database folder..."));
                    if (!DbFolderInstall(_dbFolder))
                        error = true;
                    if (_action == Common.Actions.Upgrade)
                    {
                        UpdateProgress(this, new Common.UpdateProgressEventArgs("Moving your databases to the new folder..."));
                        if (!DbMove())
                            error = true;
                    }
                }
                if (error)
                {
                    Rollback();
                    if (Cancelled != null) Cancelled(this, null);
                    return false;
                }
                ActionComplete?.Invoke(this, null);

                return true;
            }
            catch (Exception ex)
            {
                // The step messages already tell the user to correct the problem and restart
                // Setup. The stack trace is appended to them here.
                MessageBox.Show(ex.Message + " Trace:" + ex.StackTrace, "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Rollback();
                if (Cancelled != null) Cancelled(this, null);
                return false;
            }
        }

        /// <summary>
        /// Removes both the version 1 and the current files, plugin entries, documents, shortcuts
        /// and registry keys, but never the database folder. UpdateProgress is invoked without a
        /// null check, so a handler must be attached first. The methods ending in 1 swallow or
        /// display their errors, while an exception from a method ending in 2 ends the call and
        /// skips the later steps.
        /// </summary>
        internal void Uninstall()
        {
            UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling executables..."));
            ExecutablesUninstall1(_sharpFolder);
            ExecutablesUninstall2(_sharpFolder);
            UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling plugins..."));
            PluginsUninstall1(_sharpFolder);
            PluginsUninstall2(_sharpFolder);
            UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling documentation..."));
            AppsUninstall1(_appsFolder);
            AppsUninstall2(_appsFolder);
            UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling shortcuts..."));
            ShortcutsUninstall1(OldProgramFolder);
            ShortcutsUninstall2(ProgramFolder);
            UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling Registry keys..."));
            RegKeysUninstall1();
            RegKeysUninstall2();
        }

        /// <summary>
        /// When V1Exists is set, copies the whole SDR# folder to a temp folder, removes the version
        /// 1 pieces and then installs. On any exception the backup is copied back over the SDR#
        /// folder, the temp folder is deleted and the exception is rethrown. Without V1Exists it
        /// only calls Install and does not look at the result.
        /// </summary>
        internal void Upgrade()
        {
            var tempFolder = string.Empty;
            if (V1Exists)
            {
                try
                {
                    if (UpdateProgress != null)
                    {
                        UpdateProgress(this, new Common.UpdateProgressEventArgs("Building list of configuration settings..."));
                        BuildConfigValueList();
                        try
                        {
                            // GetTempPath ends in a separator, so plain concatenation gives for
                            // example C:\Temp\fmstemp. The LocalApplicationData fallback is used
                            // only when that call throws.
                            tempFolder = Path.GetTempPath() + "fmstemp";
                        }
                        catch (Exception)
                        {
                            tempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fmstemp");
                        }
                        // A leftover backup folder has its top-level files cleared so stale copies
                        // cannot be restored. Its subfolders stay and are merged by the
                        // overwriting copy below.
                        if (Directory.Exists(tempFolder))
                            Array.ForEach(Directory.GetFiles(tempFolder), File.Delete);
                        else
                            Directory.CreateDirectory(tempFolder);
                        var myComputer = new Computer();
                        // CopyDirectory with overwrite true also copies subfolders, which gives
                        // the catch block a full snapshot to restore.
                        myComputer.FileSystem.CopyDirectory(_sharpFolder, tempFolder, true);

                        UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling old executables..."));
                        ExecutablesUninstall1(_sharpFolder);
                        UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling old documents..."));
                        AppsUninstall1(_appsFolder);
                        UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling old plugins..."));
                        PluginsUninstall1(_sharpFolder);
                        UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling old Registry keys..."));
                        RegKeysUninstall1();
                        UpdateProgress(this, new Common.UpdateProgressEventArgs("Uninstalling old shortcuts..."));
                    }
                    // This removal and the Install call run even without an UpdateProgress
                    // subscriber; the removals above do not.
                    ShortcutsUninstall1(OldProgramFolder);
                    // On failure, Install has already rolled back its own steps. Throwing here
                    // sends control to the catch so that the backed-up SDR# folder is restored as
                    // well.
                    if (!Install())
                    {
                        throw new Exception("An error prevented the installation of the new software. Could not complete the upgrade.");
                    }
                    // The backup is removed only after Install succeeds.
                    Array.ForEach(Directory.GetFiles(tempFolder), File.Delete);
                    Directory.Delete(tempFolder, true);
                }
                catch (Exception)
                {
                    // Restoring overwrites files that share a name with the backup. Files that are
                    // absent from the backup are not deleted.
                    var myComputer = new Computer();
                    myComputer.FileSystem.CopyDirectory(tempFolder, _sharpFolder, true);
                    Array.ForEach(Directory.GetFiles(tempFolder), File.Delete);
                    Directory.Delete(tempFolder, true);
                    throw;
                }
            }
            else
                Install();
        }
        
        /// <summary>
        /// Copies each top-level file of DistFiles\Docs into the documentation folder, creating the
        /// folder if needed and overwriting files of the same name. Any failure is rethrown as an
        /// IOException, so the method only ever returns true.
        /// </summary>
        private bool AppsInstall(string path)
        {
            try
            {
                var files = Directory.GetFiles(Path.Combine(SourceFilesFolder, "Docs"));
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                foreach (var src in files)
                {
                    var fileName = Path.GetFileName(src);
                    var dest = Path.Combine(path, fileName);
                    File.Copy(src, dest, true);
                }
            }
            catch (Exception ex)
            {
                throw new IOException(
                    $"The documentation could not be copied to the documentation folder.  The error was: {ex.Message}.  Correct the problem and restart Setup");
            }
            // Reached only when every copy succeeded, so after a partial copy Rollback does not
            // run AppsUninstall2.
            _installedApps = true;
            return true;
        }
        
        /// <summary>
        /// Deletes a fixed list of version 1 file names from the documentation folder. Each delete
        /// has its own catch so that one locked file does not stop the rest. The outer catch covers
        /// the folder check.
        /// </summary>
        private void AppsUninstall1(string folder)
        {
            try
            {
                if (!Directory.Exists(folder))
                    return;
                var files = new[]
                {
                    "FileHelpers.dll",
                    "Frequency Manager + Scanner Tools.pdf",
                    "Frequency Manager + Scanner User Guide.pdf",
                    "PLUGIN_LICENSE",
                    "Scanner Metrics User Guide.pdf",
                    "SDRSFreqMgrTools.exe",
                    "System.Data.SQLite.dll"
                };
                foreach (var fileName in files)
                {
                    var dest = Path.Combine(folder, Path.GetFileName(fileName));
                    try
                    {
                        if (File.Exists(dest))
                            File.Delete(dest);
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Deletes from the folder only the files whose names match DistFiles\Docs, so other files
        /// there survive. When DeleteDocsFolder is set, the folder is then removed with everything
        /// left in it. A missing DistFiles\Docs folder throws out of this method.
        /// </summary>
        private void AppsUninstall2(string folder)
        {
            if (!Directory.Exists(folder))
                return;
            var files = Directory.GetFiles(Path.Combine(SourceFilesFolder, "Docs"));
            foreach (var doc in files)
            {
                var dest = Path.Combine(folder, Path.GetFileName(doc));
                try
                {
                    if (File.Exists(dest))
                        File.Delete(dest);
                }
                catch (Exception)
                {
                    // ignore
                }
            }
            if (DeleteDocsFolder)
                Directory.Delete(folder,true);
        }

        /// <summary>
        /// Copies every top-level file of DistFiles into the SDR# folder with overwrite, except
        /// that an existing FMSuite.FreqMgr.Config is kept and _v2ConfigExists is set instead.
        /// GetFiles is not recursive, so the Docs and Db subfolders are handled by their own steps.
        /// </summary>
        private bool ExecutablesInstall(string path)
        {
            try
            {
                foreach (var srcPath in Directory.GetFiles(SourceFilesFolder))
                {
                    var fileName = Path.GetFileName(srcPath);
                    var destPath = Path.Combine(path, fileName);
                    // On a first install the config file is absent, so it is copied and
                    // _v2ConfigExists stays false, which makes Install write the database path
                    // into it.
                    if (fileName == "FMSuite.FreqMgr.Config" && File.Exists(destPath))
                       _v2ConfigExists = true;
                    else
                    File.Copy(srcPath, destPath, true);
                }
            }
            catch (Exception ex)
            {
                throw new IOException(
                    $"The files could not be copied to the SDR# folder.  The error was: {ex.Message}. Correct the problem and restart Setup.");
            }
            _installedExecutables = true;
            return true;
        }

        /// <summary>
        /// Deletes the four version 1 assemblies by fixed name. File.Delete does not throw for a
        /// missing file in an existing folder, so the catch mainly absorbs locked or denied files.
        /// </summary>
        private static void ExecutablesUninstall1(string exefolder)
        {
            var files = new List<string>
            {
                Path.Combine(exefolder, "SDRSharp.FreqEntry.dll"),
                Path.Combine(exefolder, "SDRSharp.FreqMgr.dll"),
                Path.Combine(exefolder, "SDRSharp.ScannerMetrics.dll"),
                Path.Combine(exefolder, "System.Data.SQLite.dll")
            };
            foreach (var file in files)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Deletes from the SDR# folder every file whose name matches a top-level DistFiles file,
        /// so this removal list follows whatever is shipped. Errors are not caught and reach the
        /// caller.
        /// </summary>
        private static void ExecutablesUninstall2(string path)
        {
            foreach (var srcPath in Directory.GetFiles(SourceFilesFolder))
            {
                var fileName = Path.GetFileName(srcPath);
                var destPath = Path.Combine(path, fileName);
                if (File.Exists(destPath))
                    File.Delete(destPath);
            }
        }

        /// <summary>
        /// Moves settings from SDR#'s own SDRSharp.exe.config into FMSuite.FreqMgr.Config using
        /// _configs, in three passes: read the old values, write the new ones, then delete the old
        /// keys. An error on a single key is ignored, but a failure to open or save either file
        /// propagates unwrapped to the catch in Install. Returns true whenever it does not throw.
        /// </summary>
        private bool FmConfigUpgrade(string path)
        {
            // open the SDR# configuration
            var sharpConfigPath = Path.Combine(path, "SDRSharp.exe.config");
            var sharpFileMap = new ExeConfigurationFileMap { ExeConfigFilename = sharpConfigPath };
            var sharpConfig = ConfigurationManager.OpenMappedExeConfiguration(sharpFileMap, ConfigurationUserLevel.None);
            var sharpSettings = sharpConfig.AppSettings.Settings;

            // open the FMS configuration
            var fmsConfigPath = Path.Combine(path, "FMSuite.FreqMgr.Config");
            var fmsFileMap = new ExeConfigurationFileMap { ExeConfigFilename = fmsConfigPath };
            var fmsConfig = ConfigurationManager.OpenMappedExeConfiguration(fmsFileMap, ConfigurationUserLevel.None);
            var fmsSettings = fmsConfig.AppSettings.Settings;

            // get value of old settings
            foreach (var configValue in _configs)
            {
                try
                {
                    // For a missing old key the indexer returns null and the .Value access throws.
                    // The catch then leaves the default from BuildConfigValueList in place.
                    if (!string.IsNullOrEmpty(configValue.OldKey))
                        configValue.Value = sharpSettings[configValue.OldKey].Value;
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            // update new settings
            foreach (var configValue in _configs)
            {
                // Entries with no new key exist only so that the third pass removes them from
                // SDR#'s config.
                if (string.IsNullOrEmpty(configValue.NewKey)) continue;
                try
                {
                    // fix preset values for scroll frequency versus step size
                    if (configValue.NewKey.StartsWith("Preset") && configValue.Value.Contains("|"))
                    {
                        var array = configValue.Value.Split('|');
                        configValue.Value = $"{array[0]}|{array[0]}|{array[1]}";
                    }
                    // When the new key is absent from the FMS config, the indexer yields null and
                    // the throw is caught, so keys are updated but never added.
                    fmsSettings[configValue.NewKey].Value = configValue.Value;
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            // delete old settings from SDR#'s config
            foreach (var configValue in _configs)
            {
                // Old keys are removed whether or not their value was carried over.
                if (!string.IsNullOrEmpty(configValue.OldKey))
                    sharpSettings.Remove(configValue.OldKey);
            }

            // save the changes
            sharpConfig.Save(ConfigurationSaveMode.Full);
            fmsConfig.Save(ConfigurationSaveMode.Full);

            return true;
        }

        /// <summary>
        /// Points CurrentDatabase in FMSuite.FreqMgr.Config at FreqMgr.db inside the database
        /// folder; for example, D:\FMS\Db gives D:\FMS\Db\FreqMgr.db. The key must already exist in
        /// the file; if it does not, the null indexer result throws and the error is rethrown as an
        /// IOException.
        /// </summary>
        private static bool FmsDbConfigInstall(string path, string dbFolder)
        {
            try
            {
                // open the Config file
                var configPath = Path.Combine(path, "FMSuite.FreqMgr.Config");
                var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = configPath };
                var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                var settings = config.AppSettings.Settings;

                settings["CurrentDatabase"].Value = Path.Combine(dbFolder, "FreqMgr.db");
                config.Save(ConfigurationSaveMode.Full);
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception ex)
            {
                throw new IOException(
                    $"The database location could not be saved in the configuration file.  The error was: {ex.Message}.  Correct the problem and restart Setup.");
            }

            return true;
        }

        /// <summary>
        /// Creates the database folder and seeds it with FreqMgr.db and ScannerMetrics.db from
        /// DistFiles\Db. Each file is copied only if the folder lacks it, so databases already
        /// there are not overwritten. Both failure paths throw an IOException with the same text.
        /// </summary>
        private bool DbFolderInstall(string path)
        {
            // create database folder
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                throw new IOException(
                    $"The database folder could not be created.  The error was: {ex.Message}.  Correct the problem and restart Setup.");
            }

            // copy the database files
            try
            {
                var src = Path.Combine(SourceFilesFolder, "Db", "FreqMgr.db");
                var file = Path.Combine(path, "FreqMgr.db");
                if (!File.Exists(file))
                    File.Copy(src, file, false);
                src = Path.Combine(SourceFilesFolder, "Db", "ScannerMetrics.db");
                file = Path.Combine(path, "ScannerMetrics.db");
                if (!File.Exists(file))
                    File.Copy(src, file, false);
            }
            catch (Exception ex)
            {
                throw new IOException(
                    $"The database folder could not be created.  The error was: {ex.Message}.  Correct the problem and restart Setup.");
            }
            // Set only after both blocks succeed. Even then, Rollback deletes the folder only for
            // a fresh install.
            _installedDb = true;
            return true;
        }
        
        /// <summary>
        /// Copies the version 1 databases into _dbFolder and points CurrentDatabase at the copy.
        /// The source is CurrentDatabase, or freqMgrAlternateDb when that key exists and is
        /// non-empty; ScannerMetrics.db comes from the folder of CurrentDatabase unless
        /// smAlternateDb is set. Unlike the other steps, this one reports failure with a message
        /// box and false.
        /// </summary>
        private bool DbMove()
        {
            // move databases from v1 folder to v2 folder
            try
            {
                // open the Config file
                var configPath = Path.Combine(_sharpFolder, "FMSuite.FreqMgr.Config");
                var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = configPath };
                var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                var settings = config.AppSettings.Settings;

                // get v1 FreqMgr.db name and copy to new folder
                var dbPath = settings["CurrentDatabase"].Value;
                // Taken before any alternate path is applied, so ScannerMetrics.db is looked for
                // beside the CurrentDatabase file and not beside an alternate one.
                var oldDbFolder = Path.GetDirectoryName(dbPath);
                var alternateDbPath = string.Empty;
                try
                {
                    alternateDbPath = settings["freqMgrAlternateDb"].Value;
                }
                catch (Exception)
                {
                    // ignore missing key, not fatal, old code
                }
                if (!string.IsNullOrEmpty(alternateDbPath))
                    dbPath = alternateDbPath;
                // The file name is kept. A source of E:\Radio\My.db with _dbFolder D:\FMS\Db gives
                // D:\FMS\Db\My.db, and the seeded FreqMgr.db stays alongside it.
                var dest = Path.Combine(_dbFolder, Path.GetFileName(dbPath));
                // This string comparison skips copying a file onto itself when the source already
                // sits in the new folder.
                if (dbPath != dest)
                    File.Copy(dbPath, dest, true);
                settings["CurrentDatabase"].Value = dest;

                // get v1 SM.db name and copy to new folder
                // v1 installer and early v2 installer both updated only the sharp Config, use fms Config to get value
                var smDbPath = Path.Combine(oldDbFolder, "ScannerMetrics.db");
                var alternateSmDbPath = string.Empty;
                try
                {
                    alternateSmDbPath = settings["smAlternateDb"].Value;
                }
                catch (Exception)
                {
                    // ignore missing key, not fatal, old code
                }
                if (!string.IsNullOrEmpty(alternateSmDbPath))
                    smDbPath = alternateSmDbPath;
                // The ScannerMetrics copy is made, but its path is not stored in the config.
                dest = Path.Combine(_dbFolder, Path.GetFileName(smDbPath));
                if (smDbPath != dest)
                    File.Copy(smDbPath, dest, true);

                // After this, CurrentDatabase is the only database path left in the file.
                settings.Remove("freqMgrAlternateDb");
                settings.Remove("smAlternateDb");
                config.Save(ConfigurationSaveMode.Full);
                ConfigurationManager.RefreshSection("appSettings");

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " :: " + ex.StackTrace + " :: " + ex.InnerException?.Message + " :: " + ex.InnerException?.StackTrace, "Rollback Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Deletes the database folder and everything in it, user databases included. Rollback
        /// calls it only when the action is Install.
        /// </summary>
        private static void DbFolderUninstall2(string folder)
        {
            if (!Directory.Exists(folder))
                return;
            Array.ForEach(Directory.GetFiles(folder), File.Delete);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Rewrites SDR#'s Plugins.xml from scratch. Lines containing &lt;add key are kept. The
        /// five FMSuite entries are written first, each only if its type name is not already on a
        /// kept line, and the kept lines follow. Lines without &lt;add key are not written back,
        /// and a missing Plugins.xml fails the step.
        /// </summary>
        private bool PluginsInstall(string path)
        {
            try
            {
                var list = new List<string>();
                var filePath = Path.Combine(path, "Plugins.xml");
                using (var r = new StreamReader(filePath))
                {
                    var line = r.ReadLine();
                    while (line != null)
                    {
                        // The match is a plain substring test. A commented-out add line is
                        // therefore kept too, and one that names an FMSuite type stops that entry
                        // from being added.
                        if (line.Trim().Contains(@"<add key"))
                            list.Add(line);
                        line = r.ReadLine();
                    }
                }
                using (var w = new StreamWriter(filePath, false))
                {
                    w.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?>");
                    w.WriteLine(@"<sharpPlugins>");
                    // Each check is a substring match on the type name, so running Setup again
                    // does not duplicate entries.
                    if (list.FirstOrDefault(s => s.Contains("FMSuite.FreqMgr.FreqMgrPlugin")) == null)
                        w.WriteLine(
                            @"  <add key=""Freq Mgr"" value=""FMSuite.FreqMgr.FreqMgrPlugin,FMSuite.FreqMgr"" />");
                    if (list.FirstOrDefault(s => s.Contains("FMSuite.FreqEntry.FreqEntryPlugin")) == null)
                        w.WriteLine(
                            @"  <add key=""Freq Entry"" value=""FMSuite.FreqEntry.FreqEntryPlugin,FMSuite.FreqEntry"" />");
                    if (list.FirstOrDefault(s => s.Contains("FMSuite.ScannerMetrics.ScannerMetricsPlugin")) == null)
                        w.WriteLine(
                            @"  <add key=""Scanner Metrics"" value=""FMSuite.ScannerMetrics.ScannerMetricsPlugin,FMSuite.ScannerMetrics"" />");
                    if (list.FirstOrDefault(s => s.Contains("FMSuite.ActivityLogger.ActivityLoggerPlugin")) == null)
                        w.WriteLine(
                            @"  <add key=""ActivityLogger"" value=""FMSuite.ActivityLogger.ActivityLoggerPlugin,FMSuite.ActivityLogger"" />");
                    if (list.FirstOrDefault(s => s.Contains("FMSuite.Scheduler.SchedulerPlugin")) == null)
                        w.WriteLine(
                            @"  <add key=""Scheduler"" value=""FMSuite.Scheduler.SchedulerPlugin,FMSuite.Scheduler"" />");
                    foreach (var plugin in list)
                        w.WriteLine(plugin);
                    w.WriteLine(@"</sharpPlugins>");
                    w.Flush();
                }
            }
            catch (Exception ex)
            {
                throw new IOException(
                    $"The SDR# file Plugins.xml could not be updated.  The error was: {ex.Message}.  Correct the problem and restart Setup.");
            }
            _installedPlugins = true;
            return true;
        }

        /// <summary>
        /// Removes the version 1 plugin lines, those that name SDRSharp.FreqMgr, SDRSharp.FreqEntry
        /// or SDRSharp.ScannerMetrics, using the same read, filter and rewrite pattern. Any error,
        /// a missing file included, is ignored.
        /// </summary>
        private static void PluginsUninstall1(string path)
        {
            try
            {
                var list = new List<string>();
                var filePath = Path.Combine(path, "Plugins.xml");
                using (var r = new StreamReader(filePath))
                {
                    var line = r.ReadLine();
                    while (line != null)
                    {
                        if (line.Trim().Contains(@"<add key") && !line.Trim().Contains(@"SDRSharp.FreqMgr")
                            && !line.Trim().Contains(@"SDRSharp.FreqEntry") && !line.Trim().Contains(@"SDRSharp.ScannerMetrics"))
                            list.Add(line);
                        line = r.ReadLine();
                    }
                }
                using (var w = new StreamWriter(filePath, false))
                {
                    w.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?>");
                    w.WriteLine(@"<sharpPlugins>");
                    foreach (var plugin in list)
                        w.WriteLine(plugin);
                    w.WriteLine(@"</sharpPlugins>");
                    w.Flush();
                }
            }
            catch (Exception)
            {
               // ignore
            }
        }

        /// <summary>
        /// Uses the same pattern to drop every add line that contains FMSuite anywhere; each of the
        /// five entries that PluginsInstall writes contains it in its value. Errors propagate to
        /// the caller.
        /// </summary>
        private static void PluginsUninstall2(string path)
        {
            var list = new List<string>();
            var filePath = Path.Combine(path, "Plugins.xml");
            using (var r = new StreamReader(filePath))
            {
                var line = r.ReadLine();
                while (line != null)
                {
                    if (line.Trim().Contains(@"<add key") && !line.Trim().Contains(NewRegistryKey))
                        list.Add(line);
                    line = r.ReadLine();
                }
            }
            using (var w = new StreamWriter(filePath, false))
            {
                w.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?>");
                w.WriteLine(@"<sharpPlugins>");
                foreach (var plugin in list)
                    w.WriteLine(plugin);
                w.WriteLine(@"</sharpPlugins>");
                w.Flush();
            }
        }

        /// <summary>
        /// Creates or opens HKCU\Software\FMSuite and stores the three folders and the installer
        /// assembly's version as strings, overwriting any existing values.
        /// </summary>
        private bool RegistryKeysInstall()
        {
            try
            {
                using (var localKey = Registry.CurrentUser.OpenSubKey(@"Software", true))
                using (var key = localKey.CreateSubKey(NewRegistryKey))
                {
                    key.SetValue("SDR# Folder", _sharpFolder, RegistryValueKind.String);
                    key.SetValue("Docs Folder", _appsFolder, RegistryValueKind.String);
                    key.SetValue("Db Folder", _dbFolder, RegistryValueKind.String);
                    key.SetValue("Installed Version", Assembly.GetExecutingAssembly().GetName().Version.ToString(), RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                throw new IOException(
                    $"The FMSuite Registry entries could not be created.  The error was: {ex.Message}.  Correct the problem and restart Setup.");
            }
            _installedRegKeys = true;
            return true;
        }

        /// <summary>
        /// Deletes the version 1 subtree under HKCU\Software if it is present. A failure is shown
        /// to the user rather than thrown, so Upgrade continues.
        /// </summary>
        private static void RegKeysUninstall1()
        {
            try
            {
                using (var localKey = Registry.CurrentUser.OpenSubKey(@"Software\", true))
                {
                    if(localKey.OpenSubKey(OldRegistryKey) != null)
                        localKey.DeleteSubKeyTree(OldRegistryKey);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show($"The Frequency Manager + Scanner registry entries could not be deleted.  The error was: {ex.Message}.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deletes the HKCU\Software\FMSuite subtree if it is present. Errors reach the caller.
        /// </summary>
        private static void RegKeysUninstall2()
        {
            using (var localKey = Registry.CurrentUser.OpenSubKey(@"Software\", true))
            {
                if (localKey.OpenSubKey(NewRegistryKey) != null)
                    localKey.DeleteSubKeyTree(NewRegistryKey);
            }
        }

        /// <summary>
        /// Creates the per-user Start Menu programs folder, then links to the user's guides in the
        /// docs folder and to two tools in the SDR# folder. A failure to create the folder is
        /// ignored, so it shows up at the first link, and that error is rethrown as an IOException.
        /// </summary>
        private bool ShortcutsInstall(string sharpPath, string appsPath, string programFolder)
        {
            var programsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), programFolder);
            try
            {
                try
                {
                    Directory.CreateDirectory(programsDir);
                }
                catch (Exception)
                {
                    // ignore
                }
                // user's guides
                Shortcut.Create(Path.Combine(programsDir, @"Frequency Manager + Scanner User's Guide.lnk"), Path.Combine(appsPath, @"Frequency Manager + Scanner User's Guide.pdf"), null, appsPath, null, null, null);
                Shortcut.Create(Path.Combine(programsDir, @"Scanner Metrics User's Guide.lnk"), Path.Combine(appsPath, @"Scanner Metrics User's Guide.pdf"), null, appsPath, null, null, null);

                // data tools
                Shortcut.Create(Path.Combine(programsDir, @"Data Tools User's Guide.lnk"), Path.Combine(appsPath, @"Data Tools User's Guide.pdf"), null, appsPath, null, null, null);
                var destExePath = Path.Combine(programsDir, @"FMSuite.DataTools.lnk");
                var srcExePath = Path.Combine(sharpPath, @"FMSuite.DataTools.exe");
                Shortcut.Create(destExePath, srcExePath, null, sharpPath, null, null, srcExePath);

                //activity logger
                Shortcut.Create(Path.Combine(programsDir, @"Activity Logger User's Guide.lnk"), Path.Combine(appsPath, @"Activity Logger User's Guide.pdf"), null, appsPath, null, null, null);

                // pluginator
                Shortcut.Create(Path.Combine(programsDir, @"The Pluginator User's Guide.lnk"), Path.Combine(appsPath, @"Pluginator User's Guide.pdf"), null, appsPath, null, null, null);
                destExePath = Path.Combine(programsDir, @"The Pluginator.lnk");
                srcExePath = Path.Combine(sharpPath, @"FMSuite.Pluginator.exe");
                Shortcut.Create(destExePath, srcExePath, null, sharpPath, null, null, srcExePath);

                // scheduler
                Shortcut.Create(Path.Combine(programsDir, @"Scheduler User's Guide.lnk"), Path.Combine(appsPath, @"Scheduler User's Guide.pdf"), null, appsPath, null, null, null);
            }
            catch (Exception ex)
            {
                throw new IOException(
                    $"The FMSuite shortcuts could not be installed in your Start Menu.  The error was: {ex.Message}.  Correct the problem and restart Setup.");
            }
            _installedShortcuts = true;
            return true;
        }

        /// <summary>
        /// Deletes the named Start Menu folder and its contents, ignoring every error, a missing
        /// folder included.
        /// </summary>
        private static void ShortcutsUninstall1(string programFolder)
        {
            try
            {
                var programsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), programFolder);

                Array.ForEach(Directory.GetFiles(programsDir), File.Delete);
                Directory.Delete(programsDir, true);
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Performs the same removal but returns early when the folder is missing, and lets other
        /// errors reach the caller.
        /// </summary>
        private static void ShortcutsUninstall2(string programFolder)
        {
            var programsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), programFolder);
            if (!Directory.Exists(programsDir))
                return;
            Array.ForEach(Directory.GetFiles(programsDir), File.Delete);
            Directory.Delete(programsDir, true);
        }

        /// <summary>
        /// Undoes, in install order, each step whose flag is set. All the removals share one try,
        /// so the first one that throws skips the rest and is shown in a message box. RolledBack is
        /// raised in every case.
        /// </summary>
        private void Rollback()
        {
            try
            {
                if (_installedExecutables)
                    ExecutablesUninstall2(_sharpFolder);
                if (_installedApps)
                    AppsUninstall2(_appsFolder);
                if (_installedPlugins)
                    PluginsUninstall2(_sharpFolder);
                if (_installedShortcuts)
                    ShortcutsUninstall2(ProgramFolder);
                if (_installedRegKeys)
                    RegKeysUninstall2();
                // An upgrade's database folder may hold the user's moved databases, so it is kept;
                // only a fresh install's folder is removed.
                if (_installedDb && _action == Common.Actions.Install)
                    DbFolderUninstall2(_dbFolder);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " :: " + ex.StackTrace + " :: " + ex.InnerException?.Message + " :: " + ex.InnerException?.StackTrace, "Rollback Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            RolledBack?.Invoke(this, null);
        }

        /// <summary>
        /// Fills _configs with old key, new key and default triples, starting from a fresh list so
        /// repeated calls add no duplicates. With both keys, the value moves from SDR#'s config to
        /// the FMS config. With only an old key, that key is just removed from SDR#'s config. With
        /// only a new key, the default is written to the FMS config if the key exists there.
        /// </summary>
        private void BuildConfigValueList()
        {
            _configs = new List<ConfigValue>();
            // The alternate database keys are carried into the FMS config so that DbMove can read
            // them from there.
            AddConfigValue("freqMgrAlternateDb", "freqMgrAlternateDb", "");
            AddConfigValue("smAlternateDb", "smAlternateDb", "");
            AddConfigValue("freqMgrBrowseColumnsConfig", "BrowseColumnsConfig", "");
            AddConfigValue("freqMgrBrowseLiveTrack", "BrowseLiveTrack", "TRUE");
            AddConfigValue("freqMgrBrowseWindow", "BrowseWindow", "");
            AddConfigValue("freqMgrDescColor", "FreqDescColor", "FFFF00");
            AddConfigValue("freqMgrDescFontIsBold", "FreqDescFontIsBold", "TRUE");
            AddConfigValue("freqMgrEditWindow", "EditWindow", "");
            AddConfigValue("freqMgrFlaggedFreqBackColor", "FlaggedFreqBackColor", "FFFFE1");
            AddConfigValue("freqMgrFlaggedFreqForeColor", "FlaggedFreqForeColor", "000000");
            AddConfigValue("freqMgrGroupsWindow", "GroupsWindow", "");
            AddConfigValue("freqMgrLockedFreqBackColor", "LockedFreqBackColor", "A0A0A0");
            AddConfigValue("freqMgrLockedFreqForeColor", "LockedFreqForeColor", "FFFFFF");
            AddConfigValue("freqMgrMinSigStrBarPattern", "MinSigStrBarPattern", "2");
            AddConfigValue("freqMgrMinSigStrBarThickness", "MinSigStrBarThickness", "1");
            AddConfigValue("freqMgrMonitorClipboard", "MonitorClipboard", "FALSE");
            AddConfigValue("freqMgrNoneText", "NoneText", "None");
            AddConfigValue("freqMgrNormalizeScanFreqs", "ScanNormalizeFreqs", "TRUE");
            AddConfigValue("freqMgrPreset1", "Preset1", "");
            AddConfigValue("freqMgrPreset2", "Preset2", "");
            AddConfigValue("freqMgrPreset3", "Preset3", "");
            AddConfigValue("freqMgrPreset4", "Preset4", "");
            AddConfigValue("freqMgrPreset5", "Preset5", "");
            AddConfigValue("freqMgrPreset6", "Preset6", "");
            AddConfigValue("freqMgrPreset7", "Preset7", "");
            AddConfigValue("freqMgrPreset8", "Preset8", "");
            AddConfigValue("freqMgrPreset9", "Preset9", "");
            AddConfigValue("freqMgrPreset10", "Preset10", "");
            AddConfigValue("freqMgrProtocolsWindow", "ProtocolsWindow", "");
            AddConfigValue("freqMgrScanAfrUseStepSize", "ScanAfrUseStepSize", "TRUE");
            AddConfigValue("freqMgrScanAfrWatchPct", "ScanAfrWatchPct", "100");
            AddConfigValue("freqMgrScanEnableAudioMute", "ScanEnableAudioMute", "FALSE");
            AddConfigValue("freqMgrScanEnableBenchmark", "ScanEnableBenchmark", "FALSE");
            AddConfigValue("freqMgrScanEnableWatchdog", "ScanEnableWatchdog", "FALSE");
            AddConfigValue("freqMgrScanLogNewFreqs", "ScanLogNewFreqs", "FALSE");
            AddConfigValue("freqMgrScanLowerFreq", "ScanLowerFreq", "");
            AddConfigValue("freqMgrScanMinimumDb", "ScanMinimumDb", "-30");
            AddConfigValue("freqMgrScanRadioSettleMs", "ScanRadioSettleMs", "500");
            AddConfigValue("freqMgrScanSecDelay", "ScanSecDelay", "10");
            AddConfigValue("freqMgrScanSelectedGroup", "ScanSelectedGroup", "");
            AddConfigValue("freqMgrScanSlowdownMs", "ScanSlowdownMs", "0");
            AddConfigValue("freqMgrScanSnapToStepSize", "ScanSnapToStepSize", "TRUE");
            AddConfigValue("freqMgrScanUpdateDateTime", "ScanUpdateDateTime", "FALSE");
            AddConfigValue("freqMgrScanUpperFreq", "ScanUpperFreq", "");
            AddConfigValue("freqMgrScanWatchdogLockFreqs", "ScanWatchdogLockFreqs", "FALSE");
            AddConfigValue("freqMgrScanWatchdogSkipSeconds", "ScanWatchdogSkipSeconds", "60");
            AddConfigValue("freqMgrServicesWindow", "ServicesWindow", "");
            AddConfigValue("freqMgrShowMinSigStrBar", "ShowMinSigStrBar", "TRUE");
            AddConfigValue("freqMgrShowSignalDesc", "ShowSignalDesc", "TRUE");
            AddConfigValue("freqMgrUnidFoundMessage", "UnidFoundMessage", "Unidentified. Found during frequency scan.");
            AddConfigValue("freqMgrUnidText", "UnidText", "Unidentified");
            AddConfigValue("freqMgrEnableTuningHelper", "", "");
            AddConfigValue("freqMgrScanConfigWindow", "", "");
            AddConfigValue("", "DataPluginBackColor", "000000");
            AddConfigValue("", "DataPluginForeColor", "C0C0C0");
            AddConfigValue("", "DataPluginLocation", "bottom");
            AddConfigValue("", "DataPluginShowPlugin", "TRUE");
            AddConfigValue("", "PreferencesWindow", "");
            AddConfigValue("", "ScanDecisionsBackColor", "000000");
            AddConfigValue("", "ScanDecisionsForeColor", "C0C0C0");
            AddConfigValue("", "ScanDecisionsPluginLocation", "right");
            AddConfigValue("", "ScanHighResolution", "FALSE");
            AddConfigValue("", "ShowScanDecInPlugin", "TRUE");
            AddConfigValue("", "ShowScanDecisions", "TRUE");
            AddConfigValue("", "UpdateRadioFromDb", "FALSE");
            // Having no old key, on upgrade this default replaces CurrentDatabase, and DbMove then
            // treats it as the place where the version 1 FreqMgr.db lives.
            AddConfigValue("", "CurrentDatabase", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SDRSFM", "FreqMgr.db"));
        }

        private void AddConfigValue(string oldKey, string newKey, string value)
        {
            _configs.Add(new ConfigValue { OldKey = oldKey, NewKey = newKey, Value = value });
        }

        /// <summary>
        /// Write-only settings that the steps read directly. Each must be set before Install,
        /// Upgrade or Uninstall is called.
        /// </summary>
        internal Common.Actions Action
        {
            set { _action = value; }
        }

        internal string SharpFolder
        {
            set { _sharpFolder = value; }
        }
        internal string AppsFolder
        {
            set { _appsFolder = value; }
        }
        internal string DbFolder
        {
            set { _dbFolder = value; }
        }
        /// <summary>
        /// Read only by AppsUninstall2, which then deletes the whole documentation folder.
        /// </summary>
        internal bool DeleteDocsFolder { get; set; }
        /// <summary>
        /// Selects the backup-and-migrate path in Upgrade and makes Install write the database path
        /// even when a version 2 config exists.
        /// </summary>
        internal bool V1Exists { get; set; }

        /// <summary>
        /// Value starts as the default and is replaced by the old setting when FmConfigUpgrade
        /// finds that key.
        /// </summary>
        private class ConfigValue
        {
            public string OldKey { get; set; }

            public string NewKey { get; set; }

            public string Value { get; set; }
        }
    }
}
