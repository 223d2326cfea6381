/*
 * A log4net appender whose Append does nothing, so every event routed to it is dropped.
 */
using log4net.Appender;
using log4net.Core;


namespace LumosLIB.Kernel.Log
{
    public class TraceLogAppender : AppenderSkeleton
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            
        }
    }
}
