// Stand-in for the AdMob plugin's AdmobAd: it records the ads asked for and shows nothing, written from the game's callers.
using System.Collections.Generic;

public class AdmobAd {

	static AdmobAd instance;

	public List<bool> interstitial_requests = new List<bool>();

	public static AdmobAd Instance () {
		if(instance == null) instance = new AdmobAd();
		return instance;
	}

	public void LoadInterstitialAd (bool show) {
		interstitial_requests.Add(show);
	}
}
