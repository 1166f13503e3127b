// The engine stand-in keeps one frame loop and one set of singletons, as Unity does: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
