using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public partial class RangeValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// Minimum defaults to 0. Maximum has no default and stays 0 unless it is set.
        /// </summary>
        public int Minimum { get; private set; } = 0;
        public int Maximum { get; private set; }
    }
}
