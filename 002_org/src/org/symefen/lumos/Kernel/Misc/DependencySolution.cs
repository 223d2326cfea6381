using System;

namespace org.symefen.lumos.Kernel.Misc
{
    /// <summary>
    /// One way to satisfy a DependencyObject; printed like the dependency objects, "Type: Name".
    /// </summary>
    [Serializable]
    public class DependencySolution
    {
        public readonly string Type, Name;

        public DependencySolution(string type, string name)
        {
            Type = type;
            Name = name;
        } // >CTOR

        public string ToString(Func<string, string> translator) {
            // A null translator leaves type names unchanged.
            translator = translator ?? ((c) => c);
            return translator(Type) + ": " + Name;
        } // >FUNC

        public override string ToString()
        {
            return ToString(null);
        } // >FUNC
    } // >CLASS
} // >NS
