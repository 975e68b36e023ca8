// Stand-in for the IDE's unit-test and task-runner framework (JetBrains.ReSharper.TaskRunnerFramework,
// .UnitTestFramework) and the product mediator (JetBrains.Profiler.RsMediatorBase): the tasks,
// sessions, launches and runs a test-runner plug-in is given, and the base of its host controller.
using System.Collections.Generic;
using System.IO;
using JetBrains.Profiler.RsMediatorBase;
using JetBrains.ReSharper.TaskRunnerFramework;
using JetBrains.Util;

namespace JetBrains.ReSharper.TaskRunnerFramework
{
  public class RemoteTask
  {
    public RemoteTask(string runnerId, string id, bool isMeaningfulTask)
    {
      RunnerID = runnerId;
      Id = id;
      IsMeaningfulTask = isMeaningfulTask;
    }

    public string RunnerID { get; private set; }
    public string Id { get; private set; }
    public bool IsMeaningfulTask { get; private set; }

    public override string ToString()
    {
      return RunnerID + ":" + Id;
    }
  }

  /// <summary>
  /// Called by the test runner process at the run and task boundaries; each returns a text for the
  /// host controller's ClientMessage.
  /// </summary>
  public interface ITaskRunnerClientController
  {
    string BeforeRunStarted();
    string AfterRunFinished();
    string BeforeTaskStarted(RemoteTask task);
    string AfterTaskFinished(RemoteTask task);
  }

  /// <summary>
  /// Tells the test runner which client controller class to create, and from which file.
  /// </summary>
  public class TaskRunnerClientControllerInfo
  {
    public TaskRunnerClientControllerInfo(string codeBase, string typeName)
    {
      CodeBase = codeBase;
      TypeName = typeName;
    }

    public string CodeBase { get; private set; }
    public string TypeName { get; private set; }
  }
}

namespace JetBrains.ReSharper.UnitTestFramework
{
  public enum UnitTestRunStatus
  {
    NotRunning,
    Running,
    Completed
  }

  public interface IUnitTestSession
  {
    string ID { get; }
  }

  public interface IUnitTestSessionManager
  {
    IUnitTestSession CurrentSession { get; }
  }

  public interface IUnitTestLaunch
  {
    string Id { get; }
    IEnumerable<IUnitTestRun> Runs { get; }
    void Finished();
  }

  public interface IUnitTestRun
  {
    string ID { get; }
    UnitTestRunStatus RunStatus { get; }
    IUnitTestRunController RunController { get; }
    void Stopped();
  }

  public interface IUnitTestRunController
  {
    void Run(string facadeId, IUnitTestRun run, IUnitTestLaunch launch);
  }

  /// <summary>
  /// Runs the tests of a packaged app, which is registered for the run.
  /// </summary>
  public interface IMetroRunController : IUnitTestRunController
  {
    string PackageFullName { get; }
    void UnregisterPackage();
  }

  public class UnitTestSessionManager : IUnitTestSessionManager, IUnitTestSession
  {
    public UnitTestSessionManager(string sessionId)
    {
      ID = sessionId;
    }

    public IUnitTestSession CurrentSession { get { return this; } }
    public string ID { get; private set; }
  }

  public class UnitTestLaunch : IUnitTestLaunch
  {
    public UnitTestLaunch(string id, params IUnitTestRun[] runs)
    {
      Id = id;
      Runs = runs;
    }

    public string Id { get; private set; }
    public IEnumerable<IUnitTestRun> Runs { get; private set; }
    public bool IsFinished { get; private set; }

    public void Finished()
    {
      IsFinished = true;
    }
  }

  public class UnitTestRun : IUnitTestRun
  {
    public UnitTestRun(string id, IUnitTestRunController runController)
    {
      ID = id;
      RunController = runController;
    }

    public string ID { get; private set; }
    public UnitTestRunStatus RunStatus { get; set; }
    public IUnitTestRunController RunController { get; private set; }

    public void Stopped()
    {
      RunStatus = UnitTestRunStatus.Completed;
    }
  }

  /// <summary>
  /// The base of a plug-in's host controller: the framework calls Run for each run of the launch,
  /// ClientMessage with each text of the client controller, and Abort.
  /// </summary>
  public abstract class TaskRunnerHostControllerBase
  {
    protected TaskRunnerHostControllerBase(IUnitTestSessionManager sessionManager, IUnitTestLaunch launch,
      string remotingAddress, uint runsAtOnce)
    {
      SessionManager = sessionManager;
      Launch = launch;
    }

    public IUnitTestSessionManager SessionManager { get; private set; }
    public IUnitTestLaunch Launch { get; private set; }

    /// <summary>
    /// The test runner executable, beside the framework's assembly.
    /// </summary>
    protected FileSystemPath GetTaskRunnerPathForRun(IUnitTestRun run)
    {
      return new FileSystemPath(Path.Combine(Path.GetDirectoryName(typeof(TaskRunnerHostControllerBase).Assembly.Location),
        "TaskRunner.exe"));
    }

    public abstract void Run(string remotingAddress, IUnitTestRun run);
    public abstract void Abort();
    public abstract void ClientMessage(string message);
    public abstract TaskRunnerClientControllerInfo GetClientControllerInfo();
  }
}

namespace JetBrains.Profiler.RsMediatorBase
{
  public delegate void TheAction();

  /// <summary>
  /// The profiler product as the plug-in asks it to run, abort and log.
  /// </summary>
  public interface IProductFacade
  {
    void ExecutionItemGroupReadyToStart(string sessionId, string launchId, string[] runIds, string facadeId);
    void ExecuteItem(string runId, string executable, string[] arguments, string workingDirectory, TheAction stop);
    void ExecuteMetroItem(string runId, string packageFullName, TheAction performRun, TheAction analysisFinished,
      TheAction stop);
    void AbortGroup(string launchId, bool failed, string failureDescription);
    void LogMessage(string message);
    void LogError(string error);
  }
}
