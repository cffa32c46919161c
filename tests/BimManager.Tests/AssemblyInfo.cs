using Xunit;

// Log saves run in the background against the static LogConfig, and one test reads the console:
// the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
