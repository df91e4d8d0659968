/*
 * A dotted version string such as "1.2.3", checked when it is built: a malformed string throws.
 * ToString gives the same string back.
 */
namespace CalviTor.Patch.Core.Versioning
{
    public sealed class Version : IVersion
    {
        private readonly System.Version _value;

        public Version(string value)
        {
            _value = new System.Version(value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
