/*
 * Checks three lower-level pieces on their own. AsynchronousClient cuts frames from a socket text
 * buffer, and UserDataOnDevice saves and loads the user file. The countdown timer runs in a small
 * scene built by hand through SceneManager.Register.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BuildTests : Fresh
{
	[Fact]
	public void FramesAreCutFromTheStreamOneAtATime()
	{
		// Each call removes one complete [START]…[END] frame from the front of the buffer through
		// ref. It returns false while the next frame is incomplete and keeps that partial text, so
		// later appended bytes can finish it.
		string stream = "[START]{\"a\":1}[END][START]{\"b\"";
		Assert.True(AsynchronousClient.ExtractDataString(ref stream, out string first, true));
		Assert.Equal("{\"a\":1}", first);
		Assert.False(AsynchronousClient.ExtractDataString(ref stream, out _, true));

		stream += ":2}[END][START]{\"c\":3}[END]";
		Assert.True(AsynchronousClient.ExtractDataString(ref stream, out string second, true));
		Assert.True(AsynchronousClient.ExtractDataString(ref stream, out string third, true));
		Assert.Equal(new[] { "{\"b\":2}", "{\"c\":3}" }, new[] { second, third });
		// Once every complete frame is taken, the buffer is left empty.
		Assert.Equal(string.Empty, stream);

		stream = "9}[END][START]{\"d\""; // a frame's tail left after a resume cleared its head, then the next frame's head
		Assert.False(AsynchronousClient.ExtractDataString(ref stream, out _, true));
		stream += ":4}[END]";
		// The leading tail with no [START] of its own is dropped along with the finished frame,
		// leaving the buffer empty.
		Assert.True(AsynchronousClient.ExtractDataString(ref stream, out string fourth, true));
		Assert.Equal(("{\"d\":4}", string.Empty), (fourth, stream));
	}

	[Fact]
	public void UserDataIsSavedOnTheDeviceAndOtherTypesAreRefused()
	{
		Assert.Null(UserDataOnDevice.Load());
		UserDataOnDevice.Save(new PersistentUserData { user_id = 12, identity_hash = "abc", display_name = "Tester" });
		var loaded = UserDataOnDevice.Load();
		Assert.Equal((12, "abc", "Tester"), (loaded.user_id, loaded.identity_hash, loaded.display_name));

		// A BinaryFormatter file holding a List<int> is written at the user data path. Load then
		// throws a SerializationException instead of returning data of another type.
		using (var file = File.Create(UserDataOnDevice.GetUserDataFilePath()))
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new System.Collections.Generic.List<int> { 1 });
		Assert.ThrowsAny<System.Runtime.Serialization.SerializationException>(() => UserDataOnDevice.Load());
	}

	[Fact]
	public void TheCountdownRunsOnGameTimeUntilAttack()
	{
		PlayerPrefs.SetInt("Tutorial", 1);
		// The scene holds only what the countdown needs: a battle field with the tile prefab, four
		// players each with a PerkManager, and a Timer object.
		SceneManager.Register("Countdown", () =>
		{
			var tile = Engine.CreatePrefab("Tile");
			var field = new GameObject("Battle field");
			field.AddComponent<PlayerPlacementManager>();
			var manager = field.AddComponent<BattleFieldManager>();
			manager.tile = tile;
			manager.empty_value = 1;
			manager.colors = new Color[4];
			manager.ui_canvas = new GameObject("UI canvas");
			manager.players = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				manager.players[i] = new GameObject("Player " + i);
				manager.players[i].AddComponent<PerkManager>();
			}
			new GameObject("Timer").AddComponent<TheTimer>();
		});
		SceneManager.LoadScene("Countdown");
		var timer = GameObject.Find("Timer").GetComponent<TextMesh>();

		// Half a second after loading, the timer reads 4.5, so it counts down from 5. The field
		// has 90 child objects by then.
		Run(0.5f);
		Assert.Equal("4.5", timer.text);
		Assert.Equal(90, GameObject.Find("Battle field").transform.childCount);
		// With timeScale at 0, three seconds of frames leave the text unchanged, showing the
		// countdown follows game time, not frame count.
		Time.timeScale = 0;
		Run(3f);
		Assert.Equal("4.5", timer.text);
		Time.timeScale = 1;
		// At normal speed, 4.6 more seconds outlast the 4.5 left, and the text turns to Attack!.
		Run(4.6f);
		Assert.Equal("Attack!", timer.text);
	}
}
