/*
 * Declares the contract through which callers obtain the fixed set of metric groups and metrics by
 * purpose, without building them themselves.
 */
namespace dotMemory.Analytics.Lexicon
{
  public interface ICodesProvider
  {
    /// <summary>
    /// The four group getters return MetricGroup objects, while the twelve getters below return
    /// Metric objects.
    /// </summary>
    BLL.Interface.Lexic.MetricGroup GetSnapshotGroup();
    BLL.Interface.Lexic.MetricGroup GetComparisonGroup();
    BLL.Interface.Lexic.MetricGroup GetApplicationVersionGroup();
    BLL.Interface.Lexic.MetricGroup GetInstallationIdGroup();

    /// <summary>
    /// LexiconPlugin backs each getter with one readonly field, so repeated calls hand back the
    /// same instance.
    /// </summary>
    BLL.Interface.Lexic.Metric GetRAMConsumedMetric();
    BLL.Interface.Lexic.Metric GetSnapshotSizeMetric();
    BLL.Interface.Lexic.Metric GetObjectSetSizeMetric();
    BLL.Interface.Lexic.Metric GetSnapshotConversionTimeMetric();
    BLL.Interface.Lexic.Metric GetCompareSnapshotTimeMetric();
    BLL.Interface.Lexic.Metric GetObjectPathsToRootsTimeMetric();
    BLL.Interface.Lexic.Metric GetSetToSetPathsTimeMetric();
    BLL.Interface.Lexic.Metric GetPlainAllocationsTimeMetric();
    BLL.Interface.Lexic.Metric GetBacktraceAllocationsTimeMetric();
    BLL.Interface.Lexic.Metric GetTreeAllocationsTimeMetric();
    BLL.Interface.Lexic.Metric GetTrafficByFunctionTimeMetric();
    BLL.Interface.Lexic.Metric GetTrafficByClassTimeMetric();
  }
}
