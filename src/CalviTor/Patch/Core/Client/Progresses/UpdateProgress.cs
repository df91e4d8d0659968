/*
 * The progress of an update, as ProgressReporter hands it to its listeners.
 */
namespace CalviTor.Patch.Core.Client.Progresses
{
    public sealed class UpdateProgress
    {
    }
}
