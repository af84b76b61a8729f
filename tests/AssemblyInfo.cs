using Xunit;

// Windows are made by the tests, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
