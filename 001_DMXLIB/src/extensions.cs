/*
 * Lazily wraps each item in an ObjectContainer with its ToString text; a null item throws during
 * enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DMXLIB
{
    public static class Extensions
    {
        public static IEnumerable<ObjectContainer> ToObjectContainer(this IEnumerable<Object> e)
        {
            return from i in e
                   select new ObjectContainer(i.ToString(), i);
        }
    }
}
