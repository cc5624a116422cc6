/*
 * Decodes the option-board record (ID 0x03) into two header words and a table of fixed 64-byte
 * board entries, each parsed by the nested OptionBoard. The record holds an ID byte, a two-byte
 * size, the AMOA and AMOC words, and then the boards from offset 7. The board count comes from the
 * size field. WriteInFile calls FillClass, advances by GetFullSize, then enumerates nine strings
 * per board in table order.
 */
using System;
using System.Collections.Generic;

namespace IdentificationEncoder
{
    class OptionBoards: UMASObject
    {
        public new const byte ID = 0x03;

        #region Attributes

        private const int OPTIONBOARDS_OBJID_SIZE       =  1;
        private const int OPTIONBOARDS_OBJSZ_SIZE       =  2;
        private const int OPTIONBOARDS_AMOA_SIZE        =  2;
        private const int OPTIONBOARDS_AMOC_SIZE        =  2;

        private const int OPTIONBOARDS_OBJID_OFFSET     =  0;
        private const int OPTIONBOARDS_OBJSZ_OFFSET     =  1;
        private const int OPTIONBOARDS_AMOA_OFFSET      =  3;
        private const int OPTIONBOARDS_AMOC_OFFSET      =  5;
        private const int OPTIONBOARDS_FIRSTBOARD_OFFSET=  7;

        /// <summary>
        /// Every board entry has this length; OptionBoard's last field starts at 62 and ends at 64.
        /// </summary>
        private const UInt16 OPTIONBOARDS_ONEBOARD_SIZE = 64;

        /// <summary>
        /// These header words are read by FillClass but exposed by neither a property nor the
        /// enumeration.
        /// </summary>
        private UInt16 AMOA;
        private UInt16 AMOC;

        private OptionBoard[] optionBoardTable;
        #endregion Attributes

        public int getNumber()
        {
            return (this.optionBoardTable == null) ? 0 : this.optionBoardTable.Length;
        }

        /// <summary>
        /// Uses the parsed board count, so two boards give 2*64 + 7 = 135 bytes.
        /// </summary>
        public override UInt16 GetFullSize()
        {
            return (UInt16)(this.getNumber() * OPTIONBOARDS_ONEBOARD_SIZE + OPTIONBOARDS_OBJID_SIZE + OPTIONBOARDS_OBJSZ_SIZE + OPTIONBOARDS_AMOA_SIZE + OPTIONBOARDS_AMOC_SIZE);
        }
        /// <summary>
        /// The size covers the two header words plus the boards, so a size of 132 gives (132 - 4) /
        /// 64 = 2 boards. Integer division truncates toward zero, so any size below 68, including
        /// sizes under 4 whose difference is negative, gives 0 boards.
        /// </summary>
        private static int RetrieveNumberOfOptionBoards(int BoardsObjSize)
        {
            int dataSize = BoardsObjSize - OPTIONBOARDS_AMOA_SIZE - OPTIONBOARDS_AMOC_SIZE;
            return dataSize / OPTIONBOARDS_ONEBOARD_SIZE;
        }
        /// <summary>
        /// Returns false when the length tests fail, and the table then stays unset. Otherwise the
        /// result is the AND of every board's FillClass.
        /// </summary>
        public override Boolean FillClass(Byte[] inputdata, int index)
        {
            bool result = true;
            if ((inputdata.Length > ((index + OPTIONBOARDS_OBJID_SIZE) + OPTIONBOARDS_OBJSZ_SIZE)) && (inputdata.Length > (index + GetUInt16(inputdata, index + OPTIONBOARDS_OBJSZ_OFFSET))) && (inputdata.Length > (index + OPTIONBOARDS_ONEBOARD_SIZE)))
            {
                this.objId = inputdata[index];
                this.objSz = GetUInt16(inputdata, index + OPTIONBOARDS_OBJSZ_OFFSET);
                AMOA = GetUInt16(inputdata, index + OPTIONBOARDS_AMOA_OFFSET);
                AMOC = GetUInt16(inputdata, index + OPTIONBOARDS_AMOC_OFFSET);

                int nb = RetrieveNumberOfOptionBoards(this.objSz);
                optionBoardTable = new OptionBoard[nb];
                for (int i = 0; i < nb; ++i)
                {
                    optionBoardTable[i] = new OptionBoard();
                    // Because && short-circuits, once one board fails, the later boards are still
                    // created but their FillClass is not called. They keep zero fields and so
                    // report empty strings, except a CardType of "0".
                    result = result && optionBoardTable[i].FillClass(inputdata, index + OPTIONBOARDS_FIRSTBOARD_OFFSET + (OPTIONBOARDS_ONEBOARD_SIZE * i));
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The table is only assigned inside FillClass's successful branch, so enumerating needs
        /// that call to have passed its length tests.
        /// </summary>
        public override IEnumerator<string> GetEnumerator()
        {
            foreach (var optionBoard in this.optionBoardTable)
            {
                foreach (var field in optionBoard)
                {
                    yield return field;
                }
            }
        }
        
        /// <summary>
        /// Parses one 64-byte board entry and yields its nine fields as strings. A board whose card
        /// type word is zero is reported as an empty slot.
        /// </summary>
        internal class OptionBoard : IEnumerable<String>
        {
            private const int OPTIONBOARD_OnCT_SIZE = 2;
            private const int OPTIONBOARD_OnSC_SIZE = 2;
            private const int OPTIONBOARD_OnSV_SIZE = 2;
            private const int OPTIONBOARD_OnSB_SIZE = 2;
            private const int OPTIONBOARD_OnHV_SIZE = 2;
            private const int OPTIONBOARD_OnNi_SIZE = 8;
            private const int OPTIONBOARD_OnCi_SIZE = 32;
            private const int OPTIONBOARD_OnIi_SIZE = 12;
            private const int OPTIONBOARD_OnCG_SIZE = 2;

            private const int OPTIONBOARD_OnCT_OFFSET = 0;
            private const int OPTIONBOARD_OnSC_OFFSET = 2;
            private const int OPTIONBOARD_OnSV_OFFSET = 4;
            private const int OPTIONBOARD_OnSB_OFFSET = 6;
            private const int OPTIONBOARD_OnHV_OFFSET = 8;
            private const int OPTIONBOARD_OnNi_OFFSET = 10;
            private const int OPTIONBOARD_OnCi_OFFSET = 18;
            private const int OPTIONBOARD_OnIi_OFFSET = 50;
            private const int OPTIONBOARD_OnCG_OFFSET = 62;
            #region Attributes


            private UInt16 OnCT;
            private UInt16 OnSC;
            private UInt16 OnSV;
            private UInt16 OnSB;
            private UInt16 OnHV;
            /// <summary>
            /// Buffers are sized from byte widths: 8 bytes give 4 words, 12 bytes give 6 words, and
            /// 32 bytes give 32 chars, one per byte.
            /// </summary>
            private UInt16[] OnN = new UInt16[OPTIONBOARD_OnNi_SIZE / 2];
            private char[] OnC = new char[OPTIONBOARD_OnCi_SIZE];
            private UInt16[] OnI = new UInt16[OPTIONBOARD_OnIi_SIZE / 2];
            private UInt16 OnCG;

            #endregion Attributes

            #region Properties

            public String CardType
            {
                get
                {
                    return OnCT.ToString();
                }
            }

            /// <summary>
            /// A zero card type marks an unused slot, so this property and every one below return
            /// an empty string for it. Only CardType is always filled.
            /// </summary>
            public String SoftwareChecksum
            {
                get
                {
                    return (OnCT == 0) ? String.Empty : OnSC.ToString();
                }
            }

            public String SoftwareVersion
            {
                get
                {
                    return (OnCT == 0) ? String.Empty : BuildVersion(OnSV);
                }
            }

            public String SoftwareBuild
            {
                get
                {
                    return (OnCT == 0) ? String.Empty : BuildVersion(OnSB);
                }
            }

            public String HardwareVersion
            {
                get
                {
                    return (OnCT == 0) ? String.Empty : BuildVersion(OnHV);
                }
            }

            internal String SerialNumber
            {
                get
                {
                    return (OnCT == 0) ? String.Empty : BuildSerialNumber(OnN);
                }
            }

            internal String ProductSerialNumber
            {
                get
                {
                    // Each byte became one char in FillClass, so any NUL bytes are kept in the
                    // resulting string.
                    return (OnCT == 0) ? String.Empty : new String(OnC);
                }
            }

            public String Identification
            {
                get
                {
                    // Decimal words are joined with no separator, so the words 1, 20, 3, 0, 0, 0
                    // give "120300".
                    return (OnCT == 0) ? String.Empty : BuildWordStringFromTable(OnI, false, "");
                }
            }

            public String CardGroup
            {
                get
                {
                    return (OnCT == 0) ? String.Empty : OnCG.ToString();
                }
            }

            /// <summary>
            /// Offsets are relative to the board's start, which the outer FillClass passes as the
            /// record index + 7 + 64 × board number.
            /// </summary>
            public Boolean FillClass(Byte[] inputdata, int index)
            {
                bool result;

                if (inputdata.Length > (index + OPTIONBOARDS_ONEBOARD_SIZE))
                {
                    OnCT = GetUInt16(inputdata, index + OPTIONBOARD_OnCT_OFFSET);
                    OnSC = GetUInt16(inputdata, index + OPTIONBOARD_OnSC_OFFSET);
                    OnSV = GetUInt16(inputdata, index + OPTIONBOARD_OnSV_OFFSET);
                    OnSB = GetUInt16(inputdata, index + OPTIONBOARD_OnSB_OFFSET);
                    OnHV = GetUInt16(inputdata, index + OPTIONBOARD_OnHV_OFFSET);
                    for (int i = 0; i < 4 && i < OnN.Length; ++i)
                    {
                        OnN[i] = GetUInt16(inputdata, index + OPTIONBOARD_OnNi_OFFSET + (i * 2));
                    }
                    // Array.Copy widens each byte into a char of the same code, so the 32 bytes
                    // are read as single-byte characters.
                    Array.Copy(inputdata, index + OPTIONBOARD_OnCi_OFFSET, OnC, 0, OPTIONBOARD_OnCi_SIZE);
                    for (int i = 0; i < 6 && i < OnI.Length; ++i)
                    {
                        OnI[i] = GetUInt16(inputdata, index + OPTIONBOARD_OnIi_OFFSET + (i * 2));
                    }
                    OnCG = GetUInt16(inputdata, index + OPTIONBOARD_OnCG_OFFSET);

                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
            #endregion Properties

            #region IEnumerable<string> Members

            /// <summary>
            /// This order decides which content elements receive each board's values in
            /// WriteInFile.
            /// </summary>
            public IEnumerator<string> GetEnumerator()
            {
                yield return this.CardType;
                yield return this.SoftwareChecksum;
                yield return this.SoftwareVersion;
                yield return this.SoftwareBuild;
                yield return this.HardwareVersion;
                yield return this.SerialNumber;
                yield return this.ProductSerialNumber;
                yield return this.Identification;
                yield return this.CardGroup;
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }
    }
}
