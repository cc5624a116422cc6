/*
 * Decodes the encoder-board record (ID 0x06): an ID byte, a two-byte size, then one big-endian
 * word per board, with the count being the size divided by two. WriteInFile fills it, advances by
 * GetFullSize and enumerates the words as decimal strings.
 */
using System;
using System.Collections.Generic;

namespace IdentificationEncoder
{
    class EncoderBoards: UMASObject
    {
        public new const byte ID = 0x06;

        #region Attributes

        private const int ENCODERBOARDS_OBJID_SIZE    =  1;
        private const int ENCODERBOARDS_OBJSZ_SIZE    =  2;
        private const int ENCODERBOARDS_EHBT_SIZE     =  2;
        private const int ENCODERBOARDS_OBJID_OFFSET  =  0;
        private const int ENCODERBOARDS_OBJSZ_OFFSET  =  1;
        private const int ENCODERBOARDS_EHBT_OFFSET   =  3;

        private const UInt16 ENCODERBOARDS_ONEBOARD_SIZE = sizeof(UInt16);

        private UInt16[] EHBT;

        /// <summary>
        /// Returns zero until FillClass succeeds, since the array is only created there.
        /// </summary>
        public int getNumber()
        {
            return (this.EHBT == null) ? 0 : this.EHBT.Length;
        }

        #endregion Attributes

        /// <summary>
        /// Derived from the parsed count, not from objSz. A size of 5 gives 5 / 2 = 2 boards and a
        /// full size of 2*2 + 3 = 7.
        /// </summary>
        public override UInt16 GetFullSize()
        {
            return (UInt16)((this.getNumber() * ENCODERBOARDS_ONEBOARD_SIZE) + ENCODERBOARDS_OBJID_SIZE + ENCODERBOARDS_OBJSZ_SIZE);
        }
        private static int RetrieveNumberOfEncoderBoards(int BoardsObjSize)
        {
            return BoardsObjSize / ENCODERBOARDS_ONEBOARD_SIZE;
        }


        public override Boolean FillClass(Byte[] inputdata, int index)
        {
            bool result;

            // The size word is only read after the first test proves bytes index+1 and index+2
            // exist, because && short-circuits.
            if ((inputdata.Length > ((index + ENCODERBOARDS_OBJID_SIZE) + ENCODERBOARDS_OBJSZ_SIZE)) && (inputdata.Length > (index + GetUInt16(inputdata, index + ENCODERBOARDS_OBJSZ_OFFSET))) && (inputdata.Length > (index + ENCODERBOARDS_ONEBOARD_SIZE)))
            {
                this.objId = inputdata[index];
                this.objSz = GetUInt16(inputdata, index + ENCODERBOARDS_OBJSZ_OFFSET);

                int nb = RetrieveNumberOfEncoderBoards(this.objSz);
                this.EHBT = new UInt16[nb];
                for (int i = 0; i < nb; ++i)
                {
                    this.EHBT[i] = GetUInt16(inputdata, index + ENCODERBOARDS_EHBT_OFFSET + ENCODERBOARDS_EHBT_SIZE * i);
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
        /// Yields nothing if FillClass never built the array.
        /// </summary>
        public override IEnumerator<string> GetEnumerator()
        {
            if (this.EHBT != null)
            {
                foreach (UInt16 encoderBoard in this.EHBT)
                {
                    yield return encoderBoard.ToString();
                }
            }
        }
    }
}
