/*
 * Registers a one-time initialization manager as a shell component for the VS_ADDIN program
 * configuration. It passes its injected handlers, settings location, descriptor and command line
 * straight to the base class, turns one-time initialization off, and ignores check failures.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Env.Components;

namespace JetBrains.dotTrace.Configuration2Xml.Components
{
  [ShellComponent(ProgramConfigurations.VS_ADDIN)]
  internal sealed class Configuration2XmlOneTimeInitializationManager : OneTimeInitializationManager
  {
    public Configuration2XmlOneTimeInitializationManager(
      IEnumerable<IOneTimeInitializationHandler> handlers,
      ProductSettingsLocation productSettingsLocation,
      IApplicationDescriptor product, 
      IProductCommandLine productCommandLine)
      : base(handlers, productSettingsLocation, product, productCommandLine)
    {
    }

    protected override bool IsOneTimeInitAllowed { get { return false; } }

    /// <summary>
    /// The empty body means this class adds no handling of its own for a failed check: the
    /// exception is neither logged nor rethrown here.
    /// </summary>
    protected override void OnCheckFailed(Exception ex)
    {
    }
  }
}
