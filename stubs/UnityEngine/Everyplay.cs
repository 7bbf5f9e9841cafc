// Stand-in for the Everyplay gameplay-recording SDK. There is no recorder here: IsSupported is
// false unless a test sets Supported; the other calls print what they would do.
using System;

public static class Everyplay
{
	/// <summary>Only a test sets it.</summary>
	public static bool Supported;

	public static bool IsSupported()
	{
		return Supported;
	}

	public static bool IsRecording()
	{
		return false;
	}

	public static void StopRecording()
	{
		Console.WriteLine("Everyplay: stop recording");
	}

	public static void ShowSharingModal()
	{
		Console.WriteLine("Everyplay: sharing dialog");
	}
}
