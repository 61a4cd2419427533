// Stands in for BestHTTP (Best HTTP asset for Unity): the callback a request calls when it ends.
// response is null unless the server answered (State == Finished).
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
