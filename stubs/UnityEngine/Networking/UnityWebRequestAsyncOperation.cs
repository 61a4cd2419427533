// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation: the operation SendWebRequest returns.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }
}
