/*
 * Event data carrying one exception, set only in the constructor.
 */
using System;

namespace ValroLio.Core.Events
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception e)
        {
            ExceptionThrown = e;
        }

        public Exception ExceptionThrown { get; private set; }
    }
}
