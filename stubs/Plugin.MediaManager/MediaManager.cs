// Stand-in for Plugin.MediaManager on Android and the device's audio output: the player fetches the file
// (over http, through the proxy setting, or from a file:// path), reads its length with NLayer and then
// "plays" it against the clock, with no sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using NLayer;
using Plugin.MediaManager.Abstractions;
using Plugin.MediaManager.Abstractions.Enums;
using Plugin.MediaManager.Abstractions.EventArguments;

namespace Plugin.MediaManager
{
    public static class CrossMediaManager
    {
        public static IMediaManager Current { get; } = new MediaManagerImplementation();
    }

    public class MediaManagerImplementation : IMediaManager
    {
        readonly Queue _queue = new Queue();
        IAudioPlayer _audioPlayer;

        public IMediaNotificationManager MediaNotificationManager { get; set; }
        public MediaSession.MediaSessionManager MediaSessionManager { get; set; }
        public IMediaQueue MediaQueue => _queue;
        public IPlaybackController PlaybackController => this;

        public IAudioPlayer AudioPlayer
        {
            get => _audioPlayer;
            set
            {
                _audioPlayer = value;
                value.StatusChanged += (sender, e) =>
                {
                    MediaNotificationManager?.UpdateNotifications(_queue.Current, e.Status);
                    StatusChanged?.Invoke(this, e);
                };
                value.PlayingChanged += (sender, e) => PlayingChanged?.Invoke(this, e);
                value.MediaFailed += (sender, e) => MediaFailed?.Invoke(this, e);
                value.MediaFileFailed += (sender, e) => MediaFileFailed?.Invoke(this, e);
            }
        }

        public MediaPlayerStatus Status => AudioPlayer.Status;
        public TimeSpan Position => AudioPlayer.Position;
        public TimeSpan Duration => AudioPlayer.Duration;

        public Dictionary<string, string> RequestHeaders
        {
            get => AudioPlayer.RequestHeaders;
            set => AudioPlayer.RequestHeaders = value;
        }

        public event EventHandler<StatusChangedEventArgs> StatusChanged;
        public event EventHandler<PlayingChangedEventArgs> PlayingChanged;
        public event EventHandler<MediaFailedEventArgs> MediaFailed;
        public event EventHandler<MediaFileFailedEventArgs> MediaFileFailed;

        public Task Play(IMediaFile mediaFile)
        {
            _queue.Current = mediaFile;
            return AudioPlayer.Play(mediaFile);
        }

        public Task PlayPause() => AudioPlayer.PlayPause();

        public Task Stop() => AudioPlayer.Stop();

        public Task Seek(TimeSpan position) => AudioPlayer.Seek(position);

        sealed class Queue : IMediaQueue
        {
            public IMediaFile Current { get; set; }

            public void Clear() => Current = null;
        }
    }

    public class AudioPlayerImplementation : IAudioPlayer
    {
        readonly object _sync = new object();
        IMediaFile _file;
        int _generation;
        TimeSpan _offset;
        DateTime _since;

        /// <summary>
        /// The session manager is ignored here, whereas the plugin's player uses it to keep the
        /// Android media session in step with playback.
        /// </summary>
        public AudioPlayerImplementation(MediaSession.MediaSessionManager sessionManager) { }

        public Dictionary<string, string> RequestHeaders { get; set; } = new Dictionary<string, string>();
        public MediaPlayerStatus Status { get; private set; }
        public TimeSpan Duration { get; private set; }

        public TimeSpan Position
        {
            get
            {
                lock (_sync)
                {
                    var position = Status == MediaPlayerStatus.Playing ? _offset + (DateTime.UtcNow - _since) : _offset;
                    return position < Duration ? position : Duration;
                }
            }
        }

        public event EventHandler<StatusChangedEventArgs> StatusChanged;
        public event EventHandler<PlayingChangedEventArgs> PlayingChanged;
        /// <summary>
        /// MediaFailed is declared but never raised in this stub, since a fetch or decode failure
        /// raises only MediaFileFailed with the Failed status. The plugin raises MediaFailed on
        /// player errors.
        /// </summary>
        public event EventHandler<MediaFailedEventArgs> MediaFailed;
        public event EventHandler<MediaFileFailedEventArgs> MediaFileFailed;

        public async Task Play(IMediaFile mediaFile)
        {
            int generation;
            lock (_sync)
            {
                generation = ++_generation;
                _file = mediaFile;
                _offset = Duration = TimeSpan.Zero;
            }
            SetStatus(MediaPlayerStatus.Loading);
            TimeSpan duration;
            try
            {
                // Reads the whole file and decodes its length before setting Playing, so no
                // Buffering status ever appears. The plugin streams through Android's MediaPlayer
                // and reports buffering.
                byte[] data = await Fetch(mediaFile.Url);
                using (var mpeg = new MpegFile(new MemoryStream(data)))
                    duration = mpeg.Duration;
            }
            catch (Exception)
            {
                if (generation != _generation) return;
                SetStatus(MediaPlayerStatus.Failed);
                MediaFileFailed?.Invoke(this, new MediaFileFailedEventArgs(mediaFile));
                return;
            }
            lock (_sync)
            {
                if (generation != _generation) return;
                Duration = duration;
                _since = DateTime.UtcNow;
            }
            SetStatus(MediaPlayerStatus.Playing);
            new Thread(() => Tick(generation)) { IsBackground = true }.Start();
        }

        public Task PlayPause()
        {
            lock (_sync)
            {
                if (Status == MediaPlayerStatus.Playing)
                {
                    _offset = Position;
                    Status = MediaPlayerStatus.Paused;
                }
                else if (Status == MediaPlayerStatus.Paused)
                {
                    _since = DateTime.UtcNow;
                    Status = MediaPlayerStatus.Playing;
                }
                else
                    return _file == null ? Task.CompletedTask : Play(_file);
            }
            StatusChanged?.Invoke(this, new StatusChangedEventArgs(Status));
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            lock (_sync)
            {
                _generation++;
                _offset = TimeSpan.Zero;
            }
            SetStatus(MediaPlayerStatus.Stopped);
            return Task.CompletedTask;
        }

        public Task Seek(TimeSpan position)
        {
            lock (_sync)
            {
                _offset = position < TimeSpan.Zero ? TimeSpan.Zero : position < Duration ? position : Duration;
                _since = DateTime.UtcNow;
            }
            PlayingChanged?.Invoke(this, new PlayingChangedEventArgs(Position, Duration));
            return Task.CompletedTask;
        }

        async Task<byte[]> Fetch(string url)
        {
            if (url.StartsWith("file://"))
                return await File.ReadAllBytesAsync(url.Substring("file://".Length));
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                foreach (var header in RequestHeaders ?? new Dictionary<string, string>())
                    request.Headers.Add(header.Key, header.Value);
                var response = await client.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        void SetStatus(MediaPlayerStatus status)
        {
            Status = status;
            StatusChanged?.Invoke(this, new StatusChangedEventArgs(status));
        }

        void Tick(int generation)
        {
            while (true)
            {
                Thread.Sleep(1000);
                if (generation != _generation) return;
                if (Status != MediaPlayerStatus.Playing) continue;
                if (Position >= Duration)
                {
                    Stop();
                    return;
                }
                PlayingChanged?.Invoke(this, new PlayingChangedEventArgs(Position, Duration));
            }
        }
    }
}

namespace Plugin.MediaManager.MediaSession
{
    public class MediaSessionManager
    {
        /// <summary>
        /// Ignores all three arguments and builds no Android media session, whereas the plugin's
        /// manager sets one up from them.
        /// </summary>
        public MediaSessionManager(Context appContext, Type serviceType, IMediaManager mediaManager) { }

        public event EventHandler<string> OnNotificationActionFired;

        /// <summary>Called by the media service for a notification action that it leaves to the app.</summary>
        public void HandleAction(string action) => OnNotificationActionFired?.Invoke(this, action);
    }
}
