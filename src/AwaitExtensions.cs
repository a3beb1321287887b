using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

#pragma warning restore 1998

public static class AwaitExtensions
{
    /// <summary>
    /// Lets a Process be awaited for its exit code. The HasExited check covers a process that ended
    /// before the handler was attached; TrySetResult makes a second completion a no-op.
    /// </summary>
    public static TaskAwaiter<int> GetAwaiter(this Process process)
    {
        var tcs = new TaskCompletionSource<int>();
        process.EnableRaisingEvents = true;
        process.Exited += (s, e) => { tcs.TrySetResult(process.ExitCode); };
        if (process.HasExited) tcs.TrySetResult(process.ExitCode);

        return tcs.Task.GetAwaiter();
    }

    /// <summary>
    /// Awaits the task so a failure is rethrown from this async void method instead of staying
    /// inside the task.
    /// </summary>
    public static async void WrapErrors(this Task task)
    {
        await task;
    }
}
