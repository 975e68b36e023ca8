/*
 * Calls the installer's install and uninstall against the host that the IDE integration gives for
 * one service provider. After each step it prints the host's part catalogues and their assemblies.
 * Every print asks GetOrCreateHost for the host of that same provider. The last install runs
 * inside ReentrancyGuard.Current.ExecuteOrQueue, and the catalogues are printed both inside the
 * action and after it.
 */
using System;
using System.Linq;
using JetBrains.Profiler.RsPlugin.Installer;
using JetBrains.Threading;
using JetBrains.VsIntegration.Application;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Examples
{
  /// <summary>
  /// The IDE package's part for the plug-in installer: install two of this project's assemblies,
  /// uninstall one, uninstall one never installed, then install from inside a guarded action.
  /// </summary>
  internal static class InstallerExample
  {
    public static void Run()
    {
      var serviceProvider = new ExampleServiceProvider();
      // Each assembly is reached through one of its types, so all three are loaded before the
      // first install.
      var lexicon = typeof(dotMemory.Analytics.Lexicon.LexiconPlugin).Assembly;
      var hostController = typeof(JetBrains.Profiler.RsPluginBase.ProfilerTaskRunnerHostControllerBase).Assembly;
      var clientController = typeof(JetBrains.Profiler.RsPluginBase.ClientController.TaskRunnerClientControllerBase).Assembly;

      Installer.Install(lexicon, serviceProvider);
      Installer.Install(hostController, serviceProvider);
      Print("installed two", serviceProvider);
      Installer.Uninstall(lexicon, serviceProvider);
      Print("uninstalled one", serviceProvider);
      // The client controller assembly was not installed before this point, which shows what
      // uninstalling an absent assembly does to the catalogues.
      Installer.Uninstall(clientController, serviceProvider);
      Print("uninstalled one never installed", serviceProvider);
      // The guard either runs the action at once or queues it. The print after the call shows
      // which: the catalogues there either include the client controller assembly or do not yet.
      ReentrancyGuard.Current.ExecuteOrQueue("guarded action", () =>
      {
        Installer.Install(clientController, serviceProvider);
        Print("installed inside a guarded action, before it ends", serviceProvider);
      });
      Print("after the guarded action", serviceProvider);
    }

    private static void Print(string step, IServiceProvider serviceProvider)
    {
      var catalogueSet = JetVisualStudioHost.GetOrCreateHost(serviceProvider).Environment.FullPartCatalogSet;
      Console.WriteLine("-- {0}: {1} catalogue(s)", step, catalogueSet.Count);
      // SelectMany flattens the assemblies of all catalogues into one sequence, so the count line
      // is followed by every assembly.
      foreach (var assembly in catalogueSet.SelectMany(catalogue => catalogue.GetAssemblies()))
        Console.WriteLine("   " + assembly);
    }

    private class ExampleServiceProvider : IServiceProvider
    {
      public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
      {
        ppvObject = IntPtr.Zero;
        return -2147467262; // E_NOINTERFACE: this provider serves nothing
      }
    }
  }
}
