// Stand-in for the host's FileContentElement: one element of a file content,
// holding the attribute that receives its value.
namespace ParametersManager.Valorizations.Files
{
    public class FileContentElement
    {
        private readonly ElementAttribute attribute = new ElementAttribute();

        public ElementAttribute GetAttribute()
        {
            return attribute;
        }
    }
}
