/*
 * Decodes the 57-byte product record (ID 0x00). It holds an ID byte, a two-byte size, three
 * big-endian words, four function-enable words, a 32-byte part number and four serial-number
 * words. WriteInFile fills it, advances by GetFullSize and enumerates three strings from it: the
 * specific product number, the product version and the serial number.
 */
using System;
using System.Collections.Generic;

namespace IdentificationEncoder
{
    class Product: UMASObject
    {
        public new const Byte ID = 0x00;

        #region Attributes

        private const int PRODUCT_OBJID_SIZE    =  1;
        private const int PRODUCT_OBJSZ_SIZE    =  2;
        private const int PRODUCT_SPN_SIZE      =  2;
        private const int PRODUCT_VDP_SIZE      =  2;
        private const int PRODUCT_VSPE_SIZE     =  2;
        private const int PRODUCT_SFE_SIZE      =  8;
        private const int PRODUCT_PCN_SIZE      = 32;
        private const int PRODUCT_C1P_SIZE      =  8;

        private const int PRODUCT_OBJID_OFFSET  =  0;
        private const int PRODUCT_OBJSZ_OFFSET  =  1;
        private const int PRODUCT_SPN_OFFSET  =  3;
        private const int PRODUCT_VDP_OFFSET  =  5;
        private const int PRODUCT_VSPE_OFFSET =  7;
        private const int PRODUCT_SFE_OFFSET  =  9;
        private const int PRODUCT_PCN_OFFSET  = 17;
        private const int PRODUCT_C1P_OFFSET  = 49;

        /// <summary>
        /// FillClass tests the buffer length against this value, while _GetFullSize sums the fields
        /// to 57 bytes.
        /// </summary>
        private const int PRODUCT_OBJSZ = 54;

        private UInt16 SPN;
        private UInt16 VDP;
        private UInt16 VSPE;
        /// <summary>
        /// Arrays are sized from byte widths: 8 bytes give 4 words and 32 bytes give 32 chars.
        /// </summary>
        private UInt16[] SFE = new UInt16[PRODUCT_SFE_SIZE/2];
        private char[] PCN = new char[PRODUCT_PCN_SIZE];
        private UInt16[] C1P = new UInt16[PRODUCT_C1P_SIZE/2];

        #endregion Attributes

        #region Properties

        public String SpecificProductNumber
        {
            get
            {
                return SPN.ToString();
            }
        }

        public String DynamicProductVersion
        {
            get
            {
                return BuildVersion(VDP);
            }
        }

        public String ProductVersion
        {
            get
            {
                return BuildVersion(VSPE);
            }
        } 

        /// <summary>
        /// Gives the words in hex separated by spaces, so {0x1A, 0, 0xFF, 2} becomes "1A 0 FF 2".
        /// </summary>
        public String SpecificFunctionEnable
        {
            get
            {
                return BuildWordStringFromTable(SFE, true, " ");
            }
        }

        public String ProductCommercialPartNumber
        {
            get
            {
                // Works on a clone so PCN keeps its raw bytes. NULs become spaces everywhere
                // except the last char, which stays as read.
                char[] temp = (char[])PCN.Clone();
                for (int i = 0; i < (temp.Length - 1); ++i)
                {
                    if (temp[i] == '\0')
                    {
                        temp[i] = ' ';
                    }
                }
                return new String(temp);
            }
        }

        public String ProductSerialNumber
        {
            get
            {
                return BuildSerialNumber(C1P);
            }
        }

        #endregion Properties

        /// <summary>
        /// Returns false and leaves the fields unchanged when the buffer is not longer than index +
        /// 54. The size word is stored, but field positions come from the fixed offsets.
        /// </summary>
        public override Boolean FillClass(Byte[] inputdata, int index)
        {
            bool result;

            if (inputdata.Length > (index + PRODUCT_OBJSZ))
            {
                this.objId = inputdata[index];
                this.objSz = GetUInt16(inputdata, index + PRODUCT_OBJSZ_OFFSET);
                SPN = GetUInt16(inputdata, index + PRODUCT_SPN_OFFSET);
                VDP = GetUInt16(inputdata, index + PRODUCT_VDP_OFFSET);
                VSPE = GetUInt16(inputdata, index + PRODUCT_VSPE_OFFSET);
                for (int i = 0; i < 4 && i < SFE.Length; ++i)
                {
                    SFE[i] = GetUInt16(inputdata, index + PRODUCT_SFE_OFFSET + (i * 2));
                }
                // Array.Copy widens each byte into a char of the same code.
                Array.Copy(inputdata, index + PRODUCT_PCN_OFFSET, PCN, 0, PRODUCT_PCN_SIZE);
                for (int i = 0; i < 4 && i < C1P.Length; ++i)
                {
                    C1P[i] = GetUInt16(inputdata, index + PRODUCT_C1P_OFFSET + (i * 2));
                }

                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Static so CanWriteData can use it without an instance: 2+2+1+2+2+8+32+8 = 57 bytes.
        /// </summary>
        public static UInt16 _GetFullSize()
        {
            return (UInt16)(PRODUCT_SPN_SIZE + PRODUCT_OBJSZ_SIZE + PRODUCT_OBJID_SIZE + PRODUCT_VDP_SIZE + PRODUCT_VSPE_SIZE + PRODUCT_SFE_SIZE + PRODUCT_PCN_SIZE + PRODUCT_C1P_SIZE);
        }

        public override UInt16 GetFullSize()
        {
            return _GetFullSize();
        }

        /// <summary>
        /// Only these three values, in this order, reach file content. The dynamic version,
        /// function enables and part number are available only through their properties.
        /// </summary>
        public override IEnumerator<string> GetEnumerator()
        {
            yield return SpecificProductNumber;
            yield return ProductVersion;
            yield return ProductSerialNumber;
        }
    }
}
