/*
 * Checks that each getter of ICodesProvider returns an object that the plug-in yields exactly
 * once, by reference, among its metrics and metric groups.
 */
using System.Linq;
using dotMemory.Analytics.Lexicon;
using Xunit;

namespace Tests
{
  public class LexiconTests
  {
    [Fact]
    public void EveryCodeProviderObjectIsYieldedOnce()
    {
      var plugin = new LexiconPlugin();
      var metrics = plugin.GetMetrics().ToList();
      var groups = plugin.GetMetricGroups().ToList();
      var getters = typeof(ICodesProvider).GetMethods();
      Assert.Equal(getters.Length, metrics.Count + groups.Count);
      foreach (var getter in getters)
      {
        var value = getter.Invoke(plugin, null);
        Assert.Single(metrics.Cast<object>().Concat(groups), o => ReferenceEquals(o, value));
      }
    }
  }
}
