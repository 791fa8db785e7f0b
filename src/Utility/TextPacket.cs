/*
 * TextPacket turns table data into tab-separated text and back. When writing, fields go onto the
 * current line separated by tabs, and EndLine closes the line. A list writes its count on its own
 * line, then each row on its own line, and ToString closes the last line. When reading, the
 * constructor flattens every kept line into one field sequence. Reads then take fields in order
 * regardless of line breaks, so reads must match the writer's calls in order and type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Utility.Export
{
    /// <summary>
    /// A table row or a whole table that writes itself to and reads itself from a packet.
    /// </summary>
    public interface IDynamicData
    {
        void Serialize(IDynamicPacket packet);
        void Deserialize(IDynamicPacket packet);
        void CorrectString(StringFileReader reader);
    }

    public interface IDynamicPacket
    {
        void Write(int nValue);
        void Write(float fValue);
        void Write(string strValue);
        void Write<T>(List<T> list) where T : IDynamicData;
        int ReadInt32();
        float ReadFloat();
        string ReadString();
        List<T> ReadList<T>() where T : IDynamicData, new();
    }

    /// <summary>
    /// Source of corrected strings for CorrectString; the tables keep their strings as read.
    /// </summary>
    public class StringFileReader
    {
    }

    /// <summary>
    /// Packet over plain text: fields are separated by tabs, a list is its count on one line and
    /// then one row a line. Blank lines and lines starting with '#' are skipped when reading.
    /// </summary>
    public class TextPacket : IDynamicPacket
    {
        private List<string> m_listField = new List<string>();
        /// <summary>
        /// This runs in step with m_listField and holds the source line of each field, used only
        /// for error messages.
        /// </summary>
        private List<int> m_listLine = new List<int>();
        private int m_nReadIndex = 0;
        private StringBuilder m_builder = new StringBuilder();
        /// <summary>
        /// True once a field is on the current line. It decides whether a tab comes before the next
        /// field and whether EndLine emits a newline, so two EndLine calls in a row add no blank
        /// line.
        /// </summary>
        private bool m_bLineStarted = false;

        public TextPacket()
        {
        }

        public TextPacket(TextReader reader)
        {
            string strLine = null;
            int nLine = 0;
            while ((strLine = reader.ReadLine()) != null)
            {
                nLine++;
                // A line holding only whitespace is skipped, but '#' must be the very first
                // character; an indented '#' line is read as data.
                if (0 == strLine.Trim().Length || strLine.StartsWith("#"))
                {
                    continue;
                }
                foreach (string strField in strLine.Split('\t'))
                {
                    // Fields are trimmed, so a string's outer spaces are lost, while an empty
                    // field still counts: "a\t\tb" gives "a", "", "b".
                    m_listField.Add(strField.Trim());
                    m_listLine.Add(nLine);
                }
            }
        }

        public void Write(int nValue)
        {
            WriteField(nValue.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(float fValue)
        {
            // The round-trip format lets ReadFloat get back exactly the same float.
            WriteField(fValue.ToString("R", CultureInfo.InvariantCulture));
        }

        public void Write(string strValue)
        {
            WriteField(strValue ?? string.Empty);
        }

        public void Write<T>(List<T> list) where T : IDynamicData
        {
            // This starts the count on a fresh line. Writing 5 and then a two-row list gives
            // "5\n2\nrow1\nrow2\n".
            EndLine();
            Write(list.Count);
            EndLine();
            foreach (T data in list)
            {
                data.Serialize(this);
                EndLine();
            }
        }

        public int ReadInt32()
        {
            string strField = ReadField();
            int nValue;
            if (!int.TryParse(strField, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
            {
                throw Malformed("not an integer: " + strField);
            }
            return nValue;
        }

        public float ReadFloat()
        {
            string strField = ReadField();
            float fValue;
            if (!float.TryParse(strField, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
            {
                throw Malformed("not a number: " + strField);
            }
            return fValue;
        }

        public string ReadString()
        {
            return ReadField();
        }

        public List<T> ReadList<T>() where T : IDynamicData, new()
        {
            int nCount = ReadInt32();
            // Math.Max keeps a negative count from reaching the capacity argument; with a negative
            // count the loop doesn't run and the list is empty.
            List<T> list = new List<T>(Math.Max(nCount, 0));
            for (int i = 0; i < nCount; ++i)
            {
                T data = new T();
                data.Deserialize(this);
                list.Add(data);
            }
            return list;
        }

        public override string ToString()
        {
            EndLine();
            return m_builder.ToString();
        }

        private void WriteField(string strField)
        {
            if (m_bLineStarted)
            {
                m_builder.Append('\t');
            }
            // Tabs and line breaks become spaces so one value can't split into several fields or
            // lines; "a\tb" is written as "a b".
            m_builder.Append(strField.Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' '));
            m_bLineStarted = true;
        }

        private void EndLine()
        {
            if (m_bLineStarted)
            {
                m_builder.Append('\n');
                m_bLineStarted = false;
            }
        }

        private string ReadField()
        {
            if (m_nReadIndex >= m_listField.Count)
            {
                // Running out of fields throws here, before any line number is known.
                throw new InvalidDataException("unexpected end of table");
            }
            return m_listField[m_nReadIndex++];
        }

        private InvalidDataException Malformed(string strWhat)
        {
            // Malformed is only called right after ReadField, so index minus one is the field just
            // read, and the message gives the text line it came from.
            return new InvalidDataException(string.Format("line {0}: {1}", m_listLine[m_nReadIndex - 1], strWhat));
        }
    }
}
