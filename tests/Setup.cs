using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FMSuite.Installer;
using Gui.Wizard;
using Microsoft.Win32;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Runs the setup wizard's form in this process from a copy of bin/ (setup reads DistFiles
    /// from its working folder), with its pages driven by the wizard's buttons. Message boxes are
    /// closed as they open and their captions kept.
    /// </summary>
    public sealed class Setup : IDisposable
    {
        public const string Key = @"HKEY_CURRENT_USER\Software\FMSuite";
        public const string OldKey = @"HKEY_CURRENT_USER\Software\SDR# Plugins by Alex Morgan";
        public static readonly string Shortcuts = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), "Frequency Manager Suite");

        private readonly Timer _closer = new Timer { Interval = 100 };
        public readonly Installer Form;
        public readonly List<string> Messages = new List<string>();

        /// <summary>
        /// A new setup folder, host folder (with SDRSharp.exe and a Plugins.xml naming one other
        /// plug-in), documents folder and database folder, and no earlier install in the registry.
        /// </summary>
        public static void Fresh(out string sharp, out string docs, out string db)
        {
            var root = Path.Combine(Path.GetTempPath(), "fmsuite-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "setup"));
            foreach (var file in Directory.GetFiles(Path.Combine(Host.Bin, "DistFiles"), "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(root, "setup", file.Substring(Host.Bin.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Environment.CurrentDirectory = Path.Combine(root, "setup");
            sharp = Path.Combine(root, "sdrsharp");
            docs = Path.Combine(root, "docs");
            db = Path.Combine(root, "db");
            Directory.CreateDirectory(sharp);
            File.WriteAllText(Path.Combine(sharp, "SDRSharp.exe"), "");
            File.WriteAllText(Path.Combine(sharp, "Plugins.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<sharpPlugins>\n  <add key=\"Other\" value=\"Other.OtherPlugin,Other\" />\n</sharpPlugins>\n");
            foreach (var key in new[] { "FMSuite", "SDR# Plugins by Alex Morgan" })
                Registry.CurrentUser.OpenSubKey("Software", true).DeleteSubKeyTree(key, false);
            if (Directory.Exists(Shortcuts))
                Directory.Delete(Shortcuts, true);
        }

        public Setup()
        {
            Form = new Installer();
            _closer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    Messages.Add(box.Text);
                    box.Close();
                }
            };
            _closer.Start();
            Form.Show();
            Application.DoEvents();
        }

        public T Get<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true).Single();
        }

        public WizardPage Page
        {
            get { return Get<Wizard>("wizard").Pages.Single(p => p.Visible); }
        }

        public void Next()
        {
            Get<Button>("nextButton").PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Fills the folder choices and goes on from there.
        /// </summary>
        public void Choose(string sharp, string docs, string db)
        {
            Get<TextBox>("folderSharp").Text = sharp;
            Get<TextBox>("folderApps").Text = docs;
            Get<TextBox>("folderDb").Text = db;
            Next();
        }

        public void Dispose()
        {
            _closer.Stop();
            Form.Dispose();
        }
    }
}
