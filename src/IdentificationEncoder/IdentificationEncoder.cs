/*
 * Turns a raw identification buffer into values of a file's content elements. WriteInFile walks
 * the buffer record by record, dispatching on each record's first byte to a decoder. It then
 * copies the decoders' strings onto the content elements in a fixed order: product, compatibility,
 * cards, option boards, encoder boards. CanWriteData is the length gate for that buffer, and
 * EncodeContent produces no bytes.
 */
using System;
using System.Collections.Generic;

using ParametersManager.Valorizations.Files;

namespace IdentificationEncoder
{
    public class IdentificationEncoder : FileEncoder
    {
        #region EncodeContent

        public override byte[] EncodeContent(IFileContent fileToEncode)
        {
            return null;
        }

        public override bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData)
        {
            fileToWriteOn.GetContent();

            // Needs more than 57 + 17 = 74 bytes, the product and compatibility records together.
            return ((fileData != null) && (fileData.Length > (Product._GetFullSize() + Compatibility._GetFullSize())));
        }
        
        /// <summary>
        /// Decode the identification objects and write their values into the file content
        /// </summary>
        /// <param name="fileToEncode">file content</param>
        /// <param name="fileData">identification data</param>
        public override void WriteInFile(IFileContent fileToEncode, byte[] fileData)
        {
            IList<FileContentElement> contentInFile = fileToEncode.GetContent();

            Product prod = null;
            Compatibility compat = null;
            Cards cards = null;
            OptionBoards optionBoards = null;
            EncoderBoards encoderBoards = null;


            // Steps come from each decoder's GetFullSize, not from the record's size word.
            // FillClass results are ignored, and a later record of the same type replaces an
            // earlier one.
            for (int cpt = 0; cpt < fileData.Length; )
            {
                switch (fileData[cpt])
                {
                    case Product.ID:
                        prod = new Product();
                        prod.FillClass(fileData, cpt);
                        cpt += prod.GetFullSize();
                        break;
                    case Compatibility.ID:
                        compat = new Compatibility();
                        compat.FillClass(fileData, cpt);
                        cpt += compat.GetFullSize();
                        break;
                    case Cards.ID:
                        cards = new Cards();
                        cards.FillClass(fileData, cpt);
                        cpt += cards.GetFullSize();
                        break;
                    case OptionBoards.ID:
                        optionBoards = new OptionBoards();
                        optionBoards.FillClass(fileData, cpt);
                        cpt += optionBoards.GetFullSize();
                        break;
                    case EncoderBoards.ID:
                        encoderBoards = new EncoderBoards();
                        encoderBoards.FillClass(fileData, cpt);
                        cpt += encoderBoards.GetFullSize();
                        break;
                    default:
                        // For an unknown type, skips the ID byte, the size word and the declared
                        // size, so a size of 4 moves cpt forward 7 bytes. With fewer than three
                        // bytes left from cpt, it moves forward one byte.
                        if ((cpt + 2) < fileData.Length)
                        {   // Unknow object type, go to the next object
                            // ID (1 byte) + size (2 Bytes) + "size"
                            cpt += UMASObject.GetUInt16(fileData, cpt + 1) + 1 + 2;
                        }
                        else
                        {
                            cpt++;
                        }
                        break;

                }
            }

            
            // One enumerator is shared by all decoders, so values land on consecutive elements. A
            // missing record shifts the following values onto earlier elements, and values beyond
            // the last element are dropped.
            IEnumerator<FileContentElement> enumContentInFile = contentInFile.GetEnumerator();

            // Any exception ends the copying without being propagated, and elements already
            // changed keep their new values.
            try
            {
                if (prod != null)
                {
                    foreach (String info in prod)
                    {
                        if (enumContentInFile.MoveNext())
                        {
                            enumContentInFile.Current.GetAttribute().ChangeFrom(this, info);
                        }
                    }
                }
                if (compat != null)
                {
                    foreach (String info in compat)
                    {
                        if (enumContentInFile.MoveNext())
                        {
                            enumContentInFile.Current.GetAttribute().ChangeFrom(this, info);
                        }
                    }
                }
                if (cards != null)
                {
                    foreach (String info in cards)
                    {
                        if (enumContentInFile.MoveNext())
                        {
                            enumContentInFile.Current.GetAttribute().ChangeFrom(this, info);
                        }
                    }
                }
                // If FillClass did not pass its length tests, enumerating the option boards
                // throws. The catch then ends the copying, so the encoder board values are not
                // written.
                if (optionBoards != null)
                {
                    foreach (String info in optionBoards)
                    {
                        if (enumContentInFile.MoveNext())
                        {
                            enumContentInFile.Current.GetAttribute().ChangeFrom(this, info);
                        }
                    }
                }
                if (encoderBoards != null)
                {
                    foreach (String info in encoderBoards)
                    {
                        if (enumContentInFile.MoveNext())
                        {
                            enumContentInFile.Current.GetAttribute().ChangeFrom(this, info);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
