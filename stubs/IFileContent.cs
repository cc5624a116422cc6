// Stand-in for the host's IFileContent: the content of a file, as a list of elements.
using System.Collections.Generic;

namespace ParametersManager.Valorizations.Files
{
    public interface IFileContent
    {
        IList<FileContentElement> GetContent();
    }
}
