/*
 * Registers an updates manager as a shell component. It accepts the full set of UpdatesManager
 * dependencies and hands them all to the base constructor, but replaces Init with an empty body.
 */
using JetBrains.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Env.Components;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Threading;
using JetBrains.UI.Updates;

namespace JetBrains.dotTrace.Configuration2Xml.Hacks
{
  [ShellComponent]
  internal class NoUpdatesManager : UpdatesManager
  {
    public NoUpdatesManager(Lifetime lifetime, IThreading threading, UpdatesLocalInfoManager updatesLocalInfoManager,
                            IApplicationDescriptor applicationDescriptor, ProductSettingsLocation productSettingsLocation,
                            ISettingsStore settingsStore, WebProxySettingsReader webProxySettingsReader)
      : base(
        lifetime, threading, updatesLocalInfoManager, applicationDescriptor, productSettingsLocation, settingsStore,
        webProxySettingsReader)
    {
    }

    /// <summary>
    /// The lifetime, settings store and proxy reader given to Init go unused here, so any setup the
    /// base Init would perform with them does not happen for this component.
    /// </summary>
    protected override void Init(Lifetime lifetime, IApplicationDescriptor applicationDescriptor, ProductSettingsLocation settingsLocation, ISettingsStore settingsStore, WebProxySettingsReader webProxySettingsReader)
    {
    }
  }
}
