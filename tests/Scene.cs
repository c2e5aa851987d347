using Xunit;

// Every test plays the one scene of the Unity stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
