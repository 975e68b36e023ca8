/*
 * Describes the application to the host framework: its product name, its icon, and where the list
 * of all assemblies is found. The icon and that list come from resources embedded in this
 * assembly. Issue tracking, license support and the default exception report strategy are all
 * given as null, and license reuse over the network is not checked.
 */
using System.Drawing;
using System.Reflection;
using JetBrains.Application;
using JetBrains.Application.ExceptionReport;
using JetBrains.Application.License;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors
{
  public sealed class Configuration2XmlApplicationDescriptor : ApplicationDescriptor
  {
    /// <summary>
    /// Loaded once, when the type is first used. The resource name must match the embedded icon's
    /// full manifest name; otherwise GetManifestResourceStream returns null and building the Icon
    /// fails during type initialization.
    /// </summary>
    private static readonly Icon Configuration2XmlIcon =
      new Icon(Assembly.GetExecutingAssembly().
                 GetManifestResourceStream(
                   "JetBrains.dotTrace.Configuration2Xml.resources.icons.App.ico"));

    public override Assembly AllAssembliesResourceAssembly
    {
      get { return typeof (Configuration2XmlApplicationDescriptor).Assembly; }
    }

    public override string AllAssembliesResourceName
    {
      get { return "JetBrains.dotTrace.Configuration2Xml.resources.AllAssemblies.xml"; }
    }

    public override bool DoCheckLicenseReuseOverNetwork
    {
      get { return false; }
    }

    public override IIssueTracker IssueTracker
    {
      get { return null; }
    }

    public override ILicenseSupport LicenseSupport
    {
      get { return null; }
    }

    public override IExceptionReportStrategy DefaultExceptionReportStrategy
    {
      get { return null; }
    }

    public override Icon ProductIcon
    {
      get { return Configuration2XmlIcon; }
    }

    public override string ProductName
    {
      get { return "Configuration2Xml"; }
    }
  }
}
