/*
 * Base for input sinks that checks and stores an ID, display name and category, and derives a
 * path-like FQN from the ID. DisplayName and Category go through overridable hooks, and a non-null
 * hook result takes the place of the constructor value. Subclasses supply value updates, the IO
 * type and Min/Max. The Disposed event fires after the base disposal hook has run.
 */
using System;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Input.v2
{
    public abstract class AbstractInputSink : LumosRemoteObject, IInputSink
    {
        private readonly string _id;
        private readonly string _displayName;
        private readonly ParameterCategory _category;


        public abstract bool UpdateValue(object newValue);


        #region DefaultImpl


        /// <summary>
        /// An empty id is rejected with ArgumentNullException, not only a null one. A display name
        /// made only of whitespace is rejected too.
        /// </summary>
        protected AbstractInputSink(string id, string displayName, ParameterCategory category)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException("id");
            if (string.IsNullOrWhiteSpace(displayName)) throw new ArgumentException("displayName");
            if (category == null) throw new ArgumentNullException("category");

            _id = id;
            _displayName = displayName;
            _category = category;
        }

        ~AbstractInputSink()
        {
            Dispose(false);
        }

        public string ID
        {
            get { return _id; }
        }

        public string FQN
        {
            // For ID "dimmer" this yields "/Sink/dimmer".
            get { return "/Sink/" + ID; }
        }

        public string DisplayName
        {
            get { return DisplayNameHook() ?? _displayName; }
        }

        protected virtual string DisplayNameHook()
        {
            return null;
        }

        public ParameterCategory Category
        {
            get { return CategoryHook() ?? _category; }
        }

        protected virtual ParameterCategory CategoryHook()
        {
            return null;
        }


        public virtual EFeedbackType ProvidesFeedback
        {
            get { return EFeedbackType.None; }
        }

        public abstract EWellKnownInputType AutoGraphIOType { get; }

        public virtual EWellKnownInputType[] AdditionallySupportedIOTypes
        {
            // A new empty array is built on each read, so no two callers share one array.
            get { return new EWellKnownInputType[0]; }
        }


        public abstract object Min { get; }

        public abstract object Max { get; }


        public event PropertyChangedEvent PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null) handler(this, args);
        }


        public event EventHandler Disposed;


        /// <summary>
        /// Tries a bool conversion first, then a double compared against 1, so 0.5 gives false and
        /// 1 or 2 gives true. Null means neither conversion worked.
        /// </summary>
        protected static bool? ConvertToBoolResult(object o)
        {
            bool result;

            if (LumosTools.TryConvertToBool(o, out result))
                return result;

            double resdouble;
            if (LumosTools.TryConvertToDouble(o, out resdouble))
                return resdouble >= 1;

            return null;
        }


        protected override void DisposeHook(bool disposing)
        {
            base.DisposeHook(disposing);

            var handler = Disposed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion
    }
}
