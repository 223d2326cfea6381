/*
 * Immutable base for enumeration items: the constructor rejects a wheel or index below -1 and
 * stores four values that read-only properties expose. ID defaults to the caption and both image
 * members default to null, so subclasses override them to give an item another identity or an
 * image.
 */
using System;
using System.Drawing;

namespace org.symefen.lumos.Kernel.PropertyType
{
    [Serializable]
    public abstract class AbstractEnumItem:IEnumObject
    {
        private readonly string _caption;
        private readonly int _wheel;
        private readonly bool _open;
        private readonly int _index;

        protected AbstractEnumItem(string caption, int wheel, bool open, int index)
        {
            // -1 is the lowest accepted value for both wheel and index; -2 or less throws before
            // any field is set.
            if (wheel < -1)
                throw new ArgumentOutOfRangeException("wheel");
            if (index < -1)
                throw new ArgumentOutOfRangeException("index");
            _caption = caption;
            _wheel = wheel;
            _open = open;
            _index = index;
        }

        public string Caption
        {
            get { return _caption;}
        }

        public bool IsOpen
        {
            get { return _open; }
        }

        /// <summary>
        /// Unlike the other stored values, Wheel is readable only by subclasses.
        /// </summary>
        protected int Wheel
        {
            get { return _wheel; }
        }

        public virtual string ID
        {
            get { return Caption; }
        }

        public int Index
        {
            get { return _index; }
        }

        public virtual string ImageFile { get { return null; } }

        public virtual Color? ImageColor { get {return null;} }
    }
}
