// Sounds (on the placeholder MP3s copied to the output folder) and downloads with progress.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using DraleTra.LightHouse.GameEngine.Sounds;
using DraleTra.LightHouse.GameEngine.Util;
using FarseerGames.FarseerPhysics.Mathematics;
using Xunit;

namespace EngineTests;

/// <summary>
/// Tests of the sound classes and the download queue; waits between steps are part of each check,
/// since the media elements change state over time.
/// </summary>
public class MediaTests : EngineTest
{
    /// <summary>
    /// Opens a read stream on a sound file under the output folder's Resources/Sounds; the stream
    /// is handed to a sound constructor and is not disposed here.
    /// </summary>
    static Stream Mp3(string name)
    {
        return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Resources", "Sounds", name + ".mp3"));
    }

    // Plays a sound (spaced past the sounds' minimum time between plays) and gives the newest element on the view.
    static MediaElement Play(Action play)
    {
        // The 120 ms pause is taken before the play, so back-to-back calls to this helper are
        // always at least that far apart.
        Thread.Sleep(120);
        return Ui(() =>
        {
            play();
            // If the play adds nothing, this still returns the previous newest element (or null on
            // an empty view), so Assert.Same against an earlier result shows that no element was
            // added.
            return View.Children.OfType<MediaElement>().LastOrDefault();
        });
    }

    [Fact]
    public void BufferedSoundsOverlapAndPlaceByPosition()
    {
        SoundManager sounds = Gm.Sounds;
        // Played before its download is in, the sound stays silent and leaves nothing behind.
        Assert.True(Ui(() =>
        {
            int elements = View.Children.OfType<MediaElement>().Count();
            // Two buffers, so at most two copies of "shot" are expected to sound at once.
            sounds.AddBufferedSound("shot", "Resources/Sounds/Bullet1.mp3", 2);
            return sounds.PlaySound("shot", 0.8, -0.5) == null && View.Children.OfType<MediaElement>().Count() == elements;
        }));
        // Blocks until the download queue is empty, so the buffered sound has its data before the
        // real plays.
        Until(() => DownloadManager.Current.RemainingCount == 0);
        // Three plays spaced by Play's pause, one more than the two buffers.
        var played = Enumerable.Range(0, 3).Select(i => Play(() => sounds.PlaySound("shot", 0.8, -0.5))).ToList();
        // Called straight after the last play without the pause, so it falls inside the minimum
        // spacing and is expected to give null.
        Assert.Null(Ui(() => sounds.PlaySound("shot", 0.8, -0.5)));
        Wait(0.1);
        Ui(() =>
        {
            // The third play takes the oldest buffer's place: the first element leaves the view
            // stopped, while the second and third still play.
            Assert.DoesNotContain(played[0], View.Children);
            Assert.Equal(MediaElementState.Stopped, played[0].CurrentState);
            Assert.All(played.Skip(1), e => Assert.Equal(MediaElementState.Playing, e.CurrentState));
            Assert.Equal(0.8, played[2].Volume);
            Assert.Equal(-0.5, played[2].Balance);
        });
        Ui(() => sounds.SetVolume(0.5));
        // Positional play with a range of 400: the source 200 to the right is expected to get
        // balance 0.5 and, at master volume 0.5, volume 0.3.
        MediaElement right = Play(() => sounds.PlaySound("shot", new Vector2(0, 0), new Vector2(200, 0), 400, 0.2, 1));
        // A source 500 away is beyond the 400 range, so nothing is added and Play hands back the
        // element from the previous call.
        Assert.Same(right, Play(() => sounds.PlaySound("shot", new Vector2(0, 0), new Vector2(0, 500), 400, 0.2, 1)));
        Near(0.3, right.Volume, 1e-6);
        Near(0.5, right.Balance, 1e-6);
        // Raising the master volume to 1 is expected to reach the element already playing, taking
        // it from 0.3 to 0.45.
        Ui(() => sounds.SetVolume(1));
        Near(0.45, right.Volume, 1e-6);
        Wait(0.05);
        Ui(() => sounds.StopSound("shot"));
        Assert.Equal(MediaElementState.Stopped, right.CurrentState);
    }

    [Fact]
    public void LoopedSoundsKeepPlaying()
    {
        LoopedSound2 song = Ui(() =>
        {
            // Loops the whole first 0.4 s of the stream from the start.
            Gm.Sounds.AddSound("alarm", new LoopedSound(Mp3("Alarm"), TimeSpan.Zero, TimeSpan.FromSeconds(0.4)));
            // Loads from a path and loops between 0.2 s and 0.35 s after a first play from the
            // start.
            return new LoopedSound2("Resources/Sounds/Alarm2.mp3", TimeSpan.FromSeconds(0.2), TimeSpan.FromSeconds(0.35));
        });
        MediaElement alarm = Ui(() => Gm.Sounds.PlaySound("alarm", 0.5, 0.2));
        MediaElement music = Ui(() => song.PlaySound(1, 0));
        // Lets the song's first play run from 0 into its loop before positions are sampled.
        Wait(0.5);
        // After its first play from 0, the song loops between 0.2 and 0.35 s.
        for (int i = 0; i < 8; i++)
        {
            Wait(0.1);
            TimeSpan position = Ui(() => music.Position);
            // The upper bound of 0.42 s leaves room for the position to run slightly past the 0.35
            // s loop end before it is sent back.
            Assert.InRange(position.TotalSeconds, 0.2, 0.42);
        }
        Ui(() =>
        {
            Assert.Equal(MediaElementState.Playing, alarm.CurrentState);
            // After about 1.3 s of play the alarm's position stays below 0.45 s, showing that it
            // was rewound at its 0.4 s loop end.
            Assert.True(alarm.Position < TimeSpan.FromSeconds(0.45));
            Assert.Equal(MediaElementState.Playing, music.CurrentState);
            Gm.Sounds.StopSound("alarm");
        });
        // StopSound is called inside the last block, and the pause gives the element time to reach
        // Stopped.
        Wait(0.5);
        Assert.Equal(MediaElementState.Stopped, alarm.CurrentState);
    }

    [Fact]
    public void BufferedSound3TakesTurnsAndReloads()
    {
        int loaded = 0;
        Ui(() =>
        {
            // Two buffers of the same stream; BuffersLoaded is expected to fire once when both are
            // ready.
            var sound = new BufferedSound3(Mp3("Boost"), 2);
            sound.BuffersLoaded += (s, e) => loaded++;
            Gm.Sounds.AddSound("boost", sound);
        });
        Until(() => loaded == 1);
        var played = new List<MediaElement>();
        for (int i = 0; i < 3; i++)
        {
            // Three plays 120 ms apart: the buffers alternate, so the third play reuses the first
            // element.
            played.Add(Ui(() => Gm.Sounds.PlaySound("boost", 0.7, 0.3)));
            Thread.Sleep(120);
        }
        Assert.NotSame(played[0], played[1]);
        Assert.Same(played[0], played[2]);
        Assert.All(played, e => Assert.Equal(MediaElementState.Playing, e.CurrentState));
        // The Boost sound lasts about 1 s, so the later 1.4 s wait outlasts all three plays.
        Near(1, played[0].NaturalDuration.TimeSpan.TotalSeconds, 0.05);
        Wait(1.4);
        Assert.All(played, e => Assert.Equal(MediaElementState.Stopped, e.CurrentState));
        // The next turn belongs to the second buffer, which follows the first in the rotation.
        Assert.Same(played[1], Ui(() => Gm.Sounds.PlaySound("boost", 0.7, 0.3)));
        Wait(0.1);
        Assert.Equal(MediaElementState.Playing, played[1].CurrentState);
        // Replaying a stopped buffer does not raise BuffersLoaded again.
        Assert.Equal(1, loaded);
    }

    /// <summary>
    /// Queues the given files in one batch and checks that each callback got the whole file in
    /// queue order, that the queue ends empty with one read per file, and that progress rises to
    /// exactly 1. It returns every reported progress value.
    /// </summary>
    static List<double> Download(params string[] files)
    {
        var progress = new List<double>();
        var got = new List<long>();
        int emptied = 0;
        DownloadManager dm = DownloadManager.Current;
        EventHandler<ProgressChangedEventArgs> onProgress = (s, e) => progress.Add(e.Progress);
        EventHandler onEmpty = (s, e) => emptied++;
        Ui(() =>
        {
            // Resetting first makes ReadCount count only this batch.
            dm.ResetReadCount();
            dm.ProgressChanged += onProgress;
            dm.QueueEmptied += onEmpty;
            foreach (string file in files)
                dm.AddToDownload(file, s => got.Add(s.Length));
        });
        // QueueEmptied is the signal that the whole batch is done.
        Until(() => emptied > 0);
        // Unsubscribing keeps later downloads from adding to this call's lists.
        Ui(() => { dm.ProgressChanged -= onProgress; dm.QueueEmptied -= onEmpty; });
        // A file queued twice produces two callbacks, each with the full length.
        Assert.Equal(files.Select(f => new FileInfo(Path.Combine(AppContext.BaseDirectory, f)).Length), got);
        Assert.Equal(0, dm.RemainingCount);
        Assert.Equal(files.Length, dm.ReadCount);
        // Progress never decreases: sorting it changes nothing.
        Assert.Equal(progress.OrderBy(p => p), progress);
        Assert.Equal(1.0, progress.Last());
        return progress;
    }

    [Fact]
    public void DownloadsReportProgress()
    {
        // A single file first: progress is expected to go straight to 1.
        Download("Resources/Sounds/Ping.mp3");
        // A 128 KiB file of zeros, written next to the test binaries and queued twice below.
        File.WriteAllBytes(Path.Combine(AppContext.BaseDirectory, "big.bin"), new byte[131072]);
        List<double> progress = Download("Resources/Sounds/Ping.mp3", "Resources/Sounds/Boost.mp3", "big.bin", "big.bin");
        // Four files alone would give only quarter steps, so 0.625 and 0.875 show progress finer
        // than one step per file.
        Assert.Contains(0.625, progress);
        Assert.Contains(0.875, progress);
        // A download that fails is skipped, and the queue goes on to the next.
        long ping = 0;
        Ui(() =>
        {
            // This callback should never run; if it did, ping would be -1 and the length check
            // below would fail.
            DownloadManager.Current.AddToDownload("missing.mp3", s => ping = -1);
            DownloadManager.Current.AddToDownload("Resources/Sounds/Ping.mp3", s => ping = s.Length);
        });
        Until(() => ping != 0);
        Assert.Equal(new FileInfo(Path.Combine(AppContext.BaseDirectory, "Resources/Sounds/Ping.mp3")).Length, ping);
    }
}
