/*
 * Singleton with a static instance. Init starts Umeng analytics with a fixed app key and channel
 * and then refreshes the online configuration. Init has to be called for the analytics to start.
 * The share methods have empty bodies.
 */
using UnityEngine;
using Umeng;

public class UMeng_Manager {

	private const string UMENG_KEY = "YOUR_UMENG_APP_KEY";
	private const string UMENG_CHANELL = "baidu";

	private static UMeng_Manager sUMeng_Manager = new UMeng_Manager ();

	public UMeng_Manager(){}
	
	public static UMeng_Manager GetInstance(){
		return sUMeng_Manager;
	}


	public void Init(){
		//初始化umeng
		Analytics.StartWithAppKeyAndChannelId (UMENG_KEY, UMENG_CHANELL);
		Analytics.UpdateOnlineConfig();
	}


	public void OpenShare(){
	}
	
	///推送到新浪微博
	public void ShareToWeibo(){ 

	}
	
	///微信好友推送
	public void ShareToWechatFriend(){
		
	}
	
	///微信朋友圈推送
	public void ShareToWechatMonment(){
		
	}
	
	///QQ分享
	public void ShareToQQ(){	
		
	}
	
	///Facebook分享
	public void ShareToFacebook(){
		
	}
	
	///Twitter分享
	public void ShareToTwitter(){
		
	}	

}
