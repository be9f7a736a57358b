// Stand-in for the Unity engine's video module: a VideoPlayer that prepares its clip (or URL) a
// frame after Prepare, then raises prepareCompleted; playing records the state and shows nothing.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public sealed class VideoClip : Object
    {
        public double length { get; set; } = 15.0;
    }

    public sealed class VideoPlayer : Behaviour
    {
        private VideoClip _clip;

        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        public VideoSource source { get; set; }
        public string url { get; set; } = "";
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public VideoClip clip
        {
            get { return _clip; }
            set
            {
                // As in Unity, giving a clip switches the source to VideoClip.
                _clip = value;
                source = VideoSource.VideoClip;
                isPrepared = false;
            }
        }

        public void Prepare()
        {
            bool hasContent = source == VideoSource.VideoClip ? _clip != null : !string.IsNullOrEmpty(url);
            if (!hasContent)
            {
                return;
            }
            Engine.NextFrame(() =>
            {
                if (!destroyed && isActiveAndEnabled)
                {
                    isPrepared = true;
                    prepareCompleted?.Invoke(this);
                }
            });
        }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("[video] playing " + (source == VideoSource.VideoClip && _clip != null ? _clip.name : url));
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
        }
    }
}
