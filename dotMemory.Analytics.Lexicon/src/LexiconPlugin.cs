/*
 * Supplies a fixed vocabulary of four metric groups and twelve metrics, each built once per plugin
 * instance from a descriptive label and a short abbreviation. The GetMetrics and GetMetricGroups
 * overrides enumerate that vocabulary by calling the same getters ICodesProvider exposes, so both
 * routes yield identical objects. Nothing changes after construction, so the getters can be called
 * in any order.
 */
using System.Collections.Generic;
using BLL.Interface.Annotations;

namespace dotMemory.Analytics.Lexicon
{
  [UsedImplicitly]
  public class LexiconPlugin : BLL.Interface.Lexic.LexiconPluginBase, ICodesProvider
  {
    /// <summary>
    /// Groups and metrics are readonly fields initialised inline, so each exists once per plugin
    /// instance and every getter returns that object rather than a new one.
    /// </summary>
    private readonly BLL.Interface.Lexic.MetricGroup myApplicationVersionGroup = new BLL.Interface.Lexic.MetricGroup("Application Version", "APPV");

    private readonly BLL.Interface.Lexic.MetricGroup mySnapshotMetricGroup = new BLL.Interface.Lexic.MetricGroup("Snapshot Id", "SID");
    private readonly BLL.Interface.Lexic.MetricGroup myComparisonMetricGroup = new BLL.Interface.Lexic.MetricGroup("Comparison Id", "CID");
    private readonly BLL.Interface.Lexic.MetricGroup myInstallationIdGroup = new BLL.Interface.Lexic.MetricGroup("Installation Id", "IID");

    /// <summary>
    /// Each Metric is given a readable label and a short code; a metric added here is listed only
    /// if GetMetrics also yields it, since that iterator names its getters explicitly.
    /// </summary>
    private readonly BLL.Interface.Lexic.Metric mySnapshotSizeMetric = new BLL.Interface.Lexic.Metric("Snapshot Size", "Sn_Sz");
    private readonly BLL.Interface.Lexic.Metric myObjectSetSizeMetric = new BLL.Interface.Lexic.Metric("Object Set Size", "OS_Sz");
    private readonly BLL.Interface.Lexic.Metric mySnapshotConversionTimeMetric = new BLL.Interface.Lexic.Metric("Snapshot Conversion Time", "Sn_CT");
    private readonly BLL.Interface.Lexic.Metric myCompareSnapshotTimeMetric = new BLL.Interface.Lexic.Metric("Snapshot Comparison Time", "Cs_T");
    private readonly BLL.Interface.Lexic.Metric myPathsToRootsTimeMetric = new BLL.Interface.Lexic.Metric("Object Paths to Roots Time", "Ob_PTRT");
    private readonly BLL.Interface.Lexic.Metric mySetToSetPathsTimeMetric = new BLL.Interface.Lexic.Metric("Set to Set Paths Time", "SS_PT");
    private readonly BLL.Interface.Lexic.Metric myPlainAllocationsTimeMetric = new BLL.Interface.Lexic.Metric("Object Set Plain Allocations Time", "OS_PAT");
    private readonly BLL.Interface.Lexic.Metric myBacktraceAllocationsTimeMetric = new BLL.Interface.Lexic.Metric("Object Set Backtrace Allocations Time", "OS_BAT");
    private readonly BLL.Interface.Lexic.Metric myTreeAllocationsTimeMetric = new BLL.Interface.Lexic.Metric("Object Set Tree Allocations Time", "OS_TAT");
    private readonly BLL.Interface.Lexic.Metric myTrafficByFunctionTimeMetric = new BLL.Interface.Lexic.Metric("Traffic By Function Time", "Trf_BFT");
    private readonly BLL.Interface.Lexic.Metric myTrafficByClassTimeMetric = new BLL.Interface.Lexic.Metric("Traffic By Class Time", "Trf_BCT");


    /// <summary>
    /// RAM consumption is declared apart from the size and timing metrics, yet it is the first one
    /// GetMetrics yields.
    /// </summary>
    private readonly BLL.Interface.Lexic.Metric myRAMConsumedMetric = new BLL.Interface.Lexic.Metric("RAM MB", "dm_RAM");

    /// <summary>
    /// Returned unchanged by KeyValueSeparator and KeyValuePairSeparator below; as compile-time
    /// constants they are the same for every plugin instance.
    /// </summary>
    private const string KvSeparator = ":";
    private const string KvpSeparator = ";";

    /// <summary>
    /// The iterator runs its getters only when a caller enumerates, and again on each enumeration;
    /// since they return fields, every pass produces the same twelve objects in the same order, RAM
    /// first.
    /// </summary>
    public override IEnumerable<BLL.Interface.Lexic.Metric> GetMetrics()
    {
      yield return GetRAMConsumedMetric();
      yield return GetSnapshotSizeMetric();
      yield return GetObjectSetSizeMetric();
      yield return GetSnapshotConversionTimeMetric();
      yield return GetCompareSnapshotTimeMetric();
      yield return GetObjectPathsToRootsTimeMetric();
      yield return GetSetToSetPathsTimeMetric();
      yield return GetPlainAllocationsTimeMetric();
      yield return GetBacktraceAllocationsTimeMetric();
      yield return GetTreeAllocationsTimeMetric();
      yield return GetTrafficByFunctionTimeMetric();
      yield return GetTrafficByClassTimeMetric();
    }

    /// <summary>
    /// Yields the groups in the order snapshot, application version, comparison, installation,
    /// which differs from the field order above.
    /// </summary>
    public override IEnumerable<BLL.Interface.Lexic.MetricGroup> GetMetricGroups()
    {
      yield return GetSnapshotGroup();
      yield return GetApplicationVersionGroup();
      yield return GetComparisonGroup();
      yield return GetInstallationIdGroup();
    }

    public override string KeyValueSeparator
    {
      get { return KvSeparator; }
    }

    public override string KeyValuePairSeparator
    {
      get { return KvpSeparator; }
    }

    /// <summary>
    /// Each getter returns its field with no lazy creation or null check, since field initialisers
    /// have run before any instance method can be called.
    /// </summary>
    public BLL.Interface.Lexic.MetricGroup GetSnapshotGroup()
    {
      return mySnapshotMetricGroup;
    }

    public BLL.Interface.Lexic.MetricGroup GetComparisonGroup()
    {
      return myComparisonMetricGroup;
    }

    public BLL.Interface.Lexic.MetricGroup GetApplicationVersionGroup()
    {
      return myApplicationVersionGroup;
    }

    public BLL.Interface.Lexic.MetricGroup GetInstallationIdGroup()
    {
      return myInstallationIdGroup;
    }

    public BLL.Interface.Lexic.Metric GetRAMConsumedMetric()
    {
      return myRAMConsumedMetric;
    }

    public BLL.Interface.Lexic.Metric GetSnapshotSizeMetric()
    {
      return mySnapshotSizeMetric;
    }

    public BLL.Interface.Lexic.Metric GetObjectSetSizeMetric()
    {
      return myObjectSetSizeMetric;
    }

    public BLL.Interface.Lexic.Metric GetSnapshotConversionTimeMetric()
    {
      return mySnapshotConversionTimeMetric;
    }

    public BLL.Interface.Lexic.Metric GetCompareSnapshotTimeMetric()
    {
      return myCompareSnapshotTimeMetric;
    }

    public BLL.Interface.Lexic.Metric GetObjectPathsToRootsTimeMetric()
    {
      // Returns myPathsToRootsTimeMetric, whose name drops the Object prefix the getter carries.
      return myPathsToRootsTimeMetric;
    }

    public BLL.Interface.Lexic.Metric GetSetToSetPathsTimeMetric()
    {
      return mySetToSetPathsTimeMetric;
    }

    public BLL.Interface.Lexic.Metric GetPlainAllocationsTimeMetric()
    {
      return myPlainAllocationsTimeMetric;
    }

    public BLL.Interface.Lexic.Metric GetBacktraceAllocationsTimeMetric()
    {
      return myBacktraceAllocationsTimeMetric;
    }

    public BLL.Interface.Lexic.Metric GetTreeAllocationsTimeMetric()
    {
      return myTreeAllocationsTimeMetric;
    }

    public BLL.Interface.Lexic.Metric GetTrafficByFunctionTimeMetric()
    {
      return myTrafficByFunctionTimeMetric;
    }

    public BLL.Interface.Lexic.Metric GetTrafficByClassTimeMetric()
    {
      // For a new metric to appear both through ICodesProvider and GetMetrics, it needs a field, a
      // getter here and in the interface, and a yield in GetMetrics.
      return myTrafficByClassTimeMetric;
    }
  }
}
