using Xunit;

// The designer's tests share one X display and one mouse.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
