/*
 * Throttles repeated exception logs. Each call that carries an exception is counted under a key
 * built from the exception's full type name and its message. The first occurrence is forwarded in
 * full. After that, only every ReLogCount-th occurrence produces output: either the original entry
 * when RePrint is set, or a summary with the count. All other occurrences return false without
 * logging. Calls with a null exception, and the overloads without one, pass through uncounted.
 * Counts are held in a concurrent dictionary for the life of the instance and are never reset.
 */
using System;
using System.Collections.Concurrent;

namespace LumosLIB.Kernel.Log
{
    public class SingleExceptionDecorator : AbstractLogDecorator
    {
        /// <summary>
        /// Keyed by "FullTypeName#Message", with the value being the number of times that key has
        /// been seen. It gains one entry for each distinct exception type and message pair.
        /// </summary>
        private readonly ConcurrentDictionary<string, uint> exceptions = new ConcurrentDictionary<string, uint>();

        public SingleExceptionDecorator(ILumosLog logger) : base(logger)
        {
            // ReLogCount must stay above zero, because the modulo below divides by it from the
            // second occurrence onward.
            ReLogCount = 10;
        }

        public uint ReLogCount { get; set; }

        /// <summary>
        /// When false, each repeated occurrence that gets logged is shortened to a summary naming
        /// only the type and the count.
        /// </summary>
        public bool RePrint { get; set; }

        public override bool Debug(string message, Exception e, params object[] paras)
        {
            // A null exception falls back to the message-only overload, which this class leaves
            // unchanged, so nothing is counted.
            if (e == null)
            {
                return Debug(message, paras);
            }

            // Counting happens before the checks, so dropped calls still advance the count. With
            // ReLogCount 10, occurrences 1, 10 and 20 are logged, while 2 to 9 and 11 to 19 return
            // false.
            var count = CheckAndIncrement(e);
            if (count == 1)
            {
                return base.Debug(message, e, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Debug(message, e, paras);
                }

                // The summary uses the short type name and the count; the original message, its
                // parameters and the stack trace are left out.
                return base.Debug("Exception {0} occured {1} times.", e.GetType().Name, count);
            }

            return false;
        }

        public override bool Info(string message, Exception e, params object[] paras)
        {
            if (e == null)
            {
                return Info(message, paras);
            }

            // Same throttling as Debug, but at info level. The counter is shared across all
            // levels, because the key does not include the level.
            var count = CheckAndIncrement(e);
            if (count == 1)
            {
                return base.Info(message, e, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Info(message, e, paras);
                }
                return base.Info("Exception {0} occured {1} times.", e.GetType().Name, count);
            }

            return false;
        }

        public override bool Warn(string message, Exception e, params object[] paras)
        {
            if (e == null)
            {
                return Warn(message, paras);
            }

            var count = CheckAndIncrement(e);
            if (count == 1)
            {
                return base.Warn(message, e, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Warn(message, e, paras);
                }

                return base.Warn("Exception {0} occured {1} times.", e.GetType().Name, count);
            }

            return false;
        }

        public override bool Error(string message, Exception e, params object[] paras)
        {
            if (e == null)
            {
                return Error(message, paras);
            }

            // At error level, an exception already counted at debug level continues that count
            // rather than starting at 1.
            var count = CheckAndIncrement(e);
            if (count == 1)
            {
                return base.Error(message, e, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Error(message, e, paras);
                }

                return base.Error("Exception {0} occured {1} times.", e.GetType().Name, count);
            }

            return false;
        }

        public override bool Fatal(string message, Exception e, params object[] paras)
        {
            if (e == null)
            {
                return Fatal(message, paras);
            }

            var count = CheckAndIncrement(e);
            if (count == 1)
            {
                return base.Fatal(message, e, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Fatal(message, e, paras);
                }

                return base.Fatal("Exception {0} occured {1} times.", e.GetType().Name, count);
            }

            return false;
        }

        private uint CheckAndIncrement(Exception e)
        {
            string key = e.GetType().FullName + "#" + e.Message;
            // Returns the count after this call, which is 1 for a key seen for the first time. Two
            // exceptions of the same type with different messages are counted separately.
            return exceptions.AddOrUpdate(key, k => 1u, (k, b) => b + 1);
        }
    }
}
