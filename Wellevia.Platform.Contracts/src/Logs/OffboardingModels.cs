/*
 * Records a user's offboarding: the reason text and reason type, subscription and completion
 * flags, and a list of actions, each with a type, timestamp and details.
 */
using Wellevia.Shared;
using System;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Logs
{
    /// <summary>
    /// One entry in the Actions list of an offboarding info model.
    /// </summary>
    public class OffboardingActionModel
    {
        public OffboardingActionType Type { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Details { get; set; }
    }

    public class OffboardingInfoModel
    {
        public string Id { get; set; }
        public string UserRef { get; set; }
        public string Reason { get; set; }
        public bool IsSubscribed { get; set; }
        public bool HasCompletedOffboarding { get; set; }
        public OffboardingReasonType ReasonType { get; set; }
        public List<OffboardingActionModel> Actions { get; set; }
    }
}
