// The host: plays the engine's part. It loads a scene, steps frames, delivers the player's input
// read from standard input, one command a line, and prints what is on the screen.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Uses GAME_DATA, or a folder under local application data, as the save folder and makes sure
	/// it exists. It registers the scene builders before the first scene load, which is argument 0
	/// or "Main". It then echoes and runs each input line until input ends; a failing command
	/// prints its message and the loop continues.
	/// </summary>
	public static void Main(string[] args)
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "arena-game");
		Directory.CreateDirectory(Application.persistentDataPath);
		Scenes.Register();
		SceneManager.LoadScene(args.Length > 0 ? args[0] : "Main");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				Command(line.Trim());
			}
			catch (Exception e)
			{
				Console.WriteLine("Host: " + e.Message);
			}
		}
		// Runs once, after standard input is closed.
		Engine.Broadcast("OnApplicationQuit");
	}

	/// <summary>
	/// Splits on single spaces, so two spaces in a row produce an empty word; rest is everything
	/// after the first word, which lets object names contain spaces.
	/// </summary>
	static void Command(string line)
	{
		string[] words = line.Split(' ');
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0])
		{
			case "wait":
				// The argument is in seconds and becomes a rounded frame count: if
				// Engine.FrameTime were 0.02, "wait 1" would step 50 frames, and "wait 0" steps
				// none.
				for (int frame = (int)Math.Round(float.Parse(words[1]) / Engine.FrameTime); frame > 0; frame--)
				{
					Engine.Step();
					Thread.Sleep(1);
				}
				break;
			case "touch":
				// The pointer is held for exactly one stepped frame, and any extra words name an
				// object shown while it is held. The release is then stepped in a frame of its
				// own, which lets TouchInput see OnTouchUp.
				Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
				Input.held = true;
				Engine.Step();
				if (words.Length > 3) Command("show " + string.Join(" ", words.Skip(3)));
				Input.held = false;
				Engine.Step();
				break;
			case "click":
				Find(rest).SendMessage("OnMouseDown");
				break;
			case "press":
				// The word after "press" is MESSAGE or MESSAGE=ARG, split at the first '=' only,
				// so "a=b=c" sends "a" with "b=c"; without '=', the argument is null.
				string[] call = words[1].Split('=', 2);
				Find(string.Join(" ", words.Skip(2))).SendMessage(call[0], call.Length > 1 ? call[1] : null);
				break;
			case "type":
				// The object name here is a single word, and everything after it is the text. Both
				// the InputField and the Text on that object get the text.
				var field = Find(words[1]);
				string text = string.Join(" ", words.Skip(2));
				field.GetComponent<InputField>().text = text;
				field.GetComponent<Text>().text = text;
				break;
			case "pause":
				Engine.Broadcast("OnApplicationPause", true);
				break;
			case "resume":
				Engine.Broadcast("OnApplicationPause", false);
				break;
			case "show":
				Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + ", time " + Time.time.ToString("F2") + ", time scale " + Time.timeScale);
				// With a name, only that object's subtree is printed; without one, each root's
				// subtree is printed.
				foreach (var root in words.Length > 1 ? new[] { Find(rest) } : Engine.Roots) Show(root, 0);
				break;
			case "":
				break;
			default:
				Console.WriteLine("Host: commands are wait, touch, click, press, type, pause, resume and show");
				break;
		}
	}

	static GameObject Find(string name)
	{
		return GameObject.Find(name) ?? throw new ArgumentException("no active object named '" + name + "'");
	}

	static void Show(GameObject obj, int depth)
	{
		// An inactive object is skipped together with its whole subtree.
		if (!obj.activeSelf) return;
		string line = new string(' ', depth * 2) + obj.name;
		// The test is on the local position, but the printed value is the world position.
		if (obj.transform.localPosition != Vector3.zero) line += " at " + obj.transform.position;
		foreach (var component in obj.GetComponents<Component>())
		{
			if (component is Text t) line += " text \"" + t.text + "\" " + t.color + (t.font != null ? " " + t.font.name : "");
			if (component is TextMesh m) line += " text \"" + m.text + "\" " + m.color;
			if (component is InputField f) line += " input \"" + f.text + "\"";
			if (component is SpriteRenderer s) line += " sprite " + (s.sprite != null ? s.sprite.name : "none") + " " + s.color;
			if (component is Image i) line += " image " + (i.overrideSprite != null ? i.overrideSprite.name + " " : "") + i.color;
			if (component is Animator a && a.state != null) line += " animator " + a.state;
			if (component is Animation n && n.isPlaying) line += " animation " + n.clip;
			if (component is AudioSource u && u.isPlaying) line += " playing";
			if (component is Health h) line += " health " + h.health;
		}
		Console.WriteLine(line);
		foreach (Transform child in obj.transform) Show(child.gameObject, depth + 1);
	}
}
