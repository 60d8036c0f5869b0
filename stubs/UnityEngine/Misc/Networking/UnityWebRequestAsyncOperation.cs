// Stand-in for Unity's UnityWebRequestAsyncOperation: done once its request's HTTP task has ended.
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task task;

        internal UnityWebRequestAsyncOperation(Task task)
        {
            this.task = task;
        }

        protected internal override bool KeepWaiting
        {
            get
            {
                if (!isDone && task.IsCompleted)
                    Complete();
                return !isDone;
            }
        }
    }
}
