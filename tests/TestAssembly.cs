// Every test project runs its tests one after another: Mono's assembly loader can crash the test host
// when several test classes load the parts' assemblies at the same time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
