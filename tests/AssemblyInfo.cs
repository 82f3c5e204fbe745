using Xunit;

// The program keeps its state in singletons and files beside its assemblies: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
