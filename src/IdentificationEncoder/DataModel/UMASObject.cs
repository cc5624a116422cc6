/*
 * Base class for the identification record decoders. Each subclass hides ID with its own record
 * type, reads its bytes in FillClass, reports its encoded length through GetFullSize, and yields
 * its values as strings for WriteInFile. The static helpers read big-endian words and format
 * versions, serial numbers and word lists.
 */
using System;
using System.Collections.Generic;

namespace IdentificationEncoder
{
    public abstract class UMASObject : IEnumerable<string>
    {
        public const byte ID = 0xFF;

        #region Attributes

        /// <summary>
        /// Each FillClass sets these from the record's first byte and its size word.
        /// </summary>
        public byte objId;
        public UInt16 objSz;

        #endregion Attributes

        public abstract Boolean FillClass(Byte[] inputdata, int index);

        public abstract UInt16 GetFullSize();

        #region IEnumerable<string> Members

        public abstract IEnumerator<string> GetEnumerator();
        
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region services

        /// <summary>
        /// Reads big-endian, so the bytes 0x12, 0x34 give 0x1234. Both firstIndex and firstIndex +
        /// 1 must lie inside the array, or indexing throws.
        /// </summary>
        public static UInt16 GetUInt16(Byte[] inputTable, int firstIndex)
        {
            Byte upperByte = inputTable[firstIndex];
            Byte lowerByte = inputTable[firstIndex + 1];
            UInt16 value = (UInt16) (upperByte << 8);
            value += lowerByte;
            return value;
        }

        /// <summary>
        /// Needs at least four words and returns an empty string when all of them are zero. Word 0
        /// is not read, and only the low nibble of word 1 is used. For example, word 1 = 0x0003,
        /// word 2 = 0x2145 and word 3 = 0x6789 give "XX X3 21 456 789".
        /// </summary>
        public static String BuildSerialNumber(UInt16[] inputTable)
        {
            String value = String.Empty;

            if (ValidateInputArray(inputTable))
            {
                Byte week = (Byte) ((inputTable[1] & 0x000F));
                Byte year1 = (Byte) ((inputTable[2] & 0xF000) >> 12);
                Byte year2 = (Byte) ((inputTable[2] & 0x0F00) >> 8);
                Byte origin1 = (Byte) ((inputTable[2] & 0x00F0) >> 4);
                Byte origin2 = (Byte) ((inputTable[2] & 0x000F));
                Byte line1 = (Byte) ((inputTable[3] & 0xF000) >> 12);
                Byte line2 = (Byte) ((inputTable[3] & 0x0F00) >> 8);
                Byte line3 = (Byte) ((inputTable[3] & 0x00F0) >> 4);
                Byte index = (Byte) ((inputTable[3] & 0x000F));

                value = String.Format("XX X{0:X} {1:X}{2:X} {3:X}{4:X}{5:X} {6:X}{7:X}{8:X}",
                    week, year1, year2, origin1, origin2, line1, line2, line3, index);
            }
            
            return value;
        }

        private static Boolean ValidateInputArray(UInt16[] inputTable)
        {
            Boolean isValid = false;
            for (byte i = 0; i < inputTable.Length; ++i)
            {
                if (inputTable[i] != 0)
                {
                    isValid = true;
                    break;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Splits the word into nibbles from high to low. The first two are printed in hex and the
        /// last two in decimal, so 0x1AC5 gives "V1.AIE125".
        /// </summary>
        public static String BuildVersion(UInt16 inputVersion)
        {
            Int32 hardwareVersion = (inputVersion & 0xF000) >> 12;
            Int32 hardwareRevision = (inputVersion & 0x0F00) >> 8;
            Int32 type = (inputVersion & 0x00F0) >> 4;
            Int32 version = (inputVersion & 0x000F);
            String value = String.Format("V{0}.{1}IE{2}{3}", hardwareVersion.ToString("X"), hardwareRevision.ToString("X"), type, version);
            return value;
        }

        /// <summary>
        /// Appends each word followed by the separator, then cuts the final separator off. An empty
        /// table gives an empty string.
        /// </summary>
        public static String BuildWordStringFromTable(UInt16[] inputTable, Boolean hexConversion, String separator)
        {
            String value = String.Empty;
            String built = String.Empty;
            String wordRepresentation;
            if (hexConversion)
            {
                wordRepresentation = "{0:X}";
            }
            else
            {
                wordRepresentation = "{0}";
            }
            wordRepresentation += separator;
            foreach (UInt16 word in inputTable)
            {
                built += String.Format(wordRepresentation, word);
            }
            if (!built.Equals(String.Empty))
            {
                value = built.Substring(0, built.Length - separator.Length);
            }
            return value;
        }

        #endregion
    }
}
