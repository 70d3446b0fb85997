using System.Windows;
using System.Windows.Controls;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlAudioPlayer.xaml
    /// </summary>
    public partial class UserControlAudioPlayer : UserControl
    {
        public UserControlAudioPlayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This should be like Play(@"c:\foo\bar.wav", true) 
        /// where true == repeat sound forever
        /// </summary>
        /// <param name="audioFile">path to audio file to play</param>
        /// <param name="repeat">true == repeat</param>
        public void Play(string audioFile, bool repeat)
        {
            // Any current sound is stopped first, so a new Play always replaces it rather than
            // overlapping.
            Stop();

            //If file does not exists, do not attempt play to avoid crashes
            if (!System.IO.File.Exists(audioFile))
            {
                DorlaNixLogger.LoggerInstance.LogDebug("File does not exist, aborting play: file[{0}]", audioFile);
                // The earlier Stop has already run, so nothing is left playing after a missing
                // file.
                return;
            }

            medTimeLine.Source = new System.Uri(audioFile);

            if (repeat)
            {
                medTimeLine.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;
            }
            else
            {
                // Plays once. When it ends the clock is no longer Active, so IsPlaying returns
                // false.
                medTimeLine.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1.0);
            }
            DorlaNixLogger.LoggerInstance.LogDebug("file[{0}], repeat[{1}]", audioFile, repeat ? "true" : "false");
            // Passing true makes the storyboard controllable, which Pause, Resume, Stop and
            // GetCurrentState need when called with this same containing object.
            storyBoard.Begin(this, true);

        }

        /// <summary>
        /// Pauses the currently playing audio
        /// </summary>
        public void Pause()
        {
            storyBoard.Pause(this);
        }

        /// <summary>
        /// Resumes playing audio that was previously paused
        /// </summary>
        public void Resume()
        {
            storyBoard.Resume(this);
        }

        /// <summary>
        /// Checks to see if audio is playing, as Clock value for MediaElement
        /// is null when an audio is stopped and not null when an audio is
        /// playing
        /// </summary>
        /// <returns>true if playing, false if stopped</returns>
        public bool IsPlaying()
        {
            // Clock is null until the storyboard has begun.
            if (this.medElement.Clock == null)
            {
                return false;
            }
            System.Windows.Media.Animation.ClockState clockState = storyBoard.GetCurrentState(this);
            // A paused clock stays Active, so this also reports true while paused, and Stop still
            // ends paused audio.
            if (clockState ==  System.Windows.Media.Animation.ClockState.Active)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stop the audio playing 
        /// </summary>
        public void Stop()
        {
            // If we are playing, then stop
            // Otherwise, no need to do anything...
            if (IsPlaying())
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Stop");
                storyBoard.Stop(this);
            }
        }
    }
}
