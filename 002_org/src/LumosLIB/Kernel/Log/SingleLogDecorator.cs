/*
 * Throttles repeated log messages. Each call is counted under a key made of a level name and the
 * unformatted message template. The same text at info and at warn level is therefore counted
 * separately, while calls that differ only in their parameters share one count. The first
 * occurrence is forwarded. After that, only every ReLogCount-th occurrence produces output: either
 * the original call when RePrint is set, or a summary built from the template's first ten
 * characters and the count. Other calls return false. All ten log methods are overridden, and the
 * overloads with and without an exception share one counter per level. Counts are never reset.
 */
using System;
using System.Collections.Concurrent;

namespace LumosLIB.Kernel.Log
{
    public class SingleLogDecorator : AbstractLogDecorator
    {
        /// <summary>
        /// Keys have the form "level#message", and all levels share this one dictionary. It grows
        /// by one entry for each distinct template and level pair.
        /// </summary>
        private readonly ConcurrentDictionary<string, uint> _messages = new ConcurrentDictionary<string, uint>();

        public SingleLogDecorator(ILumosLog log) : base(log)
        {
            // ReLogCount must stay above zero, because the modulo in every log method divides by
            // it once a key has been seen before.
            ReLogCount = 10;
        }

        public uint ReLogCount { get; set; }

        /// <summary>
        /// When true, each repeated occurrence that gets logged is a full repeat of the call with
        /// that call's own parameters.
        /// </summary>
        public bool RePrint { get; set; }

        public override bool Debug(string message, params object[] paras)
        {
            // For example, with ReLogCount 3, calls 1, 3, 6 and 9 produce output, and calls 2, 4,
            // 5, 7 and 8 return false.
            var count = CheckAndIncrement(message, "debug");
            if (count == 1)
            {
                return base.Debug(message, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Debug(message, paras);
                }

                // The summary is sent through base, so it is not counted itself. Only the
                // shortened template and the count appear; the parameters do not.
                return base.Debug("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        public override bool Info(string message, params object[] paras)
        {
            // Uses the "info" key, so a template already seen at debug level starts again at 1
            // here.
            var count = CheckAndIncrement(message, "info");
            if (count == 1)
            {
                return base.Info(message, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Info(message, paras);
                }

                return base.Info("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        public override bool Warn(string message, params object[] paras)
        {
            var count = CheckAndIncrement(message, "warn");
            if (count == 1)
            {
                return base.Warn(message, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Warn(message, paras);
                }

                return base.Warn("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        public override bool Error(string message, params object[] paras)
        {
            // Error messages are throttled the same way, so a recurring error shows up only on its
            // first and every ReLogCount-th occurrence.
            var count = CheckAndIncrement(message, "error");
            if (count == 1)
            {
                return base.Error(message, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Error(message, paras);
                }

                return base.Error("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        public override bool Fatal(string message, params object[] paras)
        {
            // Fatal calls are throttled as well; the second identical fatal message returns false
            // unless ReLogCount is 1 or 2.
            var count = CheckAndIncrement(message, "fatal");
            if (count == 1)
            {
                return base.Fatal(message, paras);
            }

            if ((count % ReLogCount) == 0)
            {
                if (RePrint)
                {
                    return base.Fatal(message, paras);
                }

                return base.Fatal("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        public override bool Debug(string message, Exception e, params object[] paras)
        {
            // Shares the "debug" key with the plain Debug overload. The exception is not part of
            // the key, so different exceptions under one template count together.
            var count = CheckAndIncrement(message, "debug");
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

                // The summary drops the exception, so its stack trace appears only on the first
                // occurrence, or on later ones when RePrint is set.
                return base.Debug("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        public override bool Info(string message, Exception e, params object[] paras)
        {
            var count = CheckAndIncrement(message, "info");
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

                return base.Info("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        public override bool Warn(string message, Exception e, params object[] paras)
        {
            var count = CheckAndIncrement(message, "warn");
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

                return base.Warn("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        /// <summary>
        /// Same pattern for errors that come with an exception; the counter is shared with the
        /// Error overload that has no exception.
        /// </summary>
        public override bool Error(string message, Exception e, params object[] paras)
        {
            var count = CheckAndIncrement(message, "error");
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

                return base.Error("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        public override bool Fatal(string message, Exception e, params object[] paras)
        {
            var count = CheckAndIncrement(message, "fatal");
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

                return base.Fatal("Message {0}... occured {1} times.", Shorten(message), count);
            }

            return false;
        }

        /// <summary>
        /// Cuts the template to its first ten characters. For example, "Connection lost" becomes
        /// "Connection". Null and strings of ten characters or fewer are returned unchanged.
        /// </summary>
        private static string Shorten(string message)
        {
            return message != null && message.Length > 10 ? message.Substring(0, 10) : message;
        }

        private uint CheckAndIncrement(string message, string type)
        {
            // String concatenation treats a null message as empty, so null and "" share the key
            // "level#".
            string key = type + "#" + message;
            return _messages.AddOrUpdate(key, k => 1, (k, v) => v + 1);
        }
    }
}
