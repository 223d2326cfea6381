/*
 * Extension that intersects the non-hidden parameters of every configurable, matching with
 * Contains so the parameters' own equality decides; an empty input gives an empty sequence.
 */
using LumosLIB.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LumosLIB.GUI.Facade
{
  public static class ConfigurableTools
  {
    static public IEnumerable<GenericParameter> ParametersMerged(this IEnumerable<IConfigurable> configurables)
    {
      List<IConfigurable> cfgs = configurables.ToList();
      if (cfgs.Count > 0)
      {
        List<GenericParameter> ret = cfgs[0].ConfigParameters.Where(c => !c.IsHidden).ToList();
        // Stops early once the intersection is already empty.
        for (int i = 1; i < cfgs.Count && ret.Count > 0; i++)
        {
          List<GenericParameter> visible = cfgs[i].ConfigParameters.Where(c => !c.IsHidden).ToList();
          ret.RemoveAll(c => !visible.Contains(c));
        }
        // Non-multiselectable parameters are dropped only when two or more configurables are
        // merged; a single one keeps all its visible parameters.
        if (cfgs.Count > 1)
          ret.RemoveAll(c => !c.IsMultiselectable);
        return ret;
      }
      return Enumerable.Empty<GenericParameter>();
    }
  }
}
