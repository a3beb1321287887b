/*
 * Lets a Process, a WaitForSeconds, a coroutine enumerator or an AsyncOperation be awaited by
 * completing a TaskCompletionSource when the wait ends. The Unity waits run as coroutines on
 * OtherMgr.Instance through Finish, which signals the task after the nested routine ends.
 */
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

#pragma warning restore 1998

public static class AwaitExtensions
{
    public static TaskAwaiter<int> GetAwaiter(this Process process)
    {
        var tcs = new TaskCompletionSource<int>();
        // Exited is raised only when EnableRaisingEvents is set. Checking HasExited after
        // subscribing covers a process that ended before the handler was attached, and
        // TrySetResult lets both paths fire without throwing.
        process.EnableRaisingEvents = true;
        process.Exited += (s, e) => { tcs.TrySetResult(process.ExitCode); };
        if (process.HasExited) tcs.TrySetResult(process.ExitCode);

        return tcs.Task.GetAwaiter();
    }

    public static async void WrapErrors(this Task task)
    {
        // Because the method is async void, a faulted task's exception is rethrown on the captured
        // synchronization context instead of staying unobserved on the task.
        await task;
    }

    /// <summary>
    /// Lets a yield instruction, a coroutine body or an AsyncOperation be awaited: it runs as a
    /// coroutine on OtherMgr, and the await resumes once the coroutine has finished.
    /// </summary>
    public static TaskAwaiter GetAwaiter(this WaitForSeconds instruction)
    {
        return RunCoroutine(Yield(instruction)).GetAwaiter();
    }

    public static TaskAwaiter GetAwaiter(this IEnumerator routine)
    {
        return RunCoroutine(routine).GetAwaiter();
    }

    public static TaskAwaiter GetAwaiter(this AsyncOperation operation)
    {
        return RunCoroutine(Yield(operation)).GetAwaiter();
    }

    private static IEnumerator Yield(object instruction)
    {
        yield return instruction;
    }

    private static Task RunCoroutine(IEnumerator routine)
    {
        var tcs = new TaskCompletionSource<bool>();
        OtherMgr.Instance.StartCoroutine(Finish(routine, tcs));
        return tcs.Task;
    }

    private static IEnumerator Finish(IEnumerator routine, TaskCompletionSource<bool> tcs)
    {
        yield return routine;
        tcs.TrySetResult(true);
    }
}
