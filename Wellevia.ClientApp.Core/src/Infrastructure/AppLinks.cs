/*
 * Holds the web links the app opens and offers two fixed sets of them: Test points at the test
 * host and Prod at the live host. Each set fills the five links that have setters in its object
 * initializer. The Stripe success and cancel links are shared by both sets.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.Infrastructure {
    public class AppLinks {
        [SuppressMessage("ReSharper", "ConvertToAutoPropertyWithPrivateSetter"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public string StripeCheckout { get; set; }
        [SuppressMessage("ReSharper", "ConvertToAutoPropertyWithPrivateSetter"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public string AppHelp { get; set; }
        [SuppressMessage("ReSharper", "ConvertToAutoPropertyWithPrivateSetter"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public string AppHelpContact { get; set; }
        [SuppressMessage("ReSharper", "ConvertToAutoPropertyWithPrivateSetter"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public string WebAppAccountManagement { get; set; }
        public string WebAppSocialUwpLoginUrl { get; set; }

        /// <summary>
        /// These two links are get-only with initializers, so neither object initializer can change
        /// them, and Test and Prod both return the live-host values. The text in braces stays in
        /// the string as literal text.
        /// </summary>
        public string StripeCheckoutSuccess { get; } = "https://scores.example/success?session_id={CHECKOUT_SESSION_ID}";
        public string StripeCheckoutCancel { get; } = "https://scores.example/canceled";

        private static readonly AppLinks test = new AppLinks {
            StripeCheckout = "https://test.scores.example/checkout",
            AppHelp = "https://test.scores.example/help",
            AppHelpContact = "https://test.scores.example/support/ticket",
            WebAppAccountManagement = "https://test.scores.example/account",
            WebAppSocialUwpLoginUrl = "https://test.scores.example",
        };
        /// <summary>
        /// Returns the same shared instance on every call. Because the link properties have public
        /// setters, a change made through one caller is seen by every later caller of Test.
        /// </summary>
        public static AppLinks Test => test;

        private static readonly AppLinks prod = new AppLinks {
            StripeCheckout = "https://scores.example/checkout",
            AppHelp = "https://scores.example/help",
            AppHelpContact = "https://scores.example/support/ticket",
            WebAppAccountManagement = "https://scores.example/account",
            WebAppSocialUwpLoginUrl = "https://scores.example",
        };
        /// <summary>
        /// Same sharing as Test: every caller gets the one prod instance, so any change through a
        /// setter is seen by all callers.
        /// </summary>
        public static AppLinks Prod => prod;
    }
}
