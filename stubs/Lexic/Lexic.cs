// Stand-in for the statistics host's plug-in types (BLL.Interface): only the members the
// lexicon plug-in uses. The host itself is not part of this project.
using System;
using System.Collections.Generic;

namespace BLL.Interface.Lexic
{
  public abstract class LexiconPluginBase
  {
    public abstract IEnumerable<Metric> GetMetrics();
    public abstract IEnumerable<MetricGroup> GetMetricGroups();
    public abstract string KeyValueSeparator { get; }
    public abstract string KeyValuePairSeparator { get; }
  }

  public class MetricGroup
  {
    public MetricGroup(string name, string code)
    {
      Name = name;
      Code = code;
    }

    public string Name { get; private set; }
    public string Code { get; private set; }
  }

  public class Metric
  {
    public Metric(string name, string code)
    {
      Name = name;
      Code = code;
    }

    public string Name { get; private set; }
    public string Code { get; private set; }
  }
}

namespace BLL.Interface.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class UsedImplicitly : Attribute
  {
  }
}
