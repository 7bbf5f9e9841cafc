using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine for each test: no objects, time at 0, its own empty persistentDataPath.</summary>
public abstract class Fresh : IDisposable
{
	protected Fresh()
	{
		Engine.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
		UnityEngine.Random.InitState(7);
		MyNetworkManager.ClientEstablished = false;
		Facebook.Unity.FB.LogOut();
		AsynchronousClient.update_data = AsynchronousClient.update_events = AsynchronousClient.user_added = AsynchronousClient.user_removed = false;
		(UnityEngine.Advertisements.Advertisement.Ready, UnityEngine.Advertisements.Advertisement.Result) = (false, null);
		(Everyplay.Supported, MobileNativeRateUs.Answer, DayCounter.times_played) = (false, MNDialogResult.DECLINED, 0);
		Scenes.Register();
	}

	static Servers.GameServer gameServer;

	/// <summary>A new game server stand-in for this test, quick to fill rooms and to give up waiting for moves.</summary>
	protected static Servers.GameServer GameServer(int onlineLimit = 100)
	{
		var accounts = Store;
		int port = FreePort();
		gameServer = new Servers.GameServer(accounts, port) { OnlineLimit = onlineLimit, BotDelay = 0.05, MoveTimeout = 3, SpectatedRound = 0.05 };
		gameServer.Start();
		(ProjectConfig.ip, ProjectConfig.port) = ("127.0.0.1", port);
		return gameServer;
	}

	/// <summary>Steps frames, letting network answers in, until the condition holds (or 30 s pass).</summary>
	protected static bool Until(Func<bool> condition)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 0; !condition() && clock.Elapsed.TotalSeconds < 60; frame++)
		{
			Engine.Step();
			if (frame % 4 == 0) Thread.Sleep(1);
		}
		return condition();
	}

	/// <summary>The stand-in servers, started once in this process on free ports; the game is pointed at them.</summary>
	protected static Servers.Store Store
	{
		get
		{
			if (store == null)
			{
				store = new Servers.Store();
				int api = FreePort();
				new Servers.WebApiServer(store, api).Start();
				api_base = "http://127.0.0.1:" + api + "/";
			}
			ProjectConfig.api_base = api_base;
			return store;
		}
	}

	static Servers.Store store;
	static string api_base;

	protected static int FreePort()
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Stops the game as the host does at the end of its input, and starts it again on the same device.</summary>
	protected static void Restart(string scene = "Main")
	{
		Engine.Broadcast("OnApplicationQuit");
		Engine.Reset();
		MyNetworkManager.ClientEstablished = false;
		SceneManager.LoadScene(scene);
		Engine.Step();
	}

	/// <summary>What a button does: the method called on the scripts of the active object of that name.</summary>
	protected static void Press(string method, string obj, object argument = null)
	{
		GameObject.Find(obj).SendMessage(method, argument);
	}

	protected static string Text(string obj)
	{
		return GameObject.Find(obj).GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static void Run(float seconds)
	{
		for (int frame = (int)Math.Round(seconds / Engine.FrameTime); frame > 0; frame--) Engine.Step();
	}

	/// <summary>Runs frames for that much game time, then reads the screen.</summary>
	protected static T Run<T>(float seconds, Func<T> read)
	{
		Run(seconds);
		return read();
	}

	public void Dispose()
	{
		gameServer?.Stop();
		gameServer = null;
		Engine.Reset();
		Directory.Delete(Application.persistentDataPath, true);
	}
}
