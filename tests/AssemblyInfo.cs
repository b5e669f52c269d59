// The game keeps static singletons (SRSpaceZoo.instance, SRCamera, SRStatsTracker, Futile), so tests
// run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
