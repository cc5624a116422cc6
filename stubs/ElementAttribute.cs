// Stand-in for the host's attribute of a file content element: ChangeFrom stores
// the value given by a source (here an encoder) so that it can be read back.
namespace ParametersManager.Valorizations.Files
{
    public class ElementAttribute
    {
        public string Value { get; private set; }

        public void ChangeFrom(object source, string value)
        {
            Value = value;
        }
    }
}
