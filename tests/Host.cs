using Xunit;
using Fendavex.SilencedWeapons;
using Lockout;

// The hooks keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays the host's part once a run: creates each plugin and calls its Load.
    /// </summary>
    public class Host
    {
        public Host()
        {
            new SilencedWeaponPlugin().Load();
            new LockoutMain().Load();
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<Host>
    {
    }
}
