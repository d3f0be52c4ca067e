// Stand-in for Google's Android API bindings (Com.Google.Android.Gms.Common.Api): the names the plugin files in src/Com
// need. They are only named there, so they hold nothing.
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
