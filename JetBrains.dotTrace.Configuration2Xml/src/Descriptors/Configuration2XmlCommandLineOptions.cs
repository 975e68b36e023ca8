/*
 * Parses the tool's arguments once, in the constructor, into either a ConfigurationToXmlArgs or a
 * request to show help. The recognized switches are help (h, ? or help) and checkconfigonly.
 * Exactly one other argument must remain: the configuration file path. A parse error is kept as
 * error text and turns help on, so ConsoleArgs is null whenever DisplayHelpAndExit is true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using JetBrains.Common.Util.ndesk.options;
using JetBrains.DotTrace.ConsoleApplication;
using JetBrains.Profiler.Util;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors
{
  public class Configuration2XmlCommandLineOptions : IOptionParser
  {
    private static readonly string ExecutableName =
      Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);

    private readonly OptionSet myOptionSet;
    private readonly string myErrorText;
    private readonly IConsoleApplicationArgs myConsoleArgs;
    private bool myCheckConfig;

    public Configuration2XmlCommandLineOptions(IEnumerable<string> args)
    {
      // Handlers run only for switches that appear. A trailing minus, as in -checkconfigonly-,
      // passes null and leaves the flag false.
      myOptionSet =
        new OptionSet
          {
            {
              "h|?|help", "Display help", v => DisplayHelpAndExit = v != null
            },
            {
              "checkconfigonly", "", v => myCheckConfig = v != null
            }
          };
      try
      {
        var extra = myOptionSet.Parse(args);

        // Help takes precedence: the leftover arguments are not checked at all when help was asked
        // for.
        if (DisplayHelpAndExit)
        {
          myConsoleArgs = null;
          return;
        }
        // Zero leftover arguments, or two or more, throw here and become error text in the catch
        // below. For example, "a.xml b.xml" gives "Invalid command line options".
        if (extra.Count == 0)
          throw new ArgumentException("Specify profiler configuration file");
        if (extra.Count > 1)
          throw new ArgumentException("Invalid command line options");

        var pathToXml = FileSystemPathHelper.BuildAbsolutePathFromCommandLine(extra[0]);

        myConsoleArgs = new ConfigurationToXmlArgs(pathToXml, myCheckConfig);
      }
      catch (Exception ex)
      {
        // The message becomes the result of GetErrorText and help is forced on, so a failed parse
        // does not throw out of the constructor.
        myErrorText = ex.Message;
        myConsoleArgs = null;
        DisplayHelpAndExit = true;
      }
    }

    public void PrintHelp(TextWriter writer)
    {
      writer.WriteLine();
      writer.WriteLine("Usage: {0} <config.xml>", ExecutableName);
      writer.WriteLine("\nIf the file exists, it is opened for editing, otherwise it is created for a new configuration.");
    }

    public bool DisplayHelpAndExit { get; private set; }

    public IConsoleApplicationArgs ConsoleArgs { get { return myConsoleArgs; } }

    public string GetErrorText()
    {
      return myErrorText;
    }
  }
}
