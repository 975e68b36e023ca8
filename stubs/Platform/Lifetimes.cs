// Stand-in for the platform's lifetimes (JetBrains.DataFlow): a lifetime runs what was advised on
// it when its definition is terminated; terminating a parent terminates its children.
using System;
using System.Collections.Generic;

namespace JetBrains.DataFlow
{
  public class Lifetime
  {
    private readonly List<Action> myActions = new List<Action>();

    public bool IsTerminated { get; private set; }

    public void AddAction(Action action)
    {
      lock (myActions)
      {
        if (!IsTerminated)
        {
          myActions.Add(action);
          return;
        }
      }
      action();
    }

    internal void Terminate()
    {
      Action[] actions;
      lock (myActions)
      {
        if (IsTerminated)
          return;
        IsTerminated = true;
        actions = myActions.ToArray();
        myActions.Clear();
      }
      for (var i = actions.Length - 1; i >= 0; i--)
        actions[i]();
    }
  }

  public class LifetimeDefinition
  {
    private readonly Lifetime myLifetime = new Lifetime();

    public Lifetime Lifetime { get { return myLifetime; } }

    public void Terminate()
    {
      myLifetime.Terminate();
    }
  }

  /// <summary>
  /// Calls what was advised on it while the lifetime given with it lasts.
  /// </summary>
  public class Signal
  {
    private readonly List<Action> myHandlers = new List<Action>();

    public void Advise(Lifetime lifetime, Action handler)
    {
      myHandlers.Add(handler);
      lifetime.AddAction(() => myHandlers.Remove(handler));
    }

    public void Fire()
    {
      foreach (var handler in myHandlers.ToArray())
        handler();
    }
  }

  public class Property<T>
  {
    public T Value { get; set; }
  }

  public static class Lifetimes
  {
    public static LifetimeDefinition Define(Lifetime parent)
    {
      var definition = new LifetimeDefinition();
      if (parent != null)
        parent.AddAction(definition.Terminate);
      return definition;
    }
  }
}
