using System;
using System.IO;
using System.Text;

namespace FMSuite.Installer
{
    /// <summary>
    /// Writes Windows shortcut (.lnk) files in the Shell Link binary format: the target by its
    /// local path, and the working folder, arguments, description and icon when given.
    /// </summary>
    internal static class Shortcut
    {
        private const int HasLinkInfo = 0x02;
        private const int HasName = 0x04;
        private const int HasWorkingDir = 0x10;
        private const int HasArguments = 0x20;
        private const int HasIconLocation = 0x40;
        private const int IsUnicode = 0x80;

        /// <summary>
        /// The hot key is not written; setup never gives one.
        /// </summary>
        internal static void Create(string fileName, string targetPath, string arguments, string workingDirectory, string description, string hotKey, string iconPath)
        {
            var flags = HasLinkInfo | IsUnicode;
            if (!string.IsNullOrEmpty(description)) flags |= HasName;
            if (!string.IsNullOrEmpty(workingDirectory)) flags |= HasWorkingDir;
            if (!string.IsNullOrEmpty(arguments)) flags |= HasArguments;
            if (!string.IsNullOrEmpty(iconPath)) flags |= HasIconLocation;

            using (var w = new BinaryWriter(File.Create(fileName)))
            {
                // header
                w.Write(0x4C);
                w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                w.Write(flags);
                w.Write(0);                 // file attributes
                w.Write(new byte[24]);      // creation, access and write times
                w.Write(0);                 // file size
                w.Write(0);                 // icon index
                w.Write(1);                 // show normal
                w.Write((short)0);          // hot key
                w.Write(new byte[10]);      // reserved

                // link info: a volume ID for a fixed drive, the local base path, an empty suffix
                var basePath = Encoding.Default.GetBytes(targetPath + "\0");
                const int headerSize = 0x1C;
                const int volumeIdSize = 0x11;
                w.Write(headerSize + volumeIdSize + basePath.Length + 1);
                w.Write(headerSize);
                w.Write(1);                 // VolumeIDAndLocalBasePath
                w.Write(headerSize);
                w.Write(headerSize + volumeIdSize);
                w.Write(0);                 // no network link
                w.Write(headerSize + volumeIdSize + basePath.Length);
                w.Write(volumeIdSize);
                w.Write(3);                 // fixed drive
                w.Write(0);                 // serial number
                w.Write(0x10);              // volume label offset
                w.Write((byte)0);           // empty volume label
                w.Write(basePath);
                w.Write((byte)0);           // empty common path suffix

                // string data, in the order the format sets
                foreach (var text in new[] { description, workingDirectory, arguments, iconPath })
                {
                    if (string.IsNullOrEmpty(text))
                        continue;
                    w.Write((short)text.Length);
                    w.Write(Encoding.Unicode.GetBytes(text));
                }
                w.Write(0);                 // terminal block
            }
        }
    }
}
