// The game's scenes and prefabs, built in C# (what Unity's .unity and .prefab files held): the objects, names and
// components the scripts look up, and blank placeholders in the inspector arrays they index.
using System;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		public const float Width = 720, Height = 1280;

		// Registers the scenes and the Resources prefabs with the engine (after every Engine.Reset).
		public static void Register()
		{
			Engine.RegisterScene("Title", Title);
			Engine.RegisterScene("ExitGame", () => Awake(Root("ExitGame_Manger", typeof(TExitGame_Manger))));
			Engine.RegisterScene("Tools", () => Awake(Root("Tools_Manger", typeof(TTools_Manger))));

			Prefab("Window/Level_Title_CellView", Level_Title_CellView());
			Prefab("Window/Level_Memo_CellView", Level_Memo_CellView());
			Prefab("Window/Level_Page_CellView", Level_Page_CellView());
			Prefab("Window/Level_Border_CellView", Level_Border_CellView());
			Prefab("Window/Level_Datas_CellView", Level_Datas_CellView());
			Prefab("Window/Edit_Level_CellView", Edit_Level_CellView());
			Prefab("Window/LeaderBoard_User_CellView", LeaderBoard_User_CellView());
			Prefab("Window/Info_Window", Info_Window(null));
			Prefab("Window/LeaderBoard_Window", LeaderBoard_Window(null));
			Prefab("Window/Star_Score_Window", Star_Score_Window(null));
			Prefab("Window/Message_Toast", Message_Toast(null));
		}

		// The first scene: the Canvas with every window, the effects camera, the main camera and the title manager.
		static void Title()
		{
			GameObject canvas = Make(null, "Canvas");
			RectTransform rt = canvas.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(Width, Height);
			rt.localPosition = new Vector3(Width / 2, Height / 2, 0);	// world = screen pixels

			Levels_Window(canvas);
			Levels_Page_Window(canvas);
			Play_Game_Window(canvas);
			Editor_Window(canvas);
			Star_Score_Window(canvas);
			GameOver_Window(canvas);
			Unlocked_Level_Window(canvas);
			ExChange_Accout_Window(canvas);
			LeaderBoard_Window(canvas);
			Options_Window(canvas);
			Pause_Game_Window(canvas);
			Info_Window(canvas);
			Memo_Window(canvas);
			Message_Toast(canvas);
			Busy_Window(canvas);
			Window(canvas, "Fader_Image", typeof(TFader_Image));

			// Title_Manger last: the windows' Start runs before its Start turns them off.
			Awake(canvas, FX_Camera(), Root("Main Camera", typeof(Camera)), Root("Title_Manger", typeof(TTitle_Manger)));
		}

		static GameObject FX_Camera()
		{
			GameObject fx = Root("FX_Camera", typeof(TFX_Camera));
			Make(fx, "Confetti_FX");
			for (int i = 0; i < 10; i++) Make(fx, "FX_Firework_" + i, typeof(TFX_Object));
			for (int i = 0; i < 10; i++) Make(fx, $"FX_UI_Press ({i})", typeof(TFX_Object));
			for (int i = 0; i < 10; i++) Make(fx, $"FX_PickItem ({i})", typeof(TFX_Object));
			for (int i = 0; i < 10; i++) Make(fx, $"FX_Fire ({i})", typeof(TFX_Object), typeof(TScaleParticles));
			for (int i = 0; i < 10; i++) Make(fx, $"FX_AirExplode ({i})", typeof(TFX_Object), typeof(TScaleParticles));
			return fx;
		}

		// ============================================================================
		//	Helpers.
		// ============================================================================

		// A child of parent with the components; a RectTransform under UI parents and on UI roots.
		// Roots (parent null) stay inactive while they are built, so no Awake runs before the children exist.
		static GameObject Make(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			if (parent == null) go.SetActive(false);
			if (parent == null || parent.GetComponent<RectTransform>() != null) go.AddComponent<RectTransform>();
			if (parent != null) go.transform.SetParent(parent.transform, false);
			foreach (Type type in components) Clips(go.AddComponent(type));
			return go;
		}

		// A scene root that is not UI.
		static GameObject Root(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			foreach (Type type in components) Clips(go.AddComponent(type));
			return go;
		}

		// Wakes the built roots, in order.
		static void Awake(params GameObject[] roots)
		{
			foreach (GameObject go in roots) go.SetActive(true);
		}

		static void Prefab(string path, GameObject root)
		{
			Engine.RegisterPrefab(path, root);
			root.SetActive(true);
		}

		// A full-screen window under the Canvas.
		static GameObject Window(GameObject parent, string name, Type type)
		{
			return Stretch(Make(parent, name, typeof(Image), type));
		}

		static Text Text(GameObject parent, string name)
		{
			return Make(parent, name, typeof(Text)).GetComponent<Text>();
		}

		static GameObject Image(GameObject parent, string name, params Type[] components)
		{
			GameObject go = Make(parent, name, typeof(Image));
			foreach (Type type in components) Clips(go.AddComponent(type));
			return go;
		}

		// A button; with label, a Text child "<name>_Text".
		static GameObject Button(GameObject parent, string name, bool label = false)
		{
			GameObject go = Make(parent, name, typeof(Image), typeof(Button));
			if (label) Text(go, name + "_Text");
			return go;
		}

		// Cell-view prefab root: sized as its CellViewSize, cellIdentifier as its Awake sets it (the inspector value).
		static GameObject Cell(string name, Type type, float size, string identifier)
		{
			GameObject go = Size(Make(null, name, type), Width, size);
			go.GetComponent<EnhancedScrollerCellView>().cellIdentifier = identifier;
			return go;
		}

		// The spinning busy image (TBusy_Image / TBusy_Window): twelve Loading_Image children.
		static GameObject Loading(GameObject go)
		{
			for (int i = 0; i < 12; i++) Image(go, "Loading_Image" + i);
			return go;
		}

		static GameObject Stretch(GameObject go)
		{
			RectTransform rt = go.GetComponent<RectTransform>();
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
			return go;
		}

		static GameObject Size(GameObject go, float width, float height)
		{
			go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
			return go;
		}

		// Inspector array of blank sprites: path0, path1, ...
		static Sprite[] Sprites(string path, int count)
		{
			Sprite[] sprites = new Sprite[count];
			for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(path + i);
			return sprites;
		}

		static AudioClip[] Sounds(string path, int count)
		{
			AudioClip[] clips = new AudioClip[count];
			for (int i = 0; i < count; i++) clips[i] = Resources.Load<AudioClip>(path + i);
			return clips;
		}

		// Inspector sound fields: a blank clip named after the field.
		static void Clips(Component component)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.FieldType == typeof(AudioClip))
					field.SetValue(component, Resources.Load<AudioClip>("Sound/" + field.Name));
			}
		}
	}
}
