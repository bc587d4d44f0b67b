using Xunit;

namespace Tests
{
    /// <summary>Every test that touches the device root, the dispatcher or the UI runs in this one collection, one at a time.</summary>
    [CollectionDefinition("phone", DisableParallelization = true)]
    public class PhoneCollection
    {
    }
}
