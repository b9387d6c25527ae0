/*
 * Builds store rating links from ids set in the inspector when Start runs, and opens a link when
 * GoRateUrl is called; Instance gives other scripts access.
 */
using UnityEngine;

public class RateMgr : MonoBehaviour
{
	public static RateMgr Instance;
	[Header("RATE URLS:")]
	[Tooltip("Apple AppStore app id.\nThe url will be https://itunes.apple.com/app/id{iTunesAppId}")]
	public string	AppStoreAppId			= string.Empty;
	[Tooltip("Your app bundle id for Google Playe Market.\nThe url will be https://play.google.com/store/apps/details?id={playMarketAppBundleId}")]
	public string	GooglePlayeAppBundleId	= string.Empty;


	public string UrlAppStore;
	public string UrlGooglePlaye;
	public string UrlTapTap;


	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Ids are URL-escaped before insertion; calls made before Start see whatever URL values
		// were serialized.
		UrlAppStore = string.Format("https://itunes.apple.com/app/id{0}", WWW.EscapeURL(this.AppStoreAppId));
		UrlGooglePlaye   = string.Format("https://play.google.com/store/apps/details?id={0}", WWW.EscapeURL(this.GooglePlayeAppBundleId));
	}

	public void GoRateUrl()
	{
		string url = string.Empty;

		url = UrlGooglePlaye;


		Debug.Log("Application.OpenURL:" + url);

		Application.OpenURL(url);
	}
}
