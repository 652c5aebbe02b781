/*
 * Describes a seat group tied to an institution reference. It holds a description, a validity
 * window, a type and group code, and an authentication type with IP ranges, an entity id, scopes
 * and domain lists. It also holds session time limits, per-feature states, a screen-sharing flag,
 * watermark settings, a phone-verification flag and login settings. Every property is write-only,
 * and every setter ignores its value, so each field keeps its default: null for strings, lists,
 * the dictionary, the watermark and extensionPeriod, default for dates and spans, the zero value
 * for enums, and false for flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Wellevia.Platform.Contracts.Institutions;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.DynamicSeats
{
    public class SeatGroupModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string institutionRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string description;

        /// <summary>
        /// DateTimeOffset carries its UTC offset, so start and expiry compare as absolute instants
        /// even when they were recorded with different offsets.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeOffset startDate;

        /// <summary>
        /// This class does not enforce that the expiry comes after startDate.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeOffset expiryDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SeatGroupType seatGroupType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string groupCode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SeatGroupAuthenticationType authenticationType;

        /// <summary>
        /// Uses the concrete List&lt;T&gt;, whereas the Definitions models use IList&lt;T&gt;, so
        /// only a List can be assigned here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<IpRangeModel> ipRanges;

        /// <summary>
        /// The three session fields are TimeSpan durations, not points in time, and with nothing
        /// assigned each one stays TimeSpan.Zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TimeSpan maxSessionLength;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TimeSpan sessionLapse;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TimeSpan idleTimeOut;

        /// <summary>
        /// Unlike the other spans this one is nullable, so "no extension period" can be told apart
        /// from a zero-length period.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TimeSpan? extensionPeriod;

        /// <summary>
        /// Keyed by the AppFeatureSetting enum, so a group holds at most one AppFeatureState per
        /// feature. Assigning an existing key through the indexer replaces the earlier state, while
        /// Add with that key throws.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<AppFeatureSetting, AppFeatureState> appFeatureSettings;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string openAthensEntityId;

        /// <summary>
        /// Scopes and domains are plain string lists, and this class does not filter out
        /// duplicates, empty strings or nulls.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> openAthensScopes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> gSuiteDomains;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool screenSharingAllowed;

        /// <summary>
        /// Points to a WatermarkSettingsModel, so the asset, opacity and size values that go with
        /// this group live in that object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private WatermarkSettingsModel watermarkSettings;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool skipPhoneVerification;

        public string InstitutionRef
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public string Description
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        /// <summary>
        /// A field's place among the properties does not affect behavior, which is why id and
        /// groupAccessCode sit here while their Id and GroupAccessCode properties come near the
        /// end.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string groupAccessCode;

        public DateTimeOffset StartDate
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public DateTimeOffset ExpiryDate
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public SeatGroupType SeatGroupType
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public string GroupCode
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        /// <summary>
        /// Like id and groupAccessCode, this field is declared mid-class, while its GroupName
        /// property comes last.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string groupName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<InstitutionLoginSettingsModel> institutionLoginSettings;

        public SeatGroupAuthenticationType AuthenticationType
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public List<IpRangeModel> IpRanges
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public TimeSpan MaxSessionLength
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public TimeSpan SessionLapse
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public TimeSpan IdleTimeOut
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public TimeSpan? ExtensionPeriod
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        /// <summary>
        /// Exposed as the concrete Dictionary type, so callers must assign a
        /// Dictionary&lt;AppFeatureSetting, AppFeatureState&gt;, not just any IDictionary.
        /// </summary>
        public Dictionary<AppFeatureSetting, AppFeatureState> AppFeatureSettings
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public string OpenAthensEntityId
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public List<string> OpenAthensScopes
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public List<string> GSuiteDomains
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public bool ScreenSharingAllowed
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public WatermarkSettingsModel WatermarkSettings
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public bool SkipPhoneVerification
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        /// <summary>
        /// Id, GroupAccessCode and GroupCode are three separate strings, and the class sets no
        /// relation among them.
        /// </summary>
        public string Id
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public string GroupAccessCode
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public string GroupName
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public List<InstitutionLoginSettingsModel> InstitutionLoginSettings
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
