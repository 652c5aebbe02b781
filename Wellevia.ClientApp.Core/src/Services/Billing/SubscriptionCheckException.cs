/*
 * A plain Exception subclass with the usual three constructors: one with no arguments, one with a
 * message, and one with a message and an inner exception.
 */
using System;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public class SubscriptionCheckException : Exception
    {
        public SubscriptionCheckException(string message, Exception innerException) 
            : base(message, innerException)
        {
        }

        public SubscriptionCheckException()
        {
        }

        public SubscriptionCheckException(string message) 
            : base(message)
        {
        }
    }
}
