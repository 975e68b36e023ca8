/*
 * Tests a task-runner client controller, a message pack format and a host controller by
 * subclassing them with recording stubs. Each stub appends one string per callback to its Calls
 * list, and each test compares that list with an expected sequence. Client calls return
 * message-pack strings, which the tests parse to check for failures or hand to the host through
 * ClientMessage. Host tests build a launch of runs, drive Run, ClientMessage or Abort, then check
 * the recorded facade calls and run statuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Profiler.RsMediatorBase;
using JetBrains.Profiler.RsPluginBase;
using JetBrains.Profiler.RsPluginBase.ClientController;
using JetBrains.Profiler.RsPluginBase.ClientController.Common.Messaging;
using JetBrains.Profiler.RsPluginBase.ClientController.Common.Tasks;
using JetBrains.ReSharper.TaskRunnerFramework;
using JetBrains.ReSharper.UnitTestFramework;
using Xunit;

namespace Tests
{
  public class TestRunnerTests
  {
    /// <summary>
    /// Three tasks used to build hierarchies: myTest is started inside myFixture, and myInnerTest
    /// inside myTest.
    /// </summary>
    private readonly RemoteTask myFixture = new RemoteTask("tests", "Fixture", false);
    private readonly RemoteTask myTest = new RemoteTask("tests", "Fixture.Test", true);
    private readonly RemoteTask myInnerTest = new RemoteTask("tests", "Fixture.Test.Case", true);

    [Fact]
    public void ClientHandsEachBoundaryToThePlugin()
    {
      var client = new RecordingClient();
      // Each boundary call returns a pack string, kept so the final assertion can check that none
      // reports a failure.
      var packs = new[]
        {
          client.BeforeRunStarted(), client.BeforeTaskStarted(myFixture), client.BeforeTaskStarted(myTest),
          client.AfterTaskFinished(myTest), client.AfterTaskFinished(myFixture), client.AfterRunFinished()
        };

      // The number after "task started" is the hierarchy depth from Describe: 1 for the fixture, 2
      // for the test inside it. The group events are expected to bracket only the depth-2 task.
      Assert.Equal(new[]
        {
          "run started", "task started 1 ", "group started", "task started 2 Fixture.Test", "task finished 2 Fixture.Test",
          "group finished", "task finished 1 ", "run finished"
        }, client.Calls);
      Assert.All(packs, pack => Assert.False(ClientControllerMessagePack.FromString(pack).HasFailures()));
    }

    [Fact]
    public void ProcessorRefusesWrongBoundariesAndNestsTheMeaningfulGroup()
    {
      var client = new RecordingClient();
      // Finishing a run that never started, or starting one twice, must return a failure pack and
      // never reach the plug-in, so only one "run started" is recorded.
      Assert.True(HasFailure(client.AfterRunFinished()));
      client.BeforeRunStarted();
      Assert.True(HasFailure(client.BeforeRunStarted()));
      Assert.Equal(new[] {"run started"}, client.Calls);

      client.BeforeTaskStarted(myTest);
      client.BeforeTaskStarted(myInnerTest);
      // Finishing the outer test while the inner one is still open is refused.
      Assert.True(HasFailure(client.AfterTaskFinished(myTest)));
      client.AfterTaskFinished(myInnerTest);
      // With two nested tasks only one group opens, and it stays open until the outermost task of
      // it finishes.
      Assert.DoesNotContain("group finished", client.Calls);
      client.AfterTaskFinished(myTest);
      Assert.Equal(1, client.Calls.Count(call => call == "group started"));
      Assert.Equal("group finished", client.Calls.Last());

      // Throw makes the next handler throw, and the exception message is expected back as the
      // pack's failure description.
      client.Throw = true;
      var pack = ClientControllerMessagePack.FromString(client.AfterRunFinished());
      Assert.Equal("plug-in failed", pack.GetFailureDescription());
    }

    [Fact]
    public void MessagePackRoundTripsAnyText()
    {
      // Texts with an empty value, colons, digits and a CRLF must survive ToString and FromString
      // unchanged, and messages and errors must keep their order.
      var pack = new ClientControllerMessagePack();
      pack.AddMessage("");
      pack.AddMessage("M3:a\r\nb");
      pack.AddError("E0:");
      pack.AddFailure("one");
      pack.AddFailure("two:");
      var read = ClientControllerMessagePack.FromString(pack.ToString());

      var logged = new List<string>();
      read.LogMessages(message => logged.Add("message " + message), error => logged.Add("error " + error));
      Assert.Equal(new[] {"message ", "message M3:a\r\nb", "error E0:"}, logged);
      // Several failures come back joined by Environment.NewLine.
      Assert.Equal("one" + Environment.NewLine + "two:", read.GetFailureDescription());
      Assert.False(ClientControllerMessagePack.FromString("").HasFailures());
    }

    [Fact]
    public void RunAnnouncesTheGroupOnceAndExecutesEachRun()
    {
      // A null controller makes a plain run, executed as a process; a controller makes an
      // app-package run.
      var plainRun = new UnitTestRun("run-1", null);
      var appController = new RecordingAppController();
      var appRun = new UnitTestRun("run-2", appController);
      var host = new RecordingHost(new UnitTestLaunch("launch-1", plainRun, appRun));
      host.Run("tcp://here", plainRun);
      host.Run("tcp://here", appRun);

      // The group is announced once with every run ID. The plain run is expected to launch
      // TaskRunner.exe with the URL and run ID, and the app run to go through ExecuteMetroItem
      // with the package name.
      Assert.Equal(new[]
        {
          "ready session-1 launch-1 run-1,run-2 facade", "execute run-1 TaskRunner.exe tcp://here,run-1",
          "metro run-2 App_1.0"
        }, host.Calls);
      Assert.Equal(new[] {"app run run-2 launch-1 facade", "app unregistered"}, appController.Calls);
      // The plain run's status is expected to stay NotRunning after its item is handed to the
      // facade.
      Assert.Equal(UnitTestRunStatus.NotRunning, plainRun.RunStatus);
    }

    [Fact]
    public void RefusedCallStopsTheRun()
    {
      var run = new UnitTestRun("run-1", null);
      // With Accept false the facade never runs the action, and the run is expected to end as
      // Completed.
      var host = new RecordingHost(new UnitTestLaunch("launch-1", run)) {Accept = false};
      host.Run("tcp://here", run);
      Assert.Equal(new[] {"refused"}, host.Calls);
      Assert.Equal(UnitTestRunStatus.Completed, run.RunStatus);
    }

    [Fact]
    public void ClientFailureAbortsTheGroupAndStopsTheLaunch()
    {
      var runningRun = new UnitTestRun("run-1", null) {RunStatus = UnitTestRunStatus.Running};
      var waitingRun = new UnitTestRun("run-2", null);
      var launch = new UnitTestLaunch("launch-1", runningRun, waitingRun);
      var host = new RecordingHost(launch);
      var client = new RecordingClient();

      // The first pack is valid and must not finish the launch; the calls it causes are cleared so
      // only the failing pack's effects are checked.
      host.ClientMessage(client.BeforeRunStarted());
      Assert.False(launch.IsFinished);
      host.Calls.Clear();
      host.ClientMessage(client.BeforeRunStarted());

      // The second pack still logs its message before the failure aborts the group with failed
      // set.
      Assert.Equal(new[]
        {
          "log Run started", "abort launch-1 True The run was started again before it finished"
        }, host.Calls);
      // The running run is expected to end as Completed while the waiting one stays NotRunning.
      Assert.Equal(UnitTestRunStatus.Completed, runningRun.RunStatus);
      Assert.Equal(UnitTestRunStatus.NotRunning, waitingRun.RunStatus);
      Assert.True(launch.IsFinished);
    }

    [Fact]
    public void AbortAbortsTheGroupWithoutFailure()
    {
      var host = new RecordingHost(new UnitTestLaunch("launch-1"));
      host.Abort();
      // The trailing space comes from an empty failure description joined after False.
      Assert.Equal(new[] {"abort launch-1 False "}, host.Calls);
    }

    private static bool HasFailure(string pack)
    {
      return ClientControllerMessagePack.FromString(pack).HasFailures();
    }

    /// <summary>
    /// Stub plug-in whose handlers record a string each; when Throw is set every handler throws
    /// before recording.
    /// </summary>
    private class RecordingClient : TaskRunnerClientControllerBase
    {
      public readonly List<string> Calls = new List<string>();
      public bool Throw;

      private void Record(string call)
      {
        if (Throw)
          throw new InvalidOperationException("plug-in failed");
        Calls.Add(call);
      }

      public override void HandleRunStarted() { Record("run started"); }
      public override void HandleRunFinished() { Record("run finished"); }
      public override void HandleTaskStarted(ITaskHierarchy taskHierarchy) { Record("task started " + Describe(taskHierarchy)); }
      public override void HandleTaskFinished(ITaskHierarchy taskHierarchy) { Record("task finished " + Describe(taskHierarchy)); }
      public override void HandleMeaningfulTaskGroupStarted() { Record("group started"); }
      public override void HandleMeaningfulTaskGroupFinished() { Record("group finished"); }
      public override void AdditionalControllerInfo(string info) { Record("info " + info); }

      private static string Describe(ITaskHierarchy taskHierarchy)
      {
        // Format is the number of tasks in the hierarchy, a space, then the current task's type
        // name.
        return taskHierarchy.Tasks.Count + " " + taskHierarchy.Task.TypeName;
      }
    }

    /// <summary>
    /// Host controller that is also its own product facade, so every facade call is recorded in the
    /// same list.
    /// </summary>
    private class RecordingHost : ProfilerTaskRunnerHostControllerBase, IProductFacade
    {
      public readonly List<string> Calls = new List<string>();
      public bool Accept = true;

      public RecordingHost(IUnitTestLaunch launch)
        : base(new UnitTestSessionManager("session-1"), launch, "tcp://here")
      {
      }

      protected override string UnitTestRunnerFacadeId { get { return "facade"; } }

      /// <summary>
      /// The return value tells the base class whether the facade accepted the call; a refusal
      /// records "refused" instead.
      /// </summary>
      protected override bool ExecuteWithProductFacade(Action<IProductFacade> action)
      {
        if (Accept)
          action(this);
        else
          Calls.Add("refused");
        return Accept;
      }

      public override TaskRunnerClientControllerInfo GetClientControllerInfo()
      {
        // Points the base class at the RecordingClient type and its assembly.
        return new TaskRunnerClientControllerInfo(typeof(RecordingClient).Assembly.Location, typeof(RecordingClient).FullName);
      }

      public void ExecutionItemGroupReadyToStart(string sessionId, string launchId, string[] runIds, string facadeId)
      {
        Calls.Add(string.Join(" ", "ready", sessionId, launchId, string.Join(",", runIds), facadeId));
      }

      public void ExecuteItem(string runId, string executable, string[] arguments, string workingDirectory, TheAction stop)
      {
        // Each executed item must run in its executable's directory.
        Assert.Equal(workingDirectory, System.IO.Path.GetDirectoryName(executable));
        Calls.Add(string.Join(" ", "execute", runId, System.IO.Path.GetFileName(executable), string.Join(",", arguments)));
      }

      /// <summary>
      /// Runs performRun then analysisFinished at once; stop is never invoked.
      /// </summary>
      public void ExecuteMetroItem(string runId, string packageFullName, TheAction performRun, TheAction analysisFinished,
        TheAction stop)
      {
        Calls.Add(string.Join(" ", "metro", runId, packageFullName));
        performRun();
        analysisFinished();
      }

      public void AbortGroup(string launchId, bool failed, string failureDescription)
      {
        // string.Join writes the bool as True or False.
        Calls.Add(string.Join(" ", "abort", launchId, failed, failureDescription));
      }

      public void LogMessage(string message) { Calls.Add("log " + message); }
      public void LogError(string error) { Calls.Add("error " + error); }
    }

    /// <summary>
    /// App-package run controller stub with a fixed package name that records each run and the
    /// unregistering.
    /// </summary>
    private class RecordingAppController : IMetroRunController
    {
      public string PackageFullName { get { return "App_1.0"; } }

      public void Run(string facadeId, IUnitTestRun run, IUnitTestLaunch launch)
      {
        Calls.Add(string.Join(" ", "app run", run.ID, launch.Id, facadeId));
      }

      public void UnregisterPackage() { Calls.Add("app unregistered"); }

      public readonly List<string> Calls = new List<string>();
    }
  }
}
