// MAUI's Essentials, Mvx and BlobCache are process-wide: the areas' tests run one collection at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
