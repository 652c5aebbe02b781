/*
 * Keeps the user's dynamic seat: it asks the server for the user's seat group, claims a seat in
 * it, renews the claim on a repeating timer, extends or releases it on request, and reports
 * changes through SeatOccupiedChangedMessage. The group and the held seat live in
 * _currentInstitutionInfo and _occupiedSeatModel, and each change is persisted through the user
 * profile manager. A seat counts as held only while its session expiry lies ahead. Three
 * System.Timers timers drive the background work, all guarded by _timerLock: one renews the claim,
 * one polls the coming expiry to warn the user, and one releases an extended seat. A one-slot
 * semaphore lets only one renewal, extension or release talk to the server at a time, and seat
 * calls run only while the status is InsideGroup, which TryInviteToGroup sets.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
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
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Resources;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Utils;
using Polly;
using Timer = System.Timers.Timer;
using Polly.Retry;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Newtonsoft.Json.Serialization;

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

		/// <summary>
		/// Token of the idle subscription made in the constructor; the MvvmCross messenger holds
		/// subscribers weakly by default, so keeping the token here keeps the subscription alive.
		/// </summary>
		private MvxSubscriptionToken _idleMessageHandler;
		private Action _terminateMessageUnsubscribe;
		/// <summary>
		/// A warning dialog is offered once the session has this many minutes or fewer left; see
		/// ShowSessionExpirationDialog.
		/// </summary>
		private const int MinutesBeforeSessionExpirationToWarn = 5;
		private SeatGroupInfoModel _currentInstitutionInfo;
		private FormsScoreViewerViewModel _scoreViewModel;
		private Timer _seatRenewTimer;
		private Timer _sessionExpirationTimer;
		private Timer _extendableSessionTimer;
		/// <summary>
		/// The seat the server last granted or renewed, or null when none is stored;
		/// IsSeatOccupied, the session id sent with every call and the seat loss dialog all read
		/// it.
		/// </summary>
		private DynamicSeatModel _occupiedSeatModel;
		/// <summary>
		/// Set while a timer-driven renewal runs; while it is non-null further ticks skip, and
		/// cancelling it lets a renewal still waiting for the semaphore give up.
		/// </summary>
		private CancellationTokenSource _seatRenewCancellationTokenSource;
		/// <summary>
		/// Cancelled by LeaveScore so the background release started in GrabScoreViewerViewModel
		/// does not go on to clean up, and checked by ExtendSession to skip extending while
		/// leaving.
		/// </summary>
		private CancellationTokenSource _leaveCancellationTokenSource;
		/// <summary>
		/// True once the expiry warning was shown for the current session, so polling never shows
		/// it twice; an accepted extension and Reset clear it.
		/// </summary>
		private bool _wasSessionExpirationWarningShowed;
		/// <summary>
		/// One slot: renewal, extension and OnRelease each take it, so no two of them send seat
		/// calls at once.
		/// </summary>
		private SemaphoreSlim _semaphoreSlim;
		/// <summary>
		/// The answer to the last seat claim, so a claim that got no seat can be told from one that failed.
		/// </summary>
		private DynamicSeatClaimResult? _lastClaimResult;
		/// <summary>
		/// Guards the timers; a lock, so the timer helpers may call each other while holding it.
		/// </summary>
		private readonly object _timerLock = new object();
		/// <summary>
		/// Renew interval in milliseconds used when no positive renew time is known.
		/// </summary>
		private const int SystemTimerDefaultIntervalMilliseconds = 100;
		private bool _isSeatExtendable;
		/// <summary>
		/// Upper bound, in milliseconds, on the expiry polling period and on how long ExtendSession
		/// waits for the semaphore.
		/// </summary>
		private const int MaxSessionTimeoutDialogDelay = 5000;
		private const int PermissableErrorInMinutes = 5;

		/// <summary>
		/// Observers of the remaining session time; raised on every expiry poll and after a granted
		/// extension, and emptied by CleanupSessionExpirationHandlers.
		/// </summary>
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
			_semaphoreSlim = new SemaphoreSlim(1, 1);
			// Idle messages stop the renew and extension timers, and waking up restarts renewal;
			// the token is kept for the life of the service.
			_idleMessageHandler = _mvxMessenger.Subscribe<AppIdleChangedMessage>(ApplicationVisibilityChanged);
		}

		/// <summary>
		/// The current seat group status which indicates if it is closed or available
		/// </summary>
		public DynamicSeatGroupStatus CurrentSeatGroupStatus { get; private set; }

        public string CurrentInstitutionName => _currentInstitutionInfo?.ChannelName;

        public string CurrentSeatGroupRef => _currentInstitutionInfo?.SeatGroupRef;

        /// <summary>
        /// False when no group is known.
        /// </summary>
        public bool CurrentInstitutionCanSkipPhoneVerification => _currentInstitutionInfo?.SkipPhoneVerification ?? default;

        public string CurrentSessionId => _occupiedSeatModel?.SessionId;

		/// <summary>
		/// Held means granted by the server with a seat code and not yet expired, so an expired
		/// session reads as not held even while its model is still stored.
		/// </summary>
		public bool IsSeatOccupied =>
            _occupiedSeatModel != null &&
            _occupiedSeatModel.SeatCode != null &&
            _occupiedSeatModel.ResultCode == DynamicSeatClaimResult.SeatIsAvailable &&
            TimeLeftToSessionExpiration > TimeSpan.Zero;

        /// <summary>
        /// Zero when no seat is stored, negative once the expiry has passed; the expiry is
        /// converted to UTC first so a local time compares correctly with the UTC clock.
        /// </summary>
        private TimeSpan TimeLeftToSessionExpiration =>
			_occupiedSeatModel == null
				? new TimeSpan()
				: _occupiedSeatModel.SessionExpiryTime.ToUniversalTime()
				  - DateTime.UtcNow;

		public TimeSpan SessionTimeLeft
		{
			get
			{
				// Drops days and fractions of a second: 1 day 2 h 3 min 4.7 s left gives 02:03:04,
				// and 30.5 s past expiry gives -00:00:30.
				var sessionTimeLeft = TimeLeftToSessionExpiration;
				return new TimeSpan(sessionTimeLeft.Hours, sessionTimeLeft.Minutes, sessionTimeLeft.Seconds);
			}
		}

        /// <summary>
        /// Only a held seat that is not yet extended can be extended or released through
        /// TryExtendSeat and TryReleaseSeat.
        /// </summary>
        public bool CanExtendOrReleaseSeat => IsSeatOccupied &&
                                              !_occupiedSeatModel.IsSessionExtended;

        /// <summary>
        /// Extended means inside the group, held, and marked extended by the server; OnRelease and
        /// the extension timer release only such seats.
        /// </summary>
        public bool IsSeatExtended => CurrentSeatGroupStatus == DynamicSeatGroupStatus.InsideGroup &&
                                      IsSeatOccupied && _occupiedSeatModel.IsSessionExtended;

        /// <summary>
        /// Half the group's renew time, so the claim is renewed twice per period: a renew time of
        /// 10 min gives 300000 ms. With no group, or a renew time of zero or less, 100 ms is used.
        /// </summary>
        private double SeatRenewInterval =>
	        _currentInstitutionInfo == null || _currentInstitutionInfo.RenewTime <= TimeSpan.Zero
		        ? SystemTimerDefaultIntervalMilliseconds
		        : _currentInstitutionInfo.RenewTime.TotalMilliseconds / 2;

        private bool DidUserReverseTime =>
            _occupiedSeatModel.SessionMaxTimeExpiration.ToUniversalTime() - DateTime.UtcNow < TimeLeftToSessionExpiration;

        /// <summary>
        /// Resets institution and the seat.
        /// </summary>
		public void Reset()
		{
			// Stops every timer and drops observers and navigation handlers before the state they
			// read is cleared.
			CleanupSessionExpirationHandlers();

			_currentInstitutionInfo = null;
			_scoreViewModel = null;
			_wasSessionExpirationWarningShowed = false;

			try
			{
				_occupiedSeatModel = null;
				CurrentSeatGroupStatus = DynamicSeatGroupStatus.OutsideGroup;
				// Persists the empty session too, so the stored profile matches the cleared state.
				_userProfileManager.UpdateExtendableDynamicSession(null);
			}
			catch (Exception exception)
			{
				_log.ErrorException($"{nameof(Reset)} failed", exception);
			}
		}

		public void StartSeatAutoRenew()
		{
			// Any previous renew timer is stopped and disposed, so only one renew timer ticks at a
			// time.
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

			// AutoReset keeps its default, so the timer fires repeatedly at the interval computed
			// here; a changed renew time takes effect only on the next call.
			_seatRenewTimer.Interval = SeatRenewInterval;
			_seatRenewTimer.Enabled = true;
			_seatRenewTimer.Start();
			_seatRenewTimer.Elapsed += TryRenewSeat;

			// Disposal unhooks TryRenewSeat, since StopSeatTimers disposes this timer rather than
			// only stopping it.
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
			// The helpers called inside take _timerLock again, which Monitor allows on the same
			// thread.
			Monitor.Enter(_timerLock);
			try
			{
				_seatRenewTimer?.Dispose();
				_seatRenewTimer = null;

				// Cancelling lets a renewal still waiting for the semaphore give up, and clearing
				// the field lets the next tick start a new one.
				_seatRenewCancellationTokenSource?.Cancel();
				_seatRenewCancellationTokenSource = null;

				StopCancelationSupportedTimer();

				StopExtendableSessionTimer();
			}
			finally
			{
				Monitor.Exit(_timerLock);
			}
		}

		/// <summary>
		/// Observers accumulate until CleanupSessionExpirationHandlers drops them all.
		/// </summary>
		public void SetSessionTimeLeftObserver(EventHandler eventHandler)
		{
			_timeLeftForSessionExpirationChanged += eventHandler;
		}

		private void CleanupSessionExpirationHandlers()
		{
			_scoreViewModel = null;
			StopTimers();

			// Assigning null removes every observer added through SetSessionTimeLeftObserver at
			// once.
			_timeLeftForSessionExpirationChanged = null;
			// Removing a handler that was never added does nothing, so both removals are always
			// allowed.
			_navigationService.AfterNavigate -= GrabScoreViewerViewModel;
			_navigationService.AfterNavigate -= ShowDialogForSeatLoss;
		}

		/// <summary>
		/// Timer callback on a thread-pool thread; being async void, its awaits are not observed by
		/// the timer.
		/// </summary>
		private async void TryRenewSeat(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Skips the tick outside the group and while another renewal still holds the token
			// field, so slow server answers do not pile up.
			if (CurrentSeatGroupStatus == DynamicSeatGroupStatus.InsideGroup && _seatRenewCancellationTokenSource == null)
			{
				// The renewal keeps its own token: stopping the timers cancels it and clears the field meanwhile.
				var renewal = _seatRenewCancellationTokenSource = new CancellationTokenSource();
				try
				{
					// Waits behind an extension or release; when StopSeatTimers or ExtendSession
					// cancels the token, the wait ends without taking the slot, so nothing is
					// released.
					await _semaphoreSlim.WaitAsync(renewal.Token);
				}
				catch (OperationCanceledException)
				{
					return;
				}
				try
				{
					// A seat that has expired or been dropped is not claimed again here.
					if (IsSeatOccupied)
					{
						await ClaimSeat(CurrentSeatGroupRef, renewal.Token);
					}
				}
				finally
				{
					// Whatever the claim returned or threw, the token field is cleared and the
					// slot released, so the next tick can renew.
					_seatRenewCancellationTokenSource?.Cancel();
					_seatRenewCancellationTokenSource = null;
					// Allow further renews of the seat
					_semaphoreSlim.Release();
				}
			}
		}

		/// <summary>Grabs the score viewer view model and sets up the session expiration warning</summary>
		private void GrabScoreViewerViewModel(object sender, IMvxNavigateEventArgs navigatedEventArgs)
		{
			var viewModel = navigatedEventArgs.ViewModel;

			// Skip if we still received the message after the user already logged out
			if (!(viewModel is FormsScoreViewerViewModel scoreViewerViewModel))
			{
				return;
			}

			// Keeps the view model, restarts expiry polling and stops the extension timer before
			// the background release begins.
			_scoreViewModel = scoreViewerViewModel;
			SetupSessionExpirationWarning();
			StopCancelationSupportedTimer();

			// A new token per navigation; LeaveScore cancels it so the cleanup below is skipped.
			_leaveCancellationTokenSource = new CancellationTokenSource();

			Task.Run(async () =>
			{
				// The field is read again after the release, so the check sees whichever token is
				// current by then.
				await ReleaseSeat(CurrentSeatGroupRef, _leaveCancellationTokenSource.Token);

				if (_leaveCancellationTokenSource.IsCancellationRequested)
				{
					return;
				}

				// Once the seat is given back, cleanup stops all timers and drops the handlers.
				await Task.Run(CleanupSessionExpirationHandlers);
			});
		}

		/// <summary>
		/// Runs after each navigation while subscribed: a stored seat that no longer counts as held
		/// has expired or been refused, and the user is told once.
		/// </summary>
		private void ShowDialogForSeatLoss(object sender, IMvxNavigateEventArgs navigatedEventArgs)
		{
			// Skip if we still received the message after the seat was given up
			if (_occupiedSeatModel == null || IsSeatOccupied)
			{
				return;
			}

			// Unsubscribes before showing, so only one dialog appears until
			// SetupSessionExpirationWarning subscribes it again.
			_navigationService.AfterNavigate -= ShowDialogForSeatLoss;
			// Shown on the main thread and not awaited.
			_mainThreadDispatcher.ExecuteOnMainThreadAsync(() => _dialogService.ShowAsync(AppResource.DynamicSeats_SeatIsNotAvailable, AppResource.DynamicSeats_YourSessionExpired, AppResource.Ok));
		}

		#region Idle Message Handlers

		/// <summary>
		/// Sets up the generic session expiration warning
		/// </summary>
		private void SetupSessionExpirationWarning()
		{
			Monitor.Enter(_timerLock);
			try
			{
				// Replaces any pending poll, so claiming, taking over and extending never leave
				// two polls running.
				StopSessionExpirationWarningTimer();
				// The first poll fires after SeatRenewInterval, only once;
				// ShowSessionExpirationDialog schedules each later poll.
				_sessionExpirationTimer = new Timer
				{
					Interval = SeatRenewInterval,
					Enabled = true,
					AutoReset = false, // Never restart the timer since we will be changing Intervals
				};
				_sessionExpirationTimer.Elapsed += ShowSessionExpirationDialog;
				// Removing before adding keeps a single subscription of the seat loss handler
				// however often this runs.
				_navigationService.AfterNavigate -= ShowDialogForSeatLoss;
				_navigationService.AfterNavigate += ShowDialogForSeatLoss;
			}
			finally
			{
				Monitor.Exit(_timerLock);
			}
		}

		/// <summary>
		/// Either shows a warning dialog that the session is close to expiration, or automatically extends the user's seat in case the time left for expiration is more than the predefined MinutesBeforeSessionExpirationToWarn
		/// </summary>
		private void ShowSessionExpirationDialog(object sender, System.Timers.ElapsedEventArgs e)
		{
			Monitor.Enter(_timerLock);
			try
			{
				// A timer with an interval below one second, such as a first poll on the 100 ms
				// fallback, is unhooked before being stopped.
				if (!(_sessionExpirationTimer is null) && _sessionExpirationTimer.Interval < 1000)
				{
					_sessionExpirationTimer.Elapsed -= ShowSessionExpirationDialog;
				}

				// The timer that just fired is stopped and dropped, so at most one poll is pending
				// after the scheduling below.
				StopSessionExpirationWarningTimer();
			}
			finally
			{
				Monitor.Exit(_timerLock);
			}

			// Observers are told on every poll, even outside the group, so a shown remaining time
			// stays current.
			_timeLeftForSessionExpirationChanged?.Invoke(this, EventArgs.Empty);

			// Outside the group no next poll is scheduled, so polling ends until
			// SetupSessionExpirationWarning runs again.
			if (CurrentSeatGroupStatus != DynamicSeatGroupStatus.InsideGroup)
			{
				_log.Trace("Won't try to extend/release a seat while we are offline");
				return;
			}

			// Warns once, when 0 to 5 minutes are left on a held seat; this branch schedules no
			// next poll, and only an accepted extension restarts polling.
			if (SessionTimeLeft.TotalMinutes <= MinutesBeforeSessionExpirationToWarn &&
			    SessionTimeLeft.TotalMinutes >= 0 && IsSeatOccupied && !_wasSessionExpirationWarningShowed)
			{
				_wasSessionExpirationWarningShowed = true;
				_mainThreadDispatcher.ExecuteOnMainThreadAsync(async () =>
				{
					// Minutes are rounded up for the message: 4 min 12 s left shows as 5.
					var shouldExtendSession = await _dialogService.ShowAsync(string.Format(AppResource.DynamicSeats_SessionWillExpire, (int)Math.Ceiling(SessionTimeLeft.TotalMinutes)), AppResource.DynamicSeats_YourSessionWillExpire, AppResource.DynamicSeats_ExtendSeat, AppResource.Cancel);
					// A null answer counts as declining.
					if (shouldExtendSession ?? default)
					{
						// After the extension attempt the flag is reset and renewal and polling
						// restart for the new expiry, whether or not the server granted it.
						await ExtendSession();

						// Unsubscribed so a navigation during the restart shows no seat loss
						// dialog; SetupSessionExpirationWarning adds it back.
						_navigationService.AfterNavigate -= ShowDialogForSeatLoss;
						_wasSessionExpirationWarningShowed = default;
						StartSeatAutoRenew();
						SetupSessionExpirationWarning();
					}
					else
					{
						// Declining keeps the flag set, so the warning is not offered again for
						// this session.
						_wasSessionExpirationWarningShowed = true;
					}
				});
			}
			else
			{
				// Polls every SeatRenewInterval but at least every 5000 ms: a 10 min renew time
				// gives 300000 ms, so 5000 is used, while the 100 ms fallback stays 100.
				var interval = Math.Min(MaxSessionTimeoutDialogDelay, SeatRenewInterval);

				Monitor.Enter(_timerLock);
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
					_log.Trace($"Seat expiration event subscription started for {TimeSpan.FromMilliseconds(interval)}");
				}
				finally
				{
					Monitor.Exit(_timerLock);
				}
			}
		}

		/// <summary>
		/// StopSeatTimers leaves the expiry poll untouched, and waking restarts only renewal, not
		/// the extension timer.
		/// </summary>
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
		/// Renews the seat if needed based on the occupied seat time left. 
		/// </summary>
		private async Task ExtendSession()
		{
			// Waits at most 5000 ms for the slot; if a renewal or release still holds it, nothing
			// is extended.
			var isTokenLocked = await _semaphoreSlim.WaitAsync(MaxSessionTimeoutDialogDelay);
			if (isTokenLocked)
			{
				try
				{
				// The expiry poll is dropped and a waiting renewal cancelled, so neither acts on
				// the old expiry while the extension is in flight.
				_sessionExpirationTimer?.Dispose();
				_sessionExpirationTimer = null;
				_seatRenewCancellationTokenSource?.Cancel();
				_seatRenewCancellationTokenSource = null;

				// Don't renew if we've got the message while navigating away
				if (_leaveCancellationTokenSource?.IsCancellationRequested != true)
				{
					// Only renew the seat if needed
					var isClaimedSuccessfully = await ExtendSeat(CurrentSeatGroupRef);
					// Only a granted extension restarts renewal and the extension timer; false and
					// null leave the timers as they are.
					if (isClaimedSuccessfully == true)
					{
						_isSeatExtendable = true;
						StartCancelationSupportedTimer();
					}
				}
				}
				finally
				{
					_semaphoreSlim.Release();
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

			try
			{
				institutionInfo = await _dynamicSeatsApi.Invoke(
					api => api.GetInstitutionGroupInfo(), maskCancelled: false);
			}
			catch (PlatformInvokeException exception) when (!exception.IsLocal)
			{
				throw;
			}

			// Without group info the stored group is left unchanged and the empty answer is
			// returned for the caller to judge.
			if (institutionInfo?.SeatGroupInfo == null)
			{
				return institutionInfo;
			}

			// The server may answer with a different group from the one asked for; the new one is
			// logged and adopted.
			if (seatGroupRef != null && institutionInfo.SeatGroupInfo.SeatGroupRef != seatGroupRef)
			{
				_log.Trace($"Seat group {seatGroupRef} was replaced by {institutionInfo.SeatGroupInfo.SeatGroupRef}");
			}

			_currentInstitutionInfo = institutionInfo.SeatGroupInfo;
			// The whole answer, including any seat the server reports, is persisted.
			await _userProfileManager.UpdateExtendableDynamicSession(institutionInfo);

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
			// Retries only local failures that are not conflicts, at most 3 times after waits of
			// 1, 2 and 3 s; conflicts, server-side errors and the last failed attempt reach the
			// catch below.
			var retryPolicy = Policy
				.Handle<PlatformInvokeException>(pe =>
					pe.IsLocal &&
					pe.ResultType != ResultType.Conflict)
				.WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(attempt),
                (ex, ts, cn, ct) => lastPlatformInvokeException = ex as PlatformInvokeException);

			try
			{
				// The group lookup is not retried, and the group ref from the server's answer
				// replaces the one passed in.
				var seatGroupInstitution = await GetSeatGroupInfo(seatGroupRef);
				seatGroupRef = seatGroupInstitution?.SeatGroupInfo?.SeatGroupRef ?? seatGroupRef;

				occupiedSeat = await retryPolicy.ExecuteAsync(
					async () => await ClaimSeatInternal(seatGroupRef, token, seatGroupInstitution));

				// Any model counts as occupied here, including the one returned with an
				// AlreadyOccupied answer.
				if (occupiedSeat != default)
				{
					return SeatOccupationResult.SeatOccupied;
				}

				// A null claim result, as from an empty answer, is a failure rather than a full
				// group.
				return _lastClaimResult == DynamicSeatClaimResult.NoSeat
					? SeatOccupationResult.NoSeatsAvailable
					: SeatOccupationResult.Failure;
			}
			catch (PlatformInvokeException ex)
			{
				_log.ErrorException($"{nameof(OccupySeat)} platform invoke failure ", ex);

				// Unauthorized means the user may not hold a seat in this group; every other error
				// is a plain failure.
				if (ex.ResultType == ResultType.Unauthorized)
				{
					_log.Error($"{nameof(ResultType.Unauthorized)} while {nameof(OccupySeat)}.");
					return SeatOccupationResult.NotEligible;
				}

				return SeatOccupationResult.Failure;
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
			// Stored before the cancellation check, so OccupySeat can tell a full group from a
			// failure even when the claim was cancelled.
			_lastClaimResult = occupyingSeatResult.claimResult;
			if (token.IsCancellationRequested)
			{
				_log.Error("Failed to occupy seat. OperationCancelled");
				return default;
			}

			var sessionInfo = occupyingSeatResult.sessionInfo;
			if (sessionInfo == default)
			{
				if (occupyingSeatResult.claimResult == DynamicSeatClaimResult.AlreadyOccupied)
				{
                    // The seat reported as already occupied is returned but not stored, so
                    // IsSeatOccupied does not change.
                    return occupyingSeatResult.occupiedSeat ?? default(DynamicSeatModel);
				}

                return default;
			}

            // A group with an extension period marks the seat as extendable.
            _isSeatExtendable = seatGroupInstitution?.SeatGroupInfo?.ExtensionPeriod != null;
			_occupiedSeatModel = sessionInfo;
			// LastRenewed comes from the local UTC clock, not from the server.
			_occupiedSeatModel.LastRenewed = DateTime.UtcNow;
			_occupiedSeatModel.Institution = seatGroupInstitution;

            // The stored group is persisted with the new seat, then expiry polling starts before
            // the change is published on the main thread.
            await _userProfileManager.UpdateExtendableDynamicSession(new SeatGroupWithSeatModel { SeatGroupInfo = _currentInstitutionInfo, DynamicSeat = sessionInfo });
			SetupSessionExpirationWarning();
			await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
			{
				_mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, true));
			});
			return occupyingSeatResult.sessionInfo;
		}

		/// <summary>
		/// Returns the granted model, the claim result and the server's model; the first is null
		/// unless a seat was granted before cancellation, and a refused claim still carries the
		/// server's answer as the third.
		/// </summary>
		private async Task<(DynamicSeatModel sessionInfo, DynamicSeatClaimResult? claimResult, DynamicSeatModel occupiedSeat)>
            TryClaimSeat(string seatGroupRef, CancellationToken token)
		{
			var claimResult = default(DynamicSeatClaimResult?);

			var occupiedSeat = default(DynamicSeatModel);
			DynamicSeatModel claimResponse = null;
			claimResponse = await _dynamicSeatsApi.Invoke(api => api.Claim(CreateInput(seatGroupRef), token), maskCancelled: false);
			// A null response gives a null result, which counts as not available.
			claimResult = claimResponse?.ResultCode;

			if (claimResult != DynamicSeatClaimResult.SeatIsAvailable)
			{
				_log.Debug($"No seat could be claimed for {seatGroupRef}: {claimResult}");
				return (default, claimResult, claimResponse);
			}

			// A seat granted after cancellation is not kept: both models come back null.
			if (token.IsCancellationRequested)
			{
				_log.Error("Failed to occupy seat. OperationCancelled");
				return (default, claimResult, occupiedSeat);
			}

			return (claimResponse, claimResult, claimResponse);
		}

		/// <summary>
		/// The input of every seat call: the group, and the session of the seat held, if any.
		/// </summary>
		private DynamicSeatInputModel CreateInput(string seatGroupRef)
		{
			// The session id is null while no seat is stored.
			return new DynamicSeatInputModel
			{
				SeatGroupRef = seatGroupRef,
				SessionId = _occupiedSeatModel?.SessionId
			};
		}

		/// <summary>
		/// Claims the currently occupied seat again. It doesn't claim anything if no seat is occupied.
		/// </summary>
		/// <param name="seatGroupRef">The seat group reference.</param>
		/// <param name="token">The cancellation token.</param>
		/// <returns>Was the seat claimed for the specific seat reference</returns>
		private async Task<bool?> ClaimSeat(string seatGroupRef, CancellationToken token = default)
		{
			try
			{
				// With no stored seat nothing is renewed; false tells this apart from the null of
				// a failed renewal.
				if (_occupiedSeatModel == default)
				{
					return false;
				}

				var renewed = await _dynamicSeatsApi.Invoke(api => api.Claim(CreateInput(seatGroupRef), token), maskCancelled: false);
				if (token.IsCancellationRequested)
				{
					_log.Error("Failed to occupy seat. OperationCancelled");
					return default(bool?);
				}

				// A refused renewal drops the seat at once and tells the app, without waiting for
				// the expiry.
				if (renewed?.ResultCode != DynamicSeatClaimResult.SeatIsAvailable)
				{
					_log.Error($"The seat could not be renewed: {renewed?.ResultCode}");
					_occupiedSeatModel = default(DynamicSeatModel);
					_mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, false));
					return default(bool?);
				}

				// The renewed model, with its new expiry, replaces the stored one.
				_occupiedSeatModel = renewed;
				_occupiedSeatModel.LastRenewed = DateTime.UtcNow;
				await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
				{
					_mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, true));
				});
				return true;
			}
			catch (PlatformInvokeException exception) when (exception.ResultType == ResultType.Unauthorized)
			{
				// Unauthorized is matched first, local or not, and leaves both the stored seat and
				// the app's seat state untouched.
				_log.Error($"{nameof(ResultType.Unauthorized)} while {nameof(ClaimSeat)}.");
				return null;
			}
			catch (PlatformInvokeException exception) when (!exception.IsLocal && exception.ResultType == ResultType.Conflict)
			{
				// This and the following handlers tell the app the seat is lost but keep the
				// stored model, so IsSeatOccupied turns false only when the expiry passes.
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
			catch (Exception exception) when (exception is Refit.ApiException || exception is OperationCanceledException || exception is System.Net.Http.HttpRequestException)
			{
				// Refit, cancellation and HTTP errors are handled like the platform failures
				// above.
				_log.Error("The seat could not be renewed", exception);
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
				// Releasing with no stored seat sends nothing to the server.
				_log.Trace($"You are trying to release an empty seat for {seatGroupRef}");
				return;
			}

			try
			{
				await _dynamicSeatsApi.Invoke(api => api.ReleaseSession(CreateInput(seatGroupRef), token), maskCancelled: false);
				// If cancellation arrives after the call, the local seat is kept and no message is
				// sent.
				if (token.IsCancellationRequested)
				{
					_log.Error("Failed to occupy seat. OperationCancelled");
					return;
				}

				// The group is persisted without a seat before the stored model is cleared.
				await _userProfileManager.UpdateExtendableDynamicSession(new SeatGroupWithSeatModel { SeatGroupInfo = _currentInstitutionInfo });
				_occupiedSeatModel = default(DynamicSeatModel);

				await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
				{
					_mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, false));
				});
			}
			catch (PlatformInvokeException exception) when (!exception.IsLocal)
			{
				// Both failures are logged and rethrown, leaving the stored seat as it was.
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

        /// <summary> Sets the occupied seat secure and stores scores. </summary>
        /// <param name="sessionInfo"> Information about the session. </param>
        /// <typeparam name="T">The type of the sessionInfo.</typeparam>
        public async Task SetOccupiedSeatSecure<T>(T sessionInfo)
        {
            // Set the seat, and persist the session info in local encrypted persistence
            DynamicSeatModel seatGroupWithSeatModel;
            // Accepts a seat model as it is, or any value whose ToString yields the model's JSON,
            // such as a parsed JSON object.
            if (sessionInfo is DynamicSeatModel)
            {
                seatGroupWithSeatModel = sessionInfo as DynamicSeatModel;
            }
            else
            {
                seatGroupWithSeatModel = JsonConvert.DeserializeObject<DynamicSeatModel>(sessionInfo.ToString());

            }
            // Fetches the group first when none is known, so the persisted entry carries group
            // info.
            if (_currentInstitutionInfo == null)
            {
                await GetSeatGroupInfo(CurrentSeatGroupRef);
            }

            _occupiedSeatModel = seatGroupWithSeatModel;
            await _userProfileManager.UpdateExtendableDynamicSession(new SeatGroupWithSeatModel { SeatGroupInfo = _currentInstitutionInfo, DynamicSeat = seatGroupWithSeatModel });

            // All timers are stopped and then restarted for this seat: expiry polling, renewal
            // and, for an extended seat, the release timer.
            StopTimers();
            SetupSessionExpirationWarning();

            StartSeatAutoRenew();
            SetupSessionExtensionTimer();

            // Publishes the actual state, which is false when the taken-over session has already
            // expired.
            _mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, IsSeatOccupied));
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
            Monitor.Enter(_timerLock);

            try
            {
                _extendableSessionTimer?.Stop();
                _extendableSessionTimer?.Dispose();
                _extendableSessionTimer = null;
            }
            finally
            {
                Monitor.Exit(_timerLock);
            }
        }

        /// <summary>
        /// Sets up the extendable seat auto release timer.
        /// This timer will drop the seat if user is not interacting with Wellevia for SeatRenewInterval.
        /// </summary>
        private void SetupSessionExtensionTimer()
        {
            // IsSeatExtended implies IsSeatOccupied, so this returns whenever no valid seat is
            // held, and _occupiedSeatModel is not null below.
            if (!IsSeatOccupied && !IsSeatExtended)
            {
                _log.Trace($"Aborting {nameof(SetupSessionExtensionTimer)} on inactive seat state");
                return;
            }
            
            _log.Trace($"Seat {nameof(SetupSessionExtensionTimer)}");
            // An existing timer is reused rather than replaced.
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
            // AutoReset keeps its default, so once enabled the timer releases repeatedly at this
            // interval.
            _extendableSessionTimer.Interval = SeatRenewInterval;

            Monitor.Enter(_timerLock);
            try
            {
                // Update seat release flags
                // Only an extended seat (one taken over too) is released when the timer elapses (OnRelease); any other keeps being renewed.
                _isSeatExtendable = _occupiedSeatModel.IsSessionExtended;
                // Enabling starts the timer only for an extended seat; for any other it stays
                // stopped.
                _extendableSessionTimer.Enabled = _isSeatExtendable;

                // Removed then added, so repeated setups leave one handler.
                _extendableSessionTimer.Elapsed -= ScoreViewerOnRelease;
                _extendableSessionTimer.Elapsed += ScoreViewerOnRelease;
            }
            finally
            {
                Monitor.Exit(_timerLock);
            }
        }

        private void ScoreViewerOnRelease(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Fire and forget: the release task's result and errors are not observed.
            _ = OnRelease();
        }

        /// <summary>
        /// Stops the cancellation supported timer.
        /// </summary>
        private void StopCancelationSupportedTimer()
        {
            Monitor.Enter(_timerLock);
            try
            {
                // Stops and forgets the timer without disposing it; StartCancelationSupportedTimer
                // does nothing while the field is null.
                _extendableSessionTimer?.Stop();
                _extendableSessionTimer = null;
            }
            finally
            {
                Monitor.Exit(_timerLock);
            }
        }

        /// <summary>
        /// Updates the seat release status and starts the timer.
        /// </summary>
        private void StartCancelationSupportedTimer()
        {
            // Ensure seat keeps auto-renewing while viewing a page
            StartSeatAutoRenew();

            Monitor.Enter(_timerLock);
            try
            {
                // Renewal has already been restarted; with no extension timer there is nothing
                // more to start.
                if (_extendableSessionTimer == null)
                {
                    return;
                }

                _extendableSessionTimer.Enabled = true;
                _extendableSessionTimer.Start();
            }
            finally
            {
                Monitor.Exit(_timerLock);
            }
        }

        private void StopTimers()
        {
            // StopSeatTimers also stops the extension timer; the expiry poll is stopped last.
            StopSeatTimers();
            StopExtendableSessionTimer();
            StopSessionExpirationWarningTimer();
        }

        /// <summary>
        /// Stops the session expiration warning timer.
        /// </summary>
        private void StopSessionExpirationWarningTimer()
        {
            Monitor.Enter(_timerLock);
            try
            {
                _sessionExpirationTimer?.Stop();
                _sessionExpirationTimer = null;
            }
            finally
            {
                Monitor.Exit(_timerLock);
            }
        }

        #endregion

        #region IDynamicSeatsService

        /// <summary>
        /// Asks the server for the user's seat group; a seat the user still holds there is taken
        /// over. Without a server answer the status stays as it was.
        /// </summary>
        public async Task<DynamicSeatGroupStatus> TryInviteToGroup([CallerMemberName] string callerMamberName = "")
        {
            // The caller's name is logged for tracing.
            _log.Trace($"{nameof(TryInviteToGroup)} called from {callerMamberName}");
            var previousStatus = CurrentSeatGroupStatus;
            try
            {
                var groupInfo = await GetSeatGroupInfo(CurrentSeatGroupRef);
                // An answer without group info means the user belongs to no group.
                if (groupInfo?.SeatGroupInfo == null)
                {
                    CurrentSeatGroupStatus = DynamicSeatGroupStatus.NotEligibleForGroup;
                    return CurrentSeatGroupStatus;
                }

                CurrentSeatGroupStatus = DynamicSeatGroupStatus.InsideGroup;
                // A seat reported by the server is taken over only when none is held locally.
                if (groupInfo.DynamicSeat != null && !IsSeatOccupied)
                {
                    await SetOccupiedSeatSecure(groupInfo.DynamicSeat);
                }
            }
            catch (PlatformInvokeException exception) when (!exception.IsLocal)
            {
                _log.Trace($"Not a member of a seat group: {exception.Message}");
                // A server-side refusal after being inside the group is a rejection; from any
                // other status the user is simply outside.
                CurrentSeatGroupStatus = previousStatus == DynamicSeatGroupStatus.InsideGroup
                    ? DynamicSeatGroupStatus.RejectedGroup
                    : DynamicSeatGroupStatus.OutsideGroup;

                // On rejection all seat state is dropped and persisted as empty before the user is
                // told.
                if (CurrentSeatGroupStatus == DynamicSeatGroupStatus.RejectedGroup)
                {
                    StopTimers();
                    _occupiedSeatModel = null;
                    _currentInstitutionInfo = null;
                    await _userProfileManager.UpdateExtendableDynamicSession(null);
                    await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() => _dialogService.ShowAsync(AppResource.DynamicSeats_NotInGroupAnymoreMessage, AppResource.DynamicSeats_NotInGroupAnymoreTitle, AppResource.Ok));
                }
            }
            catch (PlatformInvokeException exception)
            {
                // Local failures leave the status as it was before the call.
                _log.ErrorException($"{nameof(TryInviteToGroup)} failed", exception);
            }

            return CurrentSeatGroupStatus;
        }

        public async Task<SeatOccupationResult> TryOccupySeat()
        {
            // Outside the group the user is not eligible, and a seat already held is reported
            // without a server call.
            if (CurrentSeatGroupStatus != DynamicSeatGroupStatus.InsideGroup)
            {
                return SeatOccupationResult.NotEligible;
            }

            if (IsSeatOccupied)
            {
                return SeatOccupationResult.SeatOccupied;
            }

            var result = await OccupySeat(CurrentSeatGroupRef, CancellationToken.None);
            if (result == SeatOccupationResult.SeatOccupied)
            {
                // Renewal and the extension timer start only after a claim that got a seat.
                StartSeatAutoRenew();
                SetupSessionExtensionTimer();
            }

            return result;
        }

        /// <summary>
        /// Gives the seat back when the user leaves the score.
        /// </summary>
        public async Task LeaveScore()
        {
            if (_occupiedSeatModel == null || CurrentSeatGroupRef == null)
            {
                return;
            }

            // Stops a background release begun on navigation from cleaning up after this call.
            _leaveCancellationTokenSource?.Cancel();
            // Timers stop before the call and stay stopped even if it fails, and on failure the
            // stored seat is kept.
            StopTimers();
            try
            {
                await _dynamicSeatsApi.Invoke(api => api.LeaveScore(CreateInput(CurrentSeatGroupRef), CancellationToken.None), maskCancelled: false);
                _occupiedSeatModel = default(DynamicSeatModel);
                await _userProfileManager.UpdateExtendableDynamicSession(new SeatGroupWithSeatModel { SeatGroupInfo = _currentInstitutionInfo });
                _mvxMessenger.Publish(new SeatOccupiedChangedMessage(this, false));
            }
            catch (PlatformInvokeException exception)
            {
                _log.ErrorException($"{nameof(LeaveScore)} failed", exception);
            }
        }

        public async Task TryExtendSeat()
        {
            if (!CanExtendOrReleaseSeat)
            {
                return;
            }

            await ExtendSession();

            // Read after ExtendSession, so it reflects the seat's current state, including when
            // the extension was skipped because the slot stayed busy.
            var message = IsSeatExtended
                ? AppResource.DynamicSeats_SessionHasBeenExtended
                : AppResource.DynamicSeats_SessionHasNotBeenExtended;
            await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() => _dialogService.ShowAsync(message, AppResource.DynamicSeats_ExtendSeat, AppResource.Ok));
        }

        public async Task TryReleaseSeat()
        {
            if (!CanExtendOrReleaseSeat)
            {
                return;
            }

            // Timers stop first so no renewal claims the seat again during the release.
            StopTimers();
            var message = AppResource.DynamicSeats_SessionHasBeenReleased;
            try
            {
                await ReleaseSeat(CurrentSeatGroupRef, CancellationToken.None);
            }
            catch (PlatformInvokeException exception)
            {
                _log.ErrorException($"{nameof(TryReleaseSeat)} failed", exception);
                // A failed release keeps the stored seat, and the user is told so.
                message = AppResource.DynamicSeats_SessionHasNotBeenReleased;
            }

            await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() => _dialogService.ShowAsync(message, AppResource.DynamicSeats_ReleaseSeat, AppResource.Ok));
        }

        /// <summary>
        /// Extends the session of the seat held; null when the server could not be asked.
        /// </summary>
        private async Task<bool?> ExtendSeat(string seatGroupRef)
        {
            try
            {
                var extended = await _dynamicSeatsApi.Invoke(api => api.ExtendSession(CreateInput(seatGroupRef), CancellationToken.None), maskCancelled: false);
                // False when the server refuses, null when the call throws; on success the new
                // model is stored, persisted and announced to the time observers.
                if (extended?.ResultCode != DynamicSeatClaimResult.SeatIsAvailable)
                {
                    _log.Error($"The session could not be extended: {extended?.ResultCode}");
                    return false;
                }

                _occupiedSeatModel = extended;
                await _userProfileManager.UpdateExtendableDynamicSession(new SeatGroupWithSeatModel { SeatGroupInfo = _currentInstitutionInfo, DynamicSeat = extended });
                _timeLeftForSessionExpirationChanged?.Invoke(this, EventArgs.Empty);
                return true;
            }
            catch (PlatformInvokeException exception)
            {
                _log.ErrorException($"{nameof(ExtendSeat)} failed", exception);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// A seat is claimed again, in the background, when none is held, so the score's session
        /// reaches the server.
        /// </summary>
        public void TriggerTransmissionInRange(string scoreId)
        {
            // The claim runs in the background with its result unobserved; TryOccupySeat itself
            // returns early outside the group.
            if (IsSeatOccupied)
            {
                return;
            }

            _log.Trace($"Seat limit reached: claiming a seat again for score {scoreId}");
            _ = TryOccupySeat();
        }

        public bool GetDynamicSeatAccess(string userId)
        {
            // True only for a non-null id that matches the signed-in profile while a seat is held.
            return userId != null && _userProfileManager.Profile?.UserId == userId && IsSeatOccupied;
        }

        #region Score page cancelling

        /// <summary>
        /// Called when the user leaves the score page.
        /// Which releases the seat if allowed.
        /// </summary>
        /// <returns>True if the score page can be closed.</returns>
        public async Task<bool> OnRelease()
        {
            // A seat that is not held, or not extended, needs no release: timers stop and the page
            // may close.
            if (!IsSeatOccupied || !IsSeatExtended)
            {
                StopTimers();
                return true;
            }

            var task = new TaskCompletionSource<bool>();

            // Waits without a time limit for a renewal or extension to finish.
            await _semaphoreSlim.WaitAsync();
            try
            {
                // A release error propagates to the caller after the slot is freed; on success the
                // page may close.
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
