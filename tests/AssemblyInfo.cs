// MAUI's services are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
