/*
 * Reads the file named on the command line and builds a content with COUNT empty elements. It asks
 * the identification encoder whether it accepts the bytes, then has it write them into those
 * elements and prints each element's value with its index. Exit code 2 means bad arguments, 1
 * means an unreadable file or refused data, and 0 means success.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ParametersManager.Valorizations.Files;

namespace IdentificationReader
{
    /// <summary>
    /// Does the host's part: hands the identification data of a file to the encoder
    /// and prints the values that it writes into the file content's elements
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int count;
            // COUNT must parse and be non-negative, so "abc" or "-1" ends with the usage message.
            if ((args.Length != 2) || !int.TryParse(args[1], out count) || (count < 0))
            {
                Console.Error.WriteLine("usage: IdentificationReader FILE COUNT");
                return 2;
            }

            byte[] data;
            try
            {
                data = File.ReadAllBytes(args[0]);
            }
            catch (IOException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            FileContent content = new FileContent(count);
            IdentificationEncoder.IdentificationEncoder encoder = new IdentificationEncoder.IdentificationEncoder();
            // The check comes first so that WriteInFile only ever receives data the encoder
            // accepted.
            if (!encoder.CanWriteData(content, data))
            {
                Console.Error.WriteLine("{0}: identification data refused ({1} bytes)", args[0], data.Length);
                return 1;
            }

            encoder.WriteInFile(content, data);
            IList<FileContentElement> elements = content.GetContent();
            for (int i = 0; i < elements.Count; ++i)
            {
                // An element whose attribute was never set has a null Value, which prints as empty
                // text.
                Console.WriteLine("{0}: {1}", i, elements[i].GetAttribute().Value);
            }
            return 0;
        }
    }
}
