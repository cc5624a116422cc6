/*
 * Decodes the 17-byte compatibility record of an identification buffer into seven big-endian
 * 16-bit words and exposes them as decimal strings. WriteInFile creates an instance when a record
 * starts with ID 0x01. It calls FillClass with the record's start index, advances by GetFullSize,
 * and later enumerates the object to copy four of its values onto file content elements. The
 * record is laid out as the ID byte, a two-byte size, and then the seven words at offsets 3
 * through 15.
 */
using System;
using System.Collections.Generic;

namespace IdentificationEncoder
{
    class Compatibility: UMASObject
    {
        /// <summary>
        /// Hides the base ID. WriteInFile compares the first byte of each record with this value to
        /// choose this decoder.
        /// </summary>
        public new const byte ID = 0x01;

        #region Attributes

        /// <summary>
        /// FillClass compares the buffer length against this value, while _GetFullSize sums the
        /// field sizes to 17 bytes.
        /// </summary>
        private const int COMPATIBILITY_OBJSZ           = 14;

        private const int COMPATIBILITY_OBJID_SIZE      =  1;
        private const int COMPATIBILITY_OBJSZ_SIZE      =  2;
        private const int COMPATIBILITY_KEY_SIZE        =  2;
        private const int COMPATIBILITY_COD_SIZE        =  2;
        private const int COMPATIBILITY_COD2_SIZE       =  2;
        private const int COMPATIBILITY_NCV_SIZE        =  2;
        private const int COMPATIBILITY_VCAL_SIZE       =  2;
        private const int COMPATIBILITY_VGP_SIZE        =  2;
        private const int COMPATIBILITY_VFD_SIZE        =  2;

        /// <summary>
        /// Offsets are relative to the record's first byte. Each word starts two bytes after the
        /// previous one, so VFD occupies bytes 15 and 16.
        /// </summary>
        private const int COMPATIBILITY_OBJID_OFFSET    =  0;
        private const int COMPATIBILITY_OBJSZ_OFFSET    =  1;
        private const int COMPATIBILITY_KEY_OFFSET      =  3;
        private const int COMPATIBILITY_COD_OFFSET      =  5;
        private const int COMPATIBILITY_COD2_OFFSET     =  7;
        private const int COMPATIBILITY_NCV_OFFSET      =  9;
        private const int COMPATIBILITY_VCAL_OFFSET     = 11;
        private const int COMPATIBILITY_VGP_OFFSET      = 13;
        private const int COMPATIBILITY_VFD_OFFSET      = 15;

        /// <summary>
        /// These are raw words as read by GetUInt16. Only the properties below turn them into
        /// strings.
        /// </summary>
        private UInt16 KEY;
        private UInt16 COD;
        private UInt16 COD2;
        private UInt16 NCV;
        private UInt16 VCAL;
        private UInt16 VGP;
        private UInt16 VFD;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Every property formats its word in decimal, so 0x0102 becomes "258".
        /// </summary>
        public String InternalPassword
        {
            get
            {
                return KEY.ToString();
            }
        }

        public String Password1
        {
            get
            {
                return COD.ToString();
            }
        }

        public String Password2
        {
            get
            {
                return COD2.ToString();
            }
        }

        public String DriveRate
        {
            get
            {
                return NCV.ToString();
            }
        }

        public String DriveRateVoltage
        {
            get
            {
                return VCAL.ToString();
            }
        }

        public String ParameterListVersion
        {
            get
            {
                return VGP.ToString();
            }
        }

        public String DynamicVersionOfParametersList
        {
            get
            {
                return VFD.ToString();
            }
        }

        #endregion Properties

        /// <summary>
        /// Returns false and leaves every field as it was when the buffer is not longer than index
        /// + 14. The return value reports only this length test.
        /// </summary>
        public override Boolean FillClass(Byte[] inputdata, int index)
        {
            bool result;

            if (inputdata.Length > (index + COMPATIBILITY_OBJSZ))
            {
                this.objId = inputdata[index];
                // The size word is stored, but field positions come only from the fixed offsets.
                this.objSz = GetUInt16(inputdata, index + COMPATIBILITY_OBJSZ_OFFSET);
                KEY = GetUInt16(inputdata, index + COMPATIBILITY_KEY_OFFSET);
                COD = GetUInt16(inputdata, index + COMPATIBILITY_COD_OFFSET);
                COD2 = GetUInt16(inputdata, index + COMPATIBILITY_COD2_OFFSET);
                NCV = GetUInt16(inputdata, index + COMPATIBILITY_NCV_OFFSET);
                VCAL = GetUInt16(inputdata, index + COMPATIBILITY_VCAL_OFFSET);
                VGP = GetUInt16(inputdata, index + COMPATIBILITY_VGP_OFFSET);
                VFD = GetUInt16(inputdata, index + COMPATIBILITY_VFD_OFFSET);

                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Static so CanWriteData can size the record without an instance: 2+2+2+2+1+2+2+2+2 = 17
        /// bytes. This is also the step WriteInFile advances by.
        /// </summary>
        public static UInt16 _GetFullSize()
        {
            return (UInt16)(COMPATIBILITY_KEY_SIZE + COMPATIBILITY_COD_SIZE + COMPATIBILITY_COD2_SIZE +
                COMPATIBILITY_OBJSZ_SIZE + COMPATIBILITY_OBJID_SIZE + COMPATIBILITY_NCV_SIZE +
                COMPATIBILITY_VCAL_SIZE + COMPATIBILITY_VGP_SIZE + COMPATIBILITY_VFD_SIZE);
        }

        public override UInt16 GetFullSize()
        {
            return _GetFullSize();
        }

        /// <summary>
        /// Yields only the four rate and version values, in this fixed order, which decides which
        /// content elements receive them. The password values are reachable only through their
        /// properties.
        /// </summary>
        public override IEnumerator<string> GetEnumerator()
        {
            yield return DriveRate;
            yield return DriveRateVoltage;
            yield return ParameterListVersion;
            yield return DynamicVersionOfParametersList;
        }
    }
}
