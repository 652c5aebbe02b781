/*
 * Carries the outcome of an operation: success, cancel, failure with a server code, or failure
 * with an error list. The generic subclass adds a model, and shared Successful and Canceled
 * instances stand for the plain outcomes.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Shared;
namespace Wellevia.ClientApp.Core.Security
{
    public class OperationResult
    {
        /// <summary>
        /// Shared instances; their setters are protected or private, so code outside the class
        /// hierarchy cannot change them.
        /// </summary>
        public static readonly OperationResult Successful = new OperationResult() { IsSuccessful = true };
        public static readonly OperationResult Canceled = new OperationResult() { IsCanceled = true };

        protected OperationResult()
        {
        }

        /// <summary>
        /// Used by the generic subclass for error results; IsSuccessful keeps its default of false,
        /// so a result built this way is a failure.
        /// </summary>
        protected OperationResult(IList<string> errors)
        {
            Errors = errors;
        }

        /// <summary>
        /// A result from a call that reports whether it failed; a failed one carries no errors.
        /// </summary>
        public OperationResult(bool hasFailed)
        {
            IsSuccessful = !hasFailed;
        }

        /// <summary>
        /// A failed result that carries the code the server gave for the failure.
        /// </summary>
        public OperationResult(int failureCode)
        {
            FailureCode = failureCode;
        }


        #region Properties
        public bool IsSuccessful { get; protected set; }
        public bool IsCanceled { get; protected set; }
        public int? FailureCode { get; private set; }

        public IList<string> Errors { get; private set; }
        #endregion


    }

    public class OperationResult<T> : OperationResult where T : class
    {
        /// <summary>
        /// new hides the base fields so OperationResult&lt;T&gt;.Successful is typed as the generic
        /// result, with Model null.
        /// </summary>
        public static new readonly OperationResult<T> Successful = new OperationResult<T>() { IsSuccessful = true };
        public static new readonly OperationResult<T> Canceled = new OperationResult<T>() { IsCanceled = true };

        /// <summary>
        /// Success is assumed unless isSuccessfull is passed as false; Errors stays null either
        /// way.
        /// </summary>
        public OperationResult(T model, bool isSuccessfull = true)
        {
            IsSuccessful = isSuccessfull;
            Model = model;
        }

        public OperationResult(IList<string> errors) : base(errors)
        {
        }

        protected OperationResult()
        {
        }

        #region Properties
        public T Model { get; set; }
        #endregion

     
    }

}
