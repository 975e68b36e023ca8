/*
 * Tests the plug-in installer against the IDE host. It checks that installing an assembly adds its
 * catalogue to the host of a service provider and that uninstalling removes only an assembly that
 * was installed. It also checks that an install made inside a guarded action only takes effect
 * once that action ends. The host map is static and keyed by provider object, so each test
 * instance gets a fresh host from its own new ServiceProvider.
 */
using System;
using System.Linq;
using System.Reflection;
using JetBrains.Profiler.RsPlugin.Installer;
using JetBrains.Threading;
using JetBrains.VsIntegration.Application;
using Xunit;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Tests
{
  public class InstallerTests
  {
    private readonly IServiceProvider myServiceProvider = new ServiceProvider();
    private readonly Assembly myPlugin = typeof(dotMemory.Analytics.Lexicon.LexiconPlugin).Assembly;
    private readonly Assembly myOther = typeof(Installer).Assembly;

    [Fact]
    public void InstallAddsTheAssemblysCatalogueToTheHost()
    {
      Installer.Install(myPlugin, myServiceProvider);
      var host = JetVisualStudioHost.GetOrCreateHost(myServiceProvider);
      Assert.Same(host, JetVisualStudioHost.GetOrCreateHost(myServiceProvider));
      Assert.Equal(new[] {myPlugin.GetName().FullName}, AssemblyNames());
    }

    [Fact]
    public void UninstallRemovesOnlyAnInstalledAssembly()
    {
      Installer.Install(myPlugin, myServiceProvider);
      Installer.Uninstall(myOther, myServiceProvider);
      Assert.Equal(new[] {myPlugin.GetName().FullName}, AssemblyNames());
      Installer.Uninstall(myPlugin, myServiceProvider);
      Assert.Empty(AssemblyNames());
    }

    [Fact]
    public void InstallInsideAGuardedActionRunsAfterIt()
    {
      ReentrancyGuard.Current.ExecuteOrQueue("outer", () =>
      {
        Installer.Install(myPlugin, myServiceProvider);
        // Inside the outer guarded action the install is queued, so no catalogue is visible yet;
        // after ExecuteOrQueue returns exactly one is.
        Assert.Empty(AssemblyNames());
      });
      Assert.Single(AssemblyNames());
    }

    private string[] AssemblyNames()
    {
      // Flattens every catalogue of the host into assembly full names, in catalogue order.
      return JetVisualStudioHost.GetOrCreateHost(myServiceProvider).Environment.FullPartCatalogSet
        .SelectMany(catalogue => catalogue.GetAssemblies()).Select(assembly => assembly.FullName).ToArray();
    }

    private class ServiceProvider : IServiceProvider
    {
      /// <summary>
      /// Answers every query with a zero pointer and a nonzero code; the tests need only a distinct
      /// provider object.
      /// </summary>
      public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
      {
        ppvObject = IntPtr.Zero;
        return -2147467262;
      }
    }
  }
}
