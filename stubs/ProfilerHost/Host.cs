// Stand-in for the profiler host and its configurator (JetBrains.Profiler.Host, .Host.Configuration,
// .Configurator): the application types the host knows, a configuration that reads and writes
// itself as XML, and a configurator that asks on the console in place of its dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Host.Configuration;
using JetBrains.Util;

namespace JetBrains.Profiler.Host
{
  public enum ProfileMode
  {
    Performance
  }

  /// <summary>
  /// An application type that can be profiled.
  /// </summary>
  public class ProfileGroup
  {
    private readonly string myName;

    public ProfileGroup(string name)
    {
      myName = name;
    }

    public string Name { get { return myName; } }
  }

  public interface IHostManager
  {
    IList<ProfileGroup> Groups { get; }
  }

  public class HostManager : IHostManager
  {
    private readonly IList<ProfileGroup> myGroups;

    public HostManager(params ProfileGroup[] groups)
    {
      myGroups = groups;
    }

    public IList<ProfileGroup> Groups { get { return myGroups; } }

    /// <summary>
    /// The application types of the host on this machine.
    /// </summary>
    public static HostManager CreateDefault()
    {
      return new HostManager(new ProfileGroup("Standalone application"), new ProfileGroup(".NET process"),
        new ProfileGroup("Windows service"), new ProfileGroup("IIS web application"));
    }
  }

  public interface INamingProvider
  {
    string this[string id] { get; }
  }

  public interface IBehaviorProvider
  {
    object this[string id] { get; }
  }
}

namespace JetBrains.Profiler.Host.Configuration
{
  /// <summary>
  /// An application type, the executable to profile and its arguments.
  /// </summary>
  public class ProfileConfiguration
  {
    public ProfileGroup Group { get; set; }
    public string Executable { get; set; }
    public string Arguments { get; set; }

    public void WriteToXml(XmlElement element)
    {
      var document = element.OwnerDocument;
      foreach (var field in new[] {Tuple.Create("ApplicationType", Group.Name), Tuple.Create("Executable", Executable),
                                   Tuple.Create("Arguments", Arguments)})
        element.AppendChild(document.CreateElement(field.Item1)).InnerText = field.Item2 ?? "";
    }

    /// <summary>
    /// Throws when a field is missing or the application type is unknown to the host.
    /// </summary>
    public void ReadFromXml(IHostManager hostManager, XmlElement element)
    {
      var typeName = ReadField(element, "ApplicationType");
      Group = hostManager.Groups.FirstOrDefault(group => group.Name == typeName);
      if (Group == null)
        throw new XmlException("Unknown application type: " + typeName);
      Executable = ReadField(element, "Executable");
      Arguments = ReadField(element, "Arguments");
    }

    private static string ReadField(XmlElement element, string name)
    {
      var field = element.SelectSingleElement(name);
      if (field == null)
        throw new XmlException("The configuration has no " + name);
      return field.InnerText;
    }
  }
}

namespace JetBrains.Profiler.Configurator
{
  public interface IConfigurator
  {
    ProfileGroup SelectApplicationType(IEnumerable<ProfileMode> modes, INamingProvider namingProvider);
    ProfileConfiguration NewConfiguration(ProfileGroup group, INamingProvider namingProvider, IBehaviorProvider behaviorProvider);
    ProfileConfiguration EditConfiguration(ProfileConfiguration configuration, INamingProvider namingProvider,
      IBehaviorProvider behaviorProvider);
  }

  /// <summary>
  /// Asks on the console in place of the dialogs. An empty or unknown choice, a "no" or the end of
  /// input cancels, giving null.
  /// </summary>
  public class ConsoleConfigurator : IConfigurator
  {
    private readonly IHostManager myHostManager;

    public ConsoleConfigurator(IHostManager hostManager)
    {
      myHostManager = hostManager;
    }

    public ProfileGroup SelectApplicationType(IEnumerable<ProfileMode> modes, INamingProvider namingProvider)
    {
      var groups = myHostManager.Groups;
      for (var i = 0; i < groups.Count; i++)
        Console.WriteLine("  {0}. {1}", i + 1, namingProvider["ApplicationType." + groups[i].Name] ?? groups[i].Name);
      Console.Write("{0}: ", namingProvider["Configurator.SelectApplicationType"] ?? "Choose an application type");
      int choice;
      return int.TryParse(Console.ReadLine(), out choice) && choice >= 1 && choice <= groups.Count
               ? groups[choice - 1]
               : null;
    }

    public ProfileConfiguration NewConfiguration(ProfileGroup group, INamingProvider namingProvider,
      IBehaviorProvider behaviorProvider)
    {
      return Fill(new ProfileConfiguration {Group = group}, namingProvider, behaviorProvider);
    }

    public ProfileConfiguration EditConfiguration(ProfileConfiguration configuration, INamingProvider namingProvider,
      IBehaviorProvider behaviorProvider)
    {
      var copy = new ProfileConfiguration
                 {
                   Group = configuration.Group,
                   Executable = configuration.Executable,
                   Arguments = configuration.Arguments
                 };
      return Fill(copy, namingProvider, behaviorProvider);
    }

    private static ProfileConfiguration Fill(ProfileConfiguration configuration, INamingProvider namingProvider,
      IBehaviorProvider behaviorProvider)
    {
      Console.WriteLine("{0}: {1}", namingProvider["Configuration.ApplicationType"] ?? "Application type",
        namingProvider["ApplicationType." + configuration.Group.Name] ?? configuration.Group.Name);
      var executable = Ask(namingProvider["Configuration.Executable"] ?? "Executable", configuration.Executable);
      var arguments = executable == null ? null : Ask(namingProvider["Configuration.Arguments"] ?? "Arguments",
        configuration.Arguments);
      if (arguments == null)
        return null;
      Console.Write("{0} the configuration? [y/n]: ", behaviorProvider["Configuration.AcceptButtonText"] ?? "Accept");
      var answer = (Console.ReadLine() ?? "").Trim().ToLowerInvariant();
      if (answer != "y" && answer != "yes")
        return null;
      configuration.Executable = executable;
      configuration.Arguments = arguments;
      return configuration;
    }

    /// <summary>
    /// An empty answer keeps the current value, if there is one; the end of input gives null.
    /// </summary>
    private static string Ask(string question, string current)
    {
      Console.Write(current == null ? "{0}: " : "{0} [{1}]: ", question, current);
      var answer = Console.ReadLine();
      return answer == "" && current != null ? current : answer;
    }
  }
}
