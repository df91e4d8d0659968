/*
 * Adapts IProgress to a UnityEvent, so UI listeners added to ProgressChanged receive every
 * reported UpdateProgress.
 */
using System;
using UnityEngine.Events;
using CalviTor.Patch.Core.Client.Progresses;

namespace CalviTor.Patch.Utilities
{
    public sealed class ProgressReporterEvent : UnityEvent<UpdateProgress> { }

    public sealed class ProgressReporter : IProgress<UpdateProgress>
    {
        public ProgressReporterEvent ProgressChanged;

        public ProgressReporter()
        {
            ProgressChanged = new ProgressReporterEvent();
        }

        /// <summary>
        /// Exceptions thrown by listeners are swallowed, so Report never fails because of a
        /// listener.
        /// </summary>
        private void OnProgressChanged(UpdateProgress progress)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                try
                {
                    handler.Invoke(progress);
                }
                catch
                {
                    // ignored
                }
            }
        }

        public void Report(UpdateProgress value)
        {
            OnProgressChanged(value);
        }
    }
}
