/*
 * Builds the two menu levels and the six menu screens in code. Register hands each builder to the
 * engine, either by level name or by asset path. All objects come from a private Obj that takes a
 * Transform parent and forwards to Kit.Obj. Each screen is a root carrying UIAnchor and its own
 * menu component, and that component's fields are filled with the three-state button arrays Button
 * returns. Both levels call Audio, so each gets an AudioController with the same music lists.
 */
using System;
using UnityEngine;

// Levels Opening and MainMenu and the screens under Resources/Menus, built in code as their scenes would be laid out.
public static class Menus {
	public static void Register () {
		Engine.RegisterLevel("Opening", Opening);
		Engine.RegisterLevel("MainMenu", MainMenu);
		Engine.RegisterAsset("Menus/TitleScreen", Title);
		Engine.RegisterAsset("Menus/CharacterSelectScreen", CharacterSelect);
		Engine.RegisterAsset("Menus/SettingsScreen", Settings);
		Engine.RegisterAsset("Menus/TutorialMenu", Tutorial);
		Engine.RegisterAsset("Menus/CreditsScreen", Credits);
		Engine.RegisterAsset("Menus/LoadingScreen", Loading);
	}

	static void Opening () {
		Obj("Main Camera", null, Vector3.zero, typeof(Camera)).tag = "MainCamera";
		// The screen sits 10 units in front of the camera at the origin. It shows a four-second
		// movie through its material, and its VideoController is handed to OpeningVideo.
		GameObject screen = Obj("Screen", null, new Vector3(0, 0, 10), typeof(MeshRenderer), typeof(VideoController));
		Material m = Kit.Mat("Opening");
		m.mainTexture = new MovieTexture { name = "OpeningMovie", duration = 4 };
		screen.renderer.material = m;
		Obj("OpeningVideo", null, Vector3.zero, typeof(OpeningVideo)).GetComponent<OpeningVideo>().vidControl = screen.GetComponent<VideoController>();
		Obj("GlobalSettings", null, Vector3.zero, typeof(GlobalSettings));
		Audio();
	}

	static void MainMenu () {
		Obj("Main Camera", null, Vector3.zero, typeof(Camera)).tag = "MainCamera";
		// The GUI camera is a second Camera, given to MenuLogic rather than tagged.
		GameObject gui = Obj("GUICamera", null, Vector3.zero, typeof(Camera));
		Obj("MenuLogic", null, Vector3.zero, typeof(MenuLogic)).GetComponent<MenuLogic>().guiCam = gui;
		Obj("GlobalSettings", null, Vector3.zero, typeof(GlobalSettings));
		Obj("MenuMusic", null, Vector3.zero, typeof(MenuMusic));
		Audio();
		Obj("Player1Input", null, Vector3.zero, typeof(Player1InputEventManager));
		Obj("Player2Input", null, Vector3.zero, typeof(Player2InputEventManager));
		// A unit box collider scaled 4 by 1 by 4 at y = -9 has its top at y = -8.5. The spawn
		// points set by Selector at y = -7 are 1.5 above that.
		Obj("p1Stand", null, new Vector3(-11.6f, -9, 22.7f), typeof(BoxCollider)).transform.localScale = new Vector3(4, 1, 4);
		Obj("p2Stand", null, new Vector3(11.6f, -9, 22.7f), typeof(BoxCollider)).transform.localScale = new Vector3(4, 1, 4);
	}

	// The sounds: the intro counts as music, the playlist plays in the menus.
	static void Audio () {
		AudioController a = Obj("AudioController", null, Vector3.zero, typeof(AudioController)).GetComponent<AudioController>();
		a.musicIDs = new[] { "Intro" };
		a.musicPlaylist = new[] { "MenuTheme", "CityTheme" };
	}

	static GameObject Title () {
		// The five buttons run top to bottom at y 100 to -100, 50 apart.
		Transform root = Menu("TitleScreen", typeof(TitleMenu));
		TitleMenu m = root.GetComponent<TitleMenu>();
		m.startBtn = Button("start", root, 100);
		m.optionsBtn = Button("options", root, 50);
		m.tutorialBtn = Button("tutorial", root, 0);
		m.creditsBtn = Button("credits", root, -50);
		m.exitBtn = Button("exit", root, -100);
		return root.gameObject;
	}

	static GameObject Settings () {
		Transform root = Menu("SettingsScreen", typeof(SettingsScreen));
		// Each label and its slider share a row. The slider sits 200 to the right, and the
		// returned arrays are not stored.
		Button("music", root, 100);
		Slider("musicSlider", root, 100);
		Button("sfx", root, 0);
		Slider("sfxSlider", root, 0);
		Button("back", root, -100);
		return root.gameObject;
	}

	static GameObject Tutorial () {
		Transform root = Menu("TutorialMenu", typeof(TutorialMenu));
		Obj("BgSprite", root, Vector3.zero, typeof(UISprite));
		TutorialMenu m = root.GetComponent<TutorialMenu>();
		// Back and next share y = -300; exit sits 40 below them.
		m.backBtn = Button("back", root, -300);
		m.nextBtn = Button("next", root, -300);
		m.exitBtn = Button("exit", root, -340);
		return root.gameObject;
	}

	static GameObject Credits () {
		Transform root = Menu("CreditsScreen", typeof(CreditsScreen));
		// The credits object starts at the tween's from point, 400 below the centre, and rolls to
		// 400 above over 8 seconds.
		TweenPosition t = Obj("Credits", root, new Vector3(0, -400, 0), typeof(TweenPosition)).GetComponent<TweenPosition>();
		t.from = new Vector3(0, -400, 0);
		t.to = new Vector3(0, 400, 0);
		t.duration = 8;
		root.GetComponent<CreditsScreen>().tween = t;
		return root.gameObject;
	}

	static GameObject Loading () {
		Transform root = Menu("LoadingScreen", typeof(LoadingScreen));
		Obj("BgSprite", root, Vector3.zero, typeof(UISprite));
		return root.gameObject;
	}

	static GameObject CharacterSelect () {
		Transform root = Menu("CharacterSelectScreen", typeof(CharacterMenu));
		CharacterMenu m = root.GetComponent<CharacterMenu>();
		m.p1Btn = Obj("P1Btn", root, new Vector3(-320, -320, 0), typeof(UISprite)).GetComponent<UISprite>();
		m.p2Btn = Obj("P2Btn", root, new Vector3(320, -320, 0), typeof(UISprite)).GetComponent<UISprite>();
		m.startBtn = Button("start", root, -200);
		// Only the normal look of the start button, index 0, gets a sprite and an animation.
		m.startBtn[0].AddComponent<UISprite>();
		m.startBtn[0].AddComponent<UISpriteAnimation>();
		Selector(1, m, -1);
		Selector(2, m, 1);
		return root.gameObject;
	}

	// A player's arrow under its half of the screen, and where that player's model stands in front of the main camera.
	static void Selector (int num, CharacterMenu menu, float side) {
		// side is -1 for player 1 and 1 for player 2, so the panels sit at x -320 and 320 and the
		// spawn points at x -11.6 and 11.6.
		Transform root = menu.transform, half = Obj("P" + num + "Panel", root, new Vector3(320 * side, 0, 0)).transform;
		CharacterSelector s = Obj("P" + num + "Selector", half, new Vector3(-120, -256, 0), typeof(UISprite), typeof(CharacterSelector)).GetComponent<CharacterSelector>();
		s.playerNum = num;
		s.charMenu = menu;
		s.spawnAncor = Obj("P" + num + "SpawnAncor", root, Vector3.zero);
		s.spawnPoint = Obj("P" + num + "SpawnPoint", root, new Vector3(11.6f * side, -7, 22.7f));
		// A yaw of 180 turns the model to face -z, back toward the main camera at the origin.
		s.spawnPoint.transform.rotation = Quaternion.Euler(0, 180, 0);
	}

	static Transform Menu (string name, Type menu) {
		// The screen root carries UIAnchor and the given menu component, which callers fetch with
		// GetComponent.
		return Obj(name, null, Vector3.zero, typeof(UIAnchor), menu).transform;
	}

	// A button's normal, hover and pressed looks, in that order.
	static GameObject[] Button (string name, Transform parent, float y) {
		Transform b = Obj(name + "Btn", parent, new Vector3(0, y, 0)).transform;
		return new[] { Obj(name + "Norm", b, Vector3.zero), Obj(name + "Hover", b, Vector3.zero), Obj(name + "Pressed", b, Vector3.zero) };
	}

	static void Slider (string name, Transform parent, float y) {
		UISlider s = Obj(name, parent, new Vector3(200, y, 0), typeof(UISlider)).GetComponent<UISlider>();
		s.thumb = Obj("thumb", s.transform, Vector3.zero).transform;
	}

	static GameObject Obj (string name, Transform parent, Vector3 pos, params Type[] comps) {
		// A null Transform converts to false, so the object goes to the top level.
		return Kit.Obj(name, parent ? parent.gameObject : null, pos, comps);
	}
}
