/*
 * Presents one CountryPhoneInfo as a list row: each property reads straight through to the wrapped
 * info, and the row carries the select command its list built for it.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.ViewModels.PhoneVerification
{
    public class CountryPhoneInfoModel : MvxViewModel
    {
        private readonly CountryPhoneInfo _countryPhoneInfo;

        public CountryPhoneInfoModel(CountryPhoneInfo countryPhoneInfo, MvxAsyncCommand selectCommand, ICountryIsoToLocalizedNameService countryIsoToLocalizedNameService)
        {
            _countryPhoneInfo = countryPhoneInfo;
            // In the country list, running SelectCommand stores this row's info and closes the
            // popup with it as the result.
            SelectCommand = selectCommand;
        }

        public MvxAsyncCommand SelectCommand { get; }

        public string IsoTwoLetterCode => _countryPhoneInfo.IsoTwoLetterCode;

        public string EnglishName => _countryPhoneInfo.EnglishName;

        public string LocalizedName => _countryPhoneInfo.LocalizedName;

        public string FormattedPhoneCode => _countryPhoneInfo.FormattedPhoneCode;

        public string FlagMoji => _countryPhoneInfo.FlagMoji;

        public int PhoneCode => _countryPhoneInfo.PhoneCode;
    }
}
