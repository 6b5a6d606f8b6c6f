using System;

namespace MIROLIX.Helpers
{
    /// <summary>
    /// Progress of a long task: how far it is and what it is doing.
    /// </summary>
    public class MIROLIX_Progress_EventArgs : EventArgs
    {
        public int Current { get; set; }
        public int Total { get; set; }
        public string Message { get; set; }
    }
}
