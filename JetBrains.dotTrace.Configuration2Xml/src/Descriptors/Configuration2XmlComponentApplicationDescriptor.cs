/*
 * Decorates an application descriptor with three lists of short assembly names: platform, profiler
 * and custom. The ComponentApplicationDescriptor base class reads these through its protected
 * overrides. Each getter builds a new array on every read, so callers cannot alter a shared list.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Profiler.Host;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors
{
  internal sealed class Configuration2XmlComponentApplicationDescriptor : ComponentApplicationDescriptor
  {
    public Configuration2XmlComponentApplicationDescriptor(
      [NotNull] IApplicationDescriptor applicationDescriptor)
      : base(applicationDescriptor)
    {
    }

    protected override IEnumerable<string> PlatformAssemblyNames
    {
      get
      {
        return new[]
               {
                 "Shell", "UI"
               };
      }
    }
    protected override IEnumerable<string> ProfilerAssemblyNames
    {
      get
      {
        // Lists seven profiler names, including both the local and the remote socket hosts. A name
        // left out of this array is not reported to the base class.
        return new[]
               {
                 "Host", 
                 "Host.Standard", 
                 "Host.Professional", 
                 "Host.Socket.Local", 
                 "Host.Socket.Remote", 
                 "Host.RemoteToolsFramework", 
                 "Configurator"
               };
      }
    }

    protected override IEnumerable<string> CustomAssemblyNames
    {
      get
      {
        return new[]
               {
                 "Configuration2Xml",
               };
      }
    }
  }
}
