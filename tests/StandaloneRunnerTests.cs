/*
 * Tests the coverage standalone runner's components without a window, composed through the host's
 * Compose with this class's dispatcher, lifetime and shutdown tracker. Launches, edits and opens
 * read their answers from a scripted console input given by WithInput, and the tests then check
 * the results in the shared history and docking manager. Dispose terminates the lifetime and
 * deletes the temp snapshot together with every snapshot file the history recorded, so each test
 * must compose before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.ActionManagement;
using JetBrains.Application.DataContext;
using JetBrains.DataFlow;
using JetBrains.dotCover.SnapshotCore.Services.Interface;
using JetBrains.dotCover.StandaloneRunner;
using JetBrains.Profiler.History;
using JetBrains.Profiler.Host;
using JetBrains.Threading;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.Standalone.Docking;
using JetBrains.UI.Standalone.Host;
using JetBrains.Util;
using Xunit;

namespace Tests
{
  public class StandaloneRunnerTests : IDisposable
  {
    private readonly LifetimeDefinition myLifetime = Lifetimes.Define(null);
    private readonly JetDispatcher myDispatcher = new JetDispatcher();
    /// <summary>
    /// Built on myDispatcher, so a shutdown request from the exit action is queued on that
    /// dispatcher.
    /// </summary>
    private readonly StandaloneApplicationHostCanStillRun myCanStillRun;
    /// <summary>
    /// GetTempFileName creates the empty file, so this snapshot exists on disk.
    /// </summary>
    private readonly string mySnapshot = Path.GetTempFileName();
    private IList<object> myComponents;

    public StandaloneRunnerTests()
    {
      myCanStillRun = new StandaloneApplicationHostCanStillRun(myDispatcher);
    }

    public void Dispose()
    {
      myLifetime.Terminate();
      File.Delete(mySnapshot);
      foreach (var entry in Get<HistoryManager>().Snapshots)
        File.Delete(entry.Item1.FullPath);
    }

    [Fact]
    public void FirstScreenOpensAnExistingSnapshotFromTheCommandLine()
    {
      // "-x" is dropped because the host's command line keeps only arguments that do not start
      // with "-". The absolute snapshot path stays unchanged when combined with the current
      // folder.
      RunFor(TimeSpan.FromSeconds(1), "-x", mySnapshot);
      Assert.Equal(Path.GetFileName(mySnapshot), Get<ActiProDockingManager>().DocumentWindows.Single().Window.Title);
      Assert.Equal(mySnapshot, Get<HistoryManager>().Snapshots.Single().Item1.FullPath);

      // A second RunFor composes again, so the history checked is a new, empty one; the missing
      // file is not recorded.
      RunFor(TimeSpan.FromSeconds(1), mySnapshot + ".missing");
      Assert.Empty(Get<HistoryManager>().Snapshots);
    }

    [Fact]
    public void WelcomeActionsRunConfigurationsAndOpenSnapshots()
    {
      Compose();
      var welcome = Get<WelcomeScreenManager>();
      var history = Get<HistoryManager>();
      var netProcess = Get<IHostManager>().Groups[1];
      // Input runs in order: executable, arguments and confirmation for the given .NET group. Then
      // type choice 3 with /bin/svc and empty arguments. Then a declined edit, then the path
      // Open(null) asks for.
      WithInput("/bin/app\n-v\ny\n" + "3\n/bin/svc\n\ny\n" + "\n-w\nn\n" + mySnapshot + "\n", () =>
      {
        welcome.LaunchNewProfile(netProcess);
        welcome.LaunchNewProfile(null);
        // The newest configuration comes first, so the Windows service launched second precedes
        // the .NET process.
        Assert.Equal(new[] {"Windows service", ".NET process"}, history.Configurations.Select(c => c.Group.Name));
        Assert.Equal(2, history.Snapshots.Count);

        var stored = history.Configurations[1];
        welcome.EditAndLaunchProfile(stored);
        // Declining with "n" launches nothing, so there are still two snapshots. Profile then
        // launches the stored configuration without asking, and its snapshot becomes the newest
        // entry.
        Assert.Equal(2, history.Snapshots.Count);
        welcome.Profile(stored);
        Assert.Same(stored, history.Snapshots[0].Item2);

        welcome.Open(null);
        welcome.Open(new FileSystemPath(mySnapshot + ".other"));
      });
      Assert.Equal(new[] {Path.GetFileName(mySnapshot), Path.GetFileName(mySnapshot) + ".other"},
        Get<ActiProDockingManager>().DocumentWindows.Select(window => window.Window.Title));
    }

    [Fact]
    public void HistoryRecordsRenamedConfigurationsAndOpenedSnapshots()
    {
      Compose();
      var welcome = Get<WelcomeScreenManager>();
      var history = Get<HistoryManager>();
      WithInput("/bin/app\n-v\ny\n" + "/bin/other\n\ny\n", () =>
      {
        welcome.LaunchNewProfile(Get<IHostManager>().Groups[0]);
        var snapshot = history.Snapshots.Single();
        Assert.Same(history.Configurations.Single(), snapshot.Item2);
        Assert.True(File.Exists(snapshot.Item1.FullPath));

        // The edit keeps a single configuration and changes its executable in place instead of
        // adding a second one.
        welcome.EditAndLaunchProfile(history.Configurations.Single());
      });
      Assert.Equal("/bin/other", history.Configurations.Single().Executable);

      welcome.Open(new FileSystemPath(mySnapshot));
      welcome.Open(new FileSystemPath(mySnapshot));
      // A snapshot that is opened, not produced by a launch, has no configuration. Opening the
      // same path twice leaves only one entry for it.
      Assert.Null(history.Snapshots[0].Item2);
      Assert.Equal(1, history.Snapshots.Count(entry => entry.Item1.FullPath == mySnapshot));
    }

    [Fact]
    public void WorkspaceWindowClosesAfterThePresenterConfirms()
    {
      Compose();
      var presentation = new Presentation();
      // The window is titled by PresentableName and hosts the presenter's control wrapped in an
      // EitherControl.
      Get<IWorkspaceToolWindowManager>().ShowWorkspaceToolWindow(lifetime => presentation.Open(lifetime));
      var documentWindow = Get<ActiProDockingManager>().DocumentWindows.Single();
      Assert.Equal("Coverage", documentWindow.Window.Title);
      Assert.Same(presentation, ((EitherControl) documentWindow.Window.Content).Control);
      Assert.True(documentWindow.Window.IsActive);

      documentWindow.Frame.Close();
      // Confirmed is true only if the presenter was asked while the lifetime was still alive, so
      // closing confirms first and terminates the lifetime afterwards.
      Assert.True(presentation.Confirmed);
      Assert.True(presentation.Lifetime.IsTerminated);
      Assert.Empty(Get<ActiProDockingManager>().DocumentWindows);
    }

    [Fact]
    public void ExitIsAlwaysEnabledAndShutsTheHostDown()
    {
      Compose();
      var context = new ShellDataContext(myComponents);
      var exit = Get<ExitApplicationActionHandler>();
      Assert.True(exit.Update(context, new ActionPresentation(), () => false));
      exit.Execute(context, () => { });
      Assert.Equal(StandaloneApplicationHostCanStillRun.ShutdownErrorStatus.Ok, myCanStillRun.Status);
      // Runs myDispatcher, on which the tracker queued the shutdown when the exit action requested
      // it.
      myDispatcher.Run();
    }

    // The runner's components that need no WPF, as the host composes them.
    private void Compose(JetDispatcher dispatcher = null, params string[] args)
    {
      // myCanStillRun is passed as an extra service, so the exit handler reports to the tracker
      // this class checks.
      myComponents = JetStandaloneApplicationHost.Compose(myLifetime.Lifetime, dispatcher ?? myDispatcher, args,
        new[]
          {
            typeof(CommandLineParametersProcessor), typeof(WelcomeScreenManager), typeof(StandaloneRunnerHistory),
            typeof(StandaloneRunnerWorkspaceToolWindowManager), typeof(ExitApplicationActionHandler)
          }, myCanStillRun);
    }

    private void RunFor(TimeSpan time, params string[] args)
    {
      var dispatcher = new JetDispatcher();
      Compose(dispatcher, args);
      // The stop is queued on the test's lifetime, and the run lasts until it fires after the
      // given time, so the startup work the composed components queued gets to run first.
      dispatcher.QueueAt(myLifetime.Lifetime, "stop", time, dispatcher.BeginInvokeShutdown);
      dispatcher.Run();
    }

    private T Get<T>()
    {
      // Throws when no component has the type, as First does.
      return myComponents.OfType<T>().First();
    }

    private static void WithInput(string input, Action action)
    {
      // Output goes to a null writer so prompts are dropped, and both streams are restored even
      // when an assertion inside fails.
      var (oldIn, oldOut) = (Console.In, Console.Out);
      Console.SetIn(new StringReader(input));
      Console.SetOut(TextWriter.Null);
      try
      {
        action();
      }
      finally
      {
        Console.SetIn(oldIn);
        Console.SetOut(oldOut);
      }
    }

    /// <summary>
    /// One object plays presentation, presenter and view, and records the lifetime it was opened
    /// with and whether closing was confirmed while that lifetime was alive.
    /// </summary>
    private class Presentation : IWorkspacePresentation, IWorkspacePresenter, IWorkspaceView
    {
      public Lifetime Lifetime;
      public bool Confirmed;

      public IWorkspacePresentation Open(Lifetime lifetime)
      {
        Lifetime = lifetime;
        return this;
      }

      public IWorkspacePresenter Presenter { get { return this; } }
      public IWorkspaceView View { get { return this; } }
      public string PresentableName { get { return "Coverage"; } }
      public object Control { get { return this; } }

      public void ConfirmClosing()
      {
        Confirmed = !Lifetime.IsTerminated;
      }
    }
  }
}
