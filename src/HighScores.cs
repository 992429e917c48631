using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

public class HighScores : MonoBehaviour
{
    const string LeaderboardID = "YOUR_LEADERBOARD_APP_ID";

    public GameObject highscores;


    public Text[] Name;
    public Text[] Score;

    public Text[] Name1;
    public Text[] Score1;

    public Text[] Name2;
    public Text[] Score2;

    public Text[] Name3;
    public Text[] Score3;

    public static bool isPopup = false;

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (isPopup)
            {
                highscores.SetActive(false);
                Invoke("SetHighscore", 0.1f);
            }
        }
    }

    void SetHighscore()
    {
        isPopup = false;
    }

    public void OnOpen()
    {
        isPopup = true;
        StaticInterop.CheckInternet();
        StaticInterop.ShowPopupAds();
        PostScoreAndGetUserRanking(ResultBoard.GetFacebookID());

        highscores.SetActive(true);


    }
    public void OnClose()
    {
        isPopup = false;
        highscores.SetActive(false);
    }

    #region Post Score get User Ranking

    private void PostScoreAndGetUserRanking(string facebookID)
    {

        //Calulate Score
        string fossel = string.Empty;
        string endless = string.Empty;
        string timetrial = string.Empty;
        string stomped = string.Empty;

        fossel = PlayerPrefs.GetInt("best1", 0).ToString();
        endless = PlayerPrefs.GetInt("best2", 0).ToString();
        timetrial = PlayerPrefs.GetInt("best4").ToString();
        stomped = PlayerPrefs.GetInt("best3", 0).ToString();

        if (fossel != "0")
        {
            PostScore(fossel, facebookID);
        }
        if (endless != "0")
        {
            PostScore1(endless, facebookID);
        }
        if (stomped != "0")
        {
            PostScore3(stomped, facebookID);
        }
        if (timetrial != "0")
        {
            PostScore2(timetrial, facebookID);
        }
        else
            GetUserRanking();
    }

    private void PostScore(string score, string facebookID)
    {
        #region Build request
        JSONClass jsonObj = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "CoDienAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},
            {"fid", facebookID},
        };
        jsonObj["expired"].AsInt = 604800000;
        jsonObj["score"] = score;
        jsonObj["os"] = "android";



        WWW postScoreRequest = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", jsonObj.ToString());
        #endregion

        //send post score request to get Leader Board
        StartCoroutine(WaitForPostScore(postScoreRequest, facebookID));

    }

    private void PostScore3(string score, string facebookID)
    {
        #region Build request
        JSONClass jsonObj = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "ThuThapAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},
            {"fid", facebookID},
        };
        jsonObj["expired"].AsInt = 604800000;
        jsonObj["score"] = score;
        jsonObj["os"] = "android";


        print("post score object: " + jsonObj.ToString());



        WWW postScoreRequest1 = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", jsonObj.ToString());
        #endregion

        //send post score request to get Leader Board
        StartCoroutine(WaitForPostScore(postScoreRequest1, facebookID));

    }

    private void PostScore1(string score, string facebookID)
    {
        #region Build request
        JSONClass jsonObj = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "BanDoAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},
            {"fid", facebookID},
        };
        jsonObj["expired"].AsInt = 604800000;
        jsonObj["score"] = score; 
        jsonObj["os"] = "android";




        WWW postScoreRequest2 = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", jsonObj.ToString());
        #endregion

        //send post score request to get Leader Board
        StartCoroutine(WaitForPostScore(postScoreRequest2, facebookID));

    }

    private void PostScore2(string score, string facebookID)
    {

        #region Build request
        JSONClass jsonObj = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "ThoiGianAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "ascending"},
            {"fid", facebookID},
        };
        jsonObj["expired"].AsInt = 604800000;
        jsonObj["score"] = score;
        jsonObj["os"] = "android";



        print("post score object: " + jsonObj.ToString());



        WWW postScoreRequest = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", jsonObj.ToString());
        #endregion

        //send post score request to get Leader Board
        StartCoroutine(WaitForPostScore(postScoreRequest, facebookID));

    }

    #endregion

    IEnumerator WaitForPostScore(WWW request, string facebookID)
    {
        yield return request;

        if (request.error == null)
        {
            print("post score successfully : " + request.text);
        }
        else
        {
            print("post score error: " + request.error);
        }
        GetUserRanking();

    }
    #region Get Users ranking

    private void GetUserRanking()
    {
        #region  Build request

        JSONClass jsonObj = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "CoDienAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},

            {"fid", "000000000000000"},

        };

        JSONClass jsonObj2 = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "BanDoAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},

            {"fid", "000000000000000"},

        };

        JSONClass jsonObj3 = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "ThoiGianAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "ascending"},

              {"fid", "000000000000000"},

        };


        JSONClass jsonObj4 = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "ThuThapAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},

            {"fid", "000000000000000"},

        };


        //User's top infomation
        jsonObj["maxtop"].AsInt = 4;
        jsonObj["radius"].AsInt = 2;

        jsonObj2["maxtop"].AsInt = 4;
        jsonObj2["radius"].AsInt = 2;

        jsonObj3["maxtop"].AsInt = 4;
        jsonObj3["radius"].AsInt = 2;


        jsonObj4["maxtop"].AsInt = 4;
        jsonObj4["radius"].AsInt = 2;



        jsonObj["os"] = "android";
        jsonObj2["os"] = "android";
        jsonObj3["os"] = "android";
        jsonObj4["os"] = "android";

        WWW requestv2 = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", jsonObj.ToString());
        WWW requestv3 = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", jsonObj2.ToString());
        WWW requestv4 = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", jsonObj3.ToString());
        WWW requestv5 = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", jsonObj4.ToString());

        #endregion


        StartCoroutine(WaitForGetUserRankingEndless(requestv2));
        StartCoroutine(WaitForGetUserRankingStomped(requestv3));
        StartCoroutine(WaitForGetUserRankingTimeTrial(requestv4));
        StartCoroutine(WaitForGetUserRankingFossil(requestv5));
    }

    private WWW BuidlRequest(string url, string jsonsString)
    {
        var encoding = new UTF8Encoding();
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");

        return new WWW(url, encoding.GetBytes(jsonsString), postHeader);
    }

    IEnumerator WaitForGetUserRankingEndless(WWW request)
    {
        yield return request;

        if (request.error == null)
        {
            var data = JSON.Parse(request.text);
            try
            {
                JSONArray topUsers = data["users"].AsArray;
                for (int i = 0; i < 5; i++)
                {
                    var user = topUsers[i];
                    string fbName = (string)user ["name"];
                    Name [i].text = fbName;
                    Score [i].text = ((string)user ["score"]);


                }
            } catch (Exception e)
            {
                print("get user ranking error: " + e.Message);
            }
        } else
        {
            print("get user ranking error: " + request.error);
        }
    }
    IEnumerator WaitForGetUserRankingFossil(WWW request)
    {
        yield return request;

        if (request.error == null)
        {
            var data = JSON.Parse(request.text);
            try
            {
                JSONArray topUsers = data["users"].AsArray;
                for (int i = 0; i < 5; i++)
                {
                    var user = topUsers[i];
                    string fbName = (string)user ["name"];
                    Name3 [i].text = fbName;
                    Score3 [i].text = ((string)user ["score"]);


                }
            } catch (Exception e)
            {
                print("get user ranking error: " + e.Message);
            }
        } else
        {
            print("get user ranking error: " + request.error);
        }
    }
    IEnumerator WaitForGetUserRankingStomped(WWW request)
    {
        yield return request;

        if (request.error == null)
        {
            var data = JSON.Parse(request.text);
            try
            {
                JSONArray topUsers = data["users"].AsArray;
                for (int i = 0; i < 5; i++)
                {
                    var user = topUsers[i];
                    string fbName = (string)user ["name"];
                    Name1 [i].text = fbName;
                    Score1 [i].text = ((string)user ["score"]);


                }
            } catch (Exception e)
            {
                print("get user ranking error: " + e.Message);
            }
        } else
        {
            print("get user ranking error: " + request.error);
        }
    }
    IEnumerator WaitForGetUserRankingTimeTrial(WWW request)
    {
        yield return request;

        if (request.error == null)
        {
            var data = JSON.Parse(request.text);
            try
            {
                JSONArray topUsers = data["users"].AsArray;
                for (int i = 0; i < 5; i++)
                {
                    var user = topUsers[i];
                    string fbName = (string)user ["name"];
                    Name2 [i].text = fbName;
                    if (user == null)
                    {
                        Score2 [i].text = null;
                        continue;
                    }

                    int _score = int.Parse ((string)user ["score"]);
                    int mins = _score / 60;
                    int secs = _score % 60;
                    if (mins < 10)
                        Score2 [i].text = "0" + mins.ToString () + ":";
                    else
                        Score2 [i].text = mins.ToString () + ":";

                    if (secs < 10)
                    {
                        Score2 [i].text += "0" + secs.ToString ();
                    } else
                        Score2 [i].text += secs.ToString ();

                }
            } catch (Exception e)
            {
                print("get user ranking error: " + e.Message);
            }
        } else
        {
            print("get user ranking error: " + request.error);
        }
    }


    #endregion

    #region get FacebookID and Post score
    public void ReturnFacebookIDFromNative(string facebookID)
    {
        print("ReturnFacebookIDFromNative: " + facebookID);


        if (string.IsNullOrEmpty(facebookID))
        {
            GetUserRanking();
        } else
        {
            ResultBoard.SaveFacebookID(facebookID);
            PostScoreAndGetUserRanking(facebookID);
        }
    }

    public void ReturnUserInfoFromNative(string userInfo)
    {
        print("PostUserInfo: " + userInfo);
        if (string.IsNullOrEmpty(userInfo))
        {
            GetUserRanking();
        } else
        {
            var data = JSON.Parse(userInfo);
            ResultBoard.SaveFacebookID(data["id"]);

            PostUserInfo(data);
        }
    }

    private void PostUserInfo(JSONNode data)
    {
        #region  Build request
        JSONClass jsonObj = new JSONClass
        {
            {"appid", LeaderboardID},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"fb_basic_info", data}
        };

        jsonObj["os"] = "android";

        print("post user info object: " + jsonObj.ToString());

        var postScoreRequest = BuidlRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/account/facebook/signin", jsonObj.ToString());
        #endregion

        //send post user info request to get Leader Board
        StartCoroutine(WaitForPostUserInfo(postScoreRequest, data["id"]));

    }

    IEnumerator WaitForPostUserInfo(WWW request, string facebookID)
    {
        yield return request;

        if (request.error == null)
        {
            print("post user info successfully : " + request.text);
            PostScoreAndGetUserRanking(facebookID);
        } else
        {
            print("post user info error: " + request.error);
            GetUserRanking();
        }
    }


    #endregion
}
