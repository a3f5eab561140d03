// The app keeps its container and services in statics (Mvx.IoCProvider, singletons), so the test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
