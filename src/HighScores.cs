/*
 * Shows a leaderboard panel for four game modes. Opening it reads each mode's best score from
 * PlayerPrefs, posts every non-zero one to a leaderboard web service, and then requests the top
 * entries of all four boards. Each post and each ranking request runs as its own coroutine, and
 * every finished post starts a fresh ranking fetch, so the four result tables may be filled
 * several times and in any order. Public entry points also accept a Facebook ID or a user-info
 * JSON string, save it, and run the same post-then-rank sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

public class HighScores : MonoBehaviour
{
    /// <summary>
    /// Sent as appid in every request body, for score posts, ranking queries and the sign-in
    /// request.
    /// </summary>
    const string LeaderboardID = "YOUR_LEADERBOARD_APP_ID";

    public GameObject highscores;


    /// <summary>
    /// Rows of the endless board (best1, CoDienAndroid11). Each Name and Score array needs at least
    /// five entries because the ranking loops write indexes 0 to 4.
    /// </summary>
    public Text[] Name;
    public Text[] Score;

    /// <summary>
    /// Rows of the board posted from best2 (BanDoAndroid11).
    /// </summary>
    public Text[] Name1;
    public Text[] Score1;

    /// <summary>
    /// Rows of the time trial board (best4, ThoiGianAndroid11), where scores are shown as mm:ss.
    /// </summary>
    public Text[] Name2;
    public Text[] Score2;

    /// <summary>
    /// Rows of the board posted from best3 (ThuThapAndroid11).
    /// </summary>
    public Text[] Name3;
    public Text[] Score3;

    /// <summary>
    /// Static so other components, such as HighScores1, read and clear the same flag. It is true
    /// while the panel counts as open.
    /// </summary>
    public static bool isPopup = false;

    void Update()
    {
        // Escape closes the panel only when isPopup says it is open. The flag is cleared 0.1
        // seconds later through SetHighscore rather than at once, so anything reading it during
        // that span still sees true.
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

    /// <summary>
    /// Sets the flag and starts the network requests before activating the panel. The requests are
    /// asynchronous, so the panel appears with whatever text it already held until the responses
    /// arrive.
    /// </summary>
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

    /// <summary>
    /// Posts each mode's stored best under the given ID. A best of 0, which is also PlayerPrefs'
    /// value for a missing key, means that mode is skipped.
    /// </summary>
    private void PostScoreAndGetUserRanking(string facebookID)
    {

        //Calculate Score
        string endless = string.Empty;
        string stomped = string.Empty;
        string timetrial = string.Empty;
        string fossil = string.Empty;

        endless = PlayerPrefs.GetInt("best1", 0).ToString();
        stomped = PlayerPrefs.GetInt("best2", 0).ToString();
        // No default is passed here, but GetInt still returns 0 for a missing key, so the zero
        // check below works the same as for the other modes.
        timetrial = PlayerPrefs.GetInt("best4").ToString();
        fossil = PlayerPrefs.GetInt("best3", 0).ToString();

        if (endless != "0")
        {
            PostScoreEndless(endless, facebookID);
        }
        if (stomped != "0")
        {
            PostScoreStomped(stomped, facebookID);
        }
        if (fossil != "0")
        {
            PostScoreFossil(fossil, facebookID);
        }
        // Only the time trial branch has an else. When its best is 0 the ranking is fetched here
        // directly; otherwise the fetch happens once that post completes. Every other post that
        // runs also triggers its own fetch. For example, with endless and time trial both
        // non-zero, GetUserRanking runs twice, and with all four at zero it runs once, from here.
        if (timetrial != "0")
        {
            PostScoreTimeTrial(timetrial, facebookID);
        }
        else
            GetUserRanking();
    }

    /// <summary>
    /// Builds the endless-mode post body. The four PostScore methods differ only in board name and,
    /// for time trial, the order field.
    /// </summary>
    private void PostScoreEndless(string score, string facebookID)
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
        // Set through AsInt, while score below is assigned as the string built in
        // PostScoreAndGetUserRanking.
        jsonObj["expired"].AsInt = 604800000;
        jsonObj["score"] = score;
        jsonObj["os"] = "android";



        WWW postScoreRequest = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", jsonObj.ToString());
        #endregion

        //send post score request to get Leader Board
        StartCoroutine(WaitForPostScore(postScoreRequest, facebookID));

    }

    private void PostScoreFossil(string score, string facebookID)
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



        WWW postScoreRequest = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", jsonObj.ToString());
        #endregion

        //send post score request to get Leader Board
        StartCoroutine(WaitForPostScore(postScoreRequest, facebookID));

    }

    private void PostScoreStomped(string score, string facebookID)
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




        WWW postScoreRequest = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", jsonObj.ToString());
        #endregion

        //send post score request to get Leader Board
        StartCoroutine(WaitForPostScore(postScoreRequest, facebookID));

    }

    private void PostScoreTimeTrial(string score, string facebookID)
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



        WWW postScoreRequest = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score", jsonObj.ToString());
        #endregion

        //send post score request to get Leader Board
        StartCoroutine(WaitForPostScore(postScoreRequest, facebookID));

    }

    #endregion

    /// <summary>
    /// Waits for the post to finish. Success and failure are only logged, and the ranking fetch
    /// runs in both cases, so a failed post still refreshes the tables.
    /// </summary>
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

    /// <summary>
    /// Requests the top entries of all four boards at once, each with maxtop 4, radius 2 and the
    /// same fixed fid rather than the player's ID. Each response goes to its own coroutine and
    /// table.
    /// </summary>
    private void GetUserRanking()
    {
        #region  Build request

        JSONClass endlessJson = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "CoDienAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},

            {"fid", "000000000000000"},

        };

        JSONClass stompedJson = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "BanDoAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},

            {"fid", "000000000000000"},

        };

        JSONClass timeTrialJson = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "ThoiGianAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "ascending"},

              {"fid", "000000000000000"},

        };


        JSONClass fossilJson = new JSONClass
        {
            {"appid", LeaderboardID},
            {"boardname", "ThuThapAndroid11"},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"order", "descending"},

            {"fid", "000000000000000"},

        };


        //User's top information
        endlessJson["maxtop"].AsInt = 4;
        endlessJson["radius"].AsInt = 2;

        stompedJson["maxtop"].AsInt = 4;
        stompedJson["radius"].AsInt = 2;

        timeTrialJson["maxtop"].AsInt = 4;
        timeTrialJson["radius"].AsInt = 2;


        fossilJson["maxtop"].AsInt = 4;
        fossilJson["radius"].AsInt = 2;



        endlessJson["os"] = "android";
        stompedJson["os"] = "android";
        timeTrialJson["os"] = "android";
        fossilJson["os"] = "android";

        WWW endlessRequest = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", endlessJson.ToString());
        WWW stompedRequest = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", stompedJson.ToString());
        WWW timeTrialRequest = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", timeTrialJson.ToString());
        WWW fossilRequest = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/score/topscore/v2", fossilJson.ToString());

        #endregion


        // The four coroutines finish independently and each writes only its own Name/Score pair,
        // so their completion order does not matter.
        StartCoroutine(WaitForGetUserRankingEndless(endlessRequest));
        StartCoroutine(WaitForGetUserRankingStomped(stompedRequest));
        StartCoroutine(WaitForGetUserRankingTimeTrial(timeTrialRequest));
        StartCoroutine(WaitForGetUserRankingFossil(fossilRequest));
    }

    /// <summary>
    /// Encodes the JSON as UTF-8 bytes and adds a JSON Content-Type header. Passing a body makes
    /// WWW send a POST, and the request starts as soon as it is constructed.
    /// </summary>
    private WWW BuildRequest(string url, string jsonsString)
    {
        var encoding = new UTF8Encoding();
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");

        return new WWW(url, encoding.GetBytes(jsonsString), postHeader);
    }

    /// <summary>
    /// Fills Name/Score from the endless board. On success it reads the users array and copies name
    /// and score of entries 0 to 4. Any exception in that loop, such as a table with fewer than
    /// five Text fields, is caught and logged, and rows already written stay as they are.
    /// </summary>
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
                    Name [i].text = user ["name"];
                    Score [i].text = user ["score"];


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
    /// <summary>
    /// Same flow as the endless handler, but writes Name3/Score3 for the board posted from best3.
    /// </summary>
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
                    Name3 [i].text = user ["name"];
                    Score3 [i].text = user ["score"];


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
    /// <summary>
    /// Same flow as the endless handler, but writes Name1/Score1 for the board posted from best2.
    /// </summary>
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
                    Name1 [i].text = user ["name"];
                    Score1 [i].text = user ["score"];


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
    /// <summary>
    /// Same flow as the endless handler, but writes Name2/Score2 and splits each integer score by
    /// 60 into two zero-padded parts shown as mm:ss.
    /// </summary>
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
                    Name2 [i].text = user ["name"];
                    // An empty slot clears the score text and skips the formatting.
                    if (user == null)
                    {
                        Score2 [i].text = null;
                        continue;
                    }

                    // int.Parse throws on a non-integer score; the catch below logs it, and the
                    // remaining rows are not written. Example: 125 gives mins 2 and secs 5, shown
                    // as 02:05, and 754 gives 12:34.
                    int _score = int.Parse (user ["score"]);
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
    /// <summary>
    /// An empty ID skips posting and only refreshes the tables. Otherwise the ID is saved through
    /// ResultBoard before the scores are posted under it.
    /// </summary>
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

    /// <summary>
    /// Expects a JSON object with an id field. The id is saved, and the whole object is sent to the
    /// sign-in endpoint before any score is posted.
    /// </summary>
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
        // The parsed user info is nested unchanged under fb_basic_info.
        JSONClass jsonObj = new JSONClass
        {
            {"appid", LeaderboardID},
            {"did", SystemInfo.deviceUniqueIdentifier},
            {"fb_basic_info", data}
        };

        jsonObj["os"] = "android";

        print("post user info object: " + jsonObj.ToString());

        var request = BuildRequest("http://leaderboard.example:8888/leader_board_record-1.0/v0.3/account/facebook/signin", jsonObj.ToString());
        #endregion

        //send post user info request to get Leader Board
        StartCoroutine(WaitForPostUserInfo(request, data["id"]));

    }

    /// <summary>
    /// Scores are posted under the ID only after sign-in succeeds. If sign-in fails, no score is
    /// posted and only the ranking is fetched.
    /// </summary>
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
