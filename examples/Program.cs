using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
  /// <summary>
  /// Does a host's or caller's part for the code that a host loads or that is a library.
  /// Usage: Examples.exe lexicon|testrunner|installer
  /// </summary>
  public static class Program
  {
    public static int Main(string[] args)
    {
      switch (args.Length == 1 ? args[0] : "")
      {
        case "lexicon":
          Lexicon();
          return 0;
        case "testrunner":
          TestRunnerExample.Run();
          return 0;
        case "installer":
          InstallerExample.Run();
          return 0;
        default:
          Console.Error.WriteLine("Usage: Examples.exe lexicon|testrunner|installer");
          return 2;
      }
    }

    // The statistics host's part: load the plug-in, list its lexicon, build and split one key.
    private static void Lexicon()
    {
      var assembly = Assembly.Load("dotMemory.Analytics.Lexicon");
      var type = assembly.GetTypes().Single(t => t.IsSubclassOf(typeof(BLL.Interface.Lexic.LexiconPluginBase)));
      var plugin = (BLL.Interface.Lexic.LexiconPluginBase) Activator.CreateInstance(type);
      foreach (var group in plugin.GetMetricGroups())
        Console.WriteLine("group  {0} = {1}", group.Code, group.Name);
      foreach (var metric in plugin.GetMetrics())
        Console.WriteLine("metric {0} = {1}", metric.Code, metric.Name);
      var groups = plugin.GetMetricGroups().Take(2).ToArray();
      var key = string.Join(plugin.KeyValuePairSeparator,
        groups.Select((g, i) => g.Code + plugin.KeyValueSeparator + (5 - 3 * i)));
      Console.WriteLine("key    " + key);
      foreach (var pair in key.Split(new[] {plugin.KeyValuePairSeparator}, StringSplitOptions.None))
      {
        var parts = pair.Split(new[] {plugin.KeyValueSeparator}, StringSplitOptions.None);
        Console.WriteLine("pair   {0} -> {1}", parts[0], parts[1]);
      }
    }
  }
}
