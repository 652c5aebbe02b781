using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Models.Settings;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.Platform.Contracts.DynamicSeats;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Base;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.Platform.Contracts.Shared;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Shared.Resources;
using Polly;
using Timer = System.Timers.Timer;
using Polly.Retry;
using Wellevia.ClientApp.ScoreViewer.Shared.Exceptions;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Newtonsoft.Json.Serialization;
using Wellevia.ClientApp.Core.Utils.PlatformInvoke;

namespace Wellevia.ClientApp.Core.Services.DynamicSeats
{
	public class DynamicSeatsService : IDynamicSeatsService
	{
		private readonly IPlatformInvoke<IDynamicSeatsApi> _dynamicSeatsApi;
		private readonly IUISettingsModifierService _uiSettingsModifierService;
		private readonly IMvxNavigationService _navigationService;
		private readonly IDialogService _dialogService;
		private readonly IMvxLog _log;
		private readonly IUserProfileManager _userProfileManager;
		private readonly IMvxMainThreadAsyncDispatcher _mainThreadDispatcher;
		private readonly IAsyncMessenger _asyncMessenger;
		private readonly IMvxMessenger _mvxMessenger;
		private readonly IDataStoreFactory _dataStoreFactory;

		private MvxSubscriptionToken _idleMessageHandler;
		private Action _terminateMessageUnsubscribe;
		private const int MinutesBeforeSessionExpirationToWarn = 5;
		private SeatGroupInfoModel _currentInstitutionInfo;
		private FormsScoreViewerViewModel _scoreViewModel;
		private Timer _seatRenewTimer;
		private Timer _sessionExpirationTimer;
		private Timer _extendableSessionTimer;
		private DynamicSeatModel _occupiedSeatModel;
		private CancellationTokenSource _seatRenewCancellationTokenSource;
		private CancellationTokenSource _leaveCancellationTokenSource;
		private bool _wasSessionExpirationWarningShowed;
		private SemaphoreSlim _semaphoreSlim;
		private const int SystemTimerDefaultIntervalMilliseconds = 100;
		private bool _isSeatExtendable;
		private const int MaxSessionTimeoutDialogDelay = 5000;
		private const int PermissableErrorInMinutes = 5;

		private event EventHandler _timeLeftForSessionExpirationChanged;

		public DynamicSeatsService(
			IPlatformInvoke<IDynamicSeatsApi> dynamicSeatsApi,
			IUISettingsModifierService uiSettingsModifierService,
			IMvxNavigationService navigationService,
			IDialogService dialogService,
			IMvxLogProvider logProvider,
			IUserProfileManager userProfileManager,
			IMvxMainThreadAsyncDispatcher mainThreadDispatcher,
			IAsyncMessenger asyncMessenger,
			IMvxMessenger mvxMessenger,
			IDataStoreFactory dataStoreFactory)
		{
			_dynamicSeatsApi = dynamicSeatsApi;
			_uiSettingsModifierService = uiSettingsModifierService;
			_navigationService = navigationService;
			_dialogService = dialogService;
			_log = logProvider.GetLogFor<DynamicSeatsService>();
			_userProfileManager = userProfileManager;
			_mainThreadDispatcher = mainThreadDispatcher;
			_asyncMessenger = asyncMessenger;
			_mvxMessenger = mvxMessenger;
			_dataStoreFactory = dataStoreFactory;
		}

		/// <summary>
		/// The current seat group status which indicates if it is closed or available
		/// </summary>
		public DynamicSeatGroupStatus CurrentSeatGroupStatus { get; private set; }

        public string CurrentInstitutionName => _currentInstitutionInfo?.General.Name;

        public string CurrentSeatGroupRef => _currentInstitutionInfo?.Seats.SeatGroupRef;

        public bool CurrentInstitutionCanSkipPhoneVerification => _currentInstitutionInfo?.General.CanSkipPhoneVerification ?? default;

        public string CurrentSessionId => _occupiedSeatModel?.SessionId;

		public bool IsSeatOccupied =>
            _occupiedSeatModel != null &&
            _occupiedSeatModel.ExtendCount != null &&
            _occupiedSeatModel.SessionDurationMinutes != null &&
            _occupiedSeatModel.SessionDurationMinutes >= TimeLeftToSessionExpiration.TotalMinutes;

        private TimeSpan TimeLeftToSessionExpiration =>
			_occupiedSeatModel == null
				? new TimeSpan()
				: _occupiedSeatModel.SessionExpirationDateUtc.ToClientDateTime()
				  - DateTime.UtcNow.ToClientDateTime();

		public TimeSpan SessionTimeLeft
		{
			get
			{
				var sessionTimeLeft = TimeLeftToSessionExpiration;
				return new TimeSpan(sessionTimeLeft.Hours, sessionTimeLeft.Minutes, sessionTimeLeft.Seconds);
			}
		}

        public bool CanExtendOrReleaseSeat => IsSeatOccupied &&
                                              _occupiedSeatModel.ExtendCount < _occupiedSeatModel.MaxExtendAllowed;

        public bool IsSeatExtended => CurrentSeatGroupStatus == DynamicSeatGroupStatus.Available &&
                                      CanExtendOrReleaseSeat;

        private double SeatRenewInterval =>
	        _occupiedSeatModel?.SessionDurationMinutes == null
		        ? TimeSpan.FromSeconds(_occupiedSeatModel?.SessionDurationInSeconds ?? 0).TotalMilliseconds / 2
		        : TimeSpan.FromMinutes(_occupiedSeatModel?.SessionDurationMinutes ?? 0).TotalMilliseconds / 2;

        private bool DidUserReverseTime =>
            TimeSpan.FromMinutes(_occupiedSeatModel.SessionDurationMinutes.Value) < TimeLeftToSessionExpiration;

        /// <summary>
        /// Resets institution and the seat.
        /// </summary>
		public void Reset()
		{
			CleanupSessionExpirationHandlers();

			_currentInstitutionInfo = null;
			_scoreViewModel = null;
			_wasSessionExpirationWarningShowed = false;

			try
			{
				_userProfileManager.ClearInstitution();
				_userProfileManager.ClearOccupiedSeatSecure();
			}
			catch (Exception exception)
			{
				_log.ErrorException($"{nameof(Reset)} failed", exception);
			}
		}

		public void StartSeatAutoRenew()
		{
			if (_seatRenewTimer == null)
			{
				_seatRenewTimer = new Timer();
			}
			else
			{
				_seatRenewTimer.Stop();
				_seatRenewTimer.Dispose();
				_seatRenewTimer = new Timer();
			}

			_seatRenewTimer.Interval = SeatRenewInterval;
			_seatRenewTimer.Enabled = true;
			_seatRenewTimer.Start();
			_seatRenewTimer.Elapsed += TryRenewSeat;

			_seatRenewTimer.Disposed += (sender, e) =>
			{
				_seatRenewTimer.Elapsed -= TryRenewSeat;
			};
		}

		/// <summary>
		/// Dispose seat timers and stop data synchronisation.
		/// </summary>
		public void StopSeatTimers()
		{
			_idleMessageHandler = _asyncMessenger.Subscribe<AppIdleChangedMessage>(ApplicationVisibilityChanged);
			_semaphoreSlim?.Wait();
			try
			{
				_seatRenewTimer?.Dispose();
				_seatRenewTimer = null;

				_seatRenewCancellationTokenSource?.Cancel();
				_seatRenewCancellationTokenSource = null;

				StopCancelationSupportedTimer();

				StopExtendableSessionTimer();
			}
			finally
			{
				_semaphoreSlim?.Release();
			}
		}

		public void SetSessionTimeLeftObserver(EventHandler eventHandler)
		{
			_timeLeftForSessionExpirationChanged += eventHandler;
		}

		private void CleanupSessionExpirationHandlers()
		{
			_scoreViewModel = null;
			StopTimers();

			_timeLeftForSessionExpirationChanged = null;
			_navigationService.AfterNavigate -= GrabScoreViewerViewModel;
			_navigationService.AfterNavigate -= ShowDialogForSeatLoss;
		}

		private async void TryRenewSeat(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (CurrentSeatGroupStatus != DynamicSeatGroupStatus.Unavailable && _seatRenewCancellationTokenSource == null)
			{
				_seatRenewCancellationTokenSource = new CancellationTokenSource();
				await _semaphoreSlim.WaitAsync(_seatRenewCancellationTokenSource.Token);
				try
				{
					if (IsSeatOccupied)
					{
						await ClaimSeat(CurrentSeatGroupRef, _seatRenewCancellationTokenSource.Token);
					}
				}
				finally
				{
					_seatRenewCancellationTokenSource.Cancel();
					_seatRenewCancellationTokenSource = null;
					// Allow further renews of the seat
					_semaphoreSlim.Release();
				}
			}
		}

		/// <summary>Grabs the score viewer view model and sets up the session expiration warning</summary>
		private void GrabScoreViewerViewModel(object obj, IMvxNavigateEventArgs navigatedEventArgs)
		{
			var viewModel = navigatedEventArgs.ViewModel;

			// Skip if we still received the message after the user already logged out
			if (!(viewModel is FormsScoreViewerViewModel scoreViewerViewModel) || ResetIfPerpetualLogin(viewModel))
			{
				return;
			}

			_scoreViewModel = scoreViewerViewModel;
			SetupSessionExpirationWarning();
			StopCancelationSupportedTimer();

			_leaveCancellationTokenSource = new CancellationTokenSource();

			Task.Run(async () =>
			{
				await ReleaseSeat(CurrentSeatGroupRef, _leaveCancellationTokenSource.Token);

				if (_leaveCancellationTokenSource.IsCancellationRequested)
				{
					return;
				}

				await Task.Run(CleanupSessionExpirationHandlers);
			});
		}

		private void ShowDialogForSeatLoss(object obj, IMvxNavigateEventArgs navigatedEventArgs)
		{
			var viewModel = navigatedEventArgs.ViewModel;
			// Skip if we still received the message after the user already logged out
			if (ResetIfPerpetualLogin(viewModel))
			{
				return;
			}

			_navigationService.AfterNavigate -= ShowDialogForSeatLoss;
			_mainThreadDispatcher.ExecuteOnMainThreadAsync(() => _dialogService.ShowErrorDialog(AppResources.SeatLossTitle, AppResources.SeatLossMessage.Fmt(CurrentSeatGroupRef)));
		}

		#region Idle Message Handlers

		/// <summary>
		/// Sets up the generic session expiration warning
		/// </summary>
		private void SetupSessionExpirationWarning()
		{
			_semaphoreSlim.Wait();
			try
			{
				StopSessionExpirationWarningTimer();
				_sessionExpirationTimer = new Timer
				{
					Interval = SeatRenewInterval,
					Enabled = true,
					AutoReset = false, // Never restart the timer since we will be changing Intervals
				};
				_sessionExpirationTimer.Elapsed += ShowSessionExpirationDialog;
				StopSeatTimers();
				_navigationService.AfterNavigate += ShowDialogForSeatLoss;
			}
			finally
			{
				_semaphoreSlim.Release();
			}
		}

		/// <summary>
		/// Either shows a warning dialog that the session is close to expiration, or automatically extends the user's seat in case the time left for expiration is more than the predefined MinutesBeforeSessionExpirationToWarn
		/// </summary>
		private void ShowSessionExpirationDialog(object sender, System.Timers.ElapsedEventArgs e)
		{
			_semaphoreSlim.Wait();
			try
			{
				if (!(_sessionExpirationTimer is null) && _sessionExpirationTimer.Interval < 1000)
				{
					_sessionExpirationTimer.Elapsed -= ShowSessionExpirationDialog;
				}

				StopSessionExpirationWarningTimer();
			}
			finally
			{
				_semaphoreSlim.Release();
			}

			if (CurrentSeatGroupStatus == DynamicSeatGroupStatus.Unavailable)
			{
				_log.Trace("Won't try to extend/release a seat while we are offline");
				return;
			}

			if (SessionTimeLeft.TotalMinutes <= MinutesBeforeSessionExpirationToWarn &&
			    SessionTimeLeft.TotalMinutes >= 0 && IsSeatOccupied)
			{
				_mainThreadDispatcher.ExecuteOnMainThreadAsync(async () =>
				{
					var shouldExtendSession = await _dialogService.ShowMessageAsync(AppResources.SessionExpirationTitle, AppResources.SessionExtensionMessage);
					if (shouldExtendSession ?? default)
					{
						await ExtendSession();

						_navigationService.AfterNavigate -= ShowDialogForSeatLoss;
						_wasSessionExpirationWarningShowed = default;
						StartSeatAutoRenew();
						SetupSessionExpirationWarning();
					}
					else
					{
						_wasSessionExpirationWarningShowed = true;
					}
				});
			}
			else
			{
				var interval = Math.Min(MaxSessionTimeoutDialogDelay, SeatRenewInterval);

				_semaphoreSlim.Wait();
				try
				{
					// setup a new one so that we don't interfere with extend/release renewals
					_sessionExpirationTimer = new Timer
					{
						Interval = interval,
						Enabled = true,
						AutoReset = false, // Never restart the timer since we will be changing Intervals
					};

					_sessionExpirationTimer.Elapsed += ShowSessionExpirationDialog;
					_log.Trace($"Seat expiration event subscription started for {AppResources.TimeSpanStringFormat.Fmt(TimeSpan.FromMilliseconds(SeatRenewInterval))}");
				}
				finally
				{
					_semaphoreSlim.Release();
				}
			}
		}

		private void ApplicationVisibilityChanged(AppIdleChangedMessage message)
		{
			if (message.IsAppIdle)
			{
				StopSeatTimers();
			}
			else
			{
				StartSeatAutoRenew();
			}
		}

		#endregion

		#region Handlers

		/// <summary>
		/// Logout the user in case it is a perpetual login, returning TRUE is logout was executed
		/// </summary>
		/// <param name="viewModelName">The current view model name loaded.</param>
		private bool ResetIfPerpetualLogin(object viewModelName)
		{
			var viewModelNamesWhichNeedLogin = new List<string>
			{
				nameof(SearchListViewModel),
				nameof(FavouriteComposersViewModel),
				nameof(UserProfileUpdateViewModel),
				nameof(FormsScoreViewerViewModel)
			};

			var userManager = Mvx.IoCProvider.Resolve<IUserManager>();

			if (!viewModelNamesWhichNeedLogin.Contains(viewModelName.GetType().Name) &&
			    !userManager.IsOpenedAsSpectator &&
			    userManager.Identity?.IsPerpetual == true)
			{
				_uiSettingsModifierService.SwitchProfileUISettingValue(default(bool), UISettingType.SeatSecureLoginAutoShareScores);

				ResetUserSettings();
				userManager.Logout();
				_userProfileManager.ClearInstitution();
			}

			return userManager.Identity == null;
		}

		private void ResetUserSettings()
		{
			var preferredInstrumentUiSettingValue = _uiSettingsModifierService.GetUserUISetting(UISettingType.UserPreferredInstrument);
			var autoLogin = _uiSettingsModifierService.GetUserUISetting(UISettingType.AutoLogin);

			_uiSettingsModifierService.ResetSettings();

			_uiSettingsModifierService.ApplyGlobalFeatureSettings();

			_uiSettingsModifierService.UpdateUserUISetting(autoLogin.UserProfileId, UISettingType.AutoLogin, autoLogin.Value);
			_uiSettingsModifierService.UpdateUserUISetting(preferredInstrumentUiSettingValue.UserProfileId, UISettingType.UserPreferredInstrument, preferredInstrumentUiSettingValue.Value);

			_dataStoreFactory
				.GetDataStore<ScorePageStateDataStore>(StoreType.ScorePageState)
				.ResetScorePageSettings();
		}

		/// <summary>
		/// Renews the seat if needed based on the occupied seat time left. 
		/// </summary>
		private async Task ExtendSession()
		{
			var isTokenLocked = await _semaphoreSlim.WaitAsync(MaxSessionTimeoutDialogDelay);
			if (isTokenLocked)
			{
				_sessionExpirationTimer?.Dispose();
				_sessionExpirationTimer = null;
				_seatRenewCancellationTokenSource?.Cancel();
				_seatRenewCancellationTokenSource = null;

				// Don't renew if we've got the message while navigating away
				if (_leaveCancellationTokenSource?.IsCancellationRequested != true)
				{
					// Only renew the seat if needed
					var isClaimedSuccessfully = await ClaimSeat(CurrentSeatGroupRef);
					if (isClaimedSuccessfully == true)
					{
						_isSeatExtendable = true;
						StartCancelationSupportedTimer();
					}
				}
			}
		}

		#endregion

		#region API Client Methods

		/// <summary>
		/// Gets information about the specific seat group reference.
		/// </summary>
		/// <param name="seatGroupRef">The seat group reference.</param>
		/// <exception cref="PlatformInvokeException">Thrown when the Ref could not be found or the network is not accessible.</exception>
		private async Task<SeatGroupWithSeatModel> GetSeatGroupInfo(string seatGroupRef)
		{
			var institutionInfo = default(SeatGroupWithSeatModel);
			var overriddenSettings = default(IDictionary<UISettingType, UISettingValue>);

			try
			{
                overriddenSettings = _dynamicSeatsApi.IsAnonymous
                    ? default
                    : _userProfileManager.GetProfileUiSettings();

				institutionInfo = await _dynamicSeatsApi.Execute(
					api => api.GetSeatGroupInfo(seatGroupRef),

					new HttpInvokeConfig
					{
						Timeout = TimeSpan.FromSeconds(8),
					});
			}
			catch (PlatformInvokeException exception) when (!exception.IsLocal)
			{
				throw;
			}

			if (_userProfileManager.GetInstitution() is null)
			{
				_userProfileManager.SaveInstitution(institutionInfo);
			}
			
			if (overriddenSettings == default)
			{
				return institutionInfo;
			}

			_currentInstitutionInfo = institutionInfo;

			overriddenSettings = HandleSpecialSettings(institutionInfo, overriddenSettings);
			
			// only intersect profile settings with institution provided app settings.
			_uiSettingsModifierService.UpdateUISettingsBulk(overriddenSettings);

			return institutionInfo;
		}

        /// <summary>
        /// Tries to occupy a seat for a specific institution seat group.
        /// </summary>
        /// <param name="seatGroupRef">The seat group reference.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Session model with the offline flag when required</returns>
        /// <exception cref="PlatformInvokeException">Thrown when an invalid response is sent or the network is not accessible.</exception>
        public async Task<SeatOccupationResult> OccupySeat(string seatGroupRef, CancellationToken token)
		{
			DynamicSeatModel occupiedSeat = null;

			// Because Polly is not providing any way to stop retrying the RetryPolicy while yielding to the real exception we are passing the exception around
			var lastPlatformInvokeException = default(PlatformInvokeException);
			var retryPolicy = Helpers.GetWaitAndRetryPolicy(ex =>
				ex is PlatformInvokeException pe &&
				pe.IsLocal &&
				pe.Type != PlatformInvokeException.ErrorType.SeatOccupied,
                (ex, ts, cn, ct) => lastPlatformInvokeException = ex as PlatformInvokeException);

			var claimSeatResult = default(DynamicSeatClaimResult);
            var seatGroupInstitution = await GetSeatGroupInfo(seatGroupRef);

			try
			{
				var sessionInfo = await retryPolicy.ExecuteAsync(
					async () => await ClaimSeatInternal(seatGroupRef, token, seatGroupInstitution));

				if (sessionInfo != default && sessionInfo.DisplayRecentUserBoardOnSpeedyCue)
				{
					await Task.Run(async () => await PrepopulateRecentScoresArchive());
				}

				return new SeatOccupationResult(sessionInfo, claimSeatResult?.GetExceptionIfFailed());
			}
			catch (PlatformInvokeException ex) when (ex.IsLocal)
			{
				_log.ErrorException($"{nameof(OccupySeat)} platform invoke failure ", ex);

				if (ex.Type == PlatformInvokeException.ErrorType.Unauthorized)
				{
					_log.Error($"{nameof(PlatformInvokeException.ErrorType.Unauthorized)} while {nameof(OccupySeat)}.");
					return new SeatOccupationResult(default(DynamicSeatModel), claimSeatResult?.GetExceptionIfFailed());
				}

				if (occupiedSeat == default(DynamicSeatModel) ||
				    ex.Type == PlatformInvokeException.ErrorType.TransientFailure)
				{
					occupiedSeat = new DynamicSeatModel(seatGroupInstitution);
					occupiedSeat.Offline(ex.Message);
				}

				return new SeatOccupationResult(occupiedSeat, claimSeatResult?.GetExceptionIfFailed());
			}
        }

        /// <summary>
        /// Might retry the TryClaimSeat multiple times. Expected behavior required from here:
        /// - stop seat claim if claim was unsuccessful because we are trying to claim occupied seat
        /// - retry seat claim if there was no internet connection, no matter how many exceptions this service will throw regarding network endpoints availability
        /// </summary>
        /// <param name="seatGroupRef">The seat group reference.</param>
        /// <param name="token">The cancellation token.</param>
        /// <param name="seatGroupInstitution">The institution the seat group belongs to.</param>
        private async Task<DynamicSeatModel> ClaimSeatInternal(string seatGroupRef, CancellationToken token, SeatGroupWithSeatModel seatGroupInstitution)
		{
			var occupyingSeatResult = await TryClaimSeat(seatGroupRef, token);
			if (token.IsCancellationRequested)
			{
				_log.Error("Failed to occupy seat. OperationCancelled");
				return default;
			}

			var sessionInfo = occupyingSeatResult.sessionInfo;
			if (sessionInfo == default)
			{
				if (occupyingSeatResult.claimResult == DynamicSeatClaimStatusEnum.AlreadyOccupied)
				{
                    return occupyingSeatResult.occupiedSeat ?? default(DynamicSeatModel);
				}

                return default;
			}

            _isSeatExtendable = sessionInfo.SessionDurationMinutes != null;
			_occupiedSeatModel = sessionInfo;
			_occupiedSeatModel.LastRenewed = DateTime.UtcNow;
			_occupiedSeatModel.Institution = seatGroupInstitution;

            _userProfileManager.SaveOccupiedSeatSecure(occupyingSeatResult.sessionInfo);
			SetupSessionExpirationWarning();
			return occupyingSeatResult.sessionInfo;
		}

		private async Task<(DynamicSeatModel sessionInfo, DynamicSeatClaimStatusEnum? claimResult, DynamicSeatModel occupiedSeat)>
            TryClaimSeat(string seatGroupRef, CancellationToken token)
		{
			var claimResult = default(DynamicSeatClaimStatusEnum?);
			var claimSeatResult = default(DynamicSeatClaimResult);
            var occupiedSeatResult = default(DynamicSeatModel);

			var occupiedSeat = new DynamicSeatModel();
			DynamicSeatModel claimResponse = null;
			try
			{
				claimResponse = await _dynamicSeatsApi.Execute(api => api.ClaimSeat(seatGroupRef));
			}
			catch (PlatformInvokeException exception) when (!exception.IsLocal
			                                                && exception.Type == PlatformInvokeException.ErrorType.SeatOccupied
			                                                && !String.IsNullOrWhiteSpace(exception.Content))
			{
				claimSeatResult = JsonConvert.DeserializeObject<DynamicSeatClaimResult>(exception.Content);

				claimResult = claimSeatResult.Status;
				occupiedSeatResult = claimSeatResult.Seat;

				if (token.IsCancellationRequested)
				{
					_log.Error("Failed to occupy seat. OperationCancelled");
					return (claimResponse, claimResult, occupiedSeat);
				}

				_log.Debug($"You are trying to occupy someone else's seat for {seatGroupRef}, returning seat's session info");
				return (claimResponse, claimResult, occupiedSeatResult);
			}

			if (token.IsCancellationRequested)
			{
				_log.Error("Failed to occupy seat. OperationCancelled");
				return (claimResponse, claimResult, occupiedSeat);
			}

			return (claimResponse, claimResult, occupiedSeat);
		}

		/// <summary>
		/// Claims the currently occupied seat again. It doesn't claim anything if no seat is occupied.
		/// </summary>
		/// <param name="seatGroupRef">The seat group reference.</param>
		/// <param name="token">The cancellation token.</param>
		/// <returns>Was the seat claimed for the specific seat reference</returns>
		private async Task<bool?> ClaimSeat(string seatGroupRef, CancellationToken token = default)
		{
			var platformApi = default(IDynamicSeatsApi);

			try
			{
				platformApi = _dynamicSeatsApi.Invoke();
			}
			catch (PlatformInvokeException ex) when (ex.IsLocal)
			{
				if (ex.Type == PlatformInvokeException.ErrorType.Unauthorized)
				{
					_log.Error($"{nameof(PlatformInvokeException.ErrorType.Unauthorized)} while {nameof(OccupySeat)}.");
					return null;
				}

				throw;
			}

			try
			{
				if (_occupiedSeatModel == default)
				{
					return false;
				}

				await Task.Run(async () => await platformApi.ClaimSeat(seatGroupRef));
				if (token.IsCancellationRequested)
				{
					_log.Error("Failed to occupy seat. OperationCancelled");
					return default(bool?);
				}

				_occupiedSeatModel.LastRenewed = DateTime.UtcNow;
				await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
				{
					_mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, true));
				});
				return true;
			}
			catch (PlatformInvokeException exception) when (!exception.IsLocal && exception.Type == PlatformInvokeException.ErrorType.SeatOccupied)
			{
				_log.Error("The seat is occupied by someone else", exception);
				_mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, false));
				return default(bool?);
			}
			catch (PlatformInvokeException exception) when (exception.IsLocal)
			{
				_log.Error("SERVER RESPONSE ERROR OCCURED", exception);
				_mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, false));
				return default(bool?);
			}
		}

		/// <summary>
		/// Releases the occupied seat, if any
		/// </summary>
		/// <exception cref="PlatformInvokeException">Thrown when an invalid response is sent or the network is not accessible.</exception>
		private async Task ReleaseSeat(string seatGroupRef, CancellationToken token)
		{
			if (_occupiedSeatModel is null)
			{
				_log.Trace($"You are trying to release an empty seat for {seatGroupRef}");
				return;
			}

			try
			{
				await _dynamicSeatsApi.Invoke().ReleaseSeat(seatGroupRef);
				if (token.IsCancellationRequested)
				{
					_log.Error("Failed to occupy seat. OperationCancelled");
					return;
				}

				_userProfileManager.ClearOccupiedSeatSecure();
				_occupiedSeatModel = default(DynamicSeatModel);

				await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
				{
					_mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, false));
				});
			}
			catch (PlatformInvokeException exception) when (!exception.IsLocal)
			{
				_log.Error("The seat is occupied by someone else", exception);
				throw;
			}
			catch (PlatformInvokeException exception) when (exception.IsLocal)
			{
				_log.Error("SERVER RESPONSE ERROR OCCURED", exception);
				throw;
			}
		}
        #endregion
        
        #region ScoreViewer spectator handling

        /// <summary>
        /// Filters only a relevant settings. Only the one related to the app features.
        /// </summary>
        private IDictionary<UISettingType, UISettingValue> HandleSpecialSettings(SeatGroupWithSeatModel institution, IDictionary<UISettingType, UISettingValue> settings)
        {
	        // filter isolated app settings on get call
            settings = settings.Where(s => _uiSettingsModifierService.FeatureSettings.GetitionaryValues()
                                                              .SelectMany(f => f.Keys)
                                                              .Contains(s.Key))
                               .ToDictionary(s => s.Key, s => s.Value);

            var featureSettingStates = institution?.General?.FeatureSettingStates? // institutional feature settings override or mix local in case of preferences exist
                                       .SelectMany(f => _uiSettingsModifierService.MapFeatureSettingState(f))
                                       .ToDictionary(i => i.type, i => i.value)
                                       .SanitizeInvalidSettings()
                                       .Where(s => IsOverridden(s))
                                       .ToList();

            if (featureSettingStates == default)
            {
                return settings;
            }

            _uiSettingsModifierService.UpdateAutoShareSetting(ref featureSettingStates);
            featureSettingStates.ForEach(s => settings[s.Key] = s.Value);
            return settings;

            bool IsOverridden(KeyValuePair<UISettingType, UISettingValue> s)
            {
                return settings.Keys.Contains(s.Key);
            }
        }

        /// <summary>
        /// Retries 3 times each for 1-2-3 minutes.
        /// Re-download the last 8 scores, based on the current time and what is stored locally in the KdaDb.
        /// </summary>
        private async Task PrepopulateRecentScoresArchive()
        {
            try
            {
                var taskCompletionSource = new TaskCompletionSource<bool>();
                await ExecutePolicyAsync();
                
                try
                {
                    var retryPolicy = _dynamicSeatsApi.Policy.WaitAndRetryAsync(new[]
                    {
                        TimeSpan.FromMinutes(60 / 60),
                        TimeSpan.FromMinutes(120 / 60),
                        TimeSpan.FromMinutes(180 / 60),
                    }, (exception, timeSpan) => { taskCompletionSource.TrySetResult(true); });

                    await retryPolicy.ExecuteAsync(DownloadScoresIfNeeded);
                }
                catch (OutOfSeatsException)
                {
                    _log.Error($"{nameof(OutOfSeatsException)} detected while downloading last 8 original scores for seat");
                    taskCompletionSource.TrySetResult(true);
                }
                catch (DynamicSeatNotFoundException)
                {
                    _log.Error($"Seat invalidation detected");
                }

                taskCompletionSource.TrySetResult(true);
                await taskCompletionSource.Task;
            }
            catch (Exception e)
            {
                _log.Error(e.Message, e);
            }
        }

        private async Task ExecutePolicyAsync()
        {
            try
            {
                var lastPlatformInvokeException = default(PlatformInvokeException);

                var retryPolicy = Helpers.GetWaitAndRetryPolicy(
                    ex => ex is PlatformInvokeException pe
                          && pe.IsLocal
                          && pe.Type != PlatformInvokeException.ErrorType.SeatOccupied, 
                    (ex, ts, cn, ct) => lastPlatformInvokeException = ex as PlatformInvokeException);

                _log.Error("DownloadScoresContent failed to verify seat occupation");
                await retryPolicy.ExecuteAsync(EnsurePolicyAsync);
            }
            catch (Exception e)
            {
                _log.Error(e.Message, e);
            }

            async Task EnsurePolicyAsync()
            {
                await _semaphoreSlim.WaitAsync();
                try
                {
                    var claimSeatResult = await _dynamicSeatsApi.Execute(api => api.VerifySeat(CurrentSeatGroupRef));

                    if (claimSeatResult?.Status != DynamicSeatClaimStatusEnum.Claimed)
                    {
                        _log.Error("GetScoresMetadata verification re-run with failed result");
                        throw new DynamicSeatNotFoundException();
                    }
                }
                finally
                {
                    _semaphoreSlim.Release();
                }
            }
        }

        private async Task DownloadScoresIfNeeded()
        {
            var courseApi = _dynamicSeatsApi.Invoke();
            
            var localFavorites = _dataStoreFactory
                .GetDataStore<ScoreViewerDataStore>(StoreType.ScoreViewer)
                .RecentArchive
                .Select(DownloadStatus.Create(ScoreCatalogueItemDownloadState.InStore))
                .ToList();

            int toDownload;
            if (
                DateTime.UtcNow.ToClientDateTime()
                <= _occupiedSeatModel.SessionStartDate.Subtract(TimeSpan.FromMinutes(PermissableErrorInMinutes))
                    .ToClientDateTime()
                || DateTime.UtcNow.ToClientDateTime()
                >= _occupiedSeatModel
                    .SessionExpirationDateUtc
                    .Subtract(TimeSpan.FromMinutes(PermissableErrorInMinutes))
                    .ToClientDateTime()
            )
            {
                _log.Error(
                    $"Persisted seat is expired/mistimed upon query for conversion from session date {_occupiedSeatModel.SessionExpirationDateUtc}, local value {_occupiedSeatModel.SessionExpirationDateUtc.ToClientDateTime()}");
                OccupySeatTimeSyncError();
                return;
            }

            // Get the difference of the current seat, and the max cached seats
            toDownload = _occupiedSeatModel.MaxSeatedScoreViewerSessions - localFavorites.Count;
            // If we are over the max (very rare since we passed max to the locals in the ui), then grab the first X items based on max allowed
            localFavorites = localFavorites.Take(_occupiedSeatModel.MaxSeatedScoreViewerSessions).ToList();

            _log.Error($"Downloading {toDownload} recently-played scores (seat maximum {_occupiedSeatModel.MaxSeatedScoreViewerSessions})");
            if (toDownload > 0)
            {
                var lastScores = await courseApi.GetSeatGroupRecentScores(CurrentSeatGroupRef);
                if (lastScores == null)
                {
                    _log.Error("Recent scores list came out empty. Will try later or won't have any score to roll for.");
                    return;
                }

                // The recent-scores endpoint already returns items in descending modified order, but in case that changes...
                var scoresToDownload = lastScores
                    .OrderByDescending(course => new[] { course.SessionStartDate, course.PublishDate, course.LastModifiedDateUtc }.Max())
                    .Where(course => CurrentSeatGroupRef.Contains(course.Institution.InstitutionRef))
                    .ToList();

                var sessionCourseIds = new List<string>();

                foreach (var course in scoresToDownload)
                {
                    if (course.SessionDurationMinutes == null)
                    {
                        if (course.SessionDurationInSeconds == null)
                        {
                            course.SessionDurationInSeconds = _occupiedSeatModel.SessionDurationInSeconds;
                            course.SessionStartDate = _occupiedSeatModel.CreatedOn.DateTime;
                            course.PublishDate = _occupiedSeatModel.CreatedOn.DateTime;
                        }
                    }
                    else
                    {
                        _log.Error(
                            $"Received date from API service: {course.SessionStartDate}, local value {course.SessionStartDate.ToClientDateTime()}");
                        course.SessionStartDate = course.SessionStartDate.ToClientDateTime();
                    }

                    var alreadyDownloaded = localFavorites.Any(origin => origin.Item.CourseId == course.CourseId);
                    // Courses from older sessions are skipped
                    var isOldCourse = !alreadyDownloaded && course.SessionDurationMinutes != _occupiedSeatModel.SessionDurationMinutes;
                    // Checking and adding the course instrument as well with the course id.
                    alreadyDownloaded = localFavorites.Any(origin => origin.Item.CourseId == course.CourseId 
                                                                                && origin.Item.InstrumentId == course.InstrumentId);
                    
                    if (alreadyDownloaded)
                    {
                        continue;
                    }

                    if (isOldCourse)
                    {
                        continue;
                    }

                    var datastore = _dataStoreFactory.GetDataStore<ScoreViewerDataStore>(StoreType.ScoreViewer);
                    var refreshedCourse = await courseApi.GetSeatGroupCourseLastModified(CurrentSeatGroupRef, course.CourseId, course.InstrumentId);
                    if (refreshedCourse != null)
                    {
                        await datastore.RecentArchive.DownloadsQueue.AddAsync(refreshedCourse);
                    }

                    _log.Error("Sending a request for a scores metadata.");
                    sessionCourseIds.Add(course.CourseId);

                    if (sessionCourseIds.Count == toDownload)
                    {
                        _log.Error($"all {sessionCourseIds.Count} of scoresToDownload elements have been mapped. Readings sleep.");
                        break;
                    }
                }

                if (sessionCourseIds.Count > 0)
                {
                    _log.Error("Sending a request for RECENT scores metadata validation.");
                    await _dataStoreFactory.GetDataStore<ScoreViewerDataStore>(StoreType.ScoreViewer).StoreUserCourses(_occupiedSeatModel.SessionDurationMinutes, sessionCourseIds);
                }
            }
        }

        /// <summary> Sets the occupied seat secure and stores scores. </summary>
        /// <param name="sessionInfo"> Information about the session. </param>
        /// <typeparam name="T">The type of the sessionInfo.</typeparam>
        public async Task SetOccupiedSeatSecure<T>(T sessionInfo)
        {
            // Set the profile as a seating profile (by default it's created with Registered_User)
            var userManager = Mvx.IoCProvider.Resolve<IUserManager>();
            var userProfile = userManager.Profile;
            userProfile.Type = ProfileType.Seating;

            // Set the seat, and persist the session info in local encrypted persistence
            DynamicSeatModel seatGroupWithSeatModel;
            if (sessionInfo is DynamicSeatModel)
            {
                seatGroupWithSeatModel = sessionInfo as DynamicSeatModel;
            }
            else
            {
                seatGroupWithSeatModel = JsonConvert.DeserializeObject<DynamicSeatModel>(sessionInfo.ToString());

            }
            if (seatGroupWithSeatModel.Institution == null)
            {
                var institution = await GetSeatGroupInfo(CurrentSeatGroupRef ?? _currentInstitutionInfo.Seats.SeatGroupRef);
                seatGroupWithSeatModel.Institution = institution;
            }

            _occupiedSeatModel = seatGroupWithSeatModel;
            _userProfileManager.SaveOccupiedSeatSecure(seatGroupWithSeatModel);

            StopTimers();
            SetupSessionExpirationWarning();

            StartSeatAutoRenew();
            SetupSessionExtensionTimer();

            // Only prepopulate the recent scores while online
            if (!_occupiedSeatModel.IsOffline)
            {
                await PrepopulateRecentScoresArchive();
            }

            var datastore = _dataStoreFactory.GetDataStore<BadgeStore>(StoreType.Badge);
            await datastore.RefreshDisplayAll();

            _mvxMessenger.Publish(new PreventScreenshotsChangedMessage(this, _scoreViewModel != null));
        }

        #endregion

        #region Wellevia Error Code Handlers

        /// <summary>
        /// Responds to when the App and the server are out of sync with time (Error code 9600)
        /// </summary>
        private void OccupySeatTimeSyncError()
        {
            _log.Error("Ultra-rare time sync error");
        }

        #endregion

        #region Extendable session mixin methods

        /// <summary>
        /// Stops the extendable session timer.
        /// </summary>
        private void StopExtendableSessionTimer()
        {
            _semaphoreSlim?.Wait();

            try
            {
                _extendableSessionTimer?.Stop();
                _extendableSessionTimer?.Dispose();
                _extendableSessionTimer = null;
            }
            finally
            {
                _semaphoreSlim?.Release();
            }
        }

        /// <summary>
        /// Sets up the extendable seat auto release timer.
        /// This timer will drop the seat if user is not interacting with Wellevia for SeatRenewInterval.
        /// </summary>
        private void SetupSessionExtensionTimer()
        {
            if (!IsSeatOccupied && !IsSeatExtended)
            {
                _log.Trace($"Aborting {nameof(SetupSessionExtensionTimer)} on inactive seat state");
                return;
            }
            
            _log.Trace($"Seat {nameof(SetupSessionExtensionTimer)}");
            if (_extendableSessionTimer == null)
            {
                _extendableSessionTimer = new Timer();
            }
            else
            {
                _extendableSessionTimer.Stop();
            }

            // new interval for the cancelable timer
            _extendableSessionTimer.Stop();
            _extendableSessionTimer.Interval = SeatRenewInterval;

            _semaphoreSlim.Wait();
            try
            {
                // Reset push interaction end event
                var interaction = Mvx.IoCProvider.Resolve<IInteractionWatcherService>();
                interaction.StopWatching(InteractionWatcherModelType.Push);

                // Update seat release flags
                _isSeatExtendable &= _occupiedSeatModel.IsExtendable ?? true;
                _extendableSessionTimer.Enabled = _isSeatExtendable;

                _extendableSessionTimer.Start();
                _extendableSessionTimer.Elapsed += ScoreViewerOnRelease;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        private void ScoreViewerOnRelease(object sender, System.Timers.ElapsedEventArgs e)
        {
            _ = OnRelease();
        }

        /// <summary>
        /// Stops the cancellation supported timer.
        /// </summary>
        private void StopCancelationSupportedTimer()
        {
            _semaphoreSlim.Wait();
            try
            {
                _extendableSessionTimer?.Stop();
                _extendableSessionTimer = null;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Updates the seat release status and starts the timer.
        /// </summary>
        private void StartCancelationSupportedTimer()
        {
            // Ensure seat keeps auto-renewing while viewing a page
            StartSeatAutoRenew();

            _semaphoreSlim.Wait();
            try
            {
                if (_extendableSessionTimer == null)
                {
                    return;
                }

                _extendableSessionTimer.Enabled = true;
                _extendableSessionTimer.Start();
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        private void StopTimers()
        {
            StopSeatTimers();
            StopExtendableSessionTimer();
            StopSessionExpirationWarningTimer();
        }

        /// <summary>
        /// Stops the session expiration warning timer.
        /// </summary>
        private void StopSessionExpirationWarningTimer()
        {
            _semaphoreSlim.Wait();
            try
            {
                _sessionExpirationTimer?.Stop();
                _sessionExpirationTimer = null;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        #endregion

        #region Score page cancelling

        /// <summary>
        /// Called when the user leaves the score page.
        /// Which releases the seat if allowed.
        /// </summary>
        /// <returns>True if the score page can be closed.</returns>
        public async Task<bool> OnRelease()
        {
            if (!IsSeatOccupied || !IsSeatExtended)
            {
                StopTimers();
                return true;
            }

            var task = new TaskCompletionSource<bool>();

            await _semaphoreSlim.WaitAsync();
            try
            {
                await ReleaseSeat(CurrentSeatGroupRef, default);
                task.SetResult(true);
            }
            finally
            {
                _semaphoreSlim.Release();
            }

            return await task.Task;
        }
        #endregion
    }
}
