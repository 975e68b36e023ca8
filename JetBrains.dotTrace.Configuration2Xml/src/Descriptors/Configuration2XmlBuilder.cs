/*
 * Builds what the console application runner asks for: a welcome banner, the application
 * descriptor, a process host and the command-line parser. Each Build method creates a new object
 * on every call. The host is tied to the given lifetime, arguments and console application, and to
 * the configuration name held in AssemblyConfiguration.
 */
using System.Collections.Generic;
using System.Reflection;
using JetBrains.Application;
using JetBrains.Application.Env;
using JetBrains.DataFlow;
using JetBrains.DotTrace.ConsoleApplication;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors
{
  internal class Configuration2XmlBuilder : IConsoleApplicationBuilder
  {
    private const string WelcomeString = "Configuration2Xml v{0} Copyright (C) 2011-2012 Sample Vendor s.r.o.";
    private const string AssemblyConfiguration = "Configuration2XmlApplication";

    public string BuildWelcomeString()
    {
      return string.Format(WelcomeString, Assembly.GetEntryAssembly().GetName().Version.ToString(2));
    }

    public IApplicationDescriptor BuildApplicationDescriptor()
    {
      // Wraps the plain descriptor in the component descriptor, which adds the platform, profiler
      // and custom assembly name lists it declares.
      return new Configuration2XmlComponentApplicationDescriptor(new Configuration2XmlApplicationDescriptor());
    }

    public IJetHost BuildApplicationHost(
      Lifetime lifetime, 
      IApplicationDescriptor applicationDescriptor, 
      IConsoleApplicationArgs commandLine, 
      IConsoleApplication consoleApplication)
    {
      return new ConsoleApplicationProcessHost(lifetime, applicationDescriptor, AssemblyConfiguration, commandLine,
                                               consoleApplication);
    }

    public IOptionParser BuildApplicationOptionParser(IEnumerable<string> args)
    {
      return new Configuration2XmlCommandLineOptions(args);
    }
  }
}
