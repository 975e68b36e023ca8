/*
 * Holds the parsed command-line result for the console application: the absolute path of the
 * configuration XML and whether only a check of it is wanted. Both values are set once in the
 * constructor and exposed read-only.
 */
using JetBrains.DotTrace.ConsoleApplication;
using JetBrains.Util;

namespace JetBrains.dotTrace.Configuration2Xml
{
  public class ConfigurationToXmlArgs : IConsoleApplicationArgs
  {
    private readonly FileSystemPath myPathToXml;
    private readonly bool myCheckConfigOnly;

    public ConfigurationToXmlArgs(
      FileSystemPath pathToXml,
      bool checkConfigOnly)
    {
      myPathToXml = pathToXml;
      myCheckConfigOnly = checkConfigOnly;
    }

    public FileSystemPath PathToXml { get { return myPathToXml; } }

    public bool CheckConfigOnly { get { return myCheckConfigOnly; } }
  }
}
