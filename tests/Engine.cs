// The engine stand-in is static: the tests share one world and run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
