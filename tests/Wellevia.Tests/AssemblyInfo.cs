using Xunit;

// The tests share the one IoC container of the MvvmCross stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
