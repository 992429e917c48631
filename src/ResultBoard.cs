/*
 * Shows the online leaderboard for the current game mode and keeps the player's score on it. Start
 * picks the board name and the login prompt. The public entry points then chain JSON POST
 * requests, each awaited in its own coroutine: user-info sign-in leads to posting the stored best,
 * and a finished post always fetches the ranking. A successful ranking fills the nine rows and the
 * fid array, which GetUserAvatar reads to load pictures. Start must run first, since score and
 * ranking requests send the board name it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class ResultBoard : MonoBehaviour 
{
	private const string LeaderboardID = "YOUR_LEADERBOARD_APP_ID";
	public Text[] Name;
	public Text[] Score;
	public Text yourRank;
	public Text ranktext;
	public Image[] avatar;
	
	private string Leaderboard = string.Empty;

	private Sprite image;
	/// <summary>
	/// Facebook IDs per row, written by the ranking reply and read by GetUserAvatar.
	/// </summary>
	private string[] fid = new string[9];

	public GameObject fblogin;
	

	public static bool _isBoard = false;
	
	void Start () 
	{
		if (ModeController.isEndless)
		{
			Leaderboard = "CoDienAndroid11";
		}
		else if (ModeController.isStomped)
		{
			Leaderboard = "BanDoAndroid11";
		}
		else if (ModeController.isTime)
		{
			Leaderboard = "ThoiGianAndroid11";
		}
		else if (ModeController.isFossil)
		{
			Leaderboard = "ThuThapAndroid11";
		}	


		// A stored ID means the player signed in before, so the login button is hidden.
		if (PlayerPrefs.GetString("fid", string.Empty) != string.Empty){
			fblogin.SetActive (false);
			ranktext.text = string.Empty;	
		}
		else if (FontController.english){
			ranktext.text = "LOGIN  TO  FACEBOOK  FOR  UPDATE  SCORE";
		}
		else{
			ranktext.text = "ĐĂNG NHẬP FACEBOOK ĐỂ CẬP NHẬT ĐIỂM SỐ";
		}
			
	}

	public static string GetFacebookID()
	{
		return PlayerPrefs.GetString("fid", string.Empty);
	}
	
	public static void SaveFacebookID(string fid)
	{
		PlayerPrefs.SetString("fid", fid);
	}
	
	/// <summary>
	/// The two branches differ only in order: ascending in time mode, descending otherwise. Callers
	/// pass "-1" when no ID is known.
	/// </summary>
	public void GetUserRanking(string facebookID)  
	{
		JSONClass param;
		
		if (!ModeController.isTime)
		{
			param = new JSONClass(){
				{"appid", LeaderboardID}, 
				{"boardname", Leaderboard}, 
				{"did", SystemInfo.deviceUniqueIdentifier}, 
				{"order", "descending"},
				{"fid", facebookID}
			};
		}
		else
		{
			param = new JSONClass(){
				{"appid", LeaderboardID}, 
				{"boardname", Leaderboard}, 
				{"did", SystemInfo.deviceUniqueIdentifier}, 
				{"order", "ascending"},
				{"fid", facebookID}
			};
		}
		
		
		param["maxtop"].AsInt = 8;
		param["radius"].AsInt = 2;
		param["os"]="android";
		print ("get user ranking request: " + param.ToString ());
		
		WWW request = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", param.ToString ());
		StartCoroutine (WaitForGetUserRanking (request));
	}

	/// <summary>
	/// Passing a body makes WWW send a POST, here carrying UTF-8 JSON.
	/// </summary>
	private WWW BuildRequest(string url, string jsonsString)
	{
		UTF8Encoding encoding = new UTF8Encoding ();
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		return new WWW (url, encoding.GetBytes (jsonsString), headers);
	}


	
	private IEnumerator WaitForGetUserRanking(WWW request)
	{
		yield return request;
		if(request.error == null)
		{
			print ("get user ranking content: " + request.text);
			
			JSONNode data = JSON.Parse (request.text);
			
			try{	
				//label ranking:
				if (data["me"].ToString() != "\"null\"")
				{
					yourRank.text = (data["me"]["rank"].AsInt + 1).ToString ();
					if (FontController.english) {
						yourRank.text = "BEST YOUR RANK:" + yourRank.text;
					} else {
						yourRank.text = "Xếp hạng cao nhất của bạn:" + yourRank.text;
					}
				}
				JSONArray topUsers = data["users"].AsArray;
				
				// Any exception while filling, such as a missing label or a non-numeric time
				// score, ends the loop inside the empty catch; rows done so far stay and avatars
				// are still requested.
				for(int i = 0; i < 9; i++)
				{
					JSONNode user = topUsers[i];
					fid[i] = user["fid"];
					Name[i].text = user["name"];
					Score[i].text = user["score"];
					// Time scores are split by 60 into zero-padded minutes and seconds: 125 gives
					// 2 and 5, shown as "02:05".
					if(Leaderboard == "ThoiGianAndroid11")
					{
						int _score = Int32.Parse(user["score"]);
						int mins = _score / 60;
						int secs = _score % 60;
						if(mins < 10)
						{
							Score[i].text = "0" + mins.ToString () + ":";
						}
						else
						{
							Score[i].text = mins.ToString () + ":";
						}
						if(secs < 10)
						{
							Score[i].text = Score[i].text + "0" + secs.ToString ();
						}
						else
						{
							Score[i].text = Score[i].text + secs.ToString ();
						}
					}
					
				}
				
			} catch (Exception){
			}
			
			GetUserAvatar ();
		}
		else
		{
			print ("get user ranking error: " + request.error);
		}
	}
	
	/// <summary>
	/// Each download has its own coroutine carrying its row index i, so pictures can arrive in any
	/// order and still land in the right row.
	/// </summary>
	private IEnumerator WaitForGetUserAvatar(WWW www, int i)
	{
		yield return www;
		if(www.error == null)
		{
			try{
				image = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(.5f, .5f));
				avatar[i].sprite = image;
				
			} catch (Exception){
			}
		}
		else
		{
			print ("get user avatar error: " + www.error);
		}
	}
	
	/// <summary>
	/// Rows with an empty fid get no request.
	/// </summary>
	private void GetUserAvatar()
	{
		for(int i = 0; i < 9; i++){
			if(!string.IsNullOrEmpty(fid[i]))
			{
				WWW www = new WWW("http://graph.facebook.com/" + fid[i] + "/picture?type=square");
				StartCoroutine(WaitForGetUserAvatar(www,i));
			}
		}
		
		
	}
	
	private void PostScore(string score, string facebookID)
	{
		JSONClass param;
		if (!ModeController.isTime)
		{
			param = new JSONClass(){
				{"appid", LeaderboardID}, 
				{"boardname", Leaderboard}, 
				{"did", SystemInfo.deviceUniqueIdentifier}, 
				{"order", "descending"},
				{"fid",facebookID}
			};
		}
		else
		{
			param = new JSONClass(){
				{"appid", LeaderboardID}, 
				{"boardname", Leaderboard}, 
				{"did", SystemInfo.deviceUniqueIdentifier}, 
				{"order", "ascending"},
				{"fid",facebookID}
			};
		}
		
		
		param["expired"].AsInt = 604800000;
		param["score"] = score;
		param ["os"] = "android";
	
		print ("post score object: " + param.ToString());
		
		WWW request = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", param.ToString ());
		StartCoroutine (WaitForPostScore (request, facebookID));
	}
	
	private IEnumerator WaitForPostScore(WWW request, string facebookID)
	{
		yield return request;
		if (request.error == null) 
		{
			print ("post score successfully : " + request.text);
		}
		else 
		{
			print ("post score error: " + request.error);
		}
		
		GetUserRanking(facebookID);
	}

	/// <summary>
	/// The mode's stored best is read and reset to 0 first, so a repeat call has nothing new to
	/// post. Without an ID only the ranking for "-1" is fetched; otherwise a score of "0" skips the
	/// post, and any other score is posted and WaitForPostScore then fetches the ranking.
	/// </summary>
	public void PostScoreAndGetUserRanking(string facebookID)
	{
		string score = string.Empty;
		if (ModeController.isTime)
		{
			score = PlayerPrefs.GetInt ("best4",0).ToString();
			PlayerPrefs.SetInt ("best4",0);
				
				
		}
		else if (ModeController.isEndless)
		{
			score = PlayerPrefs.GetInt ("best1",0).ToString();
			PlayerPrefs.SetInt ("best1",0);
		}
		else if (ModeController.isStomped)
		{
			score = PlayerPrefs.GetInt ("best2",0).ToString();
			PlayerPrefs.SetInt ("best2",0);
		}
		else if (ModeController.isFossil)
		{
			score = PlayerPrefs.GetInt ("best3",0).ToString();
			PlayerPrefs.SetInt ("best3",0);
		}	
		
		
		if (string.IsNullOrEmpty(facebookID))
		{
			GetUserRanking("-1");
			return;
		}
		
		//get the user's ranking if score = "0"
		if (score != "0"){
			// post score & get ranking of user
			PostScore(score, facebookID);
		}else{		
			GetUserRanking (facebookID);
		}
		
		
	}
	
	/// <summary>
	/// A non-empty ID is saved for Start to find in later sessions before the score is posted.
	/// </summary>
	public void ReturnFacebookIDFromNative(string facebookID)
	{
		if (string.IsNullOrEmpty(facebookID))
		{
			GetUserRanking("-1");
			return;
		}
		
		SaveFacebookID(facebookID);
		PostScoreAndGetUserRanking(facebookID);
	}
	
	/// <summary>
	/// The id field of the parsed info is saved, then the whole object is sent to sign in;
	/// WaitForPostUserInfo posts the score on success and only fetches the ranking on failure.
	/// </summary>
	public void ReturnUserInfoFromNative(string userInfo)
	{
		if (string.IsNullOrEmpty(userInfo))
		{
			GetUserRanking("-1");
			return;
		}
		
		JSONNode data = JSON.Parse (userInfo);
		SaveFacebookID(data["id"]);
		PostUserInfo(data);
	}
	
	/// <summary>
	/// No board name is sent, so this request does not depend on the mode chosen in Start.
	/// </summary>
	private void PostUserInfo(JSONNode data)
	{
		var postObj = new JSONClass(){
			{"appid", LeaderboardID}, 
			{"did", SystemInfo.deviceUniqueIdentifier}, 
			{"fb_basic_info", data}
		};
		postObj ["os"] = "android";
		
		print ("post user info object: " + postObj.ToString());
		
		WWW request = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/account/facebook/signin", postObj.ToString());
		StartCoroutine(WaitForPostUserInfo(request, data["id"]));
	}
	
	private IEnumerator WaitForPostUserInfo(WWW request, string facebookID)
	{
		yield return request;
		if (request.error == null) 
		{
			print ("post user info successfully : " + request.text);
			fblogin.SetActive (false);
			ranktext.text = string.Empty;
			//facebook login successfully! we post score and get user ranking
			PostScoreAndGetUserRanking(facebookID);
		}
		else 
		{
			print ("post user info error: " + request.error);
			GetUserRanking(facebookID);
		}
	}
}
