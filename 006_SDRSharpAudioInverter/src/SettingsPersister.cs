/*
 * Loads and saves the list of InvertorEntry items as XML in a file next to the application's
 * executable. Reading returns the list sorted by frequency, or an empty list when the file does
 * not exist. Writing replaces the whole file with the given list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace SDRSharp.AudioInverter
{
    public class SettingsPersister
    {
        private const string Filename = "inverted_frequencies.xml";
        private readonly string _settingsFolder;

        public SettingsPersister()
        {
            _settingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
        }

        public List<InvertorEntry> ReadStoredFrequencies()
        {
            var fromFile = ReadObject<List<InvertorEntry>>(Filename);
            if (fromFile != null)
            {
                // Sorted ascending by Frequency here, so callers get ordered entries whatever
                // order the file holds.
                fromFile.Sort((e1, e2) => e1.Frequency.CompareTo(e2.Frequency));
                return fromFile;
            }
            return new List<InvertorEntry>();
        }

        public void PersistStoredFrequencies(List<InvertorEntry> entries)
        {
            WriteObject(entries, Filename);
        }

        private T ReadObject<T>(string fileName)
        {
            var fullname = Path.Combine(_settingsFolder, fileName);
            if (File.Exists(fullname))
            {
                // Deserialization errors are not caught here and pass to the caller of
                // ReadStoredFrequencies.
                using (var stream = new FileStream(fullname, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    // DTDs are refused and no resolver is set, so parsing cannot pull in content
                    // from outside the file.
                    var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (var reader = XmlReader.Create(stream, readerSettings))
                    {
                        var serializer = new XmlSerializer(typeof(T));
                        return (T)serializer.Deserialize(reader);
                    }
                }

            }
            return default(T);
        }

        private void WriteObject<T>(T obj, string fileName)
        {
            var fullname = Path.Combine(_settingsFolder, fileName);
            // FileMode.Create truncates an existing file, so the saved list replaces the old
            // entries instead of being appended to them.
            using (var stream = new FileStream(fullname, FileMode.Create))
            {
                var serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(stream, obj);
            }
        }
    }
}
