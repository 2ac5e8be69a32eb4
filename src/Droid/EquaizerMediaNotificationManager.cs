/*
 * Keeps a single media notification in step with the player's status. Each update replaces it
 * under one fixed id, and a stopped, failed or missing track removes it. Each action is an intent
 * for the service type given at construction, carrying one of the Constants action names.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Plugin.MediaManager.Abstractions;
using Plugin.MediaManager.Abstractions.Enums;

namespace Emotion_Equalizer.Droid
{
    /// <summary>
    /// Shows the media notification while a track plays or is paused, with backward, play or pause,
    /// and forward actions that go to the media service.
    /// </summary>
    public class EquaizerMediaNotificationManager : IMediaNotificationManager
    {
        private const int NOTIFICATION_ID = 1;
        private readonly Context _context;
        private readonly Type _serviceType;

        public EquaizerMediaNotificationManager(Context context, Type serviceType)
        {
            _context = context;
            _serviceType = serviceType;
        }

        public void UpdateNotifications(IMediaFile mediaFile, MediaPlayerStatus status)
        {
            if (mediaFile == null || status == MediaPlayerStatus.Stopped || status == MediaPlayerStatus.Failed)
            {
                StopNotifications();
                return;
            }

            // The title is the URL's file name without its extension, so a URL ending in /calm.mp3
            // gives calm.
            var notification = new Notification { Title = Path.GetFileNameWithoutExtension(mediaFile.Url) };
            notification.Actions.Add(ActionIntent(Constants.Backword));
            // The middle action is Pause only while Playing; Paused, Loading and Buffering all
            // offer Play.
            notification.Actions.Add(ActionIntent(status == MediaPlayerStatus.Playing ? Constants.Pause : Constants.Play));
            notification.Actions.Add(ActionIntent(Constants.Foreword));
            NotificationManager.From(_context).Notify(NOTIFICATION_ID, notification);
        }

        public void StopNotifications()
        {
            NotificationManager.From(_context).Cancel(NOTIFICATION_ID);
        }

        private Intent ActionIntent(string action)
        {
            return new Intent(_context, _serviceType).SetAction(action);
        }
    }
}
