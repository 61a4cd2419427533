// Stands in for BestHTTP (Best HTTP asset for Unity): how the fields added with AddField are sent.
// Automatic and UrlEncoded send application/x-www-form-urlencoded, Multipart sends multipart/form-data.
namespace BestHTTP.Forms
{
    public enum HTTPFormUsage
    {
        Automatic,
        UrlEncoded,
        Multipart,
    }
}
