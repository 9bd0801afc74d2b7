using Xunit;

// ConfigBase and APIHelper hold static state (cache folder, account), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
