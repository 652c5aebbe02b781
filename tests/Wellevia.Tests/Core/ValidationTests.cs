/*
 * Validates a sign-up form through Validator and ValidationProvider and compares the message each
 * field reports. Each property stacks several rules, each with an Order. The expected messages
 * show that a field reports the first rule it breaks in that order, and null when it breaks none.
 * The same form is validated three times with new values, so the messages always follow the
 * current values.
 */
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.Validation.Provider.Impl;
using Xunit;

namespace Wellevia.Tests.Core
{
    public class ValidationTests
    {
        /// <summary>The fields of the e-mail sign-up form, annotated as the sign-up view model has them.</summary>
        private class SignUpForm : MvxViewModel
        {
            [RequiredValidation("EmailIsRequired", MessageSeverity.Error, Order = 1)]
            [EmailValidation("EmailFormatIncorrect", MessageSeverity.Error, Order = 2)]
            [StringLengthValidation(6, 250, "EmailLengthValidation", MessageSeverity.Error, Order = 3)]
            public string Email { get; set; }

            [RequiredValidation("PasswordIsRequired", MessageSeverity.Error, Order = 1)]
            [StringLengthValidation(6, 50, "PasswordLengthValidation", MessageSeverity.Error, Order = 2)]
            [RegexValidation("PasswordComplexity", @"(?=^.{6,}$)((?=.*\d))(?![.\n])(?=.*[A-Z])(?=.*[a-z]).*$", MessageSeverity.Error, Order = 3)]
            public string Password { get; set; }

            /// <summary>
            /// The equality rule refers to the Password property by name.
            /// </summary>
            [RequiredValidation("PasswordRepeatIsRequired", MessageSeverity.Error, Order = 1), ConfirmPasswordEquality("Password", "PasswordRepeatMatching", MessageSeverity.Error, Order = 2)]
            public string ConfirmPassword { get; set; }
        }

        [Fact]
        public void EachFieldReportsItsFirstBrokenRuleInTheAppsWords()
        {
            // A single space fails the required rule, so blank input counts as missing. "abc"
            // passes required but fails the length rule (order 2) before complexity (order 3) is
            // reached. "abd" differs from "abc", so the match rule fires.
            var form = new SignUpForm { Email = " ", Password = "abc", ConfirmPassword = "abd" };
            var validator = new Validator(new ValidationProvider());

            Assert.False(validator.IsValid(form));
            Assert.Equal("Please enter your e-mail address.", validator.GetValidationErrorForField(nameof(SignUpForm.Email)));
            Assert.Equal("The password must be between 6 and 50 characters long.", validator.GetValidationErrorForField(nameof(SignUpForm.Password)));
            Assert.Equal("The passwords do not match.", validator.GetValidationErrorForField(nameof(SignUpForm.ConfirmPassword)));

            // "anna@" passes required but fails the format rule. "violin123" has the right length
            // but no upper-case letter.
            form.Email = "anna@";
            form.Password = "violin123";
            form.ConfirmPassword = "violin123";
            Assert.False(validator.IsValid(form));
            Assert.Equal("Please enter a valid e-mail address.", validator.GetValidationErrorForField(nameof(SignUpForm.Email)));
            Assert.Equal("The password needs an upper-case letter, a lower-case letter and a digit.", validator.GetValidationErrorForField(nameof(SignUpForm.Password)));
            // Matching passwords clear this field's error even while the form as a whole is still
            // invalid.
            Assert.Null(validator.GetValidationErrorForField(nameof(SignUpForm.ConfirmPassword)));

            // Leading and trailing spaces around an otherwise valid address are accepted.
            form.Email = " anna@example.com ";
            form.Password = form.ConfirmPassword = "Violin123";
            Assert.True(validator.IsValid(form));
            Assert.Null(validator.GetValidationErrorForField(nameof(SignUpForm.Email)));
        }
    }
}
