/*
 * Answers behavior queries by string id. "Configuration.AcceptButtonText" gets the fixed caption
 * "Save", and the three flag ids all follow the internal-mode value. A null id throws, and any
 * other id yields null.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.Env;
using JetBrains.Application.Env.RunsProducts;
using JetBrains.Profiler.Host;

namespace JetBrains.dotTrace.Configuration2Xml.Components
{
  [ShellComponent]
  public sealed class LocalPerformanceBehaviorProvider : IBehaviorProvider
  {
    private readonly bool myIsInternalMode;

    public LocalPerformanceBehaviorProvider(ProductConfigurations productConfigurations)
    {
      // Internal mode is read once, at construction. The indexer returns this cached value, so a
      // later change is not seen.
      myIsInternalMode = productConfigurations.IsInternalMode();
    }

    public object this[string id]
    {
      get
      {
        if (id == null)
          throw new ArgumentOutOfRangeException("id");

        switch (id)
        {
          case "Configuration.AcceptButtonText":
            return "Save";
          case "Configuration.ShowCoverageInfo":
          case "Configuration.ShowMemoryInfo":
            return myIsInternalMode;
          case "Filters.ShowExcludeAttributes":
            return myIsInternalMode;
        }

        // Ids not matched by the switch end here. For example, "Configuration.Other" returns null
        // rather than throwing.
        return null;
      }
    }
  }
}
