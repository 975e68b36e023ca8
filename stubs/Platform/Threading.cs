// Stand-in for the platform's threading (JetBrains.Threading): queued jobs run one by one on the
// dispatcher's own thread until shutdown is requested; a job whose lifetime has ended is dropped.
// The reentrancy guard queues an action asked for while another one it runs is under way.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.DataFlow;

namespace JetBrains.Threading
{
  public interface IThreading
  {
    JetDispatcher Dispatcher { get; }
    void Queue(Lifetime lifetime, string name, Action action);
    void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action);
  }

  /// <summary>
  /// Runs an action at once, unless the thread is already inside one it runs: then the action is
  /// queued and runs after that one ends.
  /// </summary>
  public sealed class ReentrancyGuard
  {
    [ThreadStatic] private static ReentrancyGuard ourCurrent;

    private readonly Queue<Action> myQueue = new Queue<Action>();
    private bool myExecuting;

    public static ReentrancyGuard Current { get { return ourCurrent ?? (ourCurrent = new ReentrancyGuard()); } }

    public void ExecuteOrQueue(string name, Action action)
    {
      myQueue.Enqueue(action);
      if (myExecuting)
        return;
      myExecuting = true;
      try
      {
        while (myQueue.Count > 0)
          myQueue.Dequeue()();
      }
      finally
      {
        myExecuting = false;
      }
    }
  }

  public sealed class JetDispatcher : IThreading
  {
    private readonly List<Tuple<DateTime, Lifetime, Action>> myJobs = new List<Tuple<DateTime, Lifetime, Action>>();
    private bool myShutdownRequested;

    public JetDispatcher Dispatcher { get { return this; } }

    public void Queue(Lifetime lifetime, string name, Action action)
    {
      QueueAt(lifetime, name, TimeSpan.Zero, action);
    }

    public void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action)
    {
      lock (myJobs)
      {
        myJobs.Add(Tuple.Create(DateTime.UtcNow + delay, lifetime, action));
        Monitor.PulseAll(myJobs);
      }
    }

    public void BeginInvokeShutdown()
    {
      lock (myJobs)
      {
        myShutdownRequested = true;
        Monitor.PulseAll(myJobs);
      }
    }

    /// <summary>
    /// Runs the queue on the dispatcher's thread and returns once shutdown was requested.
    /// </summary>
    public void Run()
    {
      var thread = new Thread(RunJobs);
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      thread.Join();
    }

    private void RunJobs()
    {
      Tuple<DateTime, Lifetime, Action> job;
      while ((job = TakeNextJob()) != null)
      {
        if (job.Item2.IsTerminated)
          continue;
        try
        {
          job.Item3();
        }
        catch (Exception e)
        {
          Console.Error.WriteLine(e);
        }
      }
    }

    private Tuple<DateTime, Lifetime, Action> TakeNextJob()
    {
      lock (myJobs)
      {
        while (!myShutdownRequested)
        {
          var next = myJobs.OrderBy(job => job.Item1).FirstOrDefault();
          var wait = next == null ? Timeout.InfiniteTimeSpan : next.Item1 - DateTime.UtcNow;
          if (next != null && wait <= TimeSpan.Zero)
          {
            myJobs.Remove(next);
            return next;
          }
          Monitor.Wait(myJobs, wait);
        }
        return null;
      }
    }
  }
}
