/*
 * Player view that plays a tutorial video from a local file path, muted and without on-screen
 * controls, and reports the player's time-control status to two callbacks through key-value
 * observing. Context is created in AwakeFromNib and its handle is passed with each observer
 * registration, so it must exist before TutorialURL is set. Each new URL pauses, unobserves and
 * disposes the old player before the new one is made and observed. RemoveFromSuperview does the
 * same teardown once, and a click opens a fixed web address in the default browser.
 */
using AppKit;
using AVKit;
using Foundation;
using System;
using AVFoundation;
using Serilog;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("TutorialAVPlayerView")]
    public class TutorialAVPlayerView : AVPlayerView
    {
		public NSObject Context { set; get; }
        /// <summary>
        /// Key path matched in ObserveValue and used for every add and remove of the observer.
        /// </summary>
        public NSString TimeControlStatusKeyPath { set; get; } = new NSString("timeControlStatus");

        /// <summary>
        /// The label that shows the tutorial's name.
        /// </summary>
        public NSTextField VideoName { set; get; }

        /// <summary>
        /// The playing tutorial's name, shown in VideoName.
        /// </summary>
        public string TutorialName
        {
            set
            {
                if (VideoName != null)
                    VideoName.StringValue = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Run when the player waits to play (seeking), and when it plays.
        /// </summary>
        public Action TryingToSeek { set; get; }

        public Action IsReadyToPlay { set; get; }

        /// <summary>
        /// The player's status tells whether it waits (seeking) or plays (ready).
        /// </summary>
        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            // Only notifications for the status key path from an AVPlayer go on; other statuses,
            // such as paused, invoke neither callback.
            if (keyPath != TimeControlStatusKeyPath || !(ofObject is AVPlayer player))
                return;
            if (player.TimeControlStatus == AVPlayerTimeControlStatus.WaitingToPlayAtSpecifiedRate)
                TryingToSeek?.Invoke();
            else if (player.TimeControlStatus == AVPlayerTimeControlStatus.Playing)
                IsReadyToPlay?.Invoke();
        }
        
        public string TutorialURL
        {
            set
            {
                LoadTutorialURL(value);
            }
        }

        private void LoadTutorialURL(string currentURL)
        {
            // The string is treated as file path components, so it names a local file, not a web
            // address.
            var videoUrl = NSUrl.CreateFileUrl(new string[] { currentURL });
            if (Player != null)
            {
                Player.Pause();
                Player.RemoveObserver(this, TimeControlStatusKeyPath);
                Player.Dispose();
            }
            var tutorialVideoPlayer = new AVPlayer(videoUrl);

            Player = tutorialVideoPlayer;
            tutorialVideoPlayer.Volume = 0;
            // The Initial option reports the current status at once, before Play is called.
            tutorialVideoPlayer.AddObserver(this, TimeControlStatusKeyPath, NSKeyValueObservingOptions.Initial | NSKeyValueObservingOptions.New, Context.Handle);            
            tutorialVideoPlayer.Play();
            
            ControlsStyle = AVPlayerViewControlsStyle.None;
        }

        private void SetupPlayer()
		{   			
			Context = new NSObject();			
		}

        /// <summary>
        /// The view comes from its popup's nib; its player context is made before a URL is set.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetupPlayer();
        }

        public override void MouseDown(NSEvent theEvent)
        {
            var url = NSUrl.FromString("https://www.scores.example");
            NSWorkspace.SharedWorkspace.OpenUrl(url);
        }

        public override void RemoveFromSuperview()
        {
            if(Player == null)
            {
                base.RemoveFromSuperview();
                return;
            }

            // Any failure in teardown is logged and the view is still removed, since the finally
            // block always calls the base method.
            try
            {
                if (Player.Rate > 0)
                {
                    Player.Pause();
                }
                
                Player.RemoveObserver(this, TimeControlStatusKeyPath);
                Player.Dispose();				
                Player = null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error unsubscribing KeyValueObserving for the corresponding Observer");
            }
            finally
            {
                base.RemoveFromSuperview();
            }
        }
    }
}
