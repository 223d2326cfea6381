/*
 * Serializable, mutable holder for one bound value and an OnlyFader flag, both unset by default.
 */
using System;
using org.symefen.lumos.Kernel.PropertyValue.Propertybag;

namespace org.symefen.lumos.Kernel.PropertyValue.Attachable
{
    [Serializable]
    public class AttachableBound
    {
        public object Bound = null;
        public bool OnlyFader = false;
    }
}
