/*
 * Declares plugin-facing enums and interfaces in separate namespaces: tween direction and
 * enable/disable rules, notification icons, editor window and platform choices, ad gender and
 * native ad type, ad client contracts, and localization flags, plural categories and spreadsheet
 * update modes. None of them holds state or logic.
 */
using System;
using System.Collections.Generic;

namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward have opposite signs around Toggle at zero, so default(Direction) is
		/// Toggle.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same -1, 0, 1 values as Direction, with DoNotDisable as the zero default.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon
	{
		Bell = 0,
		Clock = 1,
		Event = 2,
		Heart = 3,
		Message = 4,
		Star = 5,
	}
}

namespace DTDEditor
{
	[Serializable]
	public enum DTDEditorWindow
	{
		Choise = 0,
		Analytics = 1,
		Notifications = 2,
	}

	[Serializable]
	public enum DTDPlatform
	{
		Android = 0,
		iOS = 1,
		MacOS = 2,
		Windows = 3,
		WebGL = 4,
		WinStore = 5,
	}
}

namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown = 0,
		Male = 1,
		Female = 2,
	}

	public enum NativeAdType
	{
		CustomTemplate = 0,
	}
}

namespace GoogleMobileAds.Common
{
	public interface IAdLoaderClient
	{
		event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
		event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
		void LoadAd(GoogleMobileAds.Api.AdRequest request);
	}

	public interface ICustomNativeTemplateClient
	{
		string GetTemplateId();
		byte[] GetImageByteArray(string key);
		List<string> GetAvailableAssetNames();
		string GetText(string key);
		void PerformClick(string assetName);
		void RecordImpression();
	}

	public interface IMobileAdsClient
	{
		void Initialize(string appId);
		void SetApplicationVolume(float volume);
		void SetApplicationMuted(bool muted);
	}
}

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}

	public interface IResourceManager_Bundles
	{
		UnityEngine.Object LoadFromBundle(string path, Type assetType);
	}

	/// <summary>
	/// Byte-backed, and no member is 0, so default(TranslationFlag) matches neither Normal nor
	/// AutoTranslated.
	/// </summary>
	public enum TranslationFlag : byte
	{
		Normal = 1,
		AutoTranslated = 2,
	}

	public enum eLanguageDataFlags
	{
		/// <summary>
		/// The values 1, 2 and 4 are distinct bits that can be combined with |, but the enum has no
		/// [Flags] attribute, so ToString on a combination such as 3 prints the number.
		/// </summary>
		DISABLED = 1,
		KEEP_LOADED = 2,
		NOT_LOADED = 4,
	}

	public enum ePluralType
	{
		Zero = 0,
		One = 1,
		Two = 2,
		Few = 3,
		Many = 4,
		Plural = 5,
	}

	public enum eSpreadsheetUpdateMode
	{
		None = 0,
		Replace = 1,
		Merge = 2,
		AddNewTerms = 3,
	}
}
