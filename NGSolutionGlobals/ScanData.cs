/*
 * Holds one logged scan and turns its data label into display text. BarCodeText is recomputed from
 * the stored codes through GetRawData and ToText on every read. Changing DataDisplayMode therefore
 * only needs to raise a change notification for BarCodeText to refresh a bound view.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace NGSolutionGlobals
{
    /// <summary>
    /// One scan as the data view logs it. BarCodeText follows DataDisplayMode: with special
    /// characters shown, a control character appears by its name, such as &lt;CR&gt;.
    /// </summary>
    public class ScanData : INotifyPropertyChanged
    {
        /// <summary>
        /// Names for codes 0 to 31, indexed by the code itself; ToText handles 127 separately as
        /// DEL.
        /// </summary>
        private static readonly string[] controlNames =
        {
            "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT", "LF", "VT", "FF", "CR", "SO", "SI",
            "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US"
        };

        private readonly int[] dataLabel;
        private GlobalEnumerations.SpecialCharacterViewMode dataDisplayMode;

        public event PropertyChangedEventHandler PropertyChanged;

        public ScanData(DateTime timeStamp, string type, string comMode, int length, int[] dataLabel)
        {
            TimeStamp = timeStamp;
            BarCodeType = type;
            BarCodeComMode = comMode;
            BarCodeLength = length;
            // A null label is kept as an empty array, so GetRawData returns no bytes and
            // BarCodeText is empty.
            this.dataLabel = dataLabel ?? new int[0];
        }

        public DateTime TimeStamp { get; private set; }
        public string BarCodeType { get; private set; }
        public string BarCodeComMode { get; private set; }
        public int BarCodeLength { get; private set; }
        public MemoryStream ImageStream { get; set; }
        public Guid ImageGuid { get; set; }

        public GlobalEnumerations.SpecialCharacterViewMode DataDisplayMode
        {
            get { return dataDisplayMode; }
            set
            {
                dataDisplayMode = value;
                // BarCodeText has no field of its own, so this notification is what makes a
                // binding read it again in the new mode.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BarCodeText"));
            }
        }

        public string BarCodeText
        {
            get { return ToText(GetRawData(), dataDisplayMode); }
        }

        /// <summary>
        /// The data label's bytes.
        /// </summary>
        public byte[] GetRawData()
        {
            byte[] raw = new byte[dataLabel.Length];
            // In C#'s default unchecked context each code keeps only its low eight bits, so 321
            // becomes 65.
            for (int i = 0; i < dataLabel.Length; i++)
                raw[i] = (byte)dataLabel[i];
            return raw;
        }

        /// <summary>
        /// The text of a data label: control characters by name, or left out.
        /// </summary>
        public static string ToText(byte[] data, GlobalEnumerations.SpecialCharacterViewMode mode)
        {
            StringBuilder text = new StringBuilder();
            foreach (byte code in data)
            {
                // Codes from 32 up, other than 127, go in as the char of the same number. Codes
                // 0-31 and 127 become a name only in ShowSpecialCharacters mode and are dropped
                // otherwise; for example 65, 13 gives "A<CR>" shown and "A" hidden.
                if (code >= 32 && code != 127)
                    text.Append((char)code);
                else if (mode == GlobalEnumerations.SpecialCharacterViewMode.ShowSpecialCharacters)
                    text.Append("<").Append(code == 127 ? "DEL" : controlNames[code]).Append(">");
            }
            return text.ToString();
        }
    }
}
