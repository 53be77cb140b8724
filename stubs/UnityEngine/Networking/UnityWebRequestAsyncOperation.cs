// Stand-in for Unity's UnityWebRequestAsyncOperation: what SendWebRequest returns; a coroutine that yields it
// resumes once the request has finished.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest mRequest;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            mRequest = request;
        }

        public override bool isDone => mRequest.isDone;

        public override float progress => mRequest.isDone ? 1f : 0f;
    }
}
