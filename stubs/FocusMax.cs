// Stand-in for FocusMax's scripting object FocusMax.FocusControl, which these machines lack.
// Only the members the program calls: FocusAsync starts a focus run that lasts 5 s of wall clock.
using System;

namespace FocusMax
{
    public class FocusControl
    {
        private static readonly TimeSpan RunTime = TimeSpan.FromSeconds(5);
        private DateTime? runEnd;

        /// <summary>Starts a focus run and returns at once.</summary>
        public void FocusAsync()
        {
            runEnd = DateTime.UtcNow + RunTime;
        }

        /// <summary>-1 while the run goes on, 1 when it has ended (focused), 0 when no run was started.</summary>
        public int FocusAsyncStatus
        {
            get
            {
                if (runEnd == null) return 0;
                return DateTime.UtcNow < runEnd ? -1 : 1;
            }
        }
    }
}
