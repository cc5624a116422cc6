using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using ParametersManager.Valorizations.Files;
using Xunit;

namespace IdentificationEncoder.Tests
{
    public class IdentificationEncoderTests
    {
        #region Identification data

        /// <summary>
        /// Big-endian: 0x1234 gives 0x12 then 0x34, and SPN 4660 reads back as "4660".
        /// </summary>
        static IEnumerable<byte> Words(params ushort[] words)
        {
            return words.SelectMany(w => new[] { (byte)(w >> 8), (byte)w });
        }

        static IEnumerable<byte> Text(string text, int size)
        {
            // ASCII, padded with NUL to size. PadRight never truncates, so longer text would spill
            // past its field.
            return Encoding.ASCII.GetBytes(text.PadRight(size, '\0'));
        }

        // ID (1 byte) + size (2 bytes, big-endian) + content
        static IEnumerable<byte> Object(byte id, params IEnumerable<byte>[] parts)
        {
            byte[] content = parts.SelectMany(p => p).ToArray();
            return new[] { id }.Concat(Words((ushort)content.Length)).Concat(content);
        }

        /// <summary>
        /// Objects follow one another with no gaps. Object 0x05 yields no value, and the trailing
        /// 0xFF is too short to be an object, so neither adds an element value.
        /// </summary>
        static readonly byte[] Data = new[]
        {
            // Product: SPN, VDP, VSPE, SFE, PCN, C1P
            Object(0x00, Words(4660, 0x1102, 0x2A13, 1, 2, 3, 4), Text("ATV320U15N4B", 32), Words(0, 0x0005, 0x1934, 0x5671)),
            // Compatibility: KEY, COD, COD2, NCV, VCAL, VGP, VFD
            Object(0x01, Words(0x1111, 0x2222, 0x3333, 15, 400, 3, 7)),
            // Cards: CnCT, CnSC, CnSV, CnSB, CnHV, CnN, CnP, VSPn; the second card's serial numbers are zero
            Object(0x02, Words(12, 0xAAAA, 0xBBBB, 0xCCCC, 0x0102, 0, 0x000B, 0x2041, 0xC3D9, 0, 0x0001, 0x2300, 0x0012, 0x1F25),
                         Words(13, 0, 0, 0, 7, 0, 0, 0, 0, 0, 0, 0, 0, 0x0100)),
            // unknown object, skipped
            Object(0x05, new byte[] { 0x00, 0x01, 0x02 }),
            // OptionBoards: AMOA, AMOC, then OnCT, OnSC, OnSV, OnSB, OnHV, OnN, OnC, OnI, OnCG; the second board has card type 0
            Object(0x03, Words(3, 1),
                         Words(7, 48879, 0x1203, 0x1204, 0x0301, 0, 0x0002, 0x1622, 0x0135), Text("VW3A3607", 32), Words(1, 2, 3, 4, 5, 6, 9),
                         Words(0, 1, 2, 3, 4, 5, 6, 7, 8), Text("VW3A3608", 32), Words(1, 2, 3, 4, 5, 6, 9)),
            // EncoderBoards: EHBT
            Object(0x06, Words(10, 20, 30)),
            // trailing byte, too short for an object
            new byte[] { 0xFF },
        }.SelectMany(o => o).ToArray();

        /// <summary>
        /// One entry per element in object order: Product 3, Compatibility 4, two cards of 5, two
        /// option boards of 9 and encoder boards 3, 38 in all.
        /// </summary>
        static readonly string[] Expected =
        {
            "4660", "V2.AIE13", "XX X5 19 345 671",
            "15", "400", "3", "7",
            "12", "258", "XX XB 20 41C 3D9", "XX X1 23 000 012", "V1.FIE25",
            "13", "7", "", "", "V0.1IE00",
            "7", "48879", "V1.2IE03", "V1.2IE04", "V0.3IE01", "XX X2 16 220 135", "VW3A3607".PadRight(32, '\0'), "123456", "9",
            "0", "", "", "", "", "", "", "", "",
            "10", "20", "30",
        };

        #endregion

        static string[] Decode(int elementCount)
        {
            FileContent content = new FileContent(elementCount);
            new IdentificationEncoder().WriteInFile(content, Data);
            return content.GetContent().Select(e => e.GetAttribute().Value).ToArray();
        }

        [Fact]
        public void WriteInFile_WritesEachObjectsValuesInOrder()
        {
            // One element more than there are values: the encoder must leave it alone, so its
            // Value stays null.
            Assert.Equal(Expected.Append(null), Decode(Expected.Length + 1));
        }

        [Fact]
        public void WriteInFile_FillsFewerElementsAsFarAsTheyGo()
        {
            // With only 5 elements, the encoder fills those and stops without throwing.
            Assert.Equal(Expected.Take(5), Decode(5));
        }

        [Fact]
        public void CanWriteData_NeedsMoreThanProductAndCompatibility()
        {
            IdentificationEncoder encoder = new IdentificationEncoder();
            FileContent content = new FileContent(1);

            Assert.False(encoder.CanWriteData(content, null));
            // 57 and 17 are the Product and Compatibility full sizes, and the data must be longer
            // than both together.
            Assert.False(encoder.CanWriteData(content, new byte[57 + 17]));
            Assert.True(encoder.CanWriteData(content, new byte[57 + 17 + 1]));
            Assert.True(encoder.CanWriteData(content, Data));
        }

        static int RunReader(out string output, params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            try
            {
                Console.SetOut(writer);
                int exitCode = IdentificationReader.Program.Main(args);
                output = writer.ToString();
                return exitCode;
            }
            finally
            {
                // Console.Out is process-wide. Restoring it in finally keeps a failing Main from
                // capturing later output.
                Console.SetOut(console);
            }
        }

        [Fact]
        public void Reader_PrintsEachElementOrRefusesTheFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                string output;
                File.WriteAllBytes(file, Data);
                Assert.Equal(0, RunReader(out output, file, Expected.Length.ToString()));
                Assert.Equal(string.Concat(Expected.Select((value, i) => i + ": " + value + Environment.NewLine)), output);

                File.WriteAllBytes(file, new byte[20]);
                // A 20-byte file is refused, and its message goes to standard error, so standard
                // output stays empty.
                Assert.NotEqual(0, RunReader(out output, file, "4"));
                Assert.Equal("", output);

                // A single argument is a usage error.
                Assert.NotEqual(0, RunReader(out output, file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
