// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo), which cannot be had here: no decoding.
// MediaPlayer opens a file under StreamingAssets or an absolute path, raises Error when it is missing,
// else, from the next frame on (opening is asynchronous), plays for durationSeconds of unscaled time,
// raising Started and then FinishedPlaying.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public enum MediaPathType { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }

    public enum ErrorCode { None, LoadFailed }

    public class MediaPath
    {
        public readonly string Path;
        public readonly MediaPathType PathType;

        public MediaPath(string path, MediaPathType pathType) { Path = path; PathType = pathType; }

        public string GetResolvedFullPath() =>
            PathType == MediaPathType.RelativeToStreamingAssetsFolder ? System.IO.Path.Combine(Application.streamingAssetsPath, Path) : Path;
    }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        /// <summary>
        /// Only these three event types exist in this stub. AVPro Video defines more, such as
        /// ReadyToPlay and FirstFrameReady, and this stub never raises them.
        /// </summary>
        public enum EventType { Started, FinishedPlaying, Error }
    }

    public interface IMediaControl
    {
        void Seek(double time);
        void Pause();
        bool IsPlaying();
        double GetCurrentTime();
    }

    public interface IMediaInfo
    {
        double GetDuration();
    }

    public class DisplayUGUI : MaskableGraphic { }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        /// <summary>How long every opened video plays; set by the scene.</summary>
        public float durationSeconds = 1f;
        public bool Loop;
        [SerializeField] MediaPlayerEvent m_events = new MediaPlayerEvent();
        [NonSerialized] public string openedPath;
        [NonSerialized] double currentTime;
        [NonSerialized] bool playing, startedRaised, loadFailed, opening, autoStart;

        public MediaPlayerEvent Events => m_events;
        public IMediaControl Control => this;
        public IMediaInfo Info => this;

        public bool OpenMedia(MediaPath path, bool autoPlay = true)
        {
            openedPath = path.GetResolvedFullPath();
            currentTime = 0;
            startedRaised = false;
            // Only a missing file counts as a load failure here, and a URL is never a file, so it
            // always fails in this stub; AVPro Video can also stream from a URL.
            loadFailed = !File.Exists(openedPath);
            playing = false;
            opening = !loadFailed;
            autoStart = autoPlay;
            return !loadFailed;
        }

        public void Play() { if (opening) autoStart = true; else if (openedPath != null && !loadFailed) playing = true; }
        public void Pause() => playing = autoStart = false;
        public void Seek(double time) => currentTime = Math.Clamp(time, 0, durationSeconds);
        public bool IsPlaying() => playing;
        public double GetCurrentTime() => currentTime;
        public double GetDuration() => durationSeconds;

        void Update()
        {
            if (loadFailed)
            {
                loadFailed = false;
                m_events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                return;
            }
            if (opening)
            {
                opening = false;
                playing = autoStart;
            }
            if (!playing) return;
            if (!startedRaised)
            {
                startedRaised = true;
                m_events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
            }
            currentTime += Time.unscaledDeltaTime;
            if (currentTime < durationSeconds) return;
            if (Loop) { currentTime = 0; return; }
            currentTime = durationSeconds;
            playing = false;
            m_events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }
    }
}
