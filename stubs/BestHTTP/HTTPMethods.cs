// Stands in for BestHTTP (Best HTTP asset for Unity): the request methods it offers.
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge,
        Options,
    }
}
