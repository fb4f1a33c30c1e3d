using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Leaderboard Manager
/// Uploads the Player Score to our iOS Leaderboard
/// </summary>
public class LeaderboardManager : MonoBehaviour
{

    // iOS Leaderboard ID unique to this app
    private string      leaderboardID       = "Donthitme_topLevel";


    /// <summary>
    /// This class only ever sets this to true, and does so only from an authentication callback.
    /// </summary>
    public              bool                loginSuccessful;

    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    void Start()
    {
        // Authenticate User
        AuthenticateUser();
    }

    /// <summary>
    /// Authenticate User at Start
    /// </summary>
    void AuthenticateUser()
    {
        // User Authentication
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                loginSuccessful = true;
                Debug.Log("TC-Leaderboard-Authentication Success");
            }
            else
            {
                Debug.Log("TC-Leaderboard-Authentication Failed!");
            }
        });
    }


    /// <summary>
    /// Submits the Current Score to the Leaderboard
    /// </summary>
    /// <param name="myScore"></param>
    public void PostScoreOnLeaderBoard(int myScore)
    {

        // If authentication has not succeeded yet, authenticate first and report from inside the
        // callback, so a score posted before Start's login finished still gets reported.
        if (loginSuccessful)
        {
            Social.ReportScore(myScore, leaderboardID, (bool success) =>
            {
                // Upload failures on this path are not logged.
                if (success)
                {
                    Debug.Log("TC-Leaderboard-Authentication Score Uploaded");
                }
            });
        }
        else
        {
            // Login Player and then Post
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    loginSuccessful = true;
                    // myScore is captured by the lambda and reported only after authentication
                    // succeeds; if authentication fails, the score is dropped.
                    Social.ReportScore(myScore, leaderboardID, (bool successful) =>
                    {
                        if (successful)
                        {
                            Debug.Log("TC-Leaderboard- Score Uploaded");
                        }
                        else
                        {
                            Debug.Log("TC-Leaderboard- Score Upload Failed");
                        }
                    });
                }
                else
                {
                    Debug.Log("TC-Leaderboard- Score Upload Failed");
                }
            });
        }
    }

}
