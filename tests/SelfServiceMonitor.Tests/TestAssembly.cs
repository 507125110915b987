using Xunit;

// Xamarin.Forms (Application.Current, Device) and the FreshMvvm container are process-wide, so
// the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
