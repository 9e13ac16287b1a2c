/*
 * Loads and saves the notch list as XML in a file next to the program's executable. Reading
 * returns a list sorted by frequency, or an empty list when the file is absent; writing replaces
 * the whole file.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace SDRSharp.IFNotchFilter
{
    public class SettingsPersister
    {
        private const string Filename = "notches_frequencies.xml";
        private readonly string _settingsFolder;

        public SettingsPersister()
        {
            _settingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
        }

        public List<NotchFilterEntry> ReadStoredFrequencies()
        {
            var stored = ReadObject<List<NotchFilterEntry>>(Filename);
            if (stored != null)
            {
                // make sure items are ordered by frequency
                stored.Sort((e1, e2) => e1.Frequency.CompareTo(e2.Frequency));
                return stored;
            }
            return new List<NotchFilterEntry>(); // return an empty list if no frequencies are present
        }

        public void PersistStoredFrequencies(List<NotchFilterEntry> entries)
        {
            WriteObject(entries, Filename);
        }

        private T ReadObject<T>(string fileName)
        {
            var sessionPath = Path.Combine(_settingsFolder, fileName);

            if (File.Exists(sessionPath))
            {
                // Read access, so a read-only file still loads; ReadWrite sharing lets the file be
                // read while another handle has it open.
                using (var fs = new FileStream(sessionPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    // The reader rejects DTDs and resolves no external references. A malformed
                    // file makes Deserialize throw, and nothing here catches it.
                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(reader);
                }
            }
            // A missing file yields null for reference types, which ReadStoredFrequencies turns
            // into an empty list.
            return default(T);
        }

        private void WriteObject<T>(T obj, string fileName)
        {
            var sessionPath = Path.Combine(_settingsFolder, fileName);

            // FileMode.Create truncates an existing file, so the saved list fully replaces the
            // previous one.
            using (var fs = new FileStream(sessionPath, FileMode.Create))
            {
                // Serializes with the runtime type of obj, so a null obj throws here.
                var serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(fs, obj);
            }
        }
    }
}
