/*
 * Declares a delegate for reporting progress on an id, and an internal token client that returns
 * the email and access token either directly or through callbacks, requests an ID token, and sets
 * a rationale.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(
        string id,
        double progress,
        Action<bool> callback);

    internal interface TokenClient
    {
        string GetEmail();

        void GetEmail(Action<CommonStatusCodes, string> callback);

        string GetAccessToken();

        void GetIdToken(string serverClientId,
            Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
