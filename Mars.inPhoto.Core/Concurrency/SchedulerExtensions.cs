namespace Mars.inPhoto.Core.Concurrency
{
    using System;
    using System.Reactive.Concurrency;
    using System.Threading;

    public static class SchedulerExtensions
    {
        /// <summary>
        /// Runs the action on the scheduler and returns when it has run, passing on its exception.
        /// </summary>
        public static void ScheduleAndWait(this IScheduler scheduler, Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                scheduler.Schedule(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) throw error;
        }
    }
}
