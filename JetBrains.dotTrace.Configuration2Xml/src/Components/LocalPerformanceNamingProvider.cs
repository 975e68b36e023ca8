/*
 * Supplies a naming provider that rejects a null id with ArgumentNullException and returns null
 * for every other id, so it never yields a name.
 */
using System;
using JetBrains.Application;
using JetBrains.Profiler.Host;

namespace JetBrains.dotTrace.Configuration2Xml.Components
{
  [ShellComponent]
  public sealed class LocalPerformanceNamingProvider : INamingProvider
  {
    public string this[string id]
    {
      get
      {
        if (id == null) throw new ArgumentNullException("id");

        return null;
      }
    }
  }
}
