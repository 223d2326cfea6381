/*
 * Base for input sources that checks and stores an ID, display name and category and keeps the
 * last produced value. Setting CurrentValue stores the value. When the value differs and
 * AutofireChangedEvent is on (the constructor turns it on), the setter raises ValueProduced
 * through OnValueProduced. Subclasses that switch autofire off, or that need to tag a session,
 * call OnValueProduced themselves. Handler exceptions are logged there rather than passed back to
 * the code that produced the value.
 */
using System;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Input.v2
{
    public abstract class AbstractInputSource : LumosRemoteObject, IInputSource
    {
        #region Logging

        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(AbstractInputSource));

        #endregion


        private readonly string _id;
        private readonly string _displayName;
        private readonly ParameterCategory _category;

        /// <summary>
        /// Starts null, so the first non-null value assigned counts as a change and fires the
        /// event.
        /// </summary>
        private object _currentValue = null;


        protected AbstractInputSource(string id, string displayName, ParameterCategory category)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException("id");
            if (string.IsNullOrWhiteSpace(displayName)) throw new ArgumentException("displayName");
            if (category == null) throw new ArgumentNullException("category");

            _id = id;
            _displayName = displayName;
            _category = category;

            AutofireChangedEvent = true;
        }

        public string ID
        {
            get { return _id; }
        }

        public string FQN
        {
            // For ID "fader1" this yields "/Source/fader1".
            get { return "/Source/" + ID; }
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


        public virtual EFeedbackType RecievesFeedback
        {
            get { return EFeedbackType.None; }
        }

        public event EventHandler<ValueProducedEventArgs> ValueProduced;

        protected bool AutofireChangedEvent { get; set; }

        public virtual object CurrentValue
        {
            get { return _currentValue; }
            protected set
            {
                // object.Equals treats two nulls as equal and compares boxed values by value, so
                // setting 5 while 5 is held stores nothing and fires nothing.
                if (!Equals(_currentValue, value))
                {
                    _currentValue = value;
                    // With autofire off the new value is still stored, and only the event is held
                    // back.
                    if (AutofireChangedEvent) OnValueProduced(value);
                }
            }
        }

        protected virtual void OnValueProduced(object value, string sourceSession = null)
        {
            var handler = ValueProduced;
            // If one subscriber throws, later subscribers in the same invocation list are not
            // reached, and the exception is only logged.
            try
            {
                if (handler != null) handler(this, new ValueProducedEventArgs(this, value, sourceSession));
            }
            catch (Exception e)
            {
                log.Error("Error when invoking OnValueProduced: {0}", e, e.Message);
            }
        }


        public event PropertyChangedEvent PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, args);
        }


        public abstract EWellKnownInputType AutoGraphIOType { get; }

        public virtual EWellKnownInputType[] AdditionallySupportedIOTypes
        {
            get { return new EWellKnownInputType[0]; }
        }


        public abstract object Min { get; }

        public abstract object Max { get; }



        public override string ToString()
        {
            // Uses DisplayName, so a DisplayNameHook override shows here too.
            return "Source: " + DisplayName;
        }


        public event EventHandler Disposed;
        protected override void DisposeHook(bool disposing)
        {
            base.DisposeHook(disposing);

            var handler = Disposed;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
