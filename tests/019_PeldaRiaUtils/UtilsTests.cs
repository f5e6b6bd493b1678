/*
 * Tests for the utility library: time text in several styles, a refresh callback that folds calls
 * made while it runs into one more run, a job pipeline that works again after its job throws and
 * keeps items added while its worker stops, and encryption that a second copy of the assembly can
 * undo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Security;
using PeldaRia.Utils.Threading;
using Xunit;

namespace Sydenor.Tests.Utils
{
    public class UtilsTests
    {
        /// <summary>
        /// Each row gives seconds, a style and the expected text; 90061 s is 86400 + 3600 + 60 + 1,
        /// so Style14 shows "1d 1h 1m" and drops the last second.
        /// </summary>
        [Theory]
        [InlineData(3725, TimeFormat.Style1, "01:02:05")]
        [InlineData(125, TimeFormat.Style3, "2:05")]
        [InlineData(3725, TimeFormat.Style3, "1:02:05")]
        [InlineData(45, TimeFormat.Style4, "45")]
        [InlineData(-60, TimeFormat.Style7, "-00:01")]
        [InlineData(90061, TimeFormat.Style14, "1d 1h 1m")]
        [InlineData(30, TimeFormat.Style15, "30s")]
        public void TimeFormatterFormatsEachStyle(double seconds, TimeFormat format, string expected)
        {
            Assert.Equal(expected, TimeFormatter.Format(seconds, format));
        }

        [Fact]
        public async Task RefreshCallbackRunsOnceMoreForCallsMadeWhileItRuns()
        {
            // The first run waits on this source, so it stays in progress until SetResult below.
            var release = new TaskCompletionSource<bool>();
            int calls = 0;
            var refresh = new RefreshCallbackAsync(async () =>
            {
                if (++calls == 1)
                    await release.Task;
            });

            var first = refresh.Invoke();
            await refresh.Invoke();    // both return at once: the first call is still running
            await refresh.Invoke();
            release.SetResult(true);
            await first;

            // The two calls made during the first run give one more run between them, not two, so
            // the count ends at 2.
            Assert.Equal(2, calls);
        }

        [Fact]
        public async Task PipelineRunsAgainAfterTheJobThrew()
        {
            var saved = new TaskCompletionSource<string>();
            var pipeline = new GroupLongRunningJobPipeline<string>(data =>
            {
                if (data == "first")
                    throw new IOException("disk full");
                saved.SetResult(data);
                return Task.CompletedTask;
            }, TimeSpan.Zero);

            pipeline.Add("first");
            // The IOException thrown for "first" comes out of WaitForDone; the 5 s limit makes a
            // hang fail the test instead of stalling it.
            await Assert.ThrowsAsync<IOException>(() => pipeline.WaitForDone().WaitAsync(TimeSpan.FromSeconds(5)));
            pipeline.Add("second");

            // The job receiving "second" shows that the pipeline takes new work after a failed
            // run.
            Assert.Equal("second", await saved.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public async Task PipelineSavesWhatIsAddedWhileItsWorkerStops()
        {
            var saved = new List<string>();
            Thread workerThread = null;
            var pipeline = new GroupLongRunningJobPipeline<string>(data =>
            {
                saved.Add(data);
                workerThread = Thread.CurrentThread;
                return Task.CompletedTask;
            }, TimeSpan.Zero);
            // The private lock is read by reflection so the test can hold it and stop the worker
            // just before it marks itself stopped.
            var runningLock = pipeline.GetType().GetField("runningLock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pipeline);

            Monitor.Enter(runningLock);
            try
            {
                pipeline.Add("first");
                // The worker has saved "first", found the queue empty and waits for the lock to clear its running flag.
                Assert.True(SpinWait.SpinUntil(() => workerThread?.ThreadState.HasFlag(ThreadState.WaitSleepJoin) == true, TimeSpan.FromSeconds(5)));
                // "second" goes in while the worker still counts as running, so no new worker is
                // started for it; the final check needs it saved anyway.
                pipeline.Add("second");
            }
            finally
            {
                Monitor.Exit(runningLock);
            }

            await pipeline.WaitForDone().WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(new[] { "first", "second" }, saved);
        }

        [Fact]
        public void WhatOneStartEncryptsTheNextStartDecrypts()
        {
            // The next start is another process with its own cryptor: here the assembly loaded anew.
            var nextStart = new AssemblyLoadContext("next start", isCollectible: true)
                .LoadFromAssemblyPath(typeof(SimpleCryptor).Assembly.Location).GetType(typeof(SimpleCryptor).FullName);
            // Encrypted by this copy of the class and decrypted by the newly loaded copy, so the
            // test fails if the key comes from anything made anew when a copy loads.
            var stored = SimpleCryptor.EncryptAscii("a-remembered-refresh-token");

            Assert.Equal("a-remembered-refresh-token", nextStart.GetMethod(nameof(SimpleCryptor.DecryptAscii)).Invoke(null, new object[] { stored }));
        }
    }
}
