/*
 * Lowers the severity of log calls before they reach the wrapped logger. When DecreaseEnabled is
 * true and the flag for the call's level is set, the message goes out at DecreaseTarget instead.
 * Only targets below the call's own level take effect; any other target leaves the message at its
 * original level. DecreaseEnabled asks a callback when one is set, so lowering can follow outside
 * state from call to call. Debug calls are not overridden and pass through unchanged.
 */
using System;

namespace LumosLIB.Kernel.Log
{
    public class SeverityDecreaseDecorator : AbstractLogDecorator
    {
        /// <summary>
        /// Read only while DecreaseEnabledCallback is null. The setter still stores a value when a
        /// callback is set, but the getter then ignores it.
        /// </summary>
        private bool _decreaseEnabled;

        public SeverityDecreaseDecorator(ILumosLog log) : base(log)
        {
        }

        public bool DecreaseEnabled
        {
            get
            {
                if (DecreaseEnabledCallback != null)
                {
                    return DecreaseEnabledCallback();
                }

                return _decreaseEnabled;
            }
            set
            {
                _decreaseEnabled = value;
            }
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits in the checks below, the callback runs only after the
        /// level flag (DecreaseInfo, DecreaseWarn and so on) is true. It runs again on each such
        /// call.
        /// </summary>
        public Func<bool> DecreaseEnabledCallback { get; set; }

        /// <summary>
        /// A target that is not below the call's level, such as WARN for a Warn call, leaves the
        /// message at its own level.
        /// </summary>
        public ELogLevel DecreaseTarget { get; set; }

        public bool DecreaseInfo { get; set; }

        public bool DecreaseWarn { get; set; }

        public bool DecreaseError { get; set; }

        public bool DecreaseFatal { get; set; }

        public override bool Info(string message, params object[] paras)
        {
            // Lowering happens only while DecreaseEnabled is on. Info can only drop to DEBUG.
            if (DecreaseInfo && DecreaseEnabled && DecreaseTarget == ELogLevel.DEBUG)
            {
                return base.Debug(message, paras);
            }
            return base.Info(message, paras);
        }

        /// <summary>
        /// Same rule as the overload above; the exception is passed on at the lowered level.
        /// </summary>
        public override bool Info(string message, Exception e, params object[] paras)
        {
            if (DecreaseInfo && DecreaseEnabled && DecreaseTarget == ELogLevel.DEBUG)
            {
                return base.Debug(message, e, paras);
            }
            return base.Info(message, e, paras);
        }

        /// <summary>
        /// Warn can drop to DEBUG or INFO. For example, with DecreaseWarn and DecreaseEnabled both
        /// true and a target of INFO, the message goes to base.Info. A target of ERROR lands on
        /// base.Warn.
        /// </summary>
        public override bool Warn(string message, params object[] paras)
        {
            if (DecreaseWarn && DecreaseEnabled)
            {
                switch (DecreaseTarget)
                {
                    case ELogLevel.DEBUG:
                        // The call goes to base, which forwards straight to the wrapped logger. A
                        // lowered message is therefore never lowered a second time by this class's
                        // own overrides.
                        return base.Debug(message, paras);
                    case ELogLevel.INFO:
                        return base.Info(message, paras);
                }
            }
            return base.Warn(message, paras);
        }

        public override bool Warn(string message, Exception e, params object[] paras)
        {
            if (DecreaseWarn && DecreaseEnabled)
            {
                switch (DecreaseTarget)
                {
                    case ELogLevel.DEBUG:
                        return base.Debug(message, e, paras);
                    case ELogLevel.INFO:
                        return base.Info(message, e, paras);
                }
            }
            return base.Warn(message, e, paras);
        }

        /// <summary>
        /// Error can drop to DEBUG, INFO or WARN. A WARN result is not lowered again by
        /// DecreaseWarn, because base.Warn skips this class's Warn override.
        /// </summary>
        public override bool Error(string message, params object[] paras)
        {
            if (DecreaseError && DecreaseEnabled)
            {
                switch (DecreaseTarget)
                {
                    case ELogLevel.DEBUG:
                        return base.Debug(message, paras);
                    case ELogLevel.INFO:
                        return base.Info(message, paras);
                    case ELogLevel.WARN:
                        return base.Warn(message, paras);
                }
            }
            // Reached when lowering is off or the target is not below ERROR.
            return base.Error(message, paras);
        }

        public override bool Error(string message, Exception e, params object[] paras)
        {
            if (DecreaseError && DecreaseEnabled)
            {
                switch (DecreaseTarget)
                {
                    case ELogLevel.DEBUG:
                        return base.Debug(message, e, paras);
                    case ELogLevel.INFO:
                        return base.Info(message, e, paras);
                    case ELogLevel.WARN:
                        return base.Warn(message, e, paras);
                }
            }
            return base.Error(message, e, paras);
        }

        /// <summary>
        /// Fatal can drop to any of DEBUG, INFO, WARN or ERROR. Any other target keeps it at fatal
        /// level.
        /// </summary>
        public override bool Fatal(string message, params object[] paras)
        {
            if (DecreaseFatal && DecreaseEnabled)
            {
                switch (DecreaseTarget)
                {
                    case ELogLevel.DEBUG:
                        return base.Debug(message, paras);
                    case ELogLevel.INFO:
                        return base.Info(message, paras);
                    case ELogLevel.WARN:
                        return base.Warn(message, paras);
                    case ELogLevel.ERROR:
                        return base.Error(message, paras);
                }
            }
            return base.Fatal(message, paras);
        }

        /// <summary>
        /// Mirrors the overload above, with the exception forwarded at the chosen level.
        /// </summary>
        public override bool Fatal(string message, Exception e, params object[] paras)
        {
            if (DecreaseFatal && DecreaseEnabled)
            {
                switch (DecreaseTarget)
                {
                    case ELogLevel.DEBUG:
                        return base.Debug(message, e, paras);
                    case ELogLevel.INFO:
                        return base.Info(message, e, paras);
                    case ELogLevel.WARN:
                        return base.Warn(message, e, paras);
                    case ELogLevel.ERROR:
                        return base.Error(message, e, paras);
                }
            }
            return base.Fatal(message, e, paras);
        }
    }
}
