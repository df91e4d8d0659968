/*
 * Checks patch utilities one at a time, and then a whole run. The JSON serializer must write a
 * Version as a plain string and read it back as a Version. Version parsing must reject text that
 * is not a version. ProgressReporter must keep reporting past a listener that throws. The
 * launcher's Dispatcher must queue actions from another thread until a frame runs them. The final
 * theory runs Host.exe in a child process and checks its console output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CalviTor.Patch.Core.Client.Progresses;
using CalviTor.Patch.Utilities;
using CalviTor.Patch.Utilities.Serializing;
using UnityEngine;
using Xunit;
using LauncherDispatcher = CalviTor.Patch.Launcher.Scripts.Dispatcher;
using Version = CalviTor.Patch.Core.Versioning.Version;

public class PatchTests : SceneTest
{
    [Fact]
    public void SerializerWritesVersionsAsPlainStringsAndReadsThemBack()
    {
        var serializer = new NewtonsoftSerializer();
        string json = serializer.Serialize(new PatchScene.Release { Version = new Version("2.10.0.7") });
        // The output is indented by two spaces with platform newlines, and the version is a
        // string, not an object.
        Assert.Equal("{" + Environment.NewLine + "  \"Version\": \"2.10.0.7\"" + Environment.NewLine + "}", json);
        var version = serializer.Deserialize<PatchScene.Release>(json).Version;
        Assert.IsType<Version>(version);
        Assert.Equal("2.10.0.7", version.ToString());
    }

    [Fact]
    public void MalformedVersionIsRefused()
    {
        Assert.Throws<FormatException>(() => new Version("1.2.x"));
    }

    [Fact]
    public void ProgressReporterHandsReportsOnAndGoesOnPastAThrowingListener()
    {
        var reporter = new ProgressReporter();
        var heard = new List<UpdateProgress>();
        reporter.ProgressChanged.AddListener(heard.Add);
        var progress = new UpdateProgress();
        reporter.Report(progress);
        Assert.Same(progress, Assert.Single(heard));

        // Report still returns, and the first listener still gets the second report, so the count
        // reaches 2.
        reporter.ProgressChanged.AddListener(p => { throw new InvalidOperationException(); });
        reporter.Report(progress);
        Assert.Equal(2, heard.Count);
    }

    [Fact]
    public void LauncherDispatcherRunsActionsQueuedFromAnotherThreadOnUpdateInOrder()
    {
        var dispatcher = new GameObject("Launcher").AddComponent<LauncherDispatcher>();
        var ran = new List<int>();
        var queuing = new Thread(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                // The for variable is shared by every iteration; without this copy the lambdas
                // could all read 3.
                int n = i;
                dispatcher.Invoke(() => ran.Add(n));
            }
        });
        queuing.Start();
        // Join makes sure all three Invoke calls have finished, so Empty shows that they only
        // queued work.
        queuing.Join();
        Assert.Empty(ran);
        // One frame drains the whole queue in the order it was filled.
        FrameLoop.Run(1);
        Assert.Equal(new[] { 0, 1, 2 }, ran);
    }

    [Theory]
    [InlineData("-mode=test", "True")]
    [InlineData("-mode=other", "False")]
    public void PatchExampleRunsOnTheLauncherAndChecksTheLaunchParameter(string parameter, string found)
    {
        var host = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe") + " patch " + parameter)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        });
        // Standard output is read to the end before waiting, so a full pipe cannot block the
        // child.
        string output = host.StandardOutput.ReadToEnd();
        Assert.True(host.WaitForExit(30000));
        Assert.Contains("\"Version\": \"1.2.3\"", output);
        Assert.Contains("Read back version 1.2.3", output);
        Assert.Contains("Progress reported", output);
        // Only "-mode=test" should print True.
        Assert.Contains("Launched with -mode=test: " + found, output);
    }
}
