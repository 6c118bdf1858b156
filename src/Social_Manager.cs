/*
 * Sets up ShareSDK sharing and opens its share menu through a single shared instance. Init must
 * run before ShowShareMenu. Init names the scene object that receives SDK callbacks, opens the
 * SDK, and registers Weibo, both WeChat targets and Facebook with their app keys. ShowShareMenu
 * fills a content table for an image share of the game and lists the same four platforms. Results
 * return to ShareResultHandler, which only logs them.
 */
using UnityEngine;
using System.Collections;

public class Social_Manager {
    private const string QQ_APP_ID = "YOUR_QQ_APP_ID";
    private const string QQ_APP_KEY = "YOUR_QQ_APP_KEY";

    private const string WECHAT_APP_ID = "YOUR_WECHAT_APP_ID";
    private const string WECHAT_APP_SECRET = "YOUR_WECHAT_APP_SECRET";

    private const string WEIBO_APP_KEY = "YOUR_WEIBO_APP_KEY";
    private const string WEIBO_APP_SECRET = "YOUR_WEIBO_APP_SECRET";

    private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
    private const string FACEBOOK_APP_SECRET = "YOUR_FACEBOOK_APP_SECRET";

    private const string REDIRECT_URL = "http://www.baidu.com";

	private static Social_Manager sSocial_Manager = new Social_Manager();

	public static Social_Manager GetInstance() {
		return sSocial_Manager;
	}

	public void Init() {
		// SDK callbacks are delivered to the GameObject with this name, so an object named
		// Managers must exist to receive them.
		cn.sharesdk.unity3d.ShareSDK.setCallbackObjectName ("Managers");
		cn.sharesdk.unity3d.ShareSDK.open("api20");

		Hashtable weibo = new Hashtable ();
		weibo.Add ("app_key", WEIBO_APP_KEY);
		weibo.Add ("app_secret", WEIBO_APP_SECRET);
		weibo.Add ("redirect_uri", REDIRECT_URL);
		cn.sharesdk.unity3d.ShareSDK.setPlatformConfig (cn.sharesdk.unity3d.PlatformType.SinaWeibo, weibo);

		Hashtable wechat = new Hashtable ();
		wechat.Add ("app_id", WECHAT_APP_ID);
		// One table serves both the chat session and the timeline target.
		cn.sharesdk.unity3d.ShareSDK.setPlatformConfig (cn.sharesdk.unity3d.PlatformType.WeChatSession, wechat);
		cn.sharesdk.unity3d.ShareSDK.setPlatformConfig (cn.sharesdk.unity3d.PlatformType.WeChatTimeline, wechat);

		Hashtable facebook = new Hashtable ();
		facebook.Add ("api_key", FACEBOOK_APP_ID);
		facebook.Add ("app_secret", FACEBOOK_APP_SECRET);
		cn.sharesdk.unity3d.ShareSDK.setPlatformConfig (cn.sharesdk.unity3d.PlatformType.Facebook, facebook);
	}

	public void ShowShareMenu() {
		Hashtable content = new Hashtable ();
		content ["title"] = "Feline Fury";
		content ["content"] = "Feel the mystical power from the Feline world. Fast pace, exciting hittings! Take a bow to the Feline masters!";
		content ["description"] = "Feline Fury is a fast pace action game. Be quick. Be powerful. You may take a bow to different Feline masters, using them fighting against enemies. Be calm, keep focus, hit hard! Keeping practice to unlock more Feline masters with their exclusive super arts.";
		content ["url"] = REDIRECT_URL;
		content ["siteUrl"] = REDIRECT_URL;
		content ["image"] = "share.png";
		content ["shareTheme"] = "classic";
		content ["site"] = "ShareSDK";
		content ["type"] = cn.sharesdk.unity3d.ContentType.Image.ToString();
		content ["disableSSOWhenAuthorize"] = false;
		// The menu offers exactly the four platforms configured in Init.
		cn.sharesdk.unity3d.PlatformType[] pts = {cn.sharesdk.unity3d.PlatformType.SinaWeibo, cn.sharesdk.unity3d.PlatformType.WeChatSession, cn.sharesdk.unity3d.PlatformType.WeChatTimeline, cn.sharesdk.unity3d.PlatformType.Facebook};
		// The menu is anchored at (100, 100) with its arrow pointing up, and every result for any
		// platform goes to ShareResultHandler.
		cn.sharesdk.unity3d.ShareSDK.showShareMenu (pts, content, 100, 100, cn.sharesdk.unity3d.MenuArrowDirection.Up, ShareResultHandler);
	}

	private void ShareResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable shareInfo, Hashtable error, bool end) {
		// Only Success and Fail are logged; any other state passes with no action.
		if (state == cn.sharesdk.unity3d.ResponseState.Success) {
			Debug.Log("Share Success");
		} else if (state == cn.sharesdk.unity3d.ResponseState.Fail) {
			Debug.Log("Share Fail");
		}
	}
}
