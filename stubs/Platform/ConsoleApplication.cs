// Stand-in for the profiler's console application framework (JetBrains.DotTrace.ConsoleApplication):
// parses the command line through the builder's option parser, then runs the process host, which
// composes the tool's shell components and runs the dispatcher's queue until shutdown.
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Env;
using JetBrains.Application.Env.Components;
using JetBrains.Application.Env.RunsProducts;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Profiler.Configurator;
using JetBrains.Profiler.Host;
using JetBrains.Threading;
using JetBrains.UI.Updates;

namespace JetBrains.DotTrace.ConsoleApplication
{
  public interface IConsoleApplicationArgs
  {
  }

  public interface IConsoleApplication
  {
    void SetExitCode(int exitCode);
  }

  public interface IOptionParser
  {
    bool DisplayHelpAndExit { get; }
    IConsoleApplicationArgs ConsoleArgs { get; }
    string GetErrorText();
    void PrintHelp(TextWriter writer);
  }

  public interface IConsoleApplicationBuilder
  {
    string BuildWelcomeString();
    IApplicationDescriptor BuildApplicationDescriptor();
    IJetHost BuildApplicationHost(Lifetime lifetime, IApplicationDescriptor applicationDescriptor,
      IConsoleApplicationArgs commandLine, IConsoleApplication consoleApplication);
    IOptionParser BuildApplicationOptionParser(IEnumerable<string> args);
  }

  public static class ProgramHelper
  {
    /// <summary>
    /// Returns the exit code: 1 after a command line error, else what the application set (0 by
    /// default).
    /// </summary>
    public static int RunConsoleApplication(string[] args, IConsoleApplicationBuilder builder)
    {
      Console.WriteLine(builder.BuildWelcomeString());
      var parser = builder.BuildApplicationOptionParser(args);
      if (parser.DisplayHelpAndExit)
      {
        var errorText = parser.GetErrorText();
        if (errorText != null)
          Console.WriteLine(errorText);
        parser.PrintHelp(Console.Out);
        return errorText == null ? 0 : 1;
      }

      var application = new ConsoleApplication();
      var definition = Lifetimes.Define(null);
      try
      {
        builder.BuildApplicationHost(definition.Lifetime, builder.BuildApplicationDescriptor(), parser.ConsoleArgs,
          application).Run();
      }
      finally
      {
        definition.Terminate();
      }
      return application.ExitCode;
    }

    private sealed class ConsoleApplication : IConsoleApplication
    {
      public int ExitCode { get; private set; }

      public void SetExitCode(int exitCode)
      {
        ExitCode = exitCode;
      }
    }
  }

  public class ConsoleApplicationProcessHost : IJetHost
  {
    private readonly Lifetime myLifetime;
    private readonly ComponentApplicationDescriptor myDescriptor;
    private readonly string myConfiguration;
    private readonly IConsoleApplicationArgs myCommandLine;
    private readonly IConsoleApplication myConsoleApplication;

    public ConsoleApplicationProcessHost(Lifetime lifetime, IApplicationDescriptor descriptor, string configuration,
      IConsoleApplicationArgs commandLine, IConsoleApplication consoleApplication)
    {
      myLifetime = lifetime;
      myDescriptor = (ComponentApplicationDescriptor) descriptor;
      myConfiguration = configuration;
      myCommandLine = commandLine;
      myConsoleApplication = consoleApplication;
    }

    public void Run()
    {
      var dispatcher = new JetDispatcher();
      var hostManager = HostManager.CreateDefault();
      ShellComposition.Compose(ShellComposition.ComponentTypes(myDescriptor.ComponentAssemblies, myConfiguration),
        myLifetime, dispatcher, myCommandLine, myConsoleApplication, myDescriptor, hostManager,
        new ConsoleConfigurator(hostManager), new ProductConfigurations(false), new ProductSettingsLocation(),
        new UpdatesLocalInfoManager(), new SettingsStore(), new WebProxySettingsReader());
      dispatcher.Run();
    }

    private sealed class SettingsStore : ISettingsStore
    {
    }
  }
}
