// Stand-in for the mobile native pop-up plug-in (rate-us dialog, message boxes, iOS pop-ups).
// Dialogs are printed; the rate dialog completes with the answer set in Answer (DECLINED unless set).
using System;

public enum MNDialogResult { RATED, REMIND, DECLINED }

public class MobileNativeRateUs
{
	/// <summary>The answer the next rate dialog completes with.</summary>
	public static MNDialogResult Answer = MNDialogResult.DECLINED;

	readonly string title, message;

	public event Action<MNDialogResult> OnComplete;

	public MobileNativeRateUs(string title, string message)
	{
		this.title = title;
		this.message = message;
	}

	public void SetAppleId(string appleId) { }

	public void Start()
	{
		Console.WriteLine("Rate dialog: " + title + " / " + message + " -> " + Answer);
		if (OnComplete != null) OnComplete(Answer);
	}
}

public class MobileNativeMessage
{
	public MobileNativeMessage(string title, string message)
	{
		Console.WriteLine("Message: " + title + " / " + message);
	}
}

public class ISN_Result
{
	public bool IsSucceeded { get; set; }
}

public static class IOSNativePopUpManager
{
	public static void showMessage(string title, string message)
	{
		Console.WriteLine("Message: " + title + " / " + message);
	}
}
