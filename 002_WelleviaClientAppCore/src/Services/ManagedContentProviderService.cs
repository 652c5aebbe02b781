using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.Platform.Contracts.Net.Errors;
using Wellevia.Platform.Contracts.Net.Errors.Core;
using MvvmCross;
using MvvmCross.Logging;

namespace Wellevia.ClientApp.Core.Services
{
	/// <summary>
	/// Holds the onboarding pages from the content service; the page lookups below assume one of
	/// the load methods succeeded.
	/// </summary>
	public class ManagedContentProviderService : IManagedContentProviderService
	{
		const string OnboardingPageName_FlowAPrice = "FlowAPrice";
		const string OnboardingPageName_FlowBPrice = "FlowBPrice";
		const string OnboardingPageName_FlowASignup = "FlowASignup";
		const string OnboardingPageName_FlowBSignup = "FlowBSignup";

		private readonly IPlatformInvoke<ICmsApi> _cms;
		private readonly IMvxLog _log;
		private readonly IEnumerable<string> _waveImages;
		private readonly IDefaultImagesProvider _defaultImagesProvider;

		IList<OnBoardingPage> _onboardingPages;

		int _defaultCarouselItemCount;

		public ManagedContentProviderService(IMvxLog log, IDefaultImagesProvider defaultImagesProvider)
		{
			_log = log;

			_defaultImagesProvider = defaultImagesProvider;

			_cms = Mvx.IoCProvider.Resolve<IPlatformInvoke<ICmsApi>>();
		}

		public async Task EnsureOnboardingsLoaded()
		{
			try
			{
				// A result that is not a CmsOnboarding becomes null, so First below throws and the
				// failure is only traced.
				var onboarding = await _cms.InvokeAsync(_ => _.GetOnboardingAsync()) as CmsOnboarding;
				_onboardingPages = onboarding?.Pages;

				var defaultOb = _onboardingPages.First(_ => _.Name == "default");

				// Explicit carousels are only used when their active item count equals this
				// default count.
				_defaultCarouselItemCount = defaultOb.CarouselItems.Count(_ => _.IsActive);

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
			var explicitOnboarding = _onboardingPages?.SingleOrDefault(_ => _.Name == screeenId);

			// An explicit page is rejected unless it has exactly as many active items as the
			// default page.
			if (explicitOnboarding == null || explicitOnboarding.CarouselItems == null || explicitOnboarding.CarouselItems.Count(im => im.IsActive) != _defaultCarouselItemCount)
			{
				return null; // we go with the default one
			}

			return explicitOnboarding;
		}

		public string GetTitleContent(OnBoardingPage page)
		{
			var explicitTitle = string.IsNullOrEmpty(page.Title) ? GetExplicitOnboardingPage(page.Name)?.Title : page.Title;
			// Strips the "no tranlation" marker placed in untranslated titles.
			return explicitTitle?.Replace("no tranlation", string.Empty).Trim();
		}

		public OnboardingCarouselItem[] GetCarouselItems()
		{
			var flowA = _onboardingPages.FirstOrDefault(_ => _.Name == OnboardingPageName_FlowASignup);
			var flowB = _onboardingPages.FirstOrDefault(_ => _.Name == OnboardingPageName_FlowBSignup);

			// First throws InvalidOperationException when no "default" page exists or the pages
			// were never loaded.
			var defaultItems = _onboardingPages.First(_ => _.Name == "default").CarouselItems;

			// Union removes duplicates; flow B alone is ignored when flow A is missing.
			var explicitItems = flowA?.CarouselItems.Union(flowB?.CarouselItems ?? new OnBoardingCarouselItem[0]).ToArray();

			IEnumerable<OnBoardingCarouselItem> result = defaultItems;

			if (explicitItems != null && explicitItems.Count(_ => _.IsActive) == _defaultCarouselItemCount)
			{
				result = explicitItems;
			}

			// new Uri throws UriFormatException for a relative or invalid path.
			var items = result.Where(_ => _.IsActive).Select(_ => new OnboardingCarouselItem
			{
				IsFallback = false,
				CloseOnboardingAfterSwipeRight = _.CloseOnboardingAfterSwipeRight,
				IsFirstAppStart = _.IsFirstAppStart,
				IsInfo = _.IsInfo,
				IsLocalFile = false,
				SortOrder = _.SortOrder,
				Path = new Uri(_.Path)
			}).ToArray();

			return items;
		}

		public async Task<OnboardingCarouselItem[]> GetPreloadedCarouselItems(IEnumerable<CarouselContent> contents)
		{
			// Contents without data are skipped; images are stored concurrently.
			var items = await Task.WhenAll(contents.Where(_ => _.Content != null).Select(async _ => new OnboardingCarouselItem
			{
				IsFallback = true,
				CloseOnboardingAfterSwipeRight = true,
				IsInfo = false,
				IsLocalFile = true,
				Path = new Uri(await _defaultImagesProvider.StoreImage(_)),
				SortOrder = _.SortOrder
			}));

			return items;
		}


		public string[] GetInfoContent()
		{
			var flowA = _onboardingPages.FirstOrDefault(_ => _.Name == OnboardingPageName_FlowAPrice);
			var flowB = _onboardingPages.FirstOrDefault(_ => _.Name == OnboardingPageName_FlowBPrice);

			var defaultItems = _onboardingPages.First(_ => _.Name == "default").CarouselItems;

			var explicitItems = flowA?.CarouselItems.Union(flowB?.CarouselItems ?? new OnBoardingCarouselItem[0]).ToArray();

			IEnumerable<OnBoardingCarouselItem> result = defaultItems;

			if (explicitItems != null && explicitItems.Count(_ => _.IsActive) == _defaultCarouselItemCount)
			{
				result = explicitItems;
			}

			// Only the sort orders of active info items are taken; paths come from the unfiltered
			// list below.
			var infoItems = result.Where(_ => _.IsInfo && _.IsActive).Select(_ => _.SortOrder).ToArray();

			// the sort order for explicit carousels seems to yield the same value, which leads to problems in the viewmodel
			var items = (explicitItems ?? defaultItems).Where(_ => infoItems.Contains(_.SortOrder)).OrderBy(_ => _.SortOrder).ToArray();

			return items.Select(_ => _.Path).ToArray();
		}

		public async Task InitializeTaggingAsync()
		{
			try
			{
				var onboarding = await _cms.InvokeAsync(_ => _.GetOnboardingAsync()) as CmsOnboarding;
				_onboardingPages = onboarding?.Pages;

				var defaultOb = _onboardingPages?.First(_ => _.Name == "default");

				// Falls back to 4 expected carousel items when no default page is present.
				_defaultCarouselItemCount = defaultOb?.CarouselItems.Count(_ => _.IsActive) ?? 4;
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
