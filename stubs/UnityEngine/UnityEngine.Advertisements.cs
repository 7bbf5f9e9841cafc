// Stand-in for the engine's ads service (namespace UnityEngine.Advertisements). There are no ads
// here: no ad is ever ready and Show reports nothing, unless a test's own call sets Ready and Result.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>Only a test sets these.</summary>
		public static bool Ready;
		public static ShowResult? Result;

		public static bool IsReady(string placementId = null)
		{
			return Ready;
		}

		public static void Show(string placementId, ShowOptions options = null)
		{
			Debug.Log("Advertisement.Show: " + placementId);
			if (Result != null && options != null && options.resultCallback != null) options.resultCallback(Result.Value);
		}
	}
}
