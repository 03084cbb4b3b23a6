// The example plays the engine's part: small helpers that build objects as the editor would have.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Static helpers that Prefabs and Scenes use to build game objects, textures, styles, colliders
/// and cameras, named so the game's own fields and lookups find them.
/// </summary>
public static class Build {
	/// <summary>
	/// Shared distance: Scenes sets LevelProperties.pathRadius to it, and Prefabs places meshes and
	/// the plane's ringOffset at -ring on the local z axis.
	/// </summary>
	public const float ring = 100f;

	/// <summary>
	/// Width and height by texture name; any name not listed gets 256 by 128 in Tex.
	/// </summary>
	static readonly Dictionary<string, int[]> sizes = new Dictionary<string, int[]> {
		{ "splashBgr", new[] { 1280, 720 } }, { "settingsBgr", new[] { 128, 512 } },
		{ "bgrTexture", new[] { 1024, 768 } }, { "levelSelectTex", new[] { 1024, 256 } },
		{ "levelsBgrTex", new[] { 1024, 512 } }, { "petsPlanesLogo", new[] { 512, 256 } },
	};

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		if(parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Sizes come from the table by exact name: "splashBgr" gives 1280 by 720, while "flags0" is
	/// not listed and falls back to 256 by 128.
	/// </summary>
	public static Texture2D Tex(string name) {
		int[] size;
		if(!sizes.TryGetValue(name, out size)) {
			size = new[] { 256, 128 };
		}
		Texture2D tex = new Texture2D(size[0], size[1]);
		tex.name = name;
		return tex;
	}

	/// <summary>
	/// Names get the index appended: Texs("stars_on", 3) makes stars_on0, stars_on1 and stars_on2,
	/// each sized by Tex; a count of 0 gives an empty array.
	/// </summary>
	public static Texture2D[] Texs(string name, int count) {
		Texture2D[] texs = new Texture2D[count];
		for(int i = 0; i < count; i++) {
			texs[i] = Tex(name + i);
		}
		return texs;
	}

	/// <summary>
	/// Names containing "font" in any case, or starting with "custom", get a style with no
	/// background, so "fontGuiStyle" stays plain; any other name, such as "backTex", gets a Tex of
	/// that name as its normal and active background.
	/// </summary>
	public static GUIStyle Style(string name) {
		GUIStyle style = new GUIStyle();
		if(name.ToLower().Contains("font") || name.StartsWith("custom")) {
			return style;
		}
		Texture2D tex = Tex(name);
		style.normal.background = tex;
		style.active.background = tex;
		return style;
	}

	/// <summary>
	/// Only public instance fields that are still null are set, so values a caller assigned first
	/// are kept; arrays such as Texture2D[] never match either type, so callers fill those
	/// themselves.
	/// </summary>
	public static void Fill(object component) {
		foreach(FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if(f.GetValue(component) != null) {
				continue;
			}
			if(f.FieldType == typeof(Texture2D)) {
				f.SetValue(component, Tex(f.Name));
			} else if(f.FieldType == typeof(GUIStyle)) {
				f.SetValue(component, Style(f.Name));
			}
		}
	}

	/// <summary>
	/// The argument must be a Component or the cast throws; each null public AudioSource field gets
	/// a new child object named after the field, carrying its own source.
	/// </summary>
	public static void Sounds(object component) {
		GameObject owner = ((Component)component).gameObject;
		foreach(FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if(f.FieldType == typeof(AudioSource) && f.GetValue(component) == null) {
				f.SetValue(component, Obj(f.Name, owner).AddComponent<AudioSource>());
			}
		}
	}

	/// <summary>
	/// The resource path is "materials/" plus the name, so Mat("gatePassed") asks for
	/// "materials/gatePassed".
	/// </summary>
	public static Material Mat(string name) {
		return (Material)Resources.Load("materials/" + name, typeof(Material));
	}

	/// <summary>
	/// The material is looked up under the object's own name, so every mesh name doubles as a
	/// material name.
	/// </summary>
	public static GameObject Mesh(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = Obj(name, parent, x, y, z);
		go.AddComponent<Renderer>().material = Mat(name);
		return go;
	}

	/// <summary>
	/// The collider is a cube of the given edge; callers that need a box shape overwrite size
	/// afterwards, and a null tag leaves the object's tag as it was.
	/// </summary>
	public static BoxCollider Box(GameObject go, float size, bool trigger, string tag = null) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(size, size, size);
		box.isTrigger = trigger;
		if(tag != null) {
			go.tag = tag;
		}
		return box;
	}

	/// <summary>
	/// Kinematic and without gravity, so the body does not move by physics but can still take part
	/// in trigger contacts.
	/// </summary>
	public static Rigidbody Kinematic(GameObject go) {
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		return body;
	}

	/// <summary>
	/// Only the exact name "Main Camera" gets the MainCamera tag, so a lookup by that tag finds the
	/// scene's main camera and no other.
	/// </summary>
	public static Camera Cam(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		Camera cam = Obj(name, parent, x, y, z).AddComponent<Camera>();
		if(name == "Main Camera") {
			cam.gameObject.tag = "MainCamera";
		}
		return cam;
	}

	/// <summary>
	/// The source sits on its own child object named after it, not on the parent.
	/// </summary>
	public static AudioSource Sound(string name, GameObject parent) {
		return Obj(name, parent).AddComponent<AudioSource>();
	}
}
