// Stand-in for Unity's coroutine types (YieldInstruction, WaitForSeconds, Coroutine): a running coroutine keeps its own wait state.
using System.Collections;
using System.Collections.Generic;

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
    private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    private double resumeAt = double.MinValue;
    private Coroutine waitFor;
    internal bool done;

    internal Coroutine(IEnumerator routine)
    {
        stack.Push(routine);
    }

    internal void Stop()
    {
        done = true;
        stack.Clear();
    }

    internal bool IsReady()
    {
        if (done || Time.timeAsDouble + 1e-5 < resumeAt)
        {
            return false;
        }
        return waitFor == null || waitFor.done;
    }

    internal void Advance()
    {
        waitFor = null;
        while (!done)
        {
            if (stack.Count == 0)
            {
                done = true;
                return;
            }
            IEnumerator top = stack.Peek();
            bool moved = top.MoveNext();
            if (done)
            {
                return;
            }
            if (!moved)
            {
                stack.Pop();
                continue;
            }
            object yielded = top.Current;
            if (yielded is WaitForSeconds wait)
            {
                resumeAt = Time.timeAsDouble + wait.seconds;
                return;
            }
            if (yielded is Coroutine other)
            {
                if (other.done)
                {
                    continue;
                }
                waitFor = other;
                return;
            }
            if (yielded is IEnumerator nested)
            {
                stack.Push(nested);
                continue;
            }
            return;
        }
    }
}
