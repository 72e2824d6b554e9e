using Xunit;

// The app, the logger and the CAD host's document manager are singletons shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
