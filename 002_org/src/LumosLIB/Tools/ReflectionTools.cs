/*
 * Reflection helpers for Type, Assembly and object instances. The type-relationship checks build
 * on each other. inherritsType asks isClassOrSubclass and then implementsInterface.
 * isClassOrSubclass walks the base classes through getInheritances to match open generic
 * definitions. hasPublicConstructorWithTypes uses inherritsType to compare argument types with
 * parameter types. Both public getAssemblyBuildTime overloads end in a private stream reader that
 * scans the file header for a timestamp. GetMemberValue and SetMemberValue find a named instance
 * property or field through GetMemberInfo.
 */
namespace LumosLIB.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Reflection;

    public static class ReflectionTools
    {
        #region Common Type Methods

		public static bool implementsInterface<T>(this Type checkType)
		{
            // Shorthand for the Type overload, e.g.
            // typeof(List<int>).implementsInterface<IList<int>>() is true.
            return implementsInterface(checkType, typeof(T));
		}

        public static bool implementsInterface(this Type checkType, Type interfaceType)
        {
            if (checkType == null) throw new ArgumentNullException("checkType", "Argument checkType can't be null!");
            if (interfaceType == null) throw new ArgumentNullException("interfaceType", "Argument interfaceType can't be null!");
            // A class, struct or null-free non-interface type here gives false rather than an
            // exception, so callers can pass any type.
            if (!interfaceType.IsInterface) return false;     // non interface can't be implemented...

            if (checkType == interfaceType) return true;      // same type, obviously same type implements...
            if (interfaceType.IsAssignableFrom(checkType)) return true;
            // An open generic interface such as IList<> is matched against the generic definitions
            // of checkType and the interfaces it implements, since IsAssignableFrom is false for
            // open definitions.
            if (interfaceType.IsGenericTypeDefinition)
            {
                // The checked type itself is added so that an open interface definition is also
                // found when checkType is a closed form of it. For example, List<int> yields
                // IList<int> among its interfaces, whose definition IList<> matches.
                IEnumerable<Type> implements = from c in checkType.GetInterfaces().Append(checkType) where c.IsGenericType select c.GetGenericTypeDefinition();
                if (implements.Contains(interfaceType)) return true;
            }

            return false;
        }
        public static bool isClassOrSubclass<T>(this Type checkType)
        {
            return isClassOrSubclass(checkType, typeof(T));
        }

        public static bool isClassOrSubclass(this Type checkType, Type classType)
        {
            if (checkType == null) throw new ArgumentNullException("checkType", "Argument checkType can't be null!");
            if (classType == null) throw new ArgumentNullException("classType", "Argument interfaceType can't be null!");
            // Interfaces fall out here and give false; inherritsType then tries them through
            // implementsInterface.
            if (!classType.IsClass && !classType.IsValueType) return false;     // only classes or value types can be inherited...

            if (checkType == classType) return true;              // same type, return true
            // IsSubclassOf is false for the type itself, which is why the equality check comes
            // first.
            if (checkType.IsSubclassOf(classType)) return true;

            if (classType.IsGenericTypeDefinition)
            {
                // Example: for class MyList : List<int>, getInheritances(true) yields MyList,
                // List<int> and object. Only List<int> is generic, and its definition List<>
                // equals the open classType, so the result is true.
                IEnumerable<Type> baseClasses = from c in checkType.getInheritances(true) where c.IsGenericType select c.GetGenericTypeDefinition();
                if (baseClasses.Contains(classType)) return true;
            }

            return false;
        }

        public static bool inherritsType<T>(this Type checkType)
        {
            return inherritsType(checkType, typeof(T));
        }

        public static bool inherritsType(this Type checkType, Type inherritType)
        {
            if (checkType == null) throw new ArgumentNullException("checkType", "Argument checkType can't be null!");
            if (inherritType == null) throw new ArgumentNullException("inherritType", "Argument interfaceType can't be null!");

            // Class and base-class relations are tried before interfaces; either one is enough for
            // true.
            if (checkType.isClassOrSubclass(inherritType)) return true;
            if (checkType.implementsInterface(inherritType)) return true;

            return false;
        }

        public static IEnumerable<Type> getAllTypesImplementing<T>()
        {
            Type type = typeof(T);
            HashSet<Type> types = new HashSet<Type>();
            // Only assemblies already loaded into the current AppDomain are searched, so types in
            // assemblies not yet loaded are not found.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // An assembly whose GetTypes throws, for example on a type-load failure, is
                // skipped as a whole and adds nothing. The HashSet keeps each type once.
                try
				{
                    types.AddRange(from c in a.GetTypes()
					               where c.inherritsType(type)
					               select c);
				}
				catch
				{ }
            }

            return types;
        }

        /// <summary>
        /// Function that returns all base classes of a specified type starting with it's direct inheritance
        /// </summary>
        public static IEnumerable<Type> getInheritances(this Type baseType, bool includeSelf)
        {
            if (baseType == null) throw new ArgumentNullException("baseType", "Argument baseType can't be null!");
            // The sequence is lazy, so the null check above only runs when enumeration starts.
            // Order is the type itself (if requested), then its direct base, up to object.
            if (includeSelf) yield return baseType;

            // The loop ends when BaseType is null, which happens after object and right away for
            // interfaces.
            for (Type tmp = baseType.BaseType; tmp != null; tmp = tmp.BaseType)
                yield return tmp;
        }

        public static object[] getEnumAttributes<T>(T value) where T : struct
        {
            Type enumType = typeof(T);
            if (!enumType.IsEnum)
                throw new ArgumentException("Argument enumType must be an Enum Type!", "enumType");

            // Enum members are public static fields, while the underlying value field is an
            // instance field, so only the named values are visited.
            foreach (FieldInfo fi in enumType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField))
            {
                // get the value of all "static" fields in the enum type...
                object val = fi.GetValue(null);

                // enum values are static and seen as values of the enum itself, so check where they are equal...
                if (object.Equals(val, value))
                    return fi.GetCustomAttributes(true);
            }

            // A value with no named member, such as a combination of flags, ends here and gives
            // null, not an empty array.
            return null;    // unknown value, return null...
        }

        public static bool hasEmptyPublicConstructor(this Type baseType, bool acceptOptionalParameters = false)
        {
            if (baseType == null) throw new ArgumentNullException("baseType", "Argument baseType can't be null!");

            foreach (ConstructorInfo ctor in from d in baseType.GetConstructors() where d.IsPublic select d)
            {
                ParameterInfo[] p = ctor.GetParameters();
                // With acceptOptionalParameters, a constructor like (int x = 0) also counts as
                // callable without arguments. A parameterless constructor always counts.
                if (p.Length == 0 || (acceptOptionalParameters && p.All(c => c.IsOptional)))
                    return true;
            }

            return false;
        }

        public static bool hasEmptyConstructor(this Type baseType, bool acceptOptionalParameters = false)
        {
            if (baseType == null) throw new ArgumentNullException("baseType", "Argument baseType can't be null!");

            // enumarte all constructors of the specified type and return true if any can be called without parameters...
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (ConstructorInfo ctor in baseType.GetConstructors(flags))
            {
                ParameterInfo[] p = ctor.GetParameters();
                if (p.Length == 0 || (acceptOptionalParameters && p.All(c => c.IsOptional)))
                    return true;
            }

            return false;
        }

        public static bool hasPublicConstructorWithTypes(this Type baseType, params Type[] types)
        {
            return hasPublicConstructorWithTypes(baseType, false, types);
        }

        public static bool hasPublicConstructorWithTypes(this Type baseType, bool acceptOptionalParameters, params Type[] types)
        {
            if (baseType == null) throw new ArgumentNullException("baseType", "Argument baseType can't be null!");

            // An empty type list means a parameterless (or all-optional) public constructor is
            // wanted, so the work is delegated.
            if (types.Empty()) return hasEmptyPublicConstructor(baseType, acceptOptionalParameters);
            if (types.Any(c => c == null)) throw new ArgumentException("Argument types contains null values.", "types");

            foreach (ConstructorInfo ctor in from d in baseType.GetConstructors() where d.IsPublic select d)
            {
                ParameterInfo[] p = ctor.GetParameters();
                // A longer parameter list can only match when optional parameters are accepted.
                // Such a constructor is then checked for defaults on every parameter after the
                // given types.
                bool optionalParamsValid = acceptOptionalParameters && p.Length > types.Length;

                if (p.Length == types.Length || optionalParamsValid)
                {
                    bool valid = true;
                    if (optionalParamsValid)        // must all optional parameters be optional?
                        valid &= p.Skip(types.Length).All(c => c.IsOptional);

                    // Types are matched by position, and each given type must derive from or
                    // implement the parameter type. Example: types {string} against ctor (object
                    // o, int n = 5) with acceptOptionalParameters true: the tail n is optional and
                    // string is a subclass of object, so the result is true. With the flag false,
                    // the lengths 2 and 1 differ and the constructor is skipped.
                    for (int i = 0; i < types.Length && valid; i++)         // check if types match
                        valid &= types[i].inherritsType(p[i].ParameterType);

                    if (valid) return true;
                }
            }

            return false;
        }

        public static bool hasAttributeAttached<T>(this Type checkType) where T : Attribute
        {
            return hasAttributeAttached<T>(checkType, false);
        }

        public static bool hasAttributeAttached<T>(this Type checkType, bool single) where T : Attribute
        {
            if (checkType == null) throw new ArgumentNullException("checkType");

            // inherit is false, so only attributes declared directly on checkType count, not those
            // on its base classes.
            object[] attribs = checkType.GetCustomAttributes(typeof(T), false);
            if (attribs != null)
            {       // if attribute gets returned, the type "has" the attribute
                // single asks for exactly one instance, which only differs from the default for
                // attributes that allow multiple use.
                if (single) return attribs.OfType<T>().Exactly(1);
                return attribs.OfType<T>().NotEmpty();
            }

            return false;
        }

        public static T getAttribute<T>(this Type checkType) where T : Attribute
        {
            // Gives null when the type has no such attribute declared directly on it.
            return checkType.getAttributes<T>().FirstOrDefault();
        }

        public static IEnumerable<T> getAttributes<T>(this Type checkType) where T : Attribute
        {
            if (checkType == null) throw new ArgumentNullException("checkType");

            object[] attribs = checkType.GetCustomAttributes(typeof(T), false);
            return attribs.NullToEmpty().OfType<T>();
        }

        #endregion
        /// <summary>
        /// Retrieves the location of the assembly with any URI data stripped off.
        /// </summary>
        public static string GetFileLocation(this Assembly a)
        {
            if (a == null) throw new ArgumentNullException("a");
            try
            {
                // Location is empty for assemblies loaded from bytes, so CodeBase is tried next. A
                // CodeBase URI is only turned into a path when it is a file URI.
                if (!string.IsNullOrEmpty(a.Location))
                    return a.Location;

                if (string.IsNullOrEmpty(a.CodeBase)) return null;
                Uri uri = new Uri(a.CodeBase);
                if (!uri.IsFile) return null;
                return uri.LocalPath;
            }
            catch (NotSupportedException)
            {
                // shadow copied??? (e.g. via LinqPad)...
                return null;
            }
        }

        public static Nullable<DateTime> getAssemblyBuildTime(Assembly a)
        {
            if (a == null) throw new ArgumentNullException("a");

            var file = GetFileLocation(a);
            // A null location from GetFileLocation also ends here, since File.Exists gives false
            // for null.
            if (!File.Exists(file)) return null;

            // The opened stream is handed over and closed by the private overload's using block.
            return getAssemblyBuildTime(File.OpenRead(file));
        }

        public static Nullable<DateTime> getAssemblyBuildTime(byte[] raw)
        {
            if (raw == null) throw new ArgumentNullException("raw");

            // The bytes are passed to the stream overload through ToMS, so both public overloads
            // share one parser.
            return getAssemblyBuildTime(raw.ToMS());
        }

        /// <summary>
        /// Tries to find out the build time of the specified assembly
        /// </summary>
        /// <returns>Method only reads the assembly, does not lock the file...</returns>
        private static Nullable<DateTime> getAssemblyBuildTime(Stream s)
        {
            if (s == null) throw new ArgumentNullException("s");

            bool found = false;
            int i = 0;
            // The using block disposes s, so the caller's stream is always closed after this call,
            // whether or not a time is found.
            using (s)
            {
                if (!s.CanRead) return null;
                // Only the first 2048 bytes are searched for the marker; a marker placed later
                // gives null.
                while (s.Position < s.Length && s.Position < 2048 && !found)
                {
                    int read = s.ReadByte();
                    // ReadByte only returns -1 at end of stream, so this guards against an early
                    // end.
                    if (read < 0 || read > 255) return null;

                    i <<= 8;    // shift left one byte
                    i |= read;
                    // i always holds the last four bytes read, oldest in the top byte, because
                    // each shift drops the oldest byte. Example: reading 50 45 00 00 in that order
                    // leaves i == 0x50450000.
                    if (i == 0x50450000) found = true;
                }
                // At least 21 bytes must follow the marker, enough for the skipped bytes and the
                // four timestamp bytes.
                if (s.Length > s.Position + 20 & found)
                {
                    byte[] buf = new byte[4];
                    if (s.CanSeek)
                        s.Position += 4;        // hop over virtual size
                    else
                    {   // if not styream is not seekable, just ignore data...
                        s.ReadByte();
                        s.ReadByte();
                        s.ReadByte();
                        s.ReadByte();
                    }

                    // read timedate stamp value (32 bit little endian)...
                    s.Read(buf, 0, buf.Length);
                    // Example: buf {0x10, 0x20, 0x30, 0x40} gives b = 0x40302010. b is unsigned so
                    // that values above int.MaxValue stay positive seconds.
                    uint b = (uint)buf[3] << 24 | (uint)buf[2] << 16 | (uint)buf[1] << 8 | (uint)buf[0];

                    // The stamp counts seconds from the Unix epoch, so the result is a UTC
                    // DateTime.
                    var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    dt = dt.AddSeconds(b);

                    return dt;
                }
            }

            return null;
        }

        #region Common Attribute Types

        #region String Constant

        /// <summary>
        /// Holds one named value as returned by the constant readers below. ToString renders it as
        /// Name=Value, and a null Value as Name=null.
        /// </summary>
        public class NameValuePair<TValue>
        {
            public string Name;
            public TValue Value;

            public NameValuePair(string name, TValue value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return string.Format("{0}={1}", Name, Value != null ? Value.ToString() : "null");
            }
        }

        public static IEnumerable<NameValuePair<string>> getStringConstants(this Type type)
        {
            if (type == null) throw new ArgumentNullException("value", "Argument type can't be null!");

            // GetFields() returns public fields only. IsLiteral picks const strings and excludes
            // static readonly ones, which getStringStaticReadonlys covers. The query is lazy and
            // reads the values again on each enumeration.
            return (from i in type.GetFields()
                    where i.FieldType == typeof(string) && i.IsStatic && i.IsLiteral
                    select new NameValuePair<string>(i.Name, (string)i.GetValue(null)));
        }

        public static IEnumerable<NameValuePair<string>> getStringStaticReadonlys(this Type type)
        {
            if (type == null) throw new ArgumentNullException("value", "Argument type can't be null!");

            // IsInitOnly picks static readonly fields. Reading them with GetValue(null) runs the
            // type's static initialisation first if it has not run yet.
            return (from i in type.GetFields()
                    where i.FieldType == typeof(string) && i.IsStatic && i.IsInitOnly
                    select new NameValuePair<string>(i.Name, (string)i.GetValue(null)));
        }

        #endregion

        #endregion

        public static object GetMemberValue(this object obj, string memberName)
        {
            // obj must not be null, since GetMemberInfo reads its runtime type. A property is
            // preferred over a field with the same name.
            MemberInfo mi = GetMemberInfo(obj, memberName);
            if (mi == null) throw new Exception("memberName");

            PropertyInfo pi = mi as PropertyInfo;
            if (pi != null)
                return pi.GetValue(obj, null);

            FieldInfo fi = mi as FieldInfo;
            if (fi != null)
                return fi.GetValue(obj);

            throw new Exception();
        }

        public static object SetMemberValue(this object obj, string memberName, object newValue)
        {
            MemberInfo mi = GetMemberInfo(obj, memberName);
            if (mi == null) throw new Exception("memberName");

            // The old value is read before the write so it can be returned; this repeats the
            // member lookup through GetMemberValue.
            object oldValue = GetMemberValue(obj, memberName);
            PropertyInfo pi = mi as PropertyInfo;
            FieldInfo fi = mi as FieldInfo;
            if (pi != null)
                pi.SetValue(obj, newValue, null);
            else if (fi != null)
                fi.SetValue(obj, newValue);
            else
                throw new Exception();

            return oldValue;
        }

        private static MemberInfo GetMemberInfo(object obj, string memberName)
        {
            List<PropertyInfo> pis = new List<PropertyInfo>();
            // Both public and non-public instance properties are found by name. The list holds at
            // most one entry, and an empty list after filtering out null means no property
            // matched.
            pis.Add(obj.GetType().GetProperty(memberName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy));
            pis = pis.Where(i => i != null).ToList();
            if (pis.Count > 0) return pis[0];

            List<FieldInfo> fis = new List<FieldInfo>();
            // Public and non-public instance fields are found by name.
            fis.Add(obj.GetType().GetField(memberName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy));
            fis = fis.Where(i => i != null).ToList();
            // null here tells both callers that neither a property nor a field with that name
            // exists.
            if (fis.Count > 0) return fis[0];

            return null;
        }
    }
}
