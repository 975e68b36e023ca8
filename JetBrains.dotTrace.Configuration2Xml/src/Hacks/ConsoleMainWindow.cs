/*
 * Provides a main-window shell component for the VS_ADDIN configuration whose Handle is always
 * IntPtr.Zero, the null window handle.
 */
using System;
using System.Windows.Forms;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.UI.Application;

namespace JetBrains.dotTrace.Configuration2Xml.Hacks
{
  [ShellComponent(ProgramConfigurations.VS_ADDIN)]
  public class ConsoleMainWindow : IMainWindow
  {
    public IntPtr Handle
    {
      get { return IntPtr.Zero; }
    }
  }
}
