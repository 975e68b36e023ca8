// Stand-in for the IDE integration host and its parts system (JetBrains.VsIntegration.Application,
// JetBrains.Application.Parts, .Env, JetBrains.Metadata.Reader.API): one host per service provider,
// whose environment holds the full set of parts catalogues; a catalogue reads its files' assembly
// identities from their metadata without loading them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application.Env;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Metadata.Reader.API;
using JetBrains.Util;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace JetBrains.VsIntegration.Application
{
  public class JetVisualStudioHost
  {
    private static readonly Dictionary<IServiceProvider, JetVisualStudioHost> ourHosts =
      new Dictionary<IServiceProvider, JetVisualStudioHost>();

    private readonly JetEnvironment myEnvironment = new JetEnvironment();

    public JetEnvironment Environment { get { return myEnvironment; } }

    public static JetVisualStudioHost GetOrCreateHost(IServiceProvider serviceProvider)
    {
      lock (ourHosts)
      {
        JetVisualStudioHost host;
        if (!ourHosts.TryGetValue(serviceProvider, out host))
          ourHosts.Add(serviceProvider, host = new JetVisualStudioHost());
        return host;
      }
    }
  }
}

namespace JetBrains.Application.Env
{
  public class JetEnvironment
  {
    private readonly List<IPartsCatalogue> myFullPartCatalogSet = new List<IPartsCatalogue>();

    public ICollection<IPartsCatalogue> FullPartCatalogSet { get { return myFullPartCatalogSet; } }
  }
}

namespace JetBrains.Application.Parts
{
  public interface IPartsCatalogue
  {
    IList<AssemblyNameInfo> GetAssemblies();
  }

  /// <summary>
  /// An assembly's identity as its metadata gives it; equal for the same file read twice.
  /// </summary>
  public sealed class AssemblyNameInfo : IEquatable<AssemblyNameInfo>
  {
    public AssemblyNameInfo(FileSystemPath location)
    {
      Location = location;
      FullName = AssemblyName.GetAssemblyName(location.FullPath).FullName;
    }

    public FileSystemPath Location { get; private set; }
    public string FullName { get; private set; }

    public bool Equals(AssemblyNameInfo other)
    {
      return other != null && FullName == other.FullName && Location.FullPath == other.Location.FullPath;
    }

    public override bool Equals(object obj) { return Equals(obj as AssemblyNameInfo); }
    public override int GetHashCode() { return FullName.GetHashCode(); }
    public override string ToString() { return FullName; }
  }

  public class FlyweightPartFactory
  {
  }

  public class MetadataPartsCatalogue : IPartsCatalogue
  {
    private readonly IList<AssemblyNameInfo> myAssemblies;

    public MetadataPartsCatalogue(IList<FileSystemPath> files, FlyweightPartFactory partFactory,
      Func<Lifetime, IAssemblyResolver> resolverFactory)
    {
      myAssemblies = files.Select(file => new AssemblyNameInfo(file)).ToList();
    }

    public IList<AssemblyNameInfo> GetAssemblies() { return myAssemblies; }
  }
}

namespace JetBrains.Metadata.Reader.API
{
  public interface IAssemblyResolver
  {
  }

  public class DefaultAssemblyResolver : IAssemblyResolver
  {
    public DefaultAssemblyResolver(FileSystemPath[] folders)
    {
    }
  }
}
