/*
 * MvvmCross messenger message reporting a change to uploads. It carries the kind of CRUD operation
 * plus a resource reference and a user file id, which are all set once in the constructor and
 * read-only afterwards.
 */
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Messages
{
    public class UploadsChangedMessage: MvxMessage
    {
        public UploadsChangedMessage(object sender, CRUDType updateType, string resourceRef, string userFileId) : base(sender)
        {
            UpdateType = updateType;
            ResourceRef = resourceRef;
            UserFileId = userFileId;
        }

        public CRUDType UpdateType { get; private set; }

        public string ResourceRef { get; private set; }

        public string UserFileId { get; private set; }
    }
}
