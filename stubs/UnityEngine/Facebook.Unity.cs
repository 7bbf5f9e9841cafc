// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), a sign-in service that can't
// be had here. No network: a log-in logs in a local user with an id and a token made here, or ends
// in a cancel or an error where a test asked for one.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }

		bool Cancelled { get; }

		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; internal set; }

		public string UserId { get; internal set; }
	}

	class LoginResult : ILoginResult
	{
		public string Error { get; set; }

		public bool Cancelled { get; set; }

		public string RawResult { get; set; }
	}

	public static class FB
	{
		/// <summary>Only a test sets these: the next log-in is cancelled, or fails with this error.</summary>
		public static bool CancelNextLogin;
		public static string NextLoginError;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new LoginResult { Cancelled = CancelNextLogin, Error = NextLoginError };
			CancelNextLogin = false;
			NextLoginError = null;
			if (!result.Cancelled && result.Error == null)
			{
				var token = new AccessToken { UserId = new System.Random().Next(100000000, 999999999).ToString(), TokenString = Guid.NewGuid().ToString("N") };
				AccessToken.CurrentAccessToken = token;
				result.RawResult = "{\"user_id\": \"" + token.UserId + "\", \"access_token\": \"" + token.TokenString + "\", \"permissions\": \"" + string.Join(",", permissions) + "\"}";
			}
			if (callback != null) callback(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}
	}
}
