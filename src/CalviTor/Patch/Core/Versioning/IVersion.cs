/*
 * A version of the patched product. Its ToString gives the dotted version string.
 */
namespace CalviTor.Patch.Core.Versioning
{
    public interface IVersion
    {
    }
}
