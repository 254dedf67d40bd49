// Stand-in for the Google Play Games plugin's binding types (Play Services, Play Games stats, native config) that the interfaces declared in src/CodeStage/AdvancedFPSCounter/Common.cs name; the game only names them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class PendingResult<T> { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }

    public class PlayerStats { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace GooglePlayGames.BasicApi
{
    // The game names this type only; no status code is used.
    public enum CommonStatusCodes { }

    public class PlayerStats { }
}
