/*
 * Pairs a frequency with an inverter tone as one stored entry. The parameterless constructor and
 * the public read-write properties let XmlSerializer create and fill it.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SDRSharp.AudioInverter
{
    public class InvertorEntry
    {
        private long _frequency;
        private int _tone;

        public InvertorEntry()
        {
        }

        /// <summary>
        /// Copies both fields, so the new entry can be changed without affecting the source.
        /// </summary>
        public InvertorEntry(InvertorEntry invertorEntry)
        {
            this._frequency = invertorEntry._frequency;
            this._tone = invertorEntry._tone;
        }

        public long Frequency
        {
            get
            {
                return this._frequency;
            }
            set
            {
                this._frequency = value;
            }
        }

        public int Tone
        {
            get
            {
                return this._tone;
            }
            set
            {
                this._tone = value;
            }
        }

    }
}
