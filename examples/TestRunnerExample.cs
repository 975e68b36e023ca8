/*
 * Plays the test runner's and the product's parts around the host controller base. It builds a
 * launch of two runs, one plain and one with a packaged-app run controller, and asks the host to
 * run each. It then creates the client controller the host names and passes each text the client
 * returns to the host's ClientMessage. ExampleClientController prints each strategy call with its
 * open task chain. ExampleHostController is its own product facade and prints what the product is
 * asked to do. The last step finishes a task that is no longer open, then prints each run's status
 * and whether the launch finished.
 */
using System;
using System.Linq;
using JetBrains.Profiler.RsMediatorBase;
using JetBrains.Profiler.RsPluginBase;
using JetBrains.Profiler.RsPluginBase.ClientController;
using JetBrains.Profiler.RsPluginBase.ClientController.Common.Tasks;
using JetBrains.ReSharper.TaskRunnerFramework;
using JetBrains.ReSharper.UnitTestFramework;

namespace Examples
{
  /// <summary>
  /// The test runner's and the product's part for the test-runner plug-in bases: a launch with a
  /// plain and a packaged-app run, the client's texts fed to the host, then one faulty sequence.
  /// </summary>
  internal static class TestRunnerExample
  {
    public static void Run()
    {
      var plainRun = new UnitTestRun("run-1", null);
      var appRun = new UnitTestRun("run-2", new PackagedAppRunController());
      var launch = new UnitTestLaunch("launch-1", plainRun, appRun);
      var host = new ExampleHostController(new UnitTestSessionManager("session-1"), launch);
      host.Run("tcp://localhost:9000", plainRun);
      host.Run("tcp://localhost:9000", appRun);
      plainRun.RunStatus = UnitTestRunStatus.Running;

      var info = host.GetClientControllerInfo();
      // The code base and type name come from GetClientControllerInfo, which here points at
      // ExampleClientController in this assembly. Unwrap gives the created object, which is cast
      // to the runner's interface.
      var client = (ITaskRunnerClientController) Activator.CreateInstanceFrom(info.CodeBase, info.TypeName).Unwrap();
      var fixture = new RemoteTask("tests", "Fixture", false);
      var test = new RemoteTask("tests", "Fixture.Test", true);
      // The calls follow nesting order: the test starts and finishes inside the fixture, and the
      // fixture finishes last, so each finish matches the innermost open task.
      host.ClientMessage(client.BeforeRunStarted());
      host.ClientMessage(client.BeforeTaskStarted(fixture));
      host.ClientMessage(client.BeforeTaskStarted(test));
      host.ClientMessage(client.AfterTaskFinished(test));
      host.ClientMessage(client.AfterTaskFinished(fixture));

      Console.WriteLine("-- a task finishes that was never started");
      // The test has already finished above, so this finish matches no open task.
      host.ClientMessage(client.AfterTaskFinished(test));
      Console.WriteLine("runs: {0}; launch finished: {1}",
        string.Join(", ", launch.Runs.Select(run => run.ID + " " + run.RunStatus)), launch.IsFinished);
    }
  }

  public class ExampleClientController : TaskRunnerClientControllerBase
  {
    public override void HandleRunStarted() { Console.WriteLine("client: run started"); }
    public override void HandleRunFinished() { Console.WriteLine("client: run finished"); }
    public override void HandleTaskStarted(ITaskHierarchy taskHierarchy) { Print("task started", taskHierarchy); }
    public override void HandleTaskFinished(ITaskHierarchy taskHierarchy) { Print("task finished", taskHierarchy); }
    public override void HandleMeaningfulTaskGroupStarted() { Console.WriteLine("client: meaningful group started"); }
    public override void HandleMeaningfulTaskGroupFinished() { Console.WriteLine("client: meaningful group finished"); }
    public override void AdditionalControllerInfo(string info) { Console.WriteLine("client: info " + info); }

    private static void Print(string what, ITaskHierarchy taskHierarchy)
    {
      // Joins the open tasks outermost first with " > ", so a nested test prints after the fixture
      // it runs in.
      Console.WriteLine("client: {0} {1}", what, string.Join(" > ", taskHierarchy.Tasks.Select(task => task.AsString())));
    }
  }

  internal class ExampleHostController : ProfilerTaskRunnerHostControllerBase, IProductFacade
  {
    public ExampleHostController(IUnitTestSessionManager sessionManager, IUnitTestLaunch launch)
      : base(sessionManager, launch, "tcp://localhost:9000")
    {
    }

    protected override string UnitTestRunnerFacadeId { get { return "example"; } }

    /// <summary>
    /// Runs the action on this object at once and returns true, so every call through the product
    /// facade reaches the methods below.
    /// </summary>
    protected override bool ExecuteWithProductFacade(Action<IProductFacade> action)
    {
      action(this);
      return true;
    }

    /// <summary>
    /// Points the runner at ExampleClientController in the assembly that holds this file.
    /// </summary>
    public override TaskRunnerClientControllerInfo GetClientControllerInfo()
    {
      return new TaskRunnerClientControllerInfo(typeof(ExampleClientController).Assembly.Location,
        typeof(ExampleClientController).FullName);
    }

    public void ExecutionItemGroupReadyToStart(string sessionId, string launchId, string[] runIds, string facadeId)
    {
      Console.WriteLine("product: group ready {0} {1} [{2}] {3}", sessionId, launchId, string.Join(", ", runIds), facadeId);
    }

    public void ExecuteItem(string runId, string executable, string[] arguments, string workingDirectory, TheAction stop)
    {
      Console.WriteLine("product: execute {0}: {1} {2} in {3}", runId, executable, string.Join(" ", arguments), workingDirectory);
    }

    public void ExecuteMetroItem(string runId, string packageFullName, TheAction performRun, TheAction analysisFinished,
      TheAction stop)
    {
      Console.WriteLine("product: execute {0}: package {1}", runId, packageFullName);
      // Calls performRun and then analysisFinished straight away, with nothing run between them.
      performRun();
      analysisFinished();
    }

    public void AbortGroup(string launchId, bool failed, string failureDescription)
    {
      Console.WriteLine("product: abort {0} failed={1}: {2}", launchId, failed, failureDescription);
    }

    public void LogMessage(string message) { Console.WriteLine("product: log " + message); }
    public void LogError(string error) { Console.WriteLine("product: error " + error); }
  }

  internal class PackagedAppRunController : IMetroRunController
  {
    public string PackageFullName { get { return "Example.App_1.0.0.0_x64"; } }

    public void Run(string facadeId, IUnitTestRun run, IUnitTestLaunch launch)
    {
      Console.WriteLine("run controller: run {0} of {1} for {2}", run.ID, launch.Id, facadeId);
    }

    public void UnregisterPackage() { Console.WriteLine("run controller: package unregistered"); }
  }
}
