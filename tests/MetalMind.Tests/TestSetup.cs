using Xunit;

// The stand-in host keeps one world (objects, time, input) for the whole process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
