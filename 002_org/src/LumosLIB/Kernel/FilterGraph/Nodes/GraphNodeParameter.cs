/*
 * Graph node parameter built on the generic parameter base; the shorter constructors fall back to
 * DEFAULT options and then to no enum values.
 */
using System;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
    public class GraphNodeParameter : GenericParameter
    {
        public GraphNodeParameter(String name, Type paraType)
            : this(name, paraType, EGenericParameterOptions.DEFAULT)
        { }

        public GraphNodeParameter(String name, Type paraType, EGenericParameterOptions options)
            : this(name, paraType, options, null)
        { }

        /// <summary>
        /// All arguments pass to the base constructor unchanged.
        /// </summary>
        public GraphNodeParameter(string name, Type paraType, EGenericParameterOptions options, object[] enumValues)
            : base(name, paraType, options, enumValues)
        { }
    }



}
