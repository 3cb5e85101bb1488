/*
 * Stores a growable set of bit flags as a list of 64-bit words, with bit i in word i/64 at
 * position i%64. A default flag decides what words added on demand contain. The indexer, the set
 * operations and the count helpers all work on that list, and reads past its end grow it with
 * default words. The same contents can be written as a little-endian Base64 byte string, as a list
 * of set indexes for binary and XML serialization, or as pairs of 32-bit hex literals for script
 * output.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;

namespace Rentara.Domain
{
    /// <summary>
    /// Provides a compact bit vector.
    /// </summary>
    [Serializable]
    public class NBBitVector : ISerializable, IXmlSerializable
    {
        List<ulong> vectors = new List<ulong>();
        /// <summary>
        /// Value of bits beyond the stored words; padding words are all ones when this is true and
        /// zero when it is false.
        /// </summary>
        bool enableAll = false;

        /// <summary>
        /// Gets and sets individual bits.
        /// </summary>
        public bool this[int index]
        {
            get
            {
                // Starts at the default, so indexes -1 to -63 (word 0 with a negative remainder)
                // fail the range check below and return the default.
                bool result = enableAll;
                int vectorIndex = index / 64;
                index %= 64;
                while (vectorIndex >= vectors.Count) vectors.Add(enableAll ? ulong.MaxValue : 0);
                ulong vector = vectors[vectorIndex];
                if (index > -1 && index < 64) result = (vector & (1UL << index)) != 0;
                return result;
            }
            set
            {
                int vectorIndex = index / 64;
                index %= 64;
                while (vectorIndex >= vectors.Count) vectors.Add(enableAll ? ulong.MaxValue : 0);
                ulong vector = vectors[vectorIndex];
                // A negative remainder skips both branches, so the word is written back unchanged.
                if (index > -1 && index < 64) if (value) vector |= (1UL << index); else vector &= ~(1UL << index);
                vectors[vectorIndex] = vector;
            }
        }
        /// <summary>
        /// Gets whether bits are enabled by default.
        /// </summary>
        public bool IsEnableAll { get { return enableAll; } }

		public NBBitVector()
            : this(false)
        {
        }

        public NBBitVector(bool enableAll)
        {
            this.enableAll = enableAll;
            vectors.Add(enableAll ? ulong.MaxValue : 0);
        }

        /// <summary>
        /// Rebuilds the words from bytes taken low byte first, eight per word; null or empty input
        /// leaves the vector as it is, and the default flag is never changed.
        /// </summary>
        public void LoadFromBase64String(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                byte[] bytes = Convert.FromBase64String(s);
                ulong l = 0;
                int index = 0;
                vectors.Clear();
                foreach (byte b in bytes)
                {
                    ulong l2 = b;
                    l |= l2 << (8 * index);
                    index++;
                    if (index == 8)
                    {
                        index = 0;
                        vectors.Add(l);
                        l = 0;
                    }
                }
                // A trailing group of fewer than eight bytes still becomes a word, so nine bytes
                // yield two words and the second holds only the ninth byte.
                if (index != 0) vectors.Add(l);
            }
        }

        /// <summary>
        /// Writes each word as eight bytes, lowest byte first, which is the layout
        /// LoadFromBase64String reads back; the default flag is not included.
        /// </summary>
        public string GetBase64String()
        {
            string result;
            byte[] bits = new byte[vectors.Count * 8];
            int index = 0;
            foreach (ulong l in vectors)
            {
                ulong l1 = l;
                bits[index++] = (byte)(l1 & 0xFF);
                l1 >>= 8;
                bits[index++] = (byte)(l1 & 0xFF);
                l1 >>= 8;
                bits[index++] = (byte)(l1 & 0xFF);
                l1 >>= 8;
                bits[index++] = (byte)(l1 & 0xFF);
                l1 >>= 8;
                bits[index++] = (byte)(l1 & 0xFF);
                l1 >>= 8;
                bits[index++] = (byte)(l1 & 0xFF);
                l1 >>= 8;
                bits[index++] = (byte)(l1 & 0xFF);
                l1 >>= 8;
                bits[index++] = (byte)(l1 & 0xFF);
            }
            result = Convert.ToBase64String(bits);
            return result;
        }

        public void Clear()
        {
            for (int index = 0; index < vectors.Count; index++) vectors[index] = 0;
        }

        public void EnableAll()
        {
            enableAll = true;
            for (int index = 0; index < vectors.Count; index++) vectors[index] = ulong.MaxValue;
        }

        public void DisabledAll()
        {
            enableAll = false;
            for (int index = 0; index < vectors.Count; index++) vectors[index] = 0;
        }

        /// <summary>
        /// Gets whether all bits are unset.
        /// </summary>
        public bool IsEmpty()
        {
            // When the default is set, bits beyond the stored words count as set, so the result is
            // false whatever the words hold.
            if (!enableAll)
            {
                for (int index = 0; index < vectors.Count; index++) if (vectors[index] != 0) return false;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Counts set bits among indexes 0 to count-1 through the indexer, which may grow the list;
        /// a zero or negative count gives 0.
        /// </summary>
        public int SelectedCount(int count)
        {
            int result = 0;
            for (int index = 0; index < count; index++) if (this[index]) result++;
            return result;
        }

        /// <summary>
        /// Counts only bits in stored words; default bits beyond them are not included.
        /// </summary>
        public int GetSetBitCount()
        {
            int result = 0;
            foreach (ulong vector in vectors) if (vector != 0) result += NumberOfSetBits(vector);
            return result;
        }

        /// <summary>
        /// Both bounds are inclusive; when from is greater than to, the result is false.
        /// </summary>
        public bool AtLeastOneInRange(int from, int to)
        {
            bool result = false;
            for (int index = from; index <= to; index++)
                if (this[index])
                {
                    result = true;
                    break;
                }
            return result;
        }

        public bool AtLeastOne(params int[] values)
        {
            bool result = false;
            foreach (int value in values)
                if (this[value])
                {
                    result = true;
                    break;
                }
            return result;
        }

        public bool AtLeastOne(NBBitVector values)
        {
            bool result = false;
            // Pads the shorter list with its own default while comparing, without growing either
            // vector; a one-word false vector against a three-word vector compares words 1 and 2
            // with zero.
            for (int index = 0; index < Math.Max(vectors.Count, values.vectors.Count); index++)
                if (((index < vectors.Count ? vectors[index] : enableAll ? ulong.MaxValue : 0) &
                     (index < values.vectors.Count ? values.vectors[index] : values.enableAll ? ulong.MaxValue : 0)) != 0)
                {
                    result = true;
                    break;
                }
            return result;
        }

        public NBBitVector Union(NBBitVector values)
        {
            // The result's default is set when either input's default is set.
            NBBitVector result = new NBBitVector(enableAll || values.enableAll);
            int minCount = Math.Min(vectors.Count, values.vectors.Count);
            result.vectors.Clear();
            for (int index = 0; index < minCount; index++) result.vectors.Add(vectors[index] | values.vectors[index]);
            List<ulong> vec;
            ulong toOR = 0;
            // Words past the shorter list come from the longer one, OR-ed with all ones when the
            // shorter side's default is set; with equal counts the tail loop does not run.
            if (vectors.Count > values.vectors.Count) { vec = vectors; if (values.enableAll) toOR = ulong.MaxValue; }
            else { vec = values.vectors; if (enableAll) toOR = ulong.MaxValue; }
            for (int index = minCount; index < vec.Count; index++) result.vectors.Add(vec[index] | toOR);
            return result;
        }

        public NBBitVector Intersection(NBBitVector values)
        {
            NBBitVector result = new NBBitVector(enableAll && values.enableAll);
            int minCount = Math.Min(vectors.Count, values.vectors.Count);
            result.vectors.Clear();
            for (int index = 0; index < minCount; index++) result.vectors.Add(vectors[index] & values.vectors[index]);
            // A shorter side whose default is set acts as all ones, so the other side's extra
            // words are copied unchanged; otherwise the result stops at the shorter length, and
            // later bits read as the result's default.
            if (enableAll && vectors.Count < values.vectors.Count) for (int index = vectors.Count; index < values.vectors.Count; index++) result.vectors.Add(values.vectors[index]);
            if (values.enableAll && vectors.Count > values.vectors.Count) for (int index = values.vectors.Count; index < vectors.Count; index++) result.vectors.Add(vectors[index]);
            return result;
        }

        public NBBitVector SymmetricDifference(NBBitVector values)
        {
            NBBitVector result = new NBBitVector(enableAll || values.enableAll);
            int minCount = Math.Min(vectors.Count, values.vectors.Count);
            result.vectors.Clear();
            for (int index = 0; index < minCount; index++) result.vectors.Add(vectors[index] ^ values.vectors[index]);
            List<ulong> vec;
            // The longer list's extra words are XOR-ed with the shorter side's padding, so a set
            // default inverts them: an extra word 0x0F becomes 0xFFFFFFFFFFFFFFF0.
            ulong toXOR = 0;
            if (vectors.Count > values.vectors.Count)
            {
                vec = vectors;
                if (values.enableAll) toXOR = ulong.MaxValue;
            }
            else
            {
                vec = values.vectors;
                if (enableAll) toXOR = ulong.MaxValue;
            }
            for (int index = minCount; index < vec.Count; index++) result.vectors.Add(vec[index] ^ toXOR);
            return result;
        }

        /// <summary>
        /// Returns set indexes in ascending order. Zero words are skipped whole, and each other
        /// word's 64 positions are tested through the indexer, so word 1 equal to 5 gives 64 and
        /// 66.
        /// </summary>
        public int[] GetIntArray()
        {
            List<int> result = new List<int>();
            int i = 0;
            foreach (ulong l in vectors)
            {
                if (l != 0)
                    for (int j = i; j < i + 64; j++)
                        if (this[j]) result.Add(j);
                i += 64;
            }
            return result.ToArray();
        }

        /// <summary>
        /// Emits each word as two 8-digit hex literals, low half first, separated by commas; the
        /// word 0x0000000100000002 becomes 0x00000002,0x00000001, and a vector with no words gives
        /// an empty string.
        /// </summary>
        public string ToJavaScriptLoader()
        {
            StringBuilder result = new StringBuilder();
            if (vectors.Count > 0)
            {
                result.AppendFormat("0x{0:X8},0x{1:X8}", vectors[0] & 0xFFFFFFFF, (vectors[0] & 0xFFFFFFFF00000000) >> 0x20);
                for (int index = 1; index < vectors.Count; index++)
                    result.AppendFormat(",0x{0:X8},0x{1:X8}", vectors[index] & 0xFFFFFFFF, (vectors[index] & 0xFFFFFFFF00000000) >> 0x20);
            }
            return result.ToString();
        }

        /// <summary>
        /// Parallel bit count: the first step leaves a count for each pair of bits, the second a
        /// sum for each nibble, and the mask, multiply and shift gather all byte sums into the top
        /// byte; 0xFF gives 8.
        /// </summary>
        private int NumberOfSetBits(ulong i)
        {
            i -= ((i >> 1) & 0x5555555555555555);
            i = (i & 0x3333333333333333) + ((i >> 2) & 0x3333333333333333);
            return (int)((((i + (i >> 4)) & 0xF0F0F0F0F0F0F0F) * 0x101010101010101) >> 56);
        }

        #region ISerializable Members

        // Deserialization constructor.
        NBBitVector(SerializationInfo info, StreamingContext ctxt)
        {
            // Only set indexes are stored. They are applied while the default is still false, so
            // grown words start at zero, and the stored default is restored afterwards.
            int[] values = info.GetValue("Values", typeof(int[])) as int[];
            if (values != null && values.Length > 0)
                foreach (int value in values) this[value] = true;
            enableAll = info.GetBoolean("EnableAll");
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("EnableAll", enableAll);
            info.AddValue("Values", GetIntArray());
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema() { return null; }

        public void ReadXml(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                bool readEnableAll = bool.Parse(reader["EnableAll"]);
                // The default is held at false while bits are set so grown padding words are zero;
                // the flag that was read is applied afterwards.
                enableAll = false;
                vectors.Clear();
                if (reader.ReadToDescendant("Int32"))
                {
                    while (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "Int32")
                        this[reader.ReadElementContentAsInt()] = true;
                }
                enableAll = readEnableAll;
                reader.Read();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("EnableAll", enableAll.ToString());
            // A default-true vector whose stored words are all ones writes no elements; ReadXml
            // then restores it as an empty list with the default set, which reads the same.
            if (enableAll)
            {
                bool isFull = true;
                foreach (ulong l in vectors)
                    if (l != ulong.MaxValue)
                    {
                        isFull = false;
                        break;
                    }
                if (isFull) return;
            }
            int[] values = GetIntArray();
            foreach (int value in values)
                writer.WriteElementString("Int32", value.ToString());
        }

        #endregion
    }
}
