/*
 * Models a tree of dependencies. Each DependencyMetadata node holds its own DependencyObject
 * entries plus child nodes. Each DependencyObject keeps a list of candidate DependencySolution
 * values, with one of them chosen. DependencyTools prunes a tree in place against a set of allowed
 * IDs, removing objects that are not allowed and any child node left empty. The read-only views
 * wrap the live lists, so removals show up in them at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Misc;

namespace org.symefen.lumos.Kernel.Misc
{
    [Serializable]
    public class DependencyMetadata
    {
        public readonly string ID;
        public readonly string Type, Name, FQN;

        private readonly List<DependencyObject> dependencys = new List<DependencyObject>();
        private readonly List<DependencyMetadata> children = new List<DependencyMetadata>();

        public DependencyMetadata(string id, string type, string name, string fqn)
        {
            ID = id;
            Type = type;
            Name = name;
            FQN = fqn;
        } // >CTOR


        /// <summary>
        /// True only when the node has neither direct dependencies nor children.
        /// FilterDependencyObjects relies on this to drop children it has emptied.
        /// </summary>
        public bool Empty {
            get { return dependencys.Empty() && children.Empty(); }
        } // >FUNC


        #region manipulation
        public void AddDependency(DependencyObject o)
        {
            dependencys.Add(o);
        } // >FUNC
        public void RemoveDependency(DependencyObject o)
        {
            dependencys.Remove(o);
        } // >FUNC

        public void AddChild(DependencyMetadata m)
        {
            children.Add(m);
        } // >FUNC
        public void RemoveChild(DependencyMetadata m)
        {
            children.Remove(m);
        } // >FUNC
        #endregion

        public ReadOnlyCollection<DependencyObject> Dependencys { get { return dependencys.AsReadOnly();  } }
        /// <summary>
        /// Evaluated lazily, depth-first: this node's own dependencies come first, then each
        /// child's full set in child order.
        /// </summary>
        public IEnumerable<DependencyObject> AllDependencys {
            get { return Dependencys.Concat(Children.SelectMany((c) => c.AllDependencys)); }
        }
        public ReadOnlyCollection<DependencyMetadata> Children { get { return children.AsReadOnly();  } }

        public string ToString(Func<string, string> translator) {
            // A null translator becomes the identity, so the text is "Type: Name" unchanged.
            translator = translator ?? ((c) => c);
            return translator(Type) + ": " + Name;
        }
        public override string ToString()
        {
            return ToString(null);
        } // >FUNC
    } // >CLASS

    [Serializable]
    public class DependencyObject
    {
        public readonly string ID;
        public readonly string Type, Name, EngineID, FQN;

        bool changed = false;
        public bool Changed
        {
            get { return changed; }
            private set { changed = value; }
        } // >FUNC

        private DependencySolution solution;
        public DependencySolution Solution
        {
            get { return solution;  }
            // Changed is set only when a different solution replaces a non-null one, including a
            // reset to null. The first assignment from null is the initial choice and does not
            // count as a change.
            set
            {
                if(solution != value)
                {
                    if(solution != null)
                        Changed = true;
                    solution = value;
                } // >END IF
            } // >FUNC
        } // >FUNC

        readonly List<DependencySolution> possibleSolutions = new List<DependencySolution>();

        public DependencyObject(string id, string type, string name, string engineId, string fqn)
        {
            ID = id;
            Type = type;
            Name = name;
            EngineID = engineId;
            FQN = fqn;
        } // >CTOR

        public void AddPossibleSolution(DependencySolution s)
        {
            possibleSolutions.Add(s);
            // The first candidate added becomes the chosen solution, and because it replaces null
            // it leaves Changed false.
            if (Solution == null)
                Solution = s;
        } // >FUNC

        public ReadOnlyCollection<DependencySolution> PossibleSolutions { get { return possibleSolutions.AsReadOnly(); } }

        public override string ToString()
        {
            return ToString(null);
        } // >FUNC

        public string ToString(Func<string, string> translator) {
            translator = translator ?? ((c) => c);
            string output = translator(Type) + ": " + Name;
            if (Solution != null)
                output += " ["+Solution.ToString(translator)+"]";
            return output;
        } // >FUNC
    } // >CLASS

    public static class DependencyTools {

        public static void FilterDependencyObjects(DependencyMetadata meta, IEnumerable<string> allowedIDs)
        {
            // The IDs are copied into a hash set once, so every Contains check during the
            // recursion is a set lookup.
            FilterDependencyObjects(meta, allowedIDs.ToHashSet());
        } // >FUNC

        public static void FilterDependencyObjects(DependencyMetadata meta, HashSet<string> allowedIDs)
        {
            { // filter direct dependencies
                ReadOnlyCollection<DependencyObject> depList = meta.Dependencys;
                // The loop runs backwards because the view tracks the underlying list. Removing at
                // i shifts only items that were already visited.
                for (int i = depList.Count - 1; i >= 0; i--)
                    if (!allowedIDs.Contains(depList[i].ID))
                        meta.RemoveDependency(depList[i]);
            }
            { // recursively filter children dependencies
                ReadOnlyCollection<DependencyMetadata> metaList = meta.Children;
                for (int i = metaList.Count - 1; i >= 0; i--)
                {
                    // Each child is filtered before its emptiness is checked, so a child whose
                    // dependencies all fail is removed too. For example, with allowed {"a"}, a
                    // child holding only "b" is left empty and is dropped. The node passed in is
                    // never removed, even if it ends up empty.
                    FilterDependencyObjects(metaList[i], allowedIDs);
                    if (metaList[i].Empty)
                        meta.RemoveChild(metaList[i]);
                }
            } // >END
        } // >FUNC
    } // >CLASS

} // >NS
