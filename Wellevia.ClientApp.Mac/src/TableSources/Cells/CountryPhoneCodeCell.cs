/*
 * Table cell for one country's dialing entry. It tags its clickable area with a fixed identifier
 * and binds three text fields to the flag emoji, the localized country name and the formatted
 * phone code of its CountryPhoneInfoModel.
 */
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("CountryPhoneCodeCell")]
    public class CountryPhoneCodeCell : BaseTableViewCell<CountryPhoneInfoModel>
    {
        protected override void SetupCellView()
        {
            base.SetupCellView();
            // Every row of this cell type gets the same identifier, whatever its item.
            viewWithCommand.Identifier = "COUNTRY_PHONE_CODE";
        }

        protected override void SetBindings()
        {
            // None of these members is a command and the fields are not buttons, so BindControl
            // binds each field's default value. The flag is shown as text in lblFlag, not through
            // imgFlag.
            BindControl(lblFlag, vm => vm.FlagMoji);
            BindControl(lblCountryName, vm => vm.LocalizedName);
            BindControl(lblCountryPhoneCode, vm => vm.FormattedPhoneCode);
        }

        [Outlet]
        AppKit.NSImageView imgFlag { get; set; }

        [Outlet]
        AppKit.NSTextField lblCountryName { get; set; }

        [Outlet]
        AppKit.NSTextField lblCountryPhoneCode { get; set; }

        [Outlet]
        AppKit.NSTextField lblFlag { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewWithCommand { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is still set; the null checks let a second call pass
        /// over outlets already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (imgFlag != null)
            {
                imgFlag.Dispose();
                imgFlag = null;
            }

            if (lblCountryName != null)
            {
                lblCountryName.Dispose();
                lblCountryName = null;
            }

            if (lblCountryPhoneCode != null)
            {
                lblCountryPhoneCode.Dispose();
                lblCountryPhoneCode = null;
            }

            if (lblFlag != null)
            {
                lblFlag.Dispose();
                lblFlag = null;
            }

            if (viewWithCommand != null)
            {
                viewWithCommand.Dispose();
                viewWithCommand = null;
            }
        }
    }
}
