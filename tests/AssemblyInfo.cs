using Xunit;

// The kernel's managers are singletons of this process: tests that start a kernel run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
