using System;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Shares links: the share is stored on the server, so the receiver can accept it, and handed
    /// to the platform's share provider.
    /// </summary>
    public static class SharingExtentions
    {
        /// <summary>
        /// False when the share could not be stored or the provider did not share it; onShared runs
        /// only after a share.
        /// </summary>
        public static async Task<bool> ShareItem(IDialogService dialogService, IShareProvider shareProvider, LinkModel link, Action onShared)
        {
            var valueTuple = await Mvx.IoCProvider.Resolve<IPlatformInvoke<IShareApi>>().RunAsync(a => a.Save(new ShareInfo { Link = link }));
            if (valueTuple.Error != null)
            {
                await valueTuple.Error.ShowDialogAsync(dialogService, AppResource.ServerRequestHasFailed);
                return false;
            }

            var share = CreateShareModel(link.LinkType, link.ResourceRef, null, valueTuple.Result?.Id);
            // The receiver opens the share's own link, which accepts the share.
            share.Link = Mvx.IoCProvider.Resolve<IUrlLinkParser>().GetSaveShareLink(valueTuple.Result?.Id, LinkType.SharedMusic) ?? share.Link;
            var shared = shareProvider.Share(share);
            if (shared)
                onShared?.Invoke();
            return shared;
        }

        /// <summary>
        /// The share handed to the platform: the link of the shared resource, and the share's id as
        /// the message, which the receiver accepts the share by.
        /// </summary>
        public static ShareModel CreateShareModel(LinkType linkType, string resourceRef, string title, string shareId)
        {
            var linkParser = Mvx.IoCProvider.Resolve<IUrlLinkParser>();
            return new ShareModel
            {
                Link = linkParser.GetSaveShareLink(resourceRef, linkType),
                ResourceRef = resourceRef,
                LinkType = linkType.ToString(),
                Title = title,
                Message = shareId
            };
        }
    }
}
