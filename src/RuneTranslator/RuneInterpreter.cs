/*
 * Reads zero-terminated strings from a binary file into the public list and writes them back in
 * the same layout. Recreate keeps the first four bytes from the last Read, then writes the string
 * count, one length and offset pair per string, and the encoded strings.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
#endregion

namespace RuneTranslator {
    public class RuneInterpreter {
        public List<string> strings = new List<string>();
        /// <summary>
        /// Holds the file from the last Read, so Read must run before Recreate.
        /// </summary>
        private byte[] binary;

        public void Read(string file, string encoding = "utf-8")
        {
            this.strings.Clear();
            var table_start_bytes = new byte[4];
            this.binary = File.ReadAllBytes(file);
            int start_byte_index = 0;
            for (var position = 12; position < 16; position++)
            {
                table_start_bytes[start_byte_index] = this.binary[position];
                start_byte_index++;
            }
            // Bytes 12 to 15 are the first entry's offset, which is where the string data starts.
            var table_offset = BitConverter.ToUInt32(table_start_bytes, 0);
            var current_string_bytes = new List<byte>();
            for (var str_index = table_offset; str_index < this.binary.Length; str_index++)
            {
                // A zero byte ends a string. Bytes after the last zero are dropped, and two zeros
                // in a row give an empty string.
                if (this.binary[str_index] == 0)
                {
                    this.strings.Add(Encoding.GetEncoding(encoding).GetString(current_string_bytes.ToArray()));
                    current_string_bytes = new List<byte>();
                }
                else
                {
                    current_string_bytes.Add(this.binary[str_index]);
                }
            }
        }

        public void Recreate(string file, string encoding = "utf-8")
        {
            List<byte> all_strings_bytes_list = new List<byte>();
            for (int i = 0; i < strings.Count; i++)
            {
                all_strings_bytes_list.AddRange(Encoding.GetEncoding(encoding).GetBytes(strings[i]));
                all_strings_bytes_list.Add(0x00);
            }
            List<byte> writing_stuff = new List<byte>();
            writing_stuff.AddRange(binary.Take(4));
            writing_stuff.AddRange(BitConverter.GetBytes(Convert.ToUInt32(strings.Count)));
            int offset_stuff = 0;
            for (int i = 0; i < strings.Count; i++)
            {
                // The length does not count the zero terminator.
                byte[] string_length_u32 = BitConverter.GetBytes(Encoding.GetEncoding(encoding).GetByteCount(strings[i]));
                if (i != 0)
                {
                    offset_stuff += Encoding.GetEncoding(encoding).GetByteCount(strings[i - 1]) + 1;
                }
                // String data starts after the 8-byte header and one 8-byte entry per string, so
                // for "ab" and "c" the offsets are 8+16+0=24 and 24+3=27.
                byte[] string_bytes_offset = BitConverter.GetBytes(Convert.ToUInt32(8 + (strings.Count * 8) + offset_stuff));
                writing_stuff.AddRange(string_length_u32);
                writing_stuff.AddRange(string_bytes_offset);
            }
            File.WriteAllBytes(file, writing_stuff.Concat(all_strings_bytes_list).ToArray());
        }
    }
}
