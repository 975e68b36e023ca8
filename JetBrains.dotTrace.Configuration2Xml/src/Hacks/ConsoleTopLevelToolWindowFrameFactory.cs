/*
 * Registers a tool window frame factory for the VS_ADDIN configuration. IsFrameRequired answers
 * false for every descriptor, and CreateTopLevelFrame throws NotSupportedException whenever it is
 * called.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.DataFlow;
using JetBrains.UI.ToolWindowManagement;

namespace JetBrains.dotTrace.Configuration2Xml.Hacks
{
  [ShellComponent(ProgramConfigurations.VS_ADDIN)]
  public class ConsoleTopLevelToolWindowFrameFactory : TopLevelToolWindowFrameFactory
  {
    public ConsoleTopLevelToolWindowFrameFactory(Lifetime lifetime)
      : base(lifetime)
    {
    }

    public override TopLevelToolWindowFrameBase CreateTopLevelFrame(Lifetime lifetime, ToolWindowDescriptor toolWindowDescriptor)
    {
      throw new NotSupportedException();
    }

    public override bool IsFrameRequired(ToolWindowDescriptor toolWindowDescriptor)
    {
      return false;
    }
  }
}
