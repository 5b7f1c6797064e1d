// Stand-in for the maker's Lorvolin.Common.WakeupExitingWindow. Bringing another process's window
// forward is a window-system call that has no counterpart here, so this only logs the request.
using Lorvolin.Common.DebugLog;

namespace Lorvolin.Common.WakeupExitingWindow
{
    public class CWakeupExitingWindow
    {
        public void WakeupWindow()
        {
            new CDebugLog().OutWithTag(this, CDebugLog.LOG_INFO, "Wakeup the running instance's window (no window-system call in this stand-in).");
        }
    }
}
