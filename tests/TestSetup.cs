using Xunit;

// The engine stand-in is static: tests run one at a time, each booting a fresh engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
