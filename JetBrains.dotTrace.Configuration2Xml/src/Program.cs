/*
 * Main runs on an STA thread, passes the arguments and a new Configuration2XmlBuilder to
 * ProgramHelper, and returns its result as the process exit code.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DotTrace.ConsoleApplication;
using JetBrains.dotTrace.Configuration2Xml.Descriptors;

namespace JetBrains.dotTrace.Configuration2Xml
{
  internal static class Program
  {
    [STAThread]
    private static int Main([NotNull] string[] args)
    {
      return ProgramHelper.RunConsoleApplication(args, new Configuration2XmlBuilder());
    }
  }
}
