// Stand-in for Plugin.MediaManager's abstractions: the interfaces, enums, event arguments and media file
// that the app names.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.MediaManager.Abstractions.Enums;
using Plugin.MediaManager.Abstractions.EventArguments;

namespace Plugin.MediaManager.Abstractions.Enums
{
    public enum MediaPlayerStatus { Stopped, Paused, Playing, Loading, Buffering, Failed }

    public enum MediaFileType { Audio, Video }
}

namespace Plugin.MediaManager.Abstractions.EventArguments
{
    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(MediaPlayerStatus status) { Status = status; }
        public MediaPlayerStatus Status { get; }
    }

    public class PlayingChangedEventArgs : EventArgs
    {
        public PlayingChangedEventArgs(TimeSpan position, TimeSpan duration) { Position = position; Duration = duration; }
        public TimeSpan Position { get; }
        public TimeSpan Duration { get; }
    }

    public class MediaFailedEventArgs : EventArgs { }

    public class MediaFileFailedEventArgs : EventArgs
    {
        public MediaFileFailedEventArgs(IMediaFile file) { File = file; }
        public IMediaFile File { get; }
    }
}

namespace Plugin.MediaManager.Abstractions
{
    public interface IMediaFile
    {
        string Url { get; }
        MediaFileType Type { get; }
    }

    /// <summary>
    /// Has only the current file and Clear, whereas the plugin's queue is a collection of files.
    /// </summary>
    public interface IMediaQueue
    {
        IMediaFile Current { get; }
        void Clear();
    }

    /// <summary>
    /// Has only PlayPause and Stop, whereas the plugin's controller also has play, pause, next,
    /// previous and seek calls.
    /// </summary>
    public interface IPlaybackController
    {
        Task PlayPause();
        Task Stop();
    }

    public interface IMediaNotificationManager
    {
        void UpdateNotifications(IMediaFile mediaFile, MediaPlayerStatus status);
        void StopNotifications();
    }

    public interface IAudioPlayer : IPlaybackController
    {
        MediaPlayerStatus Status { get; }
        TimeSpan Position { get; }
        TimeSpan Duration { get; }
        Dictionary<string, string> RequestHeaders { get; set; }
        event EventHandler<StatusChangedEventArgs> StatusChanged;
        event EventHandler<PlayingChangedEventArgs> PlayingChanged;
        event EventHandler<MediaFailedEventArgs> MediaFailed;
        event EventHandler<MediaFileFailedEventArgs> MediaFileFailed;
        Task Play(IMediaFile mediaFile);
        Task Seek(TimeSpan position);
    }

    public interface IMediaManager : IAudioPlayer
    {
        IAudioPlayer AudioPlayer { get; }
        IMediaQueue MediaQueue { get; }
        IPlaybackController PlaybackController { get; }
    }
}

namespace Plugin.MediaManager.Abstractions.Implementations
{
    public class MediaFile : IMediaFile
    {
        public MediaFile(string url, MediaFileType type) { Url = url; Type = type; }
        public string Url { get; }
        public MediaFileType Type { get; }
    }
}
