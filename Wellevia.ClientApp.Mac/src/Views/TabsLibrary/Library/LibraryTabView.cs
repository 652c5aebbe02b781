/*
 * A library tab with three sections, music, playlists and artists, each with a label, a table, a
 * view-all button container and a height constraint reached through designer outlets. SetupView
 * wires the three view-all buttons. When legacy library rights are unknown or granted, a button
 * either opens its own section and closes the other two or, if its section is already open, closes
 * every section. Whether a section counts as open is read from the Hidden state of its label view,
 * so those views carry the tab's state between clicks.
 */
using System;
using CoreGraphics;
using Foundation;
using MvvmCross.Commands;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.TableSources;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Library
{
    [Register("LibraryTabView")]
    public class LibraryTabView : CustomViewBase<LibraryTabView>
    {
        //-- Properties
        public NSView BtnViewAllMusicContainer => btnViewAllMusicContainer;

        public NSView BtnViewAllPlaylistContainer => btnViewAllPlaylistContainer;

        public NSView BtnViewAllArtistsContainer => btnViewAllArtistsContainer;

        public NSLayoutConstraint ConstraintHeightMusic => constraintHeightMusic;

        public NSLayoutConstraint ConstraintHeightPlaylists => constraintHeightPlaylists;

        public NSLayoutConstraint ConstraintHeightArtists => constraintHeightArtists;

        public WelleviaTextField LblMusic => lblMusic;

        public WelleviaTextField LblPlaylists => lblPlaylists;

        public WelleviaTextField LblArtists => lblArtists;

        /// <summary>
        /// The three table outlets are exposed as NSTableView; this class sets no source on them.
        /// </summary>
        public NSTableView TblViewMusic => tblViewMusic;

        public NSTableView TblViewPlaylists => tblViewPlaylists;

        public NSTableView TblViewArtists => tblViewArtists;

        /// <summary>
        /// Each section has a button view, a label view and a table view to hide; which of them are
        /// hidden encodes whether that section is open.
        /// </summary>
        public NSView ViewToHideBtnMusic => viewToHideBtnMusic;

        public NSView ViewToHideBtnPlaylists => viewToHideBtnPlaylists;

        public NSView ViewToHideBtnArtists => viewToHideBtnArtists;

        public NSView ViewToHideLblMusic => viewToHideLblMusic;

        public NSView ViewToHideLblPlaylists => viewToHideLblPlaylists;

        public NSView ViewToHideLblArtists => viewToHideLblArtists;

        /// <summary>
        /// The NotScrollableScrollView outlets are the views shown and hidden for each section's
        /// table.
        /// </summary>
        public NotScrollableScrollView ViewToHideTblMusic => viewToHideTblMusic;

        public NotScrollableScrollView ViewToHideTblPlaylists => viewToHideTblPlaylists;

        public NotScrollableScrollView ViewToHideTblArtists => viewToHideTblArtists;

        /// <summary>
        /// Only this and the parameterless constructor run SetupView; a view built from a coder or
        /// handle gets no button commands here.
        /// </summary>
        public LibraryTabView(CGRect frameRect) : base(frameRect)
        {
            this.SetupView();
        }

        public LibraryTabView() : base()
        {
            this.SetupView();
        }

        // --- Ctors created by Xamarin Unified
        public LibraryTabView(NSCoder coder) : base(coder)
        {
        }

        protected internal LibraryTabView(IntPtr handle) : base(handle)
        {
        }

        protected LibraryTabView(NSObjectFlag t) : base(t)
        {
        }

        /// <summary>
        /// BtnAllMusic, BtnAllPlaylists and BtnAllArtists have private setters and are not assigned
        /// here, so they must be set before this runs or Command is set on null.
        /// </summary>
        public void SetupView()
        {
            // --- Music constraint
            BtnAllMusic.Command = new MvxCommand(() => {
                // The rights are read twice; a null result counts as allowed, while false makes
                // the click do nothing at all.
                if (!NRuntimeRights.HasLegacyLibraryRights().HasValue || NRuntimeRights.HasLegacyLibraryRights().Value) {
                    // A hidden music label marks the music section as closed, so this click opens
                    // it; when the label is shown, the click closes everything instead.
                    if (viewToHideLblMusic.Hidden) {
                        // While music is open its own button hides and the other two buttons show,
                        // so the user can switch straight to another section.
                        viewToHideBtnMusic.Hidden = true;
                        viewToHideTblMusic.Hidden = false;
                        viewToHideTblPlaylists.Hidden = true;
                        // Hiding the other tables and labels here leaves only one section open
                        // after this branch.
                        viewToHideTblArtists.Hidden = true;
                        viewToHideLblMusic.Hidden = false;
                        viewToHideLblPlaylists.Hidden = true;
                        viewToHideLblArtists.Hidden = true;
                        viewToHideBtnPlaylists.Hidden = false;
                        viewToHideBtnArtists.Hidden = false;
                        // The open section's constraint takes its label height and the others drop
                        // to zero; with a 20-point music label the constants become 20, 0 and 0.
                        constraintHeightMusic.Constant = lblMusic.Frame.Height;
                        constraintHeightPlaylists.Constant = (nfloat)0.0;
                        constraintHeightArtists.Constant = (nfloat)0.0;
                        // Only the open section shows its view-all container.
                        btnViewAllMusicContainer.Hidden = false;
                        btnViewAllPlaylistContainer.Hidden = true;
                        btnViewAllArtistsContainer.Hidden = true;
                    } else {
                        // The same button pressed again returns the tab to the all-closed state.
                        this.CollapseMusic();
                    }
                }
            });
            // --- Playlist constraint
            BtnAllPlaylists.Command = new MvxCommand(() => {
                // Same rights rule as the music command: null allows, false ignores the click.
                if (!NRuntimeRights.HasLegacyLibraryRights().HasValue || NRuntimeRights.HasLegacyLibraryRights().Value) {
                    // Mirrors the music branch with playlists as the opened section. The playlists
                    // label is still hidden while music is open, so pressing this button then
                    // switches sections in one click.
                    if (viewToHideLblPlaylists.Hidden) {
                        viewToHideBtnPlaylists.Hidden = true;
                        viewToHideTblPlaylists.Hidden = false;
                        viewToHideTblMusic.Hidden = true;
                        viewToHideTblArtists.Hidden = true;
                        viewToHideLblPlaylists.Hidden = false;
                        viewToHideLblMusic.Hidden = true;
                        viewToHideLblArtists.Hidden = true;
                        viewToHideBtnMusic.Hidden = false;
                        viewToHideBtnArtists.Hidden = false;
                        constraintHeightMusic.Constant = (nfloat)0.0;
                        // Worked case: with music open and this button pressed, the constants go
                        // from label height, 0, 0 to 0, playlists label height, 0.
                        constraintHeightPlaylists.Constant = lblPlaylists.Frame.Height;
                        constraintHeightArtists.Constant = (nfloat)0.0;
                        btnViewAllMusicContainer.Hidden = true;
                        btnViewAllPlaylistContainer.Hidden = false;
                        btnViewAllArtistsContainer.Hidden = true;
                    } else {
                        // Closing through CollapsePlaylists leaves all three buttons visible and
                        // every section shut.
                        this.CollapsePlaylists();
                    }
                }
            });
            // --- Artist constraint
            BtnAllArtists.Command = new MvxCommand(() => {
                // Same rights rule again; no state changes when the rights are false.
                if (!NRuntimeRights.HasLegacyLibraryRights().HasValue || NRuntimeRights.HasLegacyLibraryRights().Value) {
                    // The artists label's Hidden state decides between opening artists and closing
                    // all sections.
                    if (viewToHideLblArtists.Hidden) {
                        viewToHideBtnArtists.Hidden = true;
                        viewToHideTblArtists.Hidden = false;
                        viewToHideTblMusic.Hidden = true;
                        viewToHideTblPlaylists.Hidden = true;
                        viewToHideLblArtists.Hidden = false;
                        // Opening artists hides the music and playlists labels, so those sections
                        // count as closed.
                        viewToHideLblMusic.Hidden = true;
                        viewToHideLblPlaylists.Hidden = true;
                        viewToHideBtnMusic.Hidden = false;
                        viewToHideBtnPlaylists.Hidden = false;
                        constraintHeightMusic.Constant = (nfloat)0.0;
                        constraintHeightPlaylists.Constant = (nfloat)0.0;
                        // Only the artists constraint keeps a height, taken from the artists label
                        // frame at the moment of the click.
                        constraintHeightArtists.Constant = lblArtists.Frame.Height;
                        btnViewAllMusicContainer.Hidden = true;
                        btnViewAllPlaylistContainer.Hidden = true;
                        // The artists view-all container is the only one shown while artists is
                        // open.
                        btnViewAllArtistsContainer.Hidden = false;
                    } else {
                        // Pressing the artists button while artists is open ends in the all-closed
                        // state.
                        this.CollapseArtists();
                    }
                }
            });
        }

        /// <summary>
        /// Designer outlets filled when the view loads from its nib. The commands and collapse
        /// methods use them with no null checks, so every one must be connected before a button is
        /// pressed.
        /// </summary>
        [Outlet]
        private NSView btnViewAllArtistsContainer { get; set; }

        [Outlet]
        private NSView btnViewAllMusicContainer { get; set; }

        [Outlet]
        private NSView btnViewAllPlaylistContainer { get; set; }

        [Outlet]
        private NSLayoutConstraint constraintHeightArtists { get; set; }

        [Outlet]
        private NSLayoutConstraint constraintHeightMusic { get; set; }

        [Outlet]
        private NSLayoutConstraint constraintHeightPlaylists { get; set; }

        [Outlet]
        private WelleviaTextField lblArtists { get; set; }

        [Outlet]
        private WelleviaTextField lblMusic { get; set; }

        [Outlet]
        private WelleviaTextField lblPlaylists { get; set; }

        [Outlet]
        private NSTableView tblViewArtists { get; set; }

        [Outlet]
        private NSTableView tblViewMusic { get; set; }

        [Outlet]
        private NSTableView tblViewPlaylists { get; set; }

        [Outlet]
        private NSView viewToHideBtnArtists { get; set; }

        [Outlet]
        private NSView viewToHideBtnMusic { get; set; }

        [Outlet]
        private NSView viewToHideBtnPlaylists { get; set; }

        [Outlet]
        private NSView viewToHideLblArtists { get; set; }

        [Outlet]
        private NSView viewToHideLblMusic { get; set; }

        [Outlet]
        private NSView viewToHideLblPlaylists { get; set; }

        [Outlet]
        private NotScrollableScrollView viewToHideTblArtists { get; set; }

        [Outlet]
        private NotScrollableScrollView viewToHideTblMusic { get; set; }

        [Outlet]
        private NotScrollableScrollView viewToHideTblPlaylists { get; set; }

        /// <summary>
        /// Buttons that SetupView gives commands; they can be assigned only from inside this class.
        /// </summary>
        public RoundedButton BtnAllMusic { get; private set; }

        public RoundedButton BtnAllPlaylists { get; private set; }

        public RoundedButton BtnAllArtists { get; private set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null, so afterwards the accessors return
        /// null and a button command would meet null outlets; it belongs at teardown.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (btnViewAllArtistsContainer != null) {
                btnViewAllArtistsContainer.Dispose();
                btnViewAllArtistsContainer = null;
            }
            if (btnViewAllMusicContainer != null) {
                btnViewAllMusicContainer.Dispose();
                btnViewAllMusicContainer = null;
            }
            if (btnViewAllPlaylistContainer != null) {
                btnViewAllPlaylistContainer.Dispose();
                btnViewAllPlaylistContainer = null;
            }
            if (constraintHeightArtists != null) {
                constraintHeightArtists.Dispose();
                constraintHeightArtists = null;
            }
            if (constraintHeightMusic != null) {
                constraintHeightMusic.Dispose();
                constraintHeightMusic = null;
            }
            if (constraintHeightPlaylists != null) {
                constraintHeightPlaylists.Dispose();
                constraintHeightPlaylists = null;
            }
            if (lblArtists != null) {
                lblArtists.Dispose();
                lblArtists = null;
            }
            if (lblMusic != null) {
                lblMusic.Dispose();
                lblMusic = null;
            }
            if (lblPlaylists != null) {
                lblPlaylists.Dispose();
                lblPlaylists = null;
            }
            if (tblViewArtists != null) {
                tblViewArtists.Dispose();
                tblViewArtists = null;
            }
            if (tblViewMusic != null) {
                tblViewMusic.Dispose();
                tblViewMusic = null;
            }
            if (tblViewPlaylists != null) {
                tblViewPlaylists.Dispose();
                tblViewPlaylists = null;
            }
            if (viewToHideBtnArtists != null) {
                viewToHideBtnArtists.Dispose();
                viewToHideBtnArtists = null;
            }
            if (viewToHideBtnMusic != null) {
                viewToHideBtnMusic.Dispose();
                viewToHideBtnMusic = null;
            }
            if (viewToHideBtnPlaylists != null) {
                viewToHideBtnPlaylists.Dispose();
                viewToHideBtnPlaylists = null;
            }
            if (viewToHideLblArtists != null) {
                viewToHideLblArtists.Dispose();
                viewToHideLblArtists = null;
            }
            if (viewToHideLblMusic != null) {
                viewToHideLblMusic.Dispose();
                viewToHideLblMusic = null;
            }
            if (viewToHideLblPlaylists != null) {
                viewToHideLblPlaylists.Dispose();
                viewToHideLblPlaylists = null;
            }
            if (viewToHideTblArtists != null) {
                viewToHideTblArtists.Dispose();
                viewToHideTblArtists = null;
            }
            if (viewToHideTblMusic != null) {
                viewToHideTblMusic.Dispose();
                viewToHideTblMusic = null;
            }
            if (viewToHideTblPlaylists != null) {
                viewToHideTblPlaylists.Dispose();
                viewToHideTblPlaylists = null;
            }
        }

        // --- Private-Methods
        private void CollapseMusic()
        {
            // Shows all three buttons and hides every table, label and view-all container, so no
            // section stays open whichever one was shown before.
            viewToHideBtnMusic.Hidden = false;
            viewToHideTblMusic.Hidden = true;
            viewToHideTblPlaylists.Hidden = true;
            viewToHideTblArtists.Hidden = true;
            viewToHideLblMusic.Hidden = true;
            viewToHideLblPlaylists.Hidden = true;
            viewToHideLblArtists.Hidden = true;
            viewToHideBtnPlaylists.Hidden = false;
            viewToHideBtnArtists.Hidden = false;
            // All three constants go to zero, dropping any label height set when a section was
            // opened.
            constraintHeightMusic.Constant = (nfloat)0.0;
            constraintHeightPlaylists.Constant = (nfloat)0.0;
            constraintHeightArtists.Constant = (nfloat)0.0;
            btnViewAllMusicContainer.Hidden = true;
            btnViewAllPlaylistContainer.Hidden = true;
            btnViewAllArtistsContainer.Hidden = true;
        }

        private void CollapsePlaylists()
        {
            // Ends in exactly the state CollapseMusic produces; only the order of the assignments
            // differs.
            viewToHideBtnPlaylists.Hidden = false;
            viewToHideTblMusic.Hidden = true;
            viewToHideTblPlaylists.Hidden = true;
            viewToHideTblArtists.Hidden = true;
            viewToHideLblMusic.Hidden = true;
            viewToHideLblPlaylists.Hidden = true;
            viewToHideLblArtists.Hidden = true;
            viewToHideBtnMusic.Hidden = false;
            viewToHideBtnArtists.Hidden = false;
            // Zeroing all three constants matches the other collapse methods.
            constraintHeightMusic.Constant = (nfloat)0.0;
            constraintHeightPlaylists.Constant = (nfloat)0.0;
            constraintHeightArtists.Constant = (nfloat)0.0;
            btnViewAllMusicContainer.Hidden = true;
            btnViewAllPlaylistContainer.Hidden = true;
            btnViewAllArtistsContainer.Hidden = true;
        }

        private void CollapseArtists()
        {
            // Also ends in the same all-closed state as CollapseMusic and CollapsePlaylists.
            viewToHideBtnArtists.Hidden = false;
            viewToHideTblMusic.Hidden = true;
            viewToHideTblPlaylists.Hidden = true;
            viewToHideTblArtists.Hidden = true;
            viewToHideLblMusic.Hidden = true;
            viewToHideLblPlaylists.Hidden = true;
            viewToHideLblArtists.Hidden = true;
            viewToHideBtnMusic.Hidden = false;
            viewToHideBtnPlaylists.Hidden = false;
            // Every height constant returns to zero here as well.
            constraintHeightMusic.Constant = (nfloat)0.0;
            constraintHeightPlaylists.Constant = (nfloat)0.0;
            constraintHeightArtists.Constant = (nfloat)0.0;
            btnViewAllMusicContainer.Hidden = true;
            btnViewAllPlaylistContainer.Hidden = true;
            btnViewAllArtistsContainer.Hidden = true;
        }
    }
}
