// The Unity stand-in's player loop and ProjectContext are process-wide: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
