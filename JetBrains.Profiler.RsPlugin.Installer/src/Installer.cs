/*
 * Registers a plugin assembly's parts catalogue in the Visual Studio host's full catalogue set,
 * and removes it again. Both paths go through ReentrancyGuard.ExecuteOrQueue, so the work may run
 * later rather than during the call. Each path builds a fresh metadata catalogue from the
 * assembly's file location.
 */
using System.Linq;
using System.Reflection;
using JetBrains.Application.Env;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Metadata.Reader.API;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.VsIntegration.Application;
using Microsoft.VisualStudio.OLE.Interop;
using System.Collections.Generic;

namespace JetBrains.Profiler.RsPlugin.Installer
{
  public static class Installer
  {
    public static void Install(Assembly pluginAssembly, IServiceProvider serviceProvider)
    {
      ReentrancyGuard.Current.ExecuteOrQueue(@"Register RsPlugin assembly in full parts catalogue set", () =>
      {
        var host = JetVisualStudioHost.GetOrCreateHost(serviceProvider);
        host.Environment.FullPartCatalogSet.Add(ConvertAssemblyToPartsCatalogue(pluginAssembly));
      });
    }

    public static void Uninstall(Assembly pluginAssembly, IServiceProvider serviceProvider)
    {
      ReentrancyGuard.Current.ExecuteOrQueue(@"Unregister RsPlugin assembly in full parts catalogue set", () =>
      {
        var host = JetVisualStudioHost.GetOrCreateHost(serviceProvider);
        var partsCatalogue = ConvertAssemblyToPartsCatalogue(pluginAssembly);
        var targetCatalogueSetAssemblies = partsCatalogue.GetAssemblies();
        // The new catalogue is not the object that Install added, so the registered one is found
        // by comparing assembly lists in order. Only the first match is removed, and nothing
        // happens if none matches.
        var existingPartsCatalogue = host.Environment.FullPartCatalogSet.FirstOrDefault(x =>
          x.GetAssemblies().SequenceEqual(targetCatalogueSetAssemblies));
        if (existingPartsCatalogue != null)
        {
          host.Environment.FullPartCatalogSet.Remove(existingPartsCatalogue);
        }
      });
    }

    private static IPartsCatalogue ConvertAssemblyToPartsCatalogue(Assembly assembly)
    {
      IList<FileSystemPath> sourceFiles = new List<FileSystemPath> {new FileSystemPath(assembly.Location)};
      return new MetadataPartsCatalogue(sourceFiles, new FlyweightPartFactory(), CreateAssemblyResolver);
    }

    private static IAssemblyResolver CreateAssemblyResolver(Lifetime lifetime)
    {
      // Dependencies resolve from the directory of the JetEnvironment assembly, not the plugin's
      // directory.
      var assemblyEnvPath = typeof(JetEnvironment).Assembly.GetPath().Directory;
      return new DefaultAssemblyResolver(new[] {assemblyEnvPath});
    }
  }
}
