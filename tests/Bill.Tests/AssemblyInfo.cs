using Xunit;

// The app is a set of static singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
