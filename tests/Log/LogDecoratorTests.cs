/*
 * Tests three log decorators. Each wraps a RecordingLog that stores every line it receives as
 * "LEVEL message", and the tests compare those lines with what should have passed through. The
 * exception decorator should pass the first occurrence of an exception type and then only a count
 * line at every tenth repeat, returning false for swallowed calls. The single-log decorator should
 * reprint a repeated text after ReLogCount calls and count each level separately. The severity
 * decorator should lower errors only while lowering is enabled.
 */
using System;
using System.Collections.Generic;
using LumosLIB.Kernel.Log;
using Xunit;

namespace Kernel.Tests.Log
{
    public class LogDecoratorTests
    {
        /// <summary>Keeps each written line as "LEVEL message".</summary>
        private class RecordingLog : ILumosLog
        {
            /// <summary>
            /// Lines in the order the decorator forwarded them, which is what the assertions
            /// compare.
            /// </summary>
            public readonly List<string> Lines = new List<string>();
            public bool Enabled { get; set; } = true;
            public bool LocalOnly { get; set; }
            public bool IsDebugEnabled => true;
            public bool IsInfoEnabled => true;
            public bool IsWarnEnabled => true;
            public bool IsErrorEnabled => true;
            public bool IsFatalEnabled => true;
            /// <summary>
            /// Formats with string.Format, so arguments fill placeholders such as {0}; it returns
            /// true so the decorator sees a successful write.
            /// </summary>
            private bool Add(string level, string m, object[] p) { Lines.Add(level + " " + string.Format(m, p)); return true; }
            public bool Debug(string m, params object[] p) => Add("DEBUG", m, p);
            public bool Info(string m, params object[] p) => Add("INFO", m, p);
            public bool Warn(string m, params object[] p) => Add("WARN", m, p);
            public bool Error(string m, params object[] p) => Add("ERROR", m, p);
            public bool Fatal(string m, params object[] p) => Add("FATAL", m, p);
            /// <summary>
            /// The exception overloads drop the exception, so recorded lines show only level and
            /// message.
            /// </summary>
            public bool Debug(string m, Exception e, params object[] p) => Add("DEBUG", m, p);
            public bool Info(string m, Exception e, params object[] p) => Add("INFO", m, p);
            public bool Warn(string m, Exception e, params object[] p) => Add("WARN", m, p);
            public bool Error(string m, Exception e, params object[] p) => Add("ERROR", m, p);
            public bool Fatal(string m, Exception e, params object[] p) => Add("FATAL", m, p);
            /// <summary>
            /// ErrorOrDebug is recorded at DEBUG level in both overloads.
            /// </summary>
            public bool ErrorOrDebug(string m, params object[] p) => Add("DEBUG", m, p);
            public bool ErrorOrDebug(string m, Exception e, params object[] p) => Add("DEBUG", m, p);
        }

        [Fact]
        public void SingleExceptionLogsTheFirstAndEveryTenthRepeat()
        {
            var inner = new RecordingLog();
            var log = new SingleExceptionDecorator(inner);
            var results = new List<bool>();
            // Twenty errors with the same exception type and differing arguments.
            for (int i = 0; i < 20; i++)
                results.Add(log.Error("failed {0}", new InvalidOperationException("boom"), i));

            Assert.True(results[0]);
            // False means the decorator did not forward the call.
            Assert.False(results[1]);
            Assert.True(results[9]);
            Assert.True(results[19]);
            // Call 0 is logged with its message; calls 9 and 19 (the 10th and 20th occurrences)
            // are replaced by a count line naming the exception type; all others are dropped.
            Assert.Equal(new[] { "ERROR failed 0", "ERROR Exception InvalidOperationException occured 10 times.", "ERROR Exception InvalidOperationException occured 20 times." }, inner.Lines);
            // another exception is counted on its own
            Assert.True(log.Error("other", new ArgumentException("x")));
        }

        [Fact]
        public void SingleLogCountsEachTextPerLevel()
        {
            var inner = new RecordingLog();
            var log = new SingleLogDecorator(inner) { ReLogCount = 3, RePrint = true };
            // Each call has a different argument yet counts as a repeat, so the count follows the
            // text; calls 0 and 2 appear in the expected lines, calls 1 and 3 do not.
            for (int i = 0; i < 4; i++) log.Warn("same text {0}", i);
            // The same text at INFO has a count of its own, so it is written although WARN has
            // seen it four times.
            log.Info("same text {0}", 9);

            Assert.Equal(new[] { "WARN same text 0", "WARN same text 2", "INFO same text 9" }, inner.Lines);
        }

        [Fact]
        public void SeverityDecreaseLowersOnlyWhileDecreaseIsEnabled()
        {
            var inner = new RecordingLog();
            // DecreaseError and DecreaseTarget are set but DecreaseEnabled starts off, so the
            // first error keeps its level.
            var log = new SeverityDecreaseDecorator(inner) { DecreaseError = true, DecreaseTarget = ELogLevel.WARN };

            log.Error("not lowered");
            log.DecreaseEnabled = true;
            log.Error("lowered");
            // Only errors are lowered; a fatal entry keeps its level while lowering is enabled.
            log.Fatal("fatal stays");
            // A callback returning false wins over DecreaseEnabled being true, so the next error
            // stays at ERROR.
            log.DecreaseEnabledCallback = () => false;
            log.Error("callback turns it off");

            Assert.Equal(new[] { "ERROR not lowered", "WARN lowered", "FATAL fatal stays", "ERROR callback turns it off" }, inner.Lines);
        }
    }
}
