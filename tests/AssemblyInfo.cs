using Xunit;

// The app keeps its state in statics (PlayerPrefs, DataTransferer, the DB connection, the host's objects).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
