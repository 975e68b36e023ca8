/*
 * Tests the Configuration2Xml console tool in two ways: end to end, by starting its built
 * executable under mono with scripted standard input, and in process, through its launching
 * services and behavior provider. xUnit builds a new instance for each test case, so each one gets
 * its own empty temp folder, which Dispose deletes. Run starts the tool in that folder, so
 * relative file names such as "new.xml" are created there. It feeds the answers, closes input and
 * returns the exit code with all standard output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Application.Env.RunsProducts;
using JetBrains.dotTrace.Configuration2Xml.Components;
using JetBrains.Profiler.Configurator;
using JetBrains.Profiler.Host;
using JetBrains.Util;
using Xunit;

namespace Tests
{
  public class Configuration2XmlTests : IDisposable
  {
    /// <summary>
    /// A stored Windows service configuration with executable /bin/svc and arguments -a, used as an
    /// existing file by the edit and check tests.
    /// </summary>
    private const string ServiceConfiguration =
      "<root><ApplicationType>Windows service</ApplicationType><Executable>/bin/svc</Executable><Arguments>-a</Arguments></root>";

    private readonly string myFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    public void Dispose()
    {
      Directory.Delete(myFolder, true);
    }

    [Fact]
    public void NewWritesTheConfigurationAndCancelWritesNothing()
    {
      var path = Path.Combine(myFolder, "new.xml");
      // The answers are the menu choice, executable, arguments and the save confirmation;
      // answering "n" still exits with 0 but writes no file.
      Assert.Equal(0, Run("1\n/bin/app\n-v\nn\n", "new.xml").Item1);
      Assert.False(File.Exists(path));

      // Choice 2 is stored as the ".NET process" application type, and the saved document carries
      // two comments at its top level.
      Assert.Equal(0, Run("2\n/bin/app\n-v\ny\n", "new.xml").Item1);
      var document = XDocument.Load(path);
      Assert.Equal(2, document.Nodes().OfType<XComment>().Count());
      Assert.Equal(".NET process", document.Root.Element("ApplicationType").Value);
      Assert.Equal("/bin/app", document.Root.Element("Executable").Value);
    }

    [Fact]
    public void EditSavesTheChangesAndCancelKeepsTheFile()
    {
      var path = Path.Combine(myFolder, "edit.xml");
      File.WriteAllText(path, ServiceConfiguration);
      // For an existing file no type is asked: the empty first answer keeps the executable, "-b"
      // replaces the arguments and "no" declines saving, so the text must be byte for byte
      // unchanged.
      Run("\n-b\nno\n", "edit.xml");
      Assert.Equal(ServiceConfiguration, File.ReadAllText(path));

      Assert.Equal(0, Run("\n-b\ny\n", "edit.xml").Item1);
      var root = XDocument.Load(path).Root;
      // After confirming, the kept executable stays /bin/svc while the arguments become -b.
      Assert.Equal("/bin/svc", root.Element("Executable").Value);
      Assert.Equal("-b", root.Element("Arguments").Value);
    }

    [Fact]
    public void CheckConfigOnlyReportsAValidFile()
    {
      File.WriteAllText(Path.Combine(myFolder, "check.xml"), ServiceConfiguration);
      // With "--checkconfigonly" the tool only validates the named file and reports on standard
      // output, so no answers are fed.
      var result = Run("", "--checkconfigonly", "check.xml");
      Assert.Equal(0, result.Item1);
      Assert.Contains("Configuration is valid", result.Item2);
    }

    [Fact]
    public void HelpAndCommandLineErrorsPrintTheUsage()
    {
      var help = Run("", "-h");
      Assert.Equal(0, help.Item1);
      // Help exits with 0, but a missing file name or two file names exit with a nonzero code and
      // still print the usage.
      Assert.StartsWith("Configuration2Xml v", help.Item2);
      Assert.Contains("Usage: ", help.Item2);

      var noFile = Run("");
      Assert.NotEqual(0, noFile.Item1);
      Assert.Contains("Specify profiler configuration file", noFile.Item2);
      Assert.Contains("Usage: ", noFile.Item2);

      var twoFiles = Run("", "a.xml", "b.xml");
      Assert.NotEqual(0, twoFiles.Item1);
      Assert.Contains("Invalid command line options", twoFiles.Item2);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("<configuration />")]
    [InlineData("<root>")]
    [InlineData("<root><ApplicationType>Game</ApplicationType><Executable /><Arguments /></root>")]
    public void CheckConfigurationFailsOnAMissingOrUnreadableFile(string content)
    {
      var path = Path.Combine(myFolder, "check.xml");
      if (content != null)
        File.WriteAllText(path, content);
      var hostManager = new HostManager(new ProfileGroup("Windows service"));
      var services = new LocalLaunchingServices(hostManager, new ConsoleConfigurator(hostManager),
        new LocalPerformanceNamingProvider(), new LocalPerformanceBehaviorProvider(new ProductConfigurations(false)));

      Assert.False(services.CheckConfiguration(new FileSystemPath(path)));
    }

    [Fact]
    public void BehaviorProviderShowsInternalOptionsOnlyInInternalMode()
    {
      var external = new LocalPerformanceBehaviorProvider(new ProductConfigurations(false));
      var internalMode = new LocalPerformanceBehaviorProvider(new ProductConfigurations(true));

      // Unknown ids give null and a null id throws, while the three internal options are false
      // outside internal mode and true in it.
      Assert.Equal("Save", external["Configuration.AcceptButtonText"]);
      foreach (var id in new[] {"Configuration.ShowCoverageInfo", "Configuration.ShowMemoryInfo", "Filters.ShowExcludeAttributes"})
      {
        Assert.Equal(false, external[id]);
        Assert.Equal(true, internalMode[id]);
      }
      Assert.Null(external["Unknown"]);
      Assert.Throws<ArgumentOutOfRangeException>(() => external[null]);
    }

    // Runs the built tool as its users do, with the given input and the folder as current folder.
    private Tuple<int, string> Run(string input, params string[] args)
    {
      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration2Xml.exe");
      var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args))
                 {
                   WorkingDirectory = myFolder,
                   UseShellExecute = false,
                   RedirectStandardInput = true,
                   RedirectStandardOutput = true
                 };
      using (var process = Process.Start(info))
      {
        // Closing input after the answers gives the tool end of input instead of a wait, and the
        // output is read to the end before WaitForExit so a full pipe cannot block the tool.
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return Tuple.Create(process.ExitCode, output);
      }
    }
  }
}
