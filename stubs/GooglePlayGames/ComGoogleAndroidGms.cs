// Stand-in for the Google Play services Java wrappers (Com.Google.Android.Gms): only the type names
// that the fragments in src/Com use in their signatures (nothing is called on them).

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public interface PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
