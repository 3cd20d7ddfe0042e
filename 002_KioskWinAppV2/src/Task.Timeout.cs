/*
 * Races a task against a delay. If the delay finishes first, a TimeoutException is thrown while
 * the task keeps running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

public static class TaskExtensions
{
    public static async Task TimeoutAfter(this Task task, TimeSpan timeout)
    {
        using (var cts = new CancellationTokenSource())
        {
            var timeoutTask = Task.Delay(timeout, cts.Token);

            if (await Task.WhenAny(task, timeoutTask) == timeoutTask)
                throw new TimeoutException();

            // This stops the pending delay once the task has won the race.
            cts.Cancel();
            await task;
        }
    }
}
