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
		Engine.Reset();
		Directory.Delete(Application.persistentDataPath, true);
	}
}
