/*
 * Models a category as a singly linked chain in which each node may hold one SubCategory.
 * GetHierarchy walks from this node down, and ToHierarchicalString joins the names with a
 * delimiter. Equals compares IDs along the whole chain, while EqualsFlat and GetHashCode use this
 * node's ID only. Combine appends one chain to the tail of another, by default working on a deep
 * copy of the first.
 */
using System;
using System.Collections.Generic;

namespace LumosLIB.Kernel
{
    [Serializable]
    public class ParameterCategory
    {
        public readonly string ID;
        public readonly string Name;
        private ParameterCategory _subCategory;
        private bool _expanded = true;

        public ParameterCategory(string id, string name)
        {
            ID = id;
            Name = name;
        }

        public ParameterCategory(string name)
            : this(name, name)
        {
        }

        public ParameterCategory(string id, string name, ParameterCategory subCategory)
            : this(id, name)
        {
            SubCategory = subCategory;
        }

        public ParameterCategory(string name, ParameterCategory subCategory)
            : this(name, name, subCategory)
        {
        }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

        public ParameterCategory SubCategory
        {
            get { return _subCategory; }
            private set { _subCategory = value; }
        }

        public IEnumerable<ParameterCategory> GetHierarchy()
        {
            yield return this;
            if (SubCategory != null)
            {
                foreach (var category in SubCategory.GetHierarchy())
                    yield return category;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public string ToHierarchicalString(string delimiter)
        {
            if (SubCategory == null)
                return ToString();
            // For A with sub B with sub C and delimiter "/", this yields "A/B/C", built from names
            // rather than IDs.
            return string.Format("{0}{1}{2}", ToString(), delimiter, SubCategory.ToHierarchicalString(delimiter));
        }

        public override bool Equals(object obj)
        {
            if (obj is ParameterCategory)
            {
                var b = (ParameterCategory)obj;
                // Equals on SubCategory recurses, so two chains are equal only if their IDs match
                // at every level and both chains end at the same depth.
                return EqualsFlat(b) && Equals(SubCategory, b.SubCategory);
            }
            return false;
        }

        public bool EqualsFlat(ParameterCategory c)
        {
            if (c == null) return false;
            return Equals(ID, c.ID);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// Deep copy of the whole chain; Expanded is not copied, so every clone starts expanded.
        /// </summary>
        public ParameterCategory Clone()
        {
            if (SubCategory == null)
                return new ParameterCategory(ID, Name);
            return new ParameterCategory(ID, Name, SubCategory.Clone());
        }

        public static ParameterCategory Combine(ParameterCategory c, ParameterCategory d, bool cloneC = true)
        {
            // If either argument is null, the other is returned as it is, without cloning.
            if (c == null)
                return d;
            if (d == null)
                return c;

            // With cloneC false, d is attached to the tail of c itself, which changes c for
            // everyone holding it; d is attached, not copied, in both cases.
            ParameterCategory res = cloneC ? c.Clone() : c;
            var cSubC = res;
            while (cSubC.SubCategory != null)
                cSubC = cSubC.SubCategory;
            cSubC.SubCategory = d;

            return res;
        }
    }
}
