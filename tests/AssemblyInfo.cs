using Xunit;

// The stand-in farm (SPFarm.Local, SPContext.Current) and the console are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
