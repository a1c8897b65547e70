// Stand-in for Unity's UnityEngine (not Unity): Coroutine and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Waits the given seconds of scaled time (at least one frame).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes at the end of the frame, after every LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yield instruction that waits while keepWaiting is true, checked once a frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>Waits the given seconds of unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Engine.unscaledTimeD + waitTime;
                if (Engine.unscaledTimeD + 1e-9 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    /// <summary>A running coroutine: a stack of iterators (nested IEnumerators run inside it) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, waitEof;
        internal int resumeFrame;
        internal double wakeTime;
        internal Coroutine waitFor;

        internal void SetWait(object y)
        {
            waitEof = false; waitFor = null; wakeTime = 0;
            resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds ws) wakeTime = Engine.timeD + ws.seconds;
            else if (y is WaitForEndOfFrame) { waitEof = true; if (Engine.inFrame && !Engine.eofPassed) resumeFrame = Time.frameCount; }
            else if (y is Coroutine co) waitFor = co;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waitEof != endOfFrame || Time.frameCount < resumeFrame) return false;
            if (waitFor != null) return waitFor.done;
            return Engine.timeD + 1e-9 >= wakeTime;
        }
    }
}
