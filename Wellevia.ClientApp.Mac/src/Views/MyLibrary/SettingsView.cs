/*
 * Score viewer settings screen: two sliders with three labelled steps each, localized headings,
 * and a version line read from the app bundle. On load it fills the texts and step labels, then
 * links the sliders to the SettingsViewModel. View-model values are scaled onto the nearest step
 * for display. When a slider reports a change, its activation handler snaps it to a step, stores
 * the step in a private field and raises PropertyChanged. The handler set up in BindSliders then
 * scales that step back into the view model's range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// The class's own PropertyChanged event carries slider changes to the handler registered in
    /// BindSliders, which writes them to the view model.
    /// </summary>
    [Register("SettingsView")]
    public class SettingsView : BaseViewController, INotifyPropertyChanged
    {
        public SettingsView() : base("SettingsView")
        {
        }

        #region Fields

        // The labelled steps of each slider (their labels' keys name them): the first stands for
        // the least value of the view model's range, the last for the most.
        private static readonly int[] SpeedSteps = { 10, 30, 60 };
        private static readonly int[] SectionSteps = { 1, 3, 5 };

        /// <summary>
        /// Current step of each slider (10, 30 or 60; 1, 3 or 5). The activation handlers reset the
        /// slider to it before snapping, and the write-back reads it.
        /// </summary>
        private double _fullWidthScoreScrollSpeedSliderCurrentValue;
        private double _meaninglessPageTurnSliderCurrentValue;
        private string[] _scrollSpeedForFullWidthValueLabels;
        private string[] _ignorePageSectionsVlueLabels;

        #endregion

        #region Events
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Set-only. Stores the step and moves the slider without raising PropertyChanged, so
        /// pushing a value here never writes back to the view model.
        /// </summary>
        public double FullWidthScoreScrollSpeedSliderCurrentValue
        {
            set
            {
                _fullWidthScoreScrollSpeedSliderCurrentValue = value;
                scoreViewerFullWidthScrollSpeedSlider.IntValue = (int)value;
            }
        }

        /// <summary>
        /// Needs at least three entries, or the indexing throws IndexOutOfRangeException. Entries 0
        /// to 2 fill the three step labels in order.
        /// </summary>
        public string[] ScrollSpeedForFullWidthValueLabels
        {
            set
            {
                _scrollSpeedForFullWidthValueLabels = value;
                scoreViewerFullWidthScrollSpeedTextValue1.StringValue = _scrollSpeedForFullWidthValueLabels[0];
                scoreViewerFullWidthScrollSpeedTextValue2.StringValue = _scrollSpeedForFullWidthValueLabels[1];
                scoreViewerFullWidthScrollSpeedTextValue3.StringValue = _scrollSpeedForFullWidthValueLabels[2];
            }
        }

        /// <summary>
        /// Like the speed setter, this moves the sections slider without raising PropertyChanged.
        /// </summary>
        public double MeaninglessPageTurnSliderCurrentValue
        {
            set { 
                _meaninglessPageTurnSliderCurrentValue = value;
                scoreViewerFullWidthIgnorePageSectionsSlider.IntValue = (int)value;
            }
        }

        /// <summary>
        /// Has the same three-entry requirement as ScrollSpeedForFullWidthValueLabels.
        /// </summary>
        public string[] IgnorePageSectionsVlueLabels
        {
            set { 
                _ignorePageSectionsVlueLabels = value;
                scoreViewerFullWidthIgnorePageSectionsTextValue1.StringValue = _ignorePageSectionsVlueLabels[0];
                scoreViewerFullWidthIgnorePageSectionsTextValue2.StringValue = _ignorePageSectionsVlueLabels[1];
                scoreViewerFullWidthIgnorePageSectionsTextValue3.StringValue = _ignorePageSectionsVlueLabels[2];;
            }
        }
        
        #endregion
        
        #region Overriden Methods
        
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            
            // Setting IntValue in code does not send the control's action, so the values
            // BindSliders pushes later don't run these handlers.
            scoreViewerFullWidthScrollSpeedSlider.Activated += ScoreViewerFullWidthScrollSpeedSlider_Activated;
            scoreViewerFullWidthIgnorePageSectionsSlider.Activated += ScoreViewerFullWidthIgnorePageSectionsSlider_Activated;

            titleLabel.StringValue = Localization.Default.GetText("Settings").ToUpper();
            scoreViewerSectionLabel.StringValue = Localization.Default.GetText("SettingsTitleScoreViwer");
            scoreViewerFullWidthScrollSpeedLabel.StringValue = Localization.Default.GetText("SettingsScoreViewerFullWidthScrollSpeedLabel");
            scoreViewerFullWidthIgnorePageSectionsLabel.StringValue = Localization.Default.GetText("SettingsScoreViewerFullWidthIgnorePageSectionsLabel");

            versionLabel.Font = NSFont.FromFontName("Muli-Regular", 10f); versionLabel.TextColor = Wellevia.ClientApp.Mac.Helpers.Colors.DarkBlueGrey;
            // Shows the short version string followed by the build number in parentheses, both
            // read from the main bundle's Info.plist.
            versionLabel.StringValue = $"{(NSString)NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"]} ({(NSString)NSBundle.MainBundle.InfoDictionary["CFBundleVersion"]})";
            
            // The keys are listed in step order, 10, 30 and 60, matching SpeedSteps.
            ScrollSpeedForFullWidthValueLabels = new List<string>()
            {
                Localization.Default.GetText("SettingsScoreViewerFullWidthScrollSpeedLabelValue10"),
                Localization.Default.GetText("SettingsScoreViewerFullWidthScrollSpeedLabelValue30"),
                Localization.Default.GetText("SettingsScoreViewerFullWidthScrollSpeedLabelValue60"),
            }.ToArray();

            IgnorePageSectionsVlueLabels = new List<string>()
            {
                Localization.Default.GetText("SettingsScoreViewerFullWidthIgnorePageSectionsLabelValue1"),
                Localization.Default.GetText("SettingsScoreViewerFullWidthIgnorePageSectionsLabelValue3"),
                Localization.Default.GetText("SettingsScoreViewerFullWidthIgnorePageSectionsLabelValue5"),
            }.ToArray();

            BindSliders();
        }

        /// <summary>
        /// The sliders count in the steps their labels name (speed 10, 30, 60; sections 1, 3, 5),
        /// spread evenly over the view model's ranges: they show its values as their nearest steps,
        /// and a step chosen is written back to it (it stores them as the screen goes away).
        /// </summary>
        private void BindSliders()
        {
            // ViewModel must be a SettingsViewModel at load time, because the direct cast throws
            // for any other type. The handler below keeps this instance, so every later write goes
            // to it.
            var settings = (SettingsViewModel)ViewModel;
            // Ranges are set before any step is pushed, so the pushed IntValue isn't clamped to
            // the slider's earlier range.
            scoreViewerFullWidthScrollSpeedSlider.MinValue = SpeedSteps[0];
            scoreViewerFullWidthScrollSpeedSlider.MaxValue = SpeedSteps[2];
            scoreViewerFullWidthIgnorePageSectionsSlider.MinValue = SectionSteps[0];
            scoreViewerFullWidthIgnorePageSectionsSlider.MaxValue = SectionSteps[2];
            // Example: with a view-model range of 0 to 100 and a value of 50, ToStep gives
            // position 35 and step 30, which the setter shows on the slider.
            FullWidthScoreScrollSpeedSliderCurrentValue = ToStep(settings.FullWidthScoreScrollSpeedSliderCurrentValue, settings.FullWidthScoreScrollSpeedSliderMinValue, settings.FullWidthScoreScrollSpeedSliderMaxValue, SpeedSteps);
            MeaninglessPageTurnSliderCurrentValue = ToStep(settings.MeaninglessPageTurnSliderCurrentValue, settings.FullWidthScoreMeaninglessPageTurnSliderMinValue, settings.FullWidthScoreMeaninglessPageTurnSliderMaxValue, SectionSteps);
            // Only the two slider property names are acted on; any other notification is ignored.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(FullWidthScoreScrollSpeedSliderCurrentValue))
                    settings.FullWidthScoreScrollSpeedSliderCurrentValue = FromStep(_fullWidthScoreScrollSpeedSliderCurrentValue, settings.FullWidthScoreScrollSpeedSliderMinValue, settings.FullWidthScoreScrollSpeedSliderMaxValue, SpeedSteps);
                else if (e.PropertyName == nameof(MeaninglessPageTurnSliderCurrentValue))
                    settings.MeaninglessPageTurnSliderCurrentValue = FromStep(_meaninglessPageTurnSliderCurrentValue, settings.FullWidthScoreMeaninglessPageTurnSliderMinValue, settings.FullWidthScoreMeaninglessPageTurnSliderMaxValue, SectionSteps);
            };
        }

        /// <summary>
        /// The step nearest to a value of the view model's range (min to max).
        /// </summary>
        private static int ToStep(double value, double min, double max, int[] steps)
        {
            // Maps value linearly from min..max onto first..last step. With steps 10, 30, 60 and a
            // range of 0..100, value 50 gives 10 + 0.5 × 50 = 35. When max equals min, the
            // division yields NaN or infinity, every distance then ties, and the first step is
            // returned.
            var position = steps[0] + (value - min) / (max - min) * (steps[2] - steps[0]);
            // Picks the step at the smallest distance. OrderBy is stable, so a tie goes to the
            // earlier step: position 45 is 15 away from both 30 and 60 and yields 30.
            return steps.OrderBy(step => Math.Abs(step - position)).First();
        }

        /// <summary>
        /// The value of the view model's range (min to max) that a step stands for.
        /// </summary>
        private static double FromStep(double step, double min, double max, int[] steps)
        {
            // Inverse of ToStep's mapping, computed in double because step is a double. Step 30 of
            // 10..60 with a range of 0..100 gives 0 + 20 / 50 × 100 = 40, and ToStep(40) returns
            // 30 again.
            return min + (step - steps[0]) / (steps[2] - steps[0]) * (max - min);
        }
        
        /// <summary>
        /// Snaps the raw position the slider reports to a step: 10 to 20 become 10, 21 to 40 become
        /// 30, and 41 to 70 become 60.
        /// </summary>
        private void ScoreViewerFullWidthScrollSpeedSlider_Activated(object sender, EventArgs e)
        {
            var value = (int) ((NSSlider) sender).IntValue;

            // stick to the value because it's jumps unexpectedly sometimes            
            scoreViewerFullWidthScrollSpeedSlider.IntValue = (int)_fullWidthScoreScrollSpeedSliderCurrentValue;
            
            // A position outside all three ranges leaves the slider at the stored step it was just
            // reset to.
            if (value >= 10 && value <= 20)
            {
                scoreViewerFullWidthScrollSpeedSlider.IntValue = 10;
                _fullWidthScoreScrollSpeedSliderCurrentValue = 10;
            }
            else if (value >= 21 && value <= 40)
            {
                scoreViewerFullWidthScrollSpeedSlider.IntValue = 30;
                _fullWidthScoreScrollSpeedSliderCurrentValue = 30;
            }
            else if(value >= 41 && value <= 70)
            {
                scoreViewerFullWidthScrollSpeedSlider.IntValue = 60;
                _fullWidthScoreScrollSpeedSliderCurrentValue = 60;
            }
            
            // Re-reads the slider so the field always equals what it shows, whether or not a range
            // matched.
            _fullWidthScoreScrollSpeedSliderCurrentValue = scoreViewerFullWidthScrollSpeedSlider.IntValue;
            
            // Raising the event runs the BindSliders handler, which writes FromStep of this step
            // to the view model.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FullWidthScoreScrollSpeedSliderCurrentValue)));
        }

        private void ScoreViewerFullWidthIgnorePageSectionsSlider_Activated(object sender, EventArgs e)
        {
            var value = (int) ((NSSlider) sender).IntValue;

            // stick to the value because it's jumps unexpectedly sometimes            
            scoreViewerFullWidthIgnorePageSectionsSlider.IntValue = (int)_meaninglessPageTurnSliderCurrentValue;
            
            // Snaps 1 and 2 to 1, 3 and 4 to 3, and 5 to 5. Positions 2 and 4 sit midway between
            // steps and go down, as ToStep's ties do.
            if (value >= 1 && value <= 2)
            {
                scoreViewerFullWidthIgnorePageSectionsSlider.IntValue = 1;
                _meaninglessPageTurnSliderCurrentValue = 1;
            }
            else if (value >= 3 && value <= 4)
            {
                scoreViewerFullWidthIgnorePageSectionsSlider.IntValue = 3;
                _meaninglessPageTurnSliderCurrentValue = 3;
            }
            else if(value == 5)
            {
                scoreViewerFullWidthIgnorePageSectionsSlider.IntValue = 5;
                _meaninglessPageTurnSliderCurrentValue = 5;
            }
            
            // As in the speed handler, the field is made to match the slider's final position.
            _meaninglessPageTurnSliderCurrentValue = scoreViewerFullWidthIgnorePageSectionsSlider.IntValue;
            
            // Runs the sections write-back through the BindSliders handler.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MeaninglessPageTurnSliderCurrentValue)));
        }

        #endregion
        
        #region IBOutlets
        
        [Outlet]
        private NSTextField scoreViewerFullWidthIgnorePageSectionsLabel { get; set; }

        [Outlet]
        NSSlider scoreViewerFullWidthIgnorePageSectionsSlider { get; set; }

        [Outlet]
        NSTextField scoreViewerFullWidthIgnorePageSectionsTextValue1 { get; set; }

        [Outlet]
        NSTextField scoreViewerFullWidthIgnorePageSectionsTextValue2 { get; set; }

        [Outlet]
        NSTextField scoreViewerFullWidthIgnorePageSectionsTextValue3 { get; set; }

        [Outlet]
        NSTextField scoreViewerFullWidthScrollSpeedLabel { get; set; }

        [Outlet]
        NSSlider scoreViewerFullWidthScrollSpeedSlider { get; set; }

        [Outlet]
        NSTextField scoreViewerFullWidthScrollSpeedTextValue1 { get; set; }

        [Outlet]
        NSTextField scoreViewerFullWidthScrollSpeedTextValue2 { get; set; }

        [Outlet]
        NSTextField scoreViewerFullWidthScrollSpeedTextValue3 { get; set; }

        [Outlet]
        NSTextField scoreViewerSectionLabel { get; set; }

        [Outlet]
        NSTextField titleLabel { get; set; }

        [Outlet]
        NSTextField versionLabel { get; set; }
        
        /// <summary>
        /// Disposes each connected outlet and sets it to null; outlets that are null are skipped,
        /// so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (scoreViewerFullWidthIgnorePageSectionsLabel != null)
            {
                scoreViewerFullWidthIgnorePageSectionsLabel.Dispose();
                scoreViewerFullWidthIgnorePageSectionsLabel = null;
            }

            if (scoreViewerFullWidthIgnorePageSectionsSlider != null)
            {
                scoreViewerFullWidthIgnorePageSectionsSlider.Dispose();
                scoreViewerFullWidthIgnorePageSectionsSlider = null;
            }

            if (scoreViewerFullWidthIgnorePageSectionsTextValue1 != null)
            {
                scoreViewerFullWidthIgnorePageSectionsTextValue1.Dispose();
                scoreViewerFullWidthIgnorePageSectionsTextValue1 = null;
            }

            if (scoreViewerFullWidthIgnorePageSectionsTextValue2 != null)
            {
                scoreViewerFullWidthIgnorePageSectionsTextValue2.Dispose();
                scoreViewerFullWidthIgnorePageSectionsTextValue2 = null;
            }

            if (scoreViewerFullWidthIgnorePageSectionsTextValue3 != null)
            {
                scoreViewerFullWidthIgnorePageSectionsTextValue3.Dispose();
                scoreViewerFullWidthIgnorePageSectionsTextValue3 = null;
            }

            if (scoreViewerFullWidthScrollSpeedLabel != null)
            {
                scoreViewerFullWidthScrollSpeedLabel.Dispose();
                scoreViewerFullWidthScrollSpeedLabel = null;
            }

            if (scoreViewerFullWidthScrollSpeedSlider != null)
            {
                scoreViewerFullWidthScrollSpeedSlider.Dispose();
                scoreViewerFullWidthScrollSpeedSlider = null;
            }

            if (scoreViewerFullWidthScrollSpeedTextValue1 != null)
            {
                scoreViewerFullWidthScrollSpeedTextValue1.Dispose();
                scoreViewerFullWidthScrollSpeedTextValue1 = null;
            }

            if (scoreViewerFullWidthScrollSpeedTextValue2 != null)
            {
                scoreViewerFullWidthScrollSpeedTextValue2.Dispose();
                scoreViewerFullWidthScrollSpeedTextValue2 = null;
            }

            if (scoreViewerFullWidthScrollSpeedTextValue3 != null)
            {
                scoreViewerFullWidthScrollSpeedTextValue3.Dispose();
                scoreViewerFullWidthScrollSpeedTextValue3 = null;
            }

            if (scoreViewerSectionLabel != null)
            {
                scoreViewerSectionLabel.Dispose();
                scoreViewerSectionLabel = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (versionLabel != null)
            {
                versionLabel.Dispose();
                versionLabel = null;
            }
        }
        
        #endregion
    }
}
