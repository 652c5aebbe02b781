/*
 * Names images for covers, overlays, reordering and the wave, plus preset symbol states and small
 * toolbar items. Several values differ from their field names, so trace them by text.
 */
namespace Wellevia.ClientApp.Mac.Helpers
{
	public static class Images
    {
        public const string PreSignupCover = "PreSignupCover";

        public const string CoverOverlay = "Overlay";
        /// <summary>
        /// The value is Header, not a trial name; keep the text exactly as it is.
        /// </summary>
        public const string CoverTrialOverlay = "Header";
        public const string DraggableImage = "DraggableReorder";
        public const string Wave = "Wave";
        public const string OnboardingAuthInterimCover = "SignupCover";

        #region
        /// <summary>
        /// Arrows come in active and inactive forms per side. Heart and edit also have active,
        /// inactive and disabled forms, and heart's disabled state is split by active and inactive.
        /// </summary>
        public const string PresetSymbolLeftActiveArrow = "PresetSymbols_LeftActiveArrow";
        public const string PresetSymbolLeftInactiveArrow = "PresetSymbols_LeftInactiveArrow";
        public const string PresetSymbolRightActiveArrow = "PresetSymbols_RightActiveArrow";
        public const string PresetSymbolRightInactiveArrow = "PresetSymbols_RightInactiveArrow";
        public const string PresetSymbolHeartInactive = "PresetSymbols_HeartInactive";
        public const string PresetSymbolHeartActive = "PresetSymbols_HeartActive";
        public const string PresetSymbolsHeartActiveDisabled = "PresetSymbols_HeartActiveDisabled";
        public const string PresetSymbolsHeartInactiveDisabled = "PresetSymbols_HeartInactiveDisabled";
        public const string PresetSymbolsEditModeInactive = "PresetSymbols_PenEditInactive";
        public const string PresetSymbolsEditModeActive = "PresetSymbols_PenEditActive";
        public const string PresetSymbolsEditModeDisabled = "PresetSymbols_PenEditDisabled";
        /// <summary>
        /// Removing a favorite uses the Cancel preset symbol.
        /// </summary>
        public const string PresetSymbolRemoveFavorite = "PresetSymbols_Cancel";
        /// <summary>
        /// Small variants of the toolbar items for discover, search and library.
        /// </summary>
        public const string DiscoverToolbarItemSmall = "Discover_Small";
        public const string SearchToolbarItemSmall = "Search_Small";
        public const string MyLibraryToolbarItemSmall = "MyLibrary_Small";
        #endregion
    }
}
