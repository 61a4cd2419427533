// Stands in for BestHTTP (Best HTTP asset for Unity): the states a request goes through.
// Finished and the ones after it are final; the finished-callback runs once a final state is set.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut,
    }
}
