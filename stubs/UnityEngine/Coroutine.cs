// Stand-in for Unity's coroutine types (YieldInstruction, WaitForSeconds, Coroutine): a running coroutine keeps its own wait state.
using System.Collections;

namespace UnityEngine;

public class YieldInstruction
{
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class Coroutine : YieldInstruction
{
    private readonly IEnumerator routine;
    private double resumeAt = double.MinValue;
    internal bool done;

    internal Coroutine(IEnumerator routine)
    {
        this.routine = routine;
    }

    internal void Stop()
    {
        done = true;
    }

    internal bool IsReady()
    {
        return !done && Time.timeAsDouble + 1e-5 >= resumeAt;
    }

    // Runs to the next yield; a WaitForSeconds delays the next step, anything else waits a frame.
    internal void Advance()
    {
        bool moved = routine.MoveNext();
        if (done)
        {
            return;
        }
        if (!moved)
        {
            done = true;
        }
        else if (routine.Current is WaitForSeconds wait)
        {
            resumeAt = Time.timeAsDouble + wait.seconds;
        }
    }
}
