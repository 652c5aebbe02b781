/*
 * Holds one country's dialling data as an immutable value: a two-letter code, an optional
 * three-letter code and English name, a numeric phone code, and a display name. The first
 * constructor stores every field as given and reuses the English name for display. The second
 * stores only the two-letter code and phone code, then asks a localization service for the display
 * name and falls back to the code. FormattedPhoneCode, ToString and FlagMoji build their strings
 * from the stored fields on every read and keep nothing between reads. Equals and GetHashCode look
 * only at the two-letter code, so a hash set or dictionary keyed by these values keeps one entry
 * per code, whatever the other fields hold.
 */
using System;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Core.Models.PhoneVerification
{
    /// <summary>
    /// Immutable value describing one country's dialling code and its flag emoji.
    /// </summary>
    public struct CountryPhoneInfo : IEquatable<CountryPhoneInfo>
    {
        /// <summary>
        /// No argument is validated. FlagMoji's fallback needs a non-null two-letter code.
        /// </summary>
        public CountryPhoneInfo(string isoTwoLetterCode, string isoThreeLetterCode, string englishName, int phoneCode)
        {
            // Every property is assigned before this constructor returns. The second constructor
            // depends on that: it chains here to fill all fields and then overwrites only
            // LocalizedName.
            this.IsoTwoLetterCode = isoTwoLetterCode;
            this.IsoThreeLetterCode = isoThreeLetterCode;
            // The name is stored unchanged and also copied into LocalizedName below. A null name
            // therefore gives a null display name too, unless the chaining constructor replaces it
            // afterwards.
            this.EnglishName = englishName;
            // The code is kept as a number, so leading zeros cannot be stored and no range is
            // checked. Zero is accepted, and it is also the value a default instance holds.
            this.PhoneCode = phoneCode;
            // This is set last, so the first constructor ends with the English name as the display
            // name. Under the second constructor it first receives null and is then replaced by
            // the service result.
            this.LocalizedName = englishName;
        }

        /// <summary>
        /// Takes the country's name in the user's language from the service.
        /// </summary>
        public CountryPhoneInfo(ICountryIsoToLocalizedNameService isoToLocalizedNameService, string isoTwoLetterCode, int phoneCode)
            : this(isoTwoLetterCode, null, null, phoneCode)
        {
            // The service gets the same two-letter code that was stored. If it returns null, the
            // code itself becomes the display name, so "DE" with no entry in the service gives
            // LocalizedName "DE". The ?? replaces only null, so an empty string from the service
            // is kept as it is. A null service throws a NullReferenceException, and no value is
            // produced.
            this.LocalizedName = isoToLocalizedNameService.GetLocalizedName(isoTwoLetterCode) ?? isoTwoLetterCode;
        }

        /// <summary>
        /// This code is the struct's identity. Equals and GetHashCode use it and nothing else.
        /// </summary>
        public readonly string IsoTwoLetterCode { get; }
        /// <summary>
        /// This is null when the value is built through the service constructor. Nothing in this
        /// type reads it, so it has no effect on flags, equality or formatting.
        /// </summary>
        public readonly string IsoThreeLetterCode { get; }
        /// <summary>
        /// After the first constructor this matches LocalizedName. The two can differ only after
        /// the second constructor, which leaves this null and fills LocalizedName from the service
        /// or the code.
        /// </summary>
        public readonly string EnglishName { get; }
        /// <summary>
        /// Stored without a leading plus sign.
        /// </summary>
        public readonly int PhoneCode { get; }

        /// <summary>
        /// After the first constructor this is null whenever englishName was null, and a default
        /// value leaves it null as well. After the second constructor it can be null only when both
        /// the service result and the two-letter code are null.
        /// </summary>
        public readonly string LocalizedName { get; }

        /// <summary>
        /// The dialling code with its plus sign, so 44 becomes "+44".
        /// </summary>
        public string FormattedPhoneCode => $"+{this.PhoneCode}";

        /// <summary>
        /// Returns a fixed string for each listed code and computes one for any other code.
        /// </summary>
        public string FlagMoji
        {
            // Nothing here changes state, which matches the readonly members above. A default
            // value has a null code and so cannot yield a flag, while FormattedPhoneCode still
            // gives "+0" for it. In the computed branch ConvertFromUtf32 cannot fail on range: any
            // char plus 127397 lies between 127397 and 192932. That is above the surrogate block
            // and below U+10FFFF, so only a null or too-short code makes this getter throw.
            get
            {
                // Matching is ordinal and case-sensitive, so only upper-case codes hit a listed
                // case.
                switch (this.IsoTwoLetterCode)
                {
                    // Each label is compared against the whole code. "GBR" and " GB" match nothing
                    // here and fall to the computed branch, where only the first two characters
                    // count. "GBR" is built from 'G' and 'B'. " GB" is built from a space, which
                    // is 32 and gives 127429, and 'G', so it is not a regional indicator pair.
                    case "AD":
                        // Listed results are string literals, which the runtime interns. Repeated
                        // reads for a listed code return the same instance without allocating,
                        // while the computed branch builds a new string on every read.
                        return "\ud83c\udde6\ud83c\udde9";
                    case "AE":
                        return "\ud83c\udde6\ud83c\uddea";
                    case "AF":
                        return "\ud83c\udde6\ud83c\uddeb";
                    case "AG":
                        return "\ud83c\udde6\ud83c\uddec";
                    case "AI":
                        return "\ud83c\udde6\ud83c\uddee";
                    case "AL":
                        return "\ud83c\udde6\ud83c\uddf1";
                    case "AM":
                        return "\ud83c\udde6\ud83c\uddf2";
                    case "AO":
                        return "\ud83c\udde6\ud83c\uddf4";
                    case "AQ":
                        return "\ud83c\udde6\ud83c\uddf6";
                    case "AR":
                        return "\ud83c\udde6\ud83c\uddf7";
                    case "AS":
                        return "\ud83c\udde6\ud83c\uddf8";
                    case "AT":
                        return "\ud83c\udde6\ud83c\uddf9";
                    case "AU":
                        return "\ud83c\udde6\ud83c\uddfa";
                    case "AW":
                        return "\ud83c\udde6\ud83c\uddfc";
                    case "AX":
                        return "\ud83c\udde6\ud83c\uddfd";
                    case "AZ":
                        return "\ud83c\udde6\ud83c\uddff";
                    case "BA":
                        return "\ud83c\udde7\ud83c\udde6";
                    case "BB":
                        return "\ud83c\udde7\ud83c\udde7";
                    case "BD":
                        return "\ud83c\udde7\ud83c\udde9";
                    case "BE":
                        return "\ud83c\udde7\ud83c\uddea";
                    case "BF":
                        return "\ud83c\udde7\ud83c\uddeb";
                    case "BG":
                        return "\ud83c\udde7\ud83c\uddec";
                    case "BH":
                        return "\ud83c\udde7\ud83c\udded";
                    case "BI":
                        return "\ud83c\udde7\ud83c\uddee";
                    case "BJ":
                        return "\ud83c\udde7\ud83c\uddef";
                    case "BL":
                        return "\ud83c\udde7\ud83c\uddf1";
                    case "BM":
                        return "\ud83c\udde7\ud83c\uddf2";
                    case "BN":
                        return "\ud83c\udde7\ud83c\uddf3";
                    case "BO":
                        return "\ud83c\udde7\ud83c\uddf4";
                    case "BQ":
                        return "\ud83c\udde7\ud83c\uddf6";
                    case "BR":
                        return "\ud83c\udde7\ud83c\uddf7";
                    case "BS":
                        return "\ud83c\udde7\ud83c\uddf8";
                    case "BT":
                        return "\ud83c\udde7\ud83c\uddf9";
                    case "BV":
                        return "\ud83c\udde7\ud83c\uddfb";
                    case "BW":
                        return "\ud83c\udde7\ud83c\uddfc";
                    case "BY":
                        return "\ud83c\udde7\ud83c\uddfe";
                    case "BZ":
                        return "\ud83c\udde7\ud83c\uddff";
                    case "CA":
                        return "\ud83c\udde8\ud83c\udde6";
                    case "CC":
                        return "\ud83c\udde8\ud83c\udde8";
                    case "CD":
                        return "\ud83c\udde8\ud83c\udde9";
                    case "CF":
                        return "\ud83c\udde8\ud83c\uddeb";
                    case "CG":
                        return "\ud83c\udde8\ud83c\uddec";
                    case "CH":
                        return "\ud83c\udde8\ud83c\udded";
                    case "CI":
                        return "\ud83c\udde8\ud83c\uddee";
                    case "CK":
                        return "\ud83c\udde8\ud83c\uddf0";
                    case "CL":
                        return "\ud83c\udde8\ud83c\uddf1";
                    case "CM":
                        return "\ud83c\udde8\ud83c\uddf2";
                    case "CN":
                        return "\ud83c\udde8\ud83c\uddf3";
                    case "CO":
                        return "\ud83c\udde8\ud83c\uddf4";
                    case "CR":
                        return "\ud83c\udde8\ud83c\uddf7";
                    case "CS":
                        return "\ud83c\udde8\ud83c\uddf8";
                    case "CU":
                        return "\ud83c\udde8\ud83c\uddfa";
                    case "CV":
                        return "\ud83c\udde8\ud83c\uddfb";
                    case "CW":
                        return "\ud83c\udde8\ud83c\uddfc";
                    case "CX":
                        return "\ud83c\udde8\ud83c\uddfd";
                    case "CY":
                        return "\ud83c\udde8\ud83c\uddfe";
                    case "CZ":
                        return "\ud83c\udde8\ud83c\uddff";
                    case "DE":
                        return "\ud83c\udde9\ud83c\uddea";
                    case "DG":
                        return "\ud83c\udde9\ud83c\uddec";
                    case "DJ":
                        return "\ud83c\udde9\ud83c\uddef";
                    case "DK":
                        return "\ud83c\udde9\ud83c\uddf0";
                    case "DM":
                        return "\ud83c\udde9\ud83c\uddf2";
                    case "DO":
                        return "\ud83c\udde9\ud83c\uddf4";
                    case "DZ":
                        return "\ud83c\udde9\ud83c\uddff";
                    case "EA":
                        return "\ud83c\uddea\ud83c\udde6";
                    case "EC":
                        return "\ud83c\uddea\ud83c\udde8";
                    case "EE":
                        return "\ud83c\uddea\ud83c\uddea";
                    case "EG":
                        return "\ud83c\uddea\ud83c\uddec";
                    case "EH":
                        return "\ud83c\uddea\ud83c\udded";
                    case "ER":
                        return "\ud83c\uddea\ud83c\uddf7";
                    case "ES":
                        return "\ud83c\uddea\ud83c\uddf8";
                    case "ET":
                        return "\ud83c\uddea\ud83c\uddf9";
                    case "FI":
                        return "\ud83c\uddeb\ud83c\uddee";
                    case "FJ":
                        return "\ud83c\uddeb\ud83c\uddef";
                    case "FK":
                        return "\ud83c\uddeb\ud83c\uddf0";
                    case "FM":
                        return "\ud83c\uddeb\ud83c\uddf2";
                    case "FO":
                        return "\ud83c\uddeb\ud83c\uddf4";
                    case "FR":
                        return "\ud83c\uddeb\ud83c\uddf7";
                    case "GA":
                        return "\ud83c\uddec\ud83c\udde6";
                    case "GB":
                        return "\ud83c\uddec\ud83c\udde7";
                    case "GD":
                        return "\ud83c\uddec\ud83c\udde9";
                    case "GE":
                        return "\ud83c\uddec\ud83c\uddea";
                    case "GF":
                        return "\ud83c\uddec\ud83c\uddeb";
                    case "GG":
                        return "\ud83c\uddec\ud83c\uddec";
                    case "GH":
                        return "\ud83c\uddec\ud83c\udded";
                    case "GI":
                        return "\ud83c\uddec\ud83c\uddee";
                    case "GL":
                        return "\ud83c\uddec\ud83c\uddf1";
                    case "GM":
                        return "\ud83c\uddec\ud83c\uddf2";
                    case "GN":
                        return "\ud83c\uddec\ud83c\uddf3";
                    case "GP":
                        return "\ud83c\uddec\ud83c\uddf5";
                    case "GQ":
                        return "\ud83c\uddec\ud83c\uddf6";
                    case "GR":
                        return "\ud83c\uddec\ud83c\uddf7";
                    case "GS":
                        return "\ud83c\uddec\ud83c\uddf8";
                    case "GT":
                        return "\ud83c\uddec\ud83c\uddf9";
                    case "GU":
                        return "\ud83c\uddec\ud83c\uddfa";
                    case "GW":
                        return "\ud83c\uddec\ud83c\uddfc";
                    case "GY":
                        return "\ud83c\uddec\ud83c\uddfe";
                    case "HK":
                        return "\ud83c\udded\ud83c\uddf0";
                    case "HM":
                        return "\ud83c\udded\ud83c\uddf2";
                    case "HN":
                        return "\ud83c\udded\ud83c\uddf3";
                    case "HR":
                        return "\ud83c\udded\ud83c\uddf7";
                    case "HT":
                        return "\ud83c\udded\ud83c\uddf9";
                    case "HU":
                        return "\ud83c\udded\ud83c\uddfa";
                    case "IC":
                        return "\ud83c\uddee\ud83c\udde8";
                    case "ID":
                        return "\ud83c\uddee\ud83c\udde9";
                    case "IE":
                        return "\ud83c\uddee\ud83c\uddea";
                    case "IL":
                        return "\ud83c\uddee\ud83c\uddf1";
                    case "IM":
                        return "\ud83c\uddee\ud83c\uddf2";
                    case "IN":
                        return "\ud83c\uddee\ud83c\uddf3";
                    case "IO":
                        return "\ud83c\uddee\ud83c\uddf4";
                    case "IQ":
                        return "\ud83c\uddee\ud83c\uddf6";
                    case "IR":
                        return "\ud83c\uddee\ud83c\uddf7";
                    case "IS":
                        return "\ud83c\uddee\ud83c\uddf8";
                    case "IT":
                        return "\ud83c\uddee\ud83c\uddf9";
                    case "JE":
                        return "\ud83c\uddef\ud83c\uddea";
                    case "JM":
                        return "\ud83c\uddef\ud83c\uddf2";
                    case "JO":
                        return "\ud83c\uddef\ud83c\uddf4";
                    case "JP":
                        return "\ud83c\uddef\ud83c\uddf5";
                    case "KE":
                        return "\ud83c\uddf0\ud83c\uddea";
                    case "KG":
                        return "\ud83c\uddf0\ud83c\uddec";
                    case "KH":
                        return "\ud83c\uddf0\ud83c\udded";
                    case "KI":
                        return "\ud83c\uddf0\ud83c\uddee";
                    case "KM":
                        return "\ud83c\uddf0\ud83c\uddf2";
                    case "KN":
                        return "\ud83c\uddf0\ud83c\uddf3";
                    case "KP":
                        return "\ud83c\uddf0\ud83c\uddf5";
                    case "KR":
                        return "\ud83c\uddf0\ud83c\uddf7";
                    // Label order does not change which branch runs, because each label is a
                    // distinct constant and C# rejects a duplicate label at build time. A new code
                    // can be added anywhere in the list without affecting the others.
                    case "XK":
                        return "\ud83c\uddfd\ud83c\uddf0";
                    case "KW":
                        return "\ud83c\uddf0\ud83c\uddfc";
                    case "KY":
                        return "\ud83c\uddf0\ud83c\uddfe";
                    case "KZ":
                        return "\ud83c\uddf0\ud83c\uddff";
                    case "LA":
                        return "\ud83c\uddf1\ud83c\udde6";
                    case "LB":
                        return "\ud83c\uddf1\ud83c\udde7";
                    case "LC":
                        return "\ud83c\uddf1\ud83c\udde8";
                    case "LI":
                        return "\ud83c\uddf1\ud83c\uddee";
                    case "LK":
                        return "\ud83c\uddf1\ud83c\uddf0";
                    case "LR":
                        return "\ud83c\uddf1\ud83c\uddf7";
                    case "LS":
                        return "\ud83c\uddf1\ud83c\uddf8";
                    case "LT":
                        return "\ud83c\uddf1\ud83c\uddf9";
                    case "LU":
                        return "\ud83c\uddf1\ud83c\uddfa";
                    case "LV":
                        return "\ud83c\uddf1\ud83c\uddfb";
                    case "LY":
                        return "\ud83c\uddf1\ud83c\uddfe";
                    case "MA":
                        return "\ud83c\uddf2\ud83c\udde6";
                    case "MC":
                        return "\ud83c\uddf2\ud83c\udde8";
                    case "MD":
                        return "\ud83c\uddf2\ud83c\udde9";
                    case "ME":
                        return "\ud83c\uddf2\ud83c\uddea";
                    case "MF":
                        return "\ud83c\uddf2\ud83c\uddeb";
                    case "MG":
                        return "\ud83c\uddf2\ud83c\uddec";
                    case "MH":
                        return "\ud83c\uddf2\ud83c\udded";
                    case "MK":
                        return "\ud83c\uddf2\ud83c\uddf0";
                    case "ML":
                        return "\ud83c\uddf2\ud83c\uddf1";
                    case "MM":
                        return "\ud83c\uddf2\ud83c\uddf2";
                    case "MN":
                        return "\ud83c\uddf2\ud83c\uddf3";
                    case "MO":
                        return "\ud83c\uddf2\ud83c\uddf4";
                    case "MP":
                        return "\ud83c\uddf2\ud83c\uddf5";
                    case "MQ":
                        return "\ud83c\uddf2\ud83c\uddf6";
                    case "MR":
                        return "\ud83c\uddf2\ud83c\uddf7";
                    case "MS":
                        return "\ud83c\uddf2\ud83c\uddf8";
                    case "MT":
                        return "\ud83c\uddf2\ud83c\uddf9";
                    case "MU":
                        return "\ud83c\uddf2\ud83c\uddfa";
                    case "MV":
                        return "\ud83c\uddf2\ud83c\uddfb";
                    case "MW":
                        return "\ud83c\uddf2\ud83c\uddfc";
                    case "MX":
                        return "\ud83c\uddf2\ud83c\uddfd";
                    case "MY":
                        return "\ud83c\uddf2\ud83c\uddfe";
                    case "MZ":
                        return "\ud83c\uddf2\ud83c\uddff";
                    case "NA":
                        return "\ud83c\uddf3\ud83c\udde6";
                    case "NC":
                        return "\ud83c\uddf3\ud83c\udde8";
                    case "NE":
                        return "\ud83c\uddf3\ud83c\uddea";
                    case "NF":
                        return "\ud83c\uddf3\ud83c\uddeb";
                    case "NG":
                        return "\ud83c\uddf3\ud83c\uddec";
                    case "NI":
                        return "\ud83c\uddf3\ud83c\uddee";
                    case "NL":
                        return "\ud83c\uddf3\ud83c\uddf1";
                    case "NO":
                        return "\ud83c\uddf3\ud83c\uddf4";
                    case "NP":
                        return "\ud83c\uddf3\ud83c\uddf5";
                    case "NR":
                        return "\ud83c\uddf3\ud83c\uddf7";
                    case "NU":
                        return "\ud83c\uddf3\ud83c\uddfa";
                    case "NZ":
                        return "\ud83c\uddf3\ud83c\uddff";
                    case "OM":
                        return "\ud83c\uddf4\ud83c\uddf2";
                    case "PA":
                        return "\ud83c\uddf5\ud83c\udde6";
                    case "PE":
                        return "\ud83c\uddf5\ud83c\uddea";
                    case "PF":
                        return "\ud83c\uddf5\ud83c\uddeb";
                    case "PG":
                        return "\ud83c\uddf5\ud83c\uddec";
                    case "PH":
                        return "\ud83c\uddf5\ud83c\udded";
                    case "PK":
                        return "\ud83c\uddf5\ud83c\uddf0";
                    case "PL":
                        return "\ud83c\uddf5\ud83c\uddf1";
                    case "PM":
                        return "\ud83c\uddf5\ud83c\uddf2";
                    case "PN":
                        return "\ud83c\uddf5\ud83c\uddf3";
                    case "PR":
                        return "\ud83c\uddf5\ud83c\uddf7";
                    case "PS":
                        return "\ud83c\uddf5\ud83c\uddf8";
                    case "PT":
                        return "\ud83c\uddf5\ud83c\uddf9";
                    case "PW":
                        return "\ud83c\uddf5\ud83c\uddfc";
                    case "PY":
                        return "\ud83c\uddf5\ud83c\uddfe";
                    case "QA":
                        return "\ud83c\uddf6\ud83c\udde6";
                    case "RE":
                        return "\ud83c\uddf7\ud83c\uddea";
                    case "RO":
                        return "\ud83c\uddf7\ud83c\uddf4";
                    case "RS":
                        return "\ud83c\uddf7\ud83c\uddf8";
                    case "RU":
                        return "\ud83c\uddf7\ud83c\uddfa";
                    case "RW":
                        return "\ud83c\uddf7\ud83c\uddfc";
                    case "SA":
                        return "\ud83c\uddf8\ud83c\udde6";
                    case "SB":
                        return "\ud83c\uddf8\ud83c\udde7";
                    case "SC":
                        return "\ud83c\uddf8\ud83c\udde8";
                    case "SD":
                        return "\ud83c\uddf8\ud83c\udde9";
                    case "SE":
                        return "\ud83c\uddf8\ud83c\uddea";
                    case "SG":
                        return "\ud83c\uddf8\ud83c\uddec";
                    case "SH":
                        return "\ud83c\uddf8\ud83c\udded";
                    case "SI":
                        return "\ud83c\uddf8\ud83c\uddee";
                    case "SJ":
                        return "\ud83c\uddf8\ud83c\uddef";
                    case "SK":
                        return "\ud83c\uddf8\ud83c\uddf0";
                    case "SL":
                        return "\ud83c\uddf8\ud83c\uddf1";
                    case "SM":
                        return "\ud83c\uddf8\ud83c\uddf2";
                    case "SN":
                        return "\ud83c\uddf8\ud83c\uddf3";
                    case "SO":
                        return "\ud83c\uddf8\ud83c\uddf4";
                    case "SR":
                        return "\ud83c\uddf8\ud83c\uddf7";
                    case "SS":
                        return "\ud83c\uddf8\ud83c\uddf8";
                    case "ST":
                        return "\ud83c\uddf8\ud83c\uddf9";
                    case "SV":
                        return "\ud83c\uddf8\ud83c\uddfb";
                    case "SX":
                        return "\ud83c\uddf8\ud83c\uddfd";
                    case "SY":
                        return "\ud83c\uddf8\ud83c\uddfe";
                    case "SZ":
                        return "\ud83c\uddf8\ud83c\uddff";
                    case "TA":
                        return "\ud83c\uddf9\ud83c\udde6";
                    case "TC":
                        return "\ud83c\uddf9\ud83c\udde8";
                    case "TD":
                        return "\ud83c\uddf9\ud83c\udde9";
                    case "TF":
                        return "\ud83c\uddf9\ud83c\uddeb";
                    case "TG":
                        return "\ud83c\uddf9\ud83c\uddec";
                    case "TH":
                        return "\ud83c\uddf9\ud83c\udded";
                    case "TJ":
                        return "\ud83c\uddf9\ud83c\uddef";
                    case "TK":
                        return "\ud83c\uddf9\ud83c\uddf0";
                    case "TL":
                        return "\ud83c\uddf9\ud83c\uddf1";
                    case "TM":
                        return "\ud83c\uddf9\ud83c\uddf2";
                    case "TN":
                        return "\ud83c\uddf9\ud83c\uddf3";
                    case "TO":
                        return "\ud83c\uddf9\ud83c\uddf4";
                    case "TR":
                        return "\ud83c\uddf9\ud83c\uddf7";
                    case "TT":
                        return "\ud83c\uddf9\ud83c\uddf9";
                    case "TV":
                        return "\ud83c\uddf9\ud83c\uddfb";
                    case "TW":
                        return "\ud83c\uddf9\ud83c\uddfc";
                    case "TZ":
                        return "\ud83c\uddf9\ud83c\uddff";
                    case "UA":
                        return "\ud83c\uddfa\ud83c\udde6";
                    case "UG":
                        return "\ud83c\uddfa\ud83c\uddec";
                    case "UM":
                        return "\ud83c\uddfa\ud83c\uddf2";
                    case "UN":
                        return "\ud83c\uddfa\ud83c\uddf3";
                    case "UQ":
                        return "\ud83c\uddfa\ud83c\uddf6";
                    case "US":
                        return "\ud83c\uddfa\ud83c\uddf8";
                    case "UY":
                        return "\ud83c\uddfa\ud83c\uddfe";
                    case "UZ":
                        return "\ud83c\uddfa\ud83c\uddff";
                    case "VA":
                        return "\ud83c\uddfb\ud83c\udde6";
                    case "VC":
                        return "\ud83c\uddfb\ud83c\udde8";
                    case "VE":
                        return "\ud83c\uddfb\ud83c\uddea";
                    case "VG":
                        return "\ud83c\uddfb\ud83c\uddec";
                    case "VI":
                        return "\ud83c\uddfb\ud83c\uddee";
                    case "VN":
                        return "\ud83c\uddfb\ud83c\uddf3";
                    case "VU":
                        return "\ud83c\uddfb\ud83c\uddfa";
                    case "WF":
                        return "\ud83c\uddfc\ud83c\uddeb";
                    case "WS":
                        return "\ud83c\uddfc\ud83c\uddf8";
                    case "YE":
                        return "\ud83c\uddfe\ud83c\uddea";
                    case "YT":
                        return "\ud83c\uddfe\ud83c\uddf9";
                    case "ZA":
                        return "\ud83c\uddff\ud83c\udde6";
                    case "ZM":
                        return "\ud83c\uddff\ud83c\uddf2";
                    // Any code not matched by this or an earlier label goes to the computed
                    // branch. A lower-case "gb" is one such code: 'g' is 103, and adding 127397
                    // gives 127500, which lies past U+1F1FF. The result for "gb" is therefore two
                    // symbols that are not regional indicators, and no flag shows.
                    case "ZW":
                        return "\ud83c\uddff\ud83c\uddfc";
                    // The fallback builds the flag from the two regional indicator symbols.
                    default:
                        // A null code lands here and throws. A code shorter than two characters
                        // throws on the index below. Characters after the second are ignored.
                        var chars = this.IsoTwoLetterCode.ToCharArray();

                        // 127397 moves 'A' (65) to 127462, which is U+1F1E6, the first regional
                        // indicator. 'Z' (90) maps to 127487, U+1F1FF. Inputs outside A to Z give
                        // no flag.
                        return char.ConvertFromUtf32(chars[0] + 127397) + char.ConvertFromUtf32(chars[1] + 127397);

                }
            }
        }

        /// <summary>
        /// Gives only the dialling digits, so 44 becomes "44". Any plus sign must be added by the
        /// caller.
        /// </summary>
        public override string ToString()
        {
            // For a non-negative code this gives only the digits: 1 gives "1" here and "+1" from
            // FormattedPhoneCode, and a default value gives "0". Only the phone code is shown, so
            // two values with different two-letter codes but the same phone code print the same
            // text, even though Equals tells them apart.
            return this.PhoneCode.ToString();
        }

        /// <summary>
        /// Boxed comparisons use the same rule as the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null argument, or a boxed value of any other type, gives false. A boxed
            // CountryPhoneInfo, or a nullable one that holds a value, is unboxed into a copy and
            // handed to the typed overload below.
            return obj is CountryPhoneInfo other && Equals(other);
        }

        /// <summary>
        /// Two values with the same two-letter code are equal even if their name or phone code
        /// differ. Two default values are also equal, because both codes are null.
        /// </summary>
        public bool Equals(CountryPhoneInfo other)
        {
            // String == compares ordinally and case-sensitively, so "gb" and "GB" count as
            // different countries here, just as they take different FlagMoji branches. Two null
            // codes compare equal and a null code never equals a non-null one, so this method
            // cannot throw.
            return other.IsoTwoLetterCode == this.IsoTwoLetterCode;
        }

        /// <summary>
        /// A null code hashes to 0, which keeps this consistent with Equals for default values.
        /// </summary>
        public override int GetHashCode()
        {
            // string.GetHashCode agrees with the ordinal == used in Equals, so equal codes always
            // hash alike. The phone code and names are left out, which keeps this method in step
            // with Equals. Adding a field to only one of the two methods would break lookups in
            // dictionaries and hash sets.
            return this.IsoTwoLetterCode?.GetHashCode() ?? 0;
        }
    }
}
