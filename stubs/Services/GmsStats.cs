// Stand-in for the Google Play services Java wrappers (Com.Google.Android.Gms.*) that the files in
// src/Com reference: empty types, only to compile. PendingResult<R> drops the real
// "where R : Result" constraint, since Result is declared in src, above this project.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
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
