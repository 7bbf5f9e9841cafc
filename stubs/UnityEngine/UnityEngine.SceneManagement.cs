// Stand-in for the engine's scene loading (namespace UnityEngine.SceneManagement). Scenes are not
// written: the host registers one builder function per scene name, which creates its objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string active = string.Empty;
		internal static string pending;

		/// <summary>The host's call: what builds the scene of that name.</summary>
		public static void Register(string name, Action builder)
		{
			builders[name] = builder;
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = active };
		}

		/// <summary>Within a frame the load waits for the frame's end, as on the engine.</summary>
		public static void LoadScene(string name)
		{
			if (Engine.inFrame) pending = name;
			else Load(name);
		}

		internal static void Load(string name)
		{
			foreach (var root in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Engine.Forget(root);
			active = name;
			Engine.building = true;
			try
			{
				builders[name]();
			}
			finally
			{
				Engine.building = false;
			}
			Engine.AwakenAll();
		}
	}
}
