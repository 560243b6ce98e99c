// Stand-in for UnityEngine.AsyncOperation: an operation finished by the frame loop (scene loads, asset loads, web requests); coroutines wait on isDone.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool doneFlag;
        public bool isDone { get { Poll(); return doneFlag; } }
        public float progress => isDone ? 1f : 0f;

        internal virtual void Poll() { }
        internal void Complete() => doneFlag = true;
    }
}
