/*
 * Records which pages of the open score the user views, and holds the visibility of a preparing
 * popup and a progress label. GoToPageAsync looks up the current score context. The first page
 * shown for a resource creates a tracking record through the lazily resolved service and keeps the
 * returned entity. Later pages for the same resource are passed to Track with that entity.
 * _trackedResource is the state that chooses between the two paths.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.Messages;
using Wellevia.ClientApp.ScoreViewer.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
	public class KdaViewViewModel : BaseViewModel
	{
		#region Services
		
		/// <summary>
		/// Resolved on first use rather than at construction, through the IoC container.
		/// </summary>
		private readonly Lazy<ITrackingInfoService> _trackingInfoService;

		#endregion
		
		private bool _isPreparingPopupVisible;
		private string _progressValue;
		private Entity _trackingDto;
		
		#region Constructor

		public KdaViewViewModel()
		{
			_trackingInfoService = new Lazy<ITrackingInfoService>(() => MvvmCross.Mvx.IoCProvider.Resolve<ITrackingInfoByUserService>());
		}
		
		#endregion
		
		#region Commands

		public bool IsPreparingPopupVisible
		{
			get => _isPreparingPopupVisible;
			set
			{
				// Raises the change only when the value differs, so setting the same visibility
				// twice notifies bound views once.
				if (_isPreparingPopupVisible != value)
				{
					_isPreparingPopupVisible = value;
					OnPropertyChanged();
				}
			}
		}
		public string DownloadLabel { get; }

		public string ProgressValue
		{
			get => _progressValue;
			set 
			{
				if(_progressValue != value)
				{
					_progressValue = value;
					OnPropertyChanged();
				}
			}
		}

		public void EnablePopup()
		{
			IsPreparingPopupVisible = true;
		}
		
		public void DisablePopup()
		{
			IsPreparingPopupVisible = false;
		}
		
		#endregion

		/// <summary>
		/// The page shown: a score's first page shown records its opening for the user's tracking
		/// (recently played), an upload's as the upload, any other as its part; each later page is
		/// added to that record.
		/// </summary>
		public async Task GoToPageAsync(int pageNumber)
		{
			// Without a registered IScoreContext the score is null, and the call returns at the
			// next check.
			var score = MvvmCross.Mvx.IoCProvider.TryResolve(out Rendering.IScoreContext context) ? context.Score : null;
			// Preview scores and scores without an item are never tracked.
			if (score?.Item == null || score.SourceType == Shared.Enums.ScoreSourceType.Preview)
				return;
			// _trackedResource starts null, so the first page shown after opening any resource
			// takes this branch, and moving to another resource starts a new record.
			if (_trackedResource != context.ResourceId)
			{
				_trackedResource = context.ResourceId;
				// Create gets a fresh id as a 32-hex-digit "n" Guid. User and user file reference
				// sources count as uploads, and every other source type counts as instrument.
				_trackingDto = await _trackingInfoService.Value.Create(context.ResourceId, Guid.NewGuid().ToString("n"), score.Item.IpAddress, (int)(score.SourceType is Shared.Enums.ScoreSourceType.User or Shared.Enums.ScoreSourceType.UserFileRef
					? Wellevia.Shared.LinkType.Uploads : Wellevia.Shared.LinkType.Instrument), pageNumber);
				// The first page is recorded by Create alone and is not also passed to Track.
				return;
			}
			await _trackingInfoService.Value.Track(_trackingDto, pageNumber);
		}

		private string _trackedResource;
	}
}
