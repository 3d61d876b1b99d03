using System;
using System.Threading;

namespace CWGuiControls.GenericControl
{
    /// <summary>
    /// Hands out the ids of observers: each id is used once in the process, so it serves both as
    /// the variable id of the callbacks and, as a string, as the component name in a component
    /// manager.
    /// </summary>
    public class SDKComponentObserverDesc
    {
        private static int m_iLastId = 0;

        /// <summary>
        /// The next id, counting up from 1; may be called from any thread.
        /// </summary>
        public static int GetNextId()
        {
            return Interlocked.Increment(ref m_iLastId);
        }
    }
}
