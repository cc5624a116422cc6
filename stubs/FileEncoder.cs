// Stand-in for the host's FileEncoder: the base class of the encoders that the
// parameters-management application loads. Only the members the encoder overrides.
namespace ParametersManager.Valorizations.Files
{
    public abstract class FileEncoder
    {
        public abstract byte[] EncodeContent(IFileContent fileToEncode);

        public abstract bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData);

        public abstract void WriteInFile(IFileContent fileToEncode, byte[] fileData);
    }
}
