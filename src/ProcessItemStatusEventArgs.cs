using System;

namespace RAWanizer
{
    /// <summary>
    /// Encapsulates the progress or the end of a step of a process item
    /// </summary>
    public class ProcessItemStatusEventArgs : EventArgs
    {
        public long Current { get; set; }
        public long Total { get; set; }
        public bool IsFinished { get; set; }
        public short Speed { get; set; }
        public string Log { get; set; }
        public bool Success { get; set; }
        public ProcessItem.ProcessTypeEnum ProcessType { get; set; }

        /// <summary>
        /// Gets or sets the process item that reports, also when the event is raised through a
        /// caller control
        /// </summary>
        public ProcessItem sender { get; set; }
    }
}
