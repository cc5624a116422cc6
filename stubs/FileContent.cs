// Stand-in for the host's plain IFileContent: a list of elements that the host
// creates and hands to an encoder.
using System.Collections.Generic;

namespace ParametersManager.Valorizations.Files
{
    public class FileContent : IFileContent
    {
        private readonly List<FileContentElement> elements = new List<FileContentElement>();

        public FileContent(int elementCount)
        {
            for (int i = 0; i < elementCount; ++i)
            {
                elements.Add(new FileContentElement());
            }
        }

        public IList<FileContentElement> GetContent()
        {
            return elements;
        }
    }
}
