/*
 * Loads onboarding pages from the CMS and serves their carousel items, titles, and per-flow
 * pricing and sign-up pages. Either loader fills the shared page list and the count of active
 * items on the default page. That count decides whether a flow page is used or the default page
 * stands in. Load failures are only traced and leave earlier state in place, so the getters that
 * index the page list directly need a successful load first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;

namespace Wellevia.ClientApp.Core.Services
{
	public class ManagedContentProviderService : IManagedContentProviderService
	{
		/// <summary>
		/// Screen ids of the flow pages; the default page uses the literal "default".
		/// </summary>
		const string OnboardingPageName_FlowAPrice = "FlowAPrice";
		const string OnboardingPageName_FlowBPrice = "FlowBPrice";
		const string OnboardingPageName_FlowASignup = "FlowASignup";
		const string OnboardingPageName_FlowBSignup = "FlowBSignup";

		private readonly IPlatformInvoke<ICmsApi> _cms;
		private readonly IMvxLog _log;
		private readonly IEnumerable<string> _waveImages;
		private readonly IDefaultImagesProvider _defaultImagesProvider;

		/// <summary>
		/// Replaced on each load; null when the CMS returns no onboarding.
		/// </summary>
		IList<OnBoardingPage> _onboardingPages;

		/// <summary>
		/// Active item count of the default page; a flow page must match it to be used.
		/// </summary>
		int _defaultCarouselItemCount;

		public ManagedContentProviderService(IMvxLog log, IDefaultImagesProvider defaultImagesProvider)
		{
			_log = log;

			_defaultImagesProvider = defaultImagesProvider;

			// The CMS client is resolved from the IoC container rather than injected.
			_cms = Mvx.IoCProvider.Resolve<IPlatformInvoke<ICmsApi>>();
		}

		public async Task EnsureOnboardingsLoaded()
		{
			try
			{
				var onboarding = await _cms.Invoke(_ => _.Onboarding());
				_onboardingPages = onboarding?.OnBoardingPages;

				// First throws when there is no default page; the general catch traces that, after
				// the page list was already replaced.
				var defaultOb = _onboardingPages.First(_ => _.ScreenId == "default");

				_defaultCarouselItemCount = defaultOb.Screen.Count(_ => _.IsActive);

			}
			catch (PlatformInvokeException plex)
			{
				_log.Trace("Failed to load carousel items for onboarding pages - {PlatformInvokeException}", plex);
			}
			catch (Exception ex)
			{
				_log.Trace("Failed to parse carousel images for onboarding pages - {Exception}", ex);
			}
		}

		public IEnumerable<OnBoardingPage> GetPages()
		{
			return _onboardingPages;
		}

		public OnBoardingPage GetExplicitOnboardingPage(string screeenId)
		{
			var explicitOnboarding = _onboardingPages?.SingleOrDefault(_ => _.ScreenId == screeenId);

			// Example: default has 4 active items and the flow page 3, so null is returned and
			// callers fall back to the default page.
			if (explicitOnboarding == null || explicitOnboarding.Screen == null || explicitOnboarding.Screen.Count(im => im.IsActive) != _defaultCarouselItemCount)
			{
				return null; // we go with the default one
			}

			return explicitOnboarding;
		}

		public string GetTitleContent(OnBoardingPage page)
		{
			var explicitTitle = string.IsNullOrEmpty(page.Caption) ? GetExplicitOnboardingPage(page.ScreenId)?.Caption : page.Caption;
			// Removes the placeholder text and trims; a null caption stays null.
			return explicitTitle?.Replace("no tranlation", string.Empty).Trim();
		}

		public OnboardingCarouselItem[] GetCarouselItems()
		{
			var flowA = _onboardingPages.FirstOrDefault(_ => _.ScreenId == OnboardingPageName_FlowASignup);
			var flowB = _onboardingPages.FirstOrDefault(_ => _.ScreenId == OnboardingPageName_FlowBSignup);

			var defaultItems = _onboardingPages.First(_ => _.ScreenId == "default").Screen;

			// Flow A and B items are merged with Union, dropping items that are equal. Without
			// flow A there are no explicit items, even when flow B exists.
			var explicitItems = flowA?.Screen.Union(flowB?.Screen ?? new OnboardingCarouselItem[0]).ToArray();

			IEnumerable<OnboardingCarouselItem> result = defaultItems;

			if (explicitItems != null && explicitItems.Count(_ => _.IsActive) == _defaultCarouselItemCount)
			{
				result = explicitItems;
			}

			// Active items only, in their display order.
			var items = result.Where(_ => _.IsActive).OrderBy(_ => _.DisplayOrder).ToArray();

			return items;
		}

		public Task Initialize()
		{
			return EnsureOnboardingsLoaded();
		}

		public OnBoardingPage GetPricingPageFlowAContent()
		{
			return GetFlowPage(OnboardingPageName_FlowAPrice);
		}

		public OnBoardingPage GetPricingPageFlowBContent()
		{
			return GetFlowPage(OnboardingPageName_FlowBPrice);
		}

		public OnBoardingPage GetSignUpPageFlowAContent()
		{
			return GetFlowPage(OnboardingPageName_FlowASignup);
		}

		public OnBoardingPage GetSignUpPageFlowBContent()
		{
			return GetFlowPage(OnboardingPageName_FlowBSignup);
		}

		/// <summary>
		/// The pricing page's PriceDefault holds the pricing flags the flow starts with.
		/// </summary>
		public PricingFlags GetPredifinedPricingFlagForFlowA()
		{
			// A missing page or PriceDefault gives the zero flag value.
			return (PricingFlags)(GetPricingPageFlowAContent()?.PriceDefault ?? 0);
		}

		public PricingFlags GetPredifinedPricingFlagForFlowB()
		{
			return (PricingFlags)(GetPricingPageFlowBContent()?.PriceDefault ?? 0);
		}

		/// <summary>
		/// The flow's own page when it fits, else the default page; null before the pages are
		/// loaded.
		/// </summary>
		OnBoardingPage GetFlowPage(string screenId)
		{
			return GetExplicitOnboardingPage(screenId) ?? _onboardingPages?.FirstOrDefault(_ => _.ScreenId == "default");
		}

		public async Task InitializeTaggingAsync()
		{
			try
			{
				var onboarding = await _cms.Invoke(_ => _.Onboarding());
				_onboardingPages = onboarding?.OnBoardingPages;

				var defaultOb = _onboardingPages?.First(_ => _.ScreenId == "default");

				// When the CMS returns no pages the count falls back to 4; a page list without a
				// default page still throws in First and is traced.
				_defaultCarouselItemCount = defaultOb?.Screen.Count(_ => _.IsActive) ?? 4;
			}
			catch (PlatformInvokeException plex)
			{
				_log.Trace("Failed to load carousel items for onboarding pages - {PlatformInvokeException}", plex);
			}
			catch (Exception ex)
			{
				_log.Trace("Failed to parse carousel images for onboarding pages - {Exception}", ex);
			}
		}
	}
}
