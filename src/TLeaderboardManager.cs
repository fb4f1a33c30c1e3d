/*
 * Signs the local user in to the platform's social service at start and posts scores to one fixed
 * leaderboard. If no sign-in has succeeded yet, posting first retries authentication and reports
 * the score only when that succeeds. A failed sign-in leaves loginSuccessful false, so the next
 * post tries again.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;



public class TLeaderboardManager : MonoBehaviour
{
    string leaderboardID = "towerbash_TopLevel";
	/// <summary>
	/// Set true only in a successful authentication callback; nothing here sets it back to false.
	/// </summary>
	public bool loginSuccessful;

      // Start is called before the first frame update
    void Start()
    {
      this.AuthenticateUser();
    }

      // call in the beggining
    void AuthenticateUser() {
        // The callback runs later, and until it reports success, posts take the re-authenticate
        // path.
        Social.localUser.Authenticate(success => {
            if (success) {
                this.loginSuccessful = true;
                Debug.Log("TC-Leaderboard-Authentication Success");
            } else {
                Debug.Log("TC-Leaderboard-Authentication Failed!");
            }
        });
    }

    public void PostScoreOnLeaderBoard(int myScore) {
        if(this.loginSuccessful) {
            Social.ReportScore(myScore, leaderboardID, success => {
                if (success) {
                    Debug.Log("TC-Leaderboard-Authentication Score Uploaded");
                }
            });
        } else {
            Social.localUser.Authenticate(success => {
                if (success) {
                    this.loginSuccessful = true;
                    Social.ReportScore(myScore, leaderboardID, successful => {
                        if (successful) {
                            Debug.Log("TC-Leaderboard- Score Uploaded");
                        } else {
                            Debug.Log("TC-Leaderboard- Score Upload Failed");
                        }
                    });
                } else {
                    Debug.Log("TC-Leaderboard- Score Upload Failed");
                }
            });
        }

    }

}
