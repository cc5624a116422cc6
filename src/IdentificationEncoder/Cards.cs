/*
 * Parses a cards object from a byte buffer. The object is a 1-byte id, a 2-byte size, then
 * consecutive 28-byte card records, and OneCard decodes each record into ushort fields.
 * Cards.FillClass reads the header, derives the card count from the size, and has one OneCard
 * parse each slot. After a successful parse, GetFullSize reports the encoded length, and
 * enumeration flattens each card's display strings in table order.
 */
using System.Collections.Generic;

namespace IdentificationEncoder
{
    class Cards : UMASObject
    {
        /// <summary>
        /// Hides the base class ID with this object's type byte.
        /// </summary>
        public new const byte ID = 0x02;

        /// <summary>
        /// One card record. Its text properties format the parsed ushort fields, but enumeration
        /// yields only some of them.
        /// </summary>
        internal class OneCard : IEnumerable<string>
        {
            public string CardType { get { return CnCT.ToString(); } }

            public string SoftwareChecksum { get { return CnSC.ToString(); } }

            public string SoftwareVersion { get { return CnSV.ToString(); } }

            public string SoftwareBuild { get { return CnSB.ToString(); } }

            public string HardwareVersion { get { return CnHV.ToString(); } }

            internal string SerialNumber { get { return BuildSerialNumber(CnN); } }

            internal string ProductSerialNumber { get { return BuildSerialNumber(CnP); } }

            internal string SoftwareVersionVSP { get { return BuildVersion(VSPn); } }

            const int CARD_CnCT_SIZE = 2;
            const int CARD_CnSC_SIZE = 2;
            const int CARD_CnSV_SIZE = 2;
            const int CARD_CnSB_SIZE = 2;
            const int CARD_CnHV_SIZE = 2;
            const int CARD_CnNi_SIZE = 8;
            const int CARD_CnPi_SIZE = 8;
            const int CARD_VSPn_SIZE = 2;
            /// <summary>
            /// Fields sit back to back, so the offsets are 0, 2, 4, 6, 8, 10, 18 and 26, and the
            /// record ends at 28, which matches CARD_ONECARD_SIZE in the outer class.
            /// </summary>
            const int CARD_CnCT_OFFSET = 0;
            const int CARD_CnSC_OFFSET = CARD_CnCT_OFFSET + CARD_CnCT_SIZE;
            const int CARD_CnSV_OFFSET = CARD_CnSC_OFFSET + CARD_CnSC_SIZE;
            const int CARD_CnSB_OFFSET = CARD_CnSV_OFFSET + CARD_CnSV_SIZE;
            const int CARD_CnHV_OFFSET = CARD_CnSB_OFFSET + CARD_CnSB_SIZE;
            const int CARD_CnNi_OFFSET = CARD_CnHV_OFFSET + CARD_CnHV_SIZE;
            const int CARD_CnPi_OFFSET = CARD_CnNi_OFFSET + CARD_CnNi_SIZE;
            const int CARD_VSPn_OFFSET = CARD_CnPi_OFFSET + CARD_CnPi_SIZE;

            ushort CnCT;
            ushort CnSC;
            ushort CnSV;
            ushort CnSB;
            ushort CnHV;
            /// <summary>
            /// Each serial number is four words, and the loops below read exactly these eight bytes
            /// apiece.
            /// </summary>
            ushort[] CnN = new ushort[4];
            ushort[] CnP = new ushort[4];
            ushort VSPn;

            public bool FillClass(byte[] inputdata, int index)
            {
                // The buffer length must exceed index + 28, so a record that ends exactly at the
                // end of the buffer is rejected and no field is changed.
                if(inputdata.Length > index + CARD_VSPn_OFFSET + CARD_VSPn_SIZE)
                {
                    CnCT = GetUInt16(inputdata, index + CARD_CnCT_OFFSET);
                    CnSC = GetUInt16(inputdata, index + CARD_CnSC_OFFSET);
                    CnSV = GetUInt16(inputdata, index + CARD_CnSV_OFFSET);
                    CnSB = GetUInt16(inputdata, index + CARD_CnSB_OFFSET);
                    CnHV = GetUInt16(inputdata, index + CARD_CnHV_OFFSET);
                    for (int i = 0; i < 4 && i < CnN.Length; i++)
                    {
                        // Words are read at 2-byte steps: for index 3, CnN comes from offsets 13,
                        // 15, 17 and 19.
                        CnN[i] = GetUInt16(inputdata, index + CARD_CnNi_OFFSET + i * 2);
                    }
                    for (int i = 0; i < 4 && i < CnP.Length; i++)
                    {
                        CnP[i] = GetUInt16(inputdata, index + CARD_CnPi_OFFSET + i * 2);
                    }
                    VSPn = GetUInt16(inputdata, index + CARD_VSPn_OFFSET);

                    return true;
                }
                return false;
            }

            #region IEnumerable<string> Members

            /// <summary>
            /// Yields five strings in a fixed order; the checksum, software version and software
            /// build are not included.
            /// </summary>
            public IEnumerator<string> GetEnumerator()
            {
                yield return CardType;
                yield return HardwareVersion;
                yield return SerialNumber;
                yield return ProductSerialNumber;
                yield return SoftwareVersionVSP;
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }
        

        const int CARDS_OBJID_SIZE = 1;
        const int CARDS_OBJSZ_SIZE = 2;
        const int CARDS_OBJID_OFFSET = 0;
        const int CARDS_OBJSZ_OFFSET = CARDS_OBJID_OFFSET + CARDS_OBJID_SIZE;
        /// <summary>
        /// Card records start right after the id byte and the size word, at offset 3.
        /// </summary>
        const int CARDS_FIRSTCARD_OFFSET = CARDS_OBJSZ_OFFSET + CARDS_OBJSZ_SIZE;
        const ushort CARD_ONECARD_SIZE = 28;

        OneCard[] cardTable;

        public int getCardsNumber()
        {
            if (cardTable == null) return 0;
            else return cardTable.Length;
        }

        public override ushort GetFullSize()
        {
            // For two cards this gives 2 * 28 + 3 = 59.
            return (ushort)(getCardsNumber() * CARD_ONECARD_SIZE + CARDS_OBJID_SIZE + CARDS_OBJSZ_SIZE);
        }

        static int RetrieveNumberOfCards(int CardObjSize)
        {
            // Integer division drops a partial record: a size of 60 gives 2 cards and ignores the
            // remaining 4 bytes.
            return CardObjSize / CARD_ONECARD_SIZE;
        }

        public override bool FillClass(byte[] inputdata, int index)
        {
            bool ret = true;

            // The first test guarantees the size word lies inside the buffer before the second
            // test reads it. If any test fails, cardTable keeps its previous value.
            if (inputdata.Length > index + CARDS_OBJID_SIZE + CARDS_OBJSZ_SIZE &&
                inputdata.Length > index + GetUInt16(inputdata, index + CARDS_OBJSZ_OFFSET) &&
                inputdata.Length > index + CARD_ONECARD_SIZE)
            {
                objId = inputdata[index + CARDS_OBJID_OFFSET];
                objSz = GetUInt16(inputdata, index + CARDS_OBJSZ_OFFSET);
                int nb = RetrieveNumberOfCards(objSz);

                // Each successful header check replaces the table and discards cards from an
                // earlier parse.
                cardTable = new OneCard[nb];

                for (int i = 0; i < nb; i++)
                {
                    cardTable[i] = new OneCard();
                    // Because && short-circuits, once one card fails, the remaining cards are
                    // still allocated but never filled, so their fields stay zero and the method
                    // returns false.
                    ret = ret && cardTable[i].FillClass(inputdata, index + CARDS_FIRSTCARD_OFFSET + i * CARD_ONECARD_SIZE);
                }
            }
            else
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Requires an earlier FillClass that passed the header check, since cardTable is null
        /// until then. Yields each card's five strings, card by card.
        /// </summary>
        public override IEnumerator<string> GetEnumerator()
        {
            foreach (OneCard card in cardTable)
            {
                foreach (string s in card)
                {
                    yield return s;
                }
            }
        }
    }
}
