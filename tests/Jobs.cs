/*
 * Drives the game through the headless host. Each test starts from one of the Setup, Menu, Title
 * or City helpers, then feeds input as command strings to Run ("press", "release", "axis",
 * "frames", "load" and the strings Move builds) or through Tap, Stick and Hold, and afterwards
 * checks game statics, scene objects and component fields. Waits are counted in frames, and Time
 * advances 0.02 s per frame, so a duration in seconds times 50 gives its length in frames. Some
 * tests write static state directly, such as the GlobalSettings characters or
 * ThreatAI.destructCount; where the scene must pick it up, it is written before "load City".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using PS = UnitPlayer.ePlayerStates;

// One test per job of shared/jobs.md, driven through the host as a player would.
public class Jobs {
	/// <summary>
	/// Compares each loaded table cell by cell with the sheet it comes from. The global and camera
	/// tables are checked after one frame; the throwable and player tables are checked only after
	/// "load City" has run two frames.
	/// </summary>
	[Fact]
	public void Job01_StatsSheets () {
		Setup();
		Frames(1);
		Assert.Equal(Grid(Sheet("Settings/GlobalSettings1")), Grid(GlobalSettings.settings));
		Assert.Equal(Grid(Sheet("Settings/CameraSettings1")), Grid(GlobalSettings.cameraSettings));
		// The sfx and music volumes must equal row 0, columns 5 and 6, of the global table.
		Assert.Equal(GlobalSettings.settings[0, 5], GlobalSettings.sfxVolume);
		Assert.Equal(GlobalSettings.settings[0, 6], GlobalSettings.musicVolume);
		Run("load City", "frames 2");
		Assert.Equal(Grid(Sheet("Throwables/SRubble1")), Grid(ThrowableSettings.sRubbleSettings));
		Assert.Equal(Grid(Sheet("Throwables/MRubble1")), Grid(ThrowableSettings.mRubbleSettings));
		Assert.Equal(Grid(Sheet("Throwables/LRubble1")), Grid(ThrowableSettings.lRubbleSettings));
		Assert.Equal(Grid(Sheet("Throwables/FRubble1")), Grid(ThrowableSettings.fRubbleSettings));
		Assert.Equal(Grid(Sheet("Throwables/RRubble1")), Grid(ThrowableSettings.rRubbleSettings));
		Assert.Equal(Grid(Sheet("Throwables/Car1")), Grid(ThrowableSettings.carSettings));
		Assert.Equal(Grid(Sheet("Throwables/House1")), Grid(ThrowableSettings.houseSettings));
		Assert.Equal(Grid(Sheet("Player/RobotStats1")), Grid(P(1).stats));
		Assert.Equal(Grid(Sheet("Player/YetiStats1")), Grid(P(2).stats));
		// Player 2 starts with the health in row 0, column 0 of its stats table.
		Assert.Equal(P(2).stats[0, 0], P(2).health);
		// A stats file that does not exist must make the reader throw, and any exception type
		// passes.
		Assert.ThrowsAny<System.Exception>(() => ExcelReader.ReadXLS("/Resources/Stats/Player/NobodyStats1.xls", 1f));
	}

	/// <summary>
	/// The movie, the intro sound and the playlist must be running after two frames. The level must
	/// still be Opening 20 frames before the movie's end and MainMenu 10 frames after it. Tapping
	/// p1A or p2B during the movie goes straight to the menu.
	/// </summary>
	[Fact]
	public void Job02_OpeningVideo () {
		Setup();
		Frames(2);
		MovieTexture movie = Find<VideoController>().movie;
		Assert.True(movie.isPlaying);
		Assert.True(AudioController.IsPlaying("Intro"));
		Assert.True(AudioController.IsPlaylistPlaying());
		// The movie's length in frames; a 3 s movie gives 150, so the first level check comes 130
		// frames later and the second 30 frames after that.
		int left = (int)(movie.duration * 50);
		Frames(left - 20);
		Assert.Equal("Opening", Application.loadedLevelName);
		Frames(30);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Each key gets its own fresh setup, so both are tested from the start of the opening.
		foreach (string key in new[] { "p1A", "p2B" }) {
			Setup();
			Frames(2);
			Tap(key);
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}
	}

	/// <summary>
	/// Child 1 of each button marks the highlighted entry. A downward step on either player's stick
	/// moves the highlight down through start, options, tutorial, credits and exit, and wraps from
	/// exit to start; an upward step from start wraps to exit.
	/// </summary>
	[Fact]
	public void Job03_TitleMenu () {
		Menu();
		TitleMenu t = Find<TitleMenu>();
		Assert.True(t.startBtn[1].activeSelf);
		Stick("p1Vertical1", -1);
		Assert.True(t.optionsBtn[1].activeSelf);
		Assert.False(t.startBtn[1].activeSelf);
		Stick("p1Vertical1", -1);
		Assert.True(t.tutorialBtn[1].activeSelf);
		Stick("p2Vertical1", -1);
		Assert.True(t.creditsBtn[1].activeSelf);
		Stick("p2Vertical1", -1);
		Assert.True(t.exitBtn[1].activeSelf);
		Stick("p1Vertical1", -1);
		Assert.True(t.startBtn[1].activeSelf);
		Stick("p1Vertical1", 1);
		Assert.True(t.exitBtn[1].activeSelf);
		// Pressing X shows the exit button's pressed look, child 2, but only the release asks the
		// application to quit.
		Run("press p1X", "frames 2");
		Assert.True(t.exitBtn[2].activeSelf);
		Assert.False(Application.quitRequested);
		Run("release p1X", "frames 2");
		Assert.True(Application.quitRequested);
	}

	/// <summary>
	/// On the settings screen, A puts the music slider in its pressed state. Holding the axis for
	/// 40 frames must raise the volume by more than 0.05, and the slider, the setting and the
	/// playing music must agree to 4 places.
	/// </summary>
	[Fact]
	public void Job04_Settings () {
		Title(1);
		Assert.NotNull(Obj("musicHover"));
		Tap("p1A");
		Frames(30);
		Assert.NotNull(Obj("musicPressed"));
		float before = GlobalSettings.musicVolume;
		Run("axis p1Horizontal1 1", "frames 40", "axis p1Horizontal1 0", "frames 2");
		Assert.True(GlobalSettings.musicVolume > before + 0.05f);
		Assert.Equal(Obj("musicSlider").GetComponent<UISlider>().sliderValue, GlobalSettings.musicVolume);
		Assert.Equal(GlobalSettings.musicVolume, AudioController.GetCurrentMusic().audio.volume, 4);
		Tap("p1B");
		Frames(30);
		Assert.NotNull(Obj("musicHover"));
		Stick("p1Vertical1", -1);
		Assert.NotNull(Obj("sfxHover"));
		Tap("p1A");
		Frames(30);
		before = GlobalSettings.sfxVolume;
		Run("axis p1Horizontal1 -1", "frames 40", "axis p1Horizontal1 0", "frames 2");
		Assert.True(GlobalSettings.sfxVolume < before - 0.05f);
		// Changing the sfx volume must leave the music slider where it was.
		Assert.Equal(GlobalSettings.musicVolume, Obj("musicSlider").GetComponent<UISlider>().sliderValue);
		Tap("p1B");
		// The back sound plays at the square of the sfx volume, so a volume of 0.5 gives 0.25.
		Assert.Equal(GlobalSettings.sfxVolume * GlobalSettings.sfxVolume, Obj("Back").audio.volume, 4);
		Frames(30);
		Stick("p1Vertical1", -1);
		Assert.NotNull(Obj("backHover"));
		// A on the back entry must close the settings screen and bring back the title menu.
		Tap("p1A");
		Frames(2);
		Assert.Null(Find<SettingsScreen>());
		Assert.NotNull(Find<TitleMenu>());
	}

	/// <summary>
	/// The tutorial pages are the background sprites loadingscreen1 to loadingscreen6. The first
	/// right step leaves page 1 showing; after 40 frames, steps go on to page 6. A on page 6 wraps
	/// to page 1. A left step there highlights the back button without turning the page, and X then
	/// shows page 6. A on the exit button returns to the title menu.
	/// </summary>
	[Fact]
	public void Job05_Tutorial () {
		Title(2);
		TutorialMenu m = Find<TutorialMenu>();
		UISprite bg = Obj("BgSprite").GetComponent<UISprite>();
		Stick("p1Horizontal1", 1);
		Assert.Equal("loadingscreen1", bg.spriteName);
		Frames(40);
		Stick("p1Horizontal1", 1);
		Assert.Equal("loadingscreen2", bg.spriteName);
		for (int i = 0; i < 4; i++)
			Stick("p1Horizontal1", 1);
		Assert.Equal("loadingscreen6", bg.spriteName);
		Tap("p1A");
		Frames(10);
		Assert.Equal("loadingscreen1", bg.spriteName);
		Stick("p1Horizontal1", -1);
		Assert.True(m.backBtn[1].activeSelf);
		Assert.Equal("loadingscreen1", bg.spriteName);
		Tap("p1X");
		Frames(10);
		Assert.Equal("loadingscreen6", bg.spriteName);
		Stick("p1Vertical1", -1);
		Assert.True(m.exitBtn[1].activeSelf);
		Tap("p1A");
		Frames(2);
		Assert.NotNull(Find<TitleMenu>());
	}

	/// <summary>
	/// The credits roll is a tween whose transform must climb within 50 frames. After the tween's
	/// duration in frames the screen closes by itself. When the screen is opened again with
	/// Enter(3), holding B for 70 frames must also close it.
	/// </summary>
	[Fact]
	public void Job06_Credits () {
		Title(3);
		CreditsScreen c = Find<CreditsScreen>();
		Transform roll = c.tween.transform;
		float y = roll.localPosition.y;
		Frames(50);
		Assert.True(roll.localPosition.y > y);
		Frames((int)(c.tween.duration * 50));
		Assert.Null(Find<CreditsScreen>());
		Assert.NotNull(Find<TitleMenu>());
		Enter(3);
		Hold("p1B", 70);
		Assert.Null(Find<CreditsScreen>());
		Assert.NotNull(Find<TitleMenu>());
	}

	/// <summary>
	/// Player 1 starts on the Yeti, and the two players start on different materials. Horizontal
	/// steps walk the line Yeti, RandomObj, Robot, and a vertical step changes the material. After
	/// both confirm, the start button shows; player 2's B withdraws that choice and hides the
	/// button. After a second confirm and 170 frames, player 1's picks are stored and player 2's
	/// random pick has become Robot or Yeti.
	/// </summary>
	[Fact]
	public void Job07_CharacterSelect () {
		Title(0);
		Frames(15);
		CharacterMenu m = Find<CharacterMenu>();
		CharacterSelector p1 = m.p1, p2 = m.p2;
		Assert.Contains("Yeti", p1.selectObj.name);
		Assert.NotEqual(p1.materialNum, p2.materialNum);
		Stick("p1Horizontal1", 1);
		Assert.Contains("RandomObj", p1.selectObj.name);
		Stick("p1Horizontal1", 1);
		Assert.Contains("Robot", p1.selectObj.name);
		Stick("p1Vertical1", 1);
		Assert.Equal(2, p1.materialNum);
		// The model's first material must start with Robot2 for the Robot with material 2.
		Assert.StartsWith("Robot2", Mat0(p1.selectObj.GetComponent<UnitPlayer>()));
		Stick("p2Horizontal1", -1);
		Assert.Contains("Robot", p2.selectObj.name);
		Stick("p2Vertical1", 1);
		Assert.Equal(1, p2.materialNum);
		Stick("p2Horizontal1", -1);
		Assert.Contains("RandomObj", p2.selectObj.name);
		float turn = Obj("p1Stand").transform.rotation.eulerAngles.y;
		// Holding player 1's right stick for 10 frames must change the stand's yaw.
		Run("axis p1Horizontal2 1", "frames 10", "axis p1Horizontal2 0", "frames 1");
		Assert.NotEqual(turn, Obj("p1Stand").transform.rotation.eulerAngles.y);
		Tap("p1A");
		Tap("p2A");
		Frames(15);
		Assert.True(m.startBtn[0].activeSelf);
		Tap("p2B");
		Assert.False(p2.haveSelection);
		Assert.False(m.startBtn[0].activeSelf);
		Tap("p2A");
		Frames(170);
		Assert.Equal("Robot", GlobalSettings.p1Character);
		Assert.Equal(new[] { 2, 1 }, new[] { GlobalSettings.p1CharMat, GlobalSettings.p2CharMat });
		Assert.Contains(GlobalSettings.p2Character, new[] { "Robot", "Yeti" });
		Frames(3);
		Assert.Equal("City", Application.loadedLevelName);
	}

	[Fact]
	public void Job08_LoadingScreen () {
		Title(0);
		Frames(15);
		Tap("p1A");
		Tap("p2A");
		Frames(15);
		Run("press p1A");
		UISprite bg = null;
		// Checks once per frame, for up to 20 frames, whether the loading background has appeared.
		// If none appears in that time, bg stays null and the last assertion fails with a null
		// reference.
		for (int i = 0; i < 20 && !bg; i++) {
			Frames(1);
			GameObject g = Obj("BgSprite");
			if (g)
				bg = g.GetComponent<UISprite>();
		}
		Run("release p1A", "frames 3");
		Assert.Equal("City", Application.loadedLevelName);
		Assert.Matches("^loadingscreen[1-6]$", bg.spriteName);
	}

	/// <summary>
	/// The characters and player 1's material are written before "load City", so the scene builds
	/// player 1 as a Yeti with material 2 and player 2 as a Robot, which must come out with
	/// material 1. The HUD icons must follow, as yetiIcon2 and robotIcon1.
	/// </summary>
	[Fact]
	public void Job09_MatchStartAndHud () {
		Setup();
		GlobalSettings.p1Character = "Yeti";
		GlobalSettings.p1CharMat = 2;
		GlobalSettings.p2Character = "Robot";
		Run("load City", "frames 2");
		UnitPlayer p1 = P(1), p2 = P(2);
		Assert.IsType<UnitPlayerYeti>(p1);
		Assert.IsType<UnitPlayerRobot>(p2);
		Assert.Equal(new[] { 1, 2, 2, 1 }, new[] { p1.playerNum, p2.playerNum, p1.matNum, p2.matNum });
		Assert.StartsWith("Yeti2", Mat0(p1));
		Vector3 spawn = Obj("Player2Spawn").transform.position, at = p2.transform.position;
		// Only the horizontal distance to the spawn point is checked, so the two may differ in
		// height.
		Assert.True(new Vector2(at.x - spawn.x, at.z - spawn.z).magnitude < 1);
		Assert.Equal("yetiIcon2", GUIBehavior.p1Sprite.spriteName);
		Assert.Equal("robotIcon1", GUIBehavior.p2Sprite.spriteName);
		Vector3 a = p1.transform.position;
		// Player 2's stick must move player 2 and leave player 1 within 0.1 in x.
		Run("axis p2Horizontal1 1", "frames 20", "axis p2Horizontal1 0", "frames 1");
		Assert.True(p2.transform.position.x - at.x > 1);
		Assert.True(Mathf.Abs(p1.transform.position.x - a.x) < 0.1f);
		// Damage of a tenth of the maximum health, row 0 column 0, must leave the health bar at
		// 0.9.
		p2.TakeDamage(p2.stats[0, 0] / 10, p2.transform, 0, false, 0);
		Frames(1);
		Assert.Equal(0.9f, GUIBehavior.p2HpBar.fillAmount, 3);
		Assert.Equal(0.75f, GUIBehavior.p1PowerBar.fillAmount, 3);
		Frames(10);
		Assert.NotEqual(Color.white, GUIBehavior.p1PowerBar.color);
		// Fire and radiation effects added to player 1 must fill both of its icons and leave
		// player 2's fire icon empty; 30 frames later both icons must be empty again.
		p1.GetComponent<Dots>().AddFireDot(1, 0.4f);
		p1.GetComponent<Dots>().AddRadDot(1, 0.4f);
		Frames(2);
		Assert.Equal(new[] { 1f, 1f, 0f }, new[] { GUIBehavior.p1FireSprite.fillAmount, GUIBehavior.p1RadSprite.fillAmount, GUIBehavior.p2FireSprite.fillAmount });
		Frames(30);
		Assert.Equal(new[] { 0f, 0f }, new[] { GUIBehavior.p1FireSprite.fillAmount, GUIBehavior.p1RadSprite.fillAmount });
		Run("axis p1RT 1", "frames 1");
		Assert.True(GUIBehavior.p1ThrowTriggerSprite[1].enabled && !GUIBehavior.p1ThrowTriggerSprite[0].enabled);
		// The trigger's release event is static, so the counting handler is removed again before
		// the asserts and later frames do not call it. A single pull must give exactly one
		// release.
		int releases = 0;
		Player1InputEventManager.GTReleaseHandler count = isPress => releases++;
		Player1InputEventManager.onGTRelease += count;
		Run("axis p1RT 0", "frames 5");
		Player1InputEventManager.onGTRelease -= count;
		Assert.True(GUIBehavior.p1ThrowTriggerSprite[0].enabled && !GUIBehavior.p1ThrowTriggerSprite[1].enabled);
		Assert.Equal(1, releases);
	}

	/// <summary>
	/// True when a point 5 units above the player lands inside the main camera's viewport. z &gt; 0
	/// means the point is in front of the camera, and x and y must lie strictly between 0 and 1, so
	/// a point on an edge counts as outside.
	/// </summary>
	static bool InView (UnitPlayer p) {
		Vector3 v = Camera.main.WorldToViewportPoint(p.transform.position + Vector3.up * 5);
		return v.z > 0 && v.x > 0 && v.x < 1 && v.y > 0 && v.y < 1;
	}

	/// <summary>
	/// Moving left for 30 frames must carry player 1 more than 1.5 units and turn it to a yaw of
	/// about 270. A jump must rise more than 1 unit and land within 0.5 of the start height. The
	/// close camera must keep both players in view, and past the building player 1 gets a
	/// silhouette material. With player 2 far away, the far camera must still hold both, and up on
	/// the stick turns player 1 to within 30 degrees of player 2.
	/// </summary>
	[Fact]
	public void Job10_MovingJumpingCamera () {
		City();
		UnitPlayer p1 = P(1), p2 = P(2);
		CameraBehavior cam = Camera.main.GetComponent<CameraBehavior>();
		Vector3 a = p1.transform.position;
		Run("axis p1Horizontal1 -1", "frames 30", "axis p1Horizontal1 0", "frames 1");
		Assert.True(a.x - p1.transform.position.x > 1.5f);
		Assert.InRange(p1.transform.rotation.eulerAngles.y, 260, 280);
		a = p1.transform.position;
		Run("press p1A", "frames 1", "release p1A");
		Assert.False(p1.canJump);
		float top = a.y;
		for (int i = 0; i < 30; i++) {
			Frames(1);
			top = System.Math.Max(top, p1.transform.position.y);
		}
		Assert.True(top - a.y > 1);
		Frames(60);
		Assert.True(p1.canJump);
		Assert.InRange(p1.transform.position.y, a.y - 0.5f, a.y + 0.5f);
		Assert.Equal("CS_CloseCam", Get(cam, "eCurrentState").ToString());
		Assert.True(InView(p1) && InView(p2));
		Assert.DoesNotContain("Sil", Mat0(p1));
		// x is the camera's x, and z lies 5 units past the far z edge of the building's collider.
		float x = Camera.main.transform.position.x, z = Obj("Building").collider.bounds.max.z + 5;
		Run(Move(p1.name, x, 0, z), Move(p2.name, x + 12, 0, z), "frames 1");
		Assert.Contains("Sil", Mat0(p1));
		Run(Move(p2.name, -90, 0, z), "frames 100");
		Assert.Equal("CS_FarCam", Get(cam, "eCurrentState").ToString());
		Assert.True(InView(p1) && InView(p2));
		Run(Move(p2.name, x + 6, 0, z), "frames 2", "axis p1Vertical1 1", "frames 20", "axis p1Vertical1 0", "frames 1");
		Vector3 to = p2.transform.position - p1.transform.position;
		// Only the horizontal direction to player 2 is compared, so height does not count.
		Assert.True(Vector3.Angle(p1.transform.forward, new Vector3(to.x, 0, to.z)) < 30);
	}

	/// <summary>
	/// Player 2 is put next to player 1, and X is tapped up to 30 times until three hits have
	/// landed. Their damages must be stats columns 10, 11 and 12 in order. Player 2 then lies in
	/// ragdoll and is ready again 100 frames later.
	/// </summary>
	[Fact]
	public void Job11_Melee () {
		City();
		UnitPlayer p1 = P(1), p2 = P(2);
		Run(Move(p2.name, -1, 0, 0), "frames 2");
		List<float> hits = new List<float>();
		float h = p2.health;
		for (int i = 0; i < 30 && hits.Count < 3; i++) {
			Run("press p1X", "frames 1", "release p1X", "frames 1");
			// Any change in health between taps counts as one hit, so two hits within one tap
			// would be recorded as one.
			if (p2.health != h) {
				hits.Add(h - p2.health);
				h = p2.health;
			}
		}
		Assert.Equal(new[] { p1.stats[0, 10], p1.stats[0, 11], p1.stats[0, 12] }, hits);
		Frames(2);
		Assert.Equal(PS.PS_Ragdoll, p2.eCurrentState);
		Frames(100);
		Assert.Equal(PS.PS_Ready, p2.eCurrentState);
	}

	[Fact]
	public void Job12_Specials () {
		City();
		UnitPlayer robot = P(1), yeti = P(2);
		Run(Move(yeti.name, 4, 0, 0), "frames 2");
		float power = robot.power, h = yeti.health, x = robot.transform.position.x;
		Run("press p1B", "frames 2");
		// Starting the dash spends the cost in column 24; the upper bound allows up to 1.01 times
		// column 2 to be regained in the two frames.
		Assert.InRange(robot.power, power - robot.stats[0, 24], power - robot.stats[0, 24] + robot.stats[0, 2] * 1.01f);
		Assert.True(robot.GetComponentInChildren<DashTrail>().trail.activeSelf);
		Run("release p1B", "frames 50");
		Assert.True(robot.transform.position.x - x > 3);
		// The dash must hit the yeti for exactly the damage in column 27.
		Assert.Equal(h - robot.stats[0, 27], yeti.health);
		Assert.False(robot.GetComponentInChildren<DashTrail>().trail.activeSelf);
		power = robot.power;
		// Power must be rising again 52 frames later.
		Frames(52);
		Assert.True(robot.power > power);

		GlobalSettings.p1Character = "Yeti";
		GlobalSettings.p2Character = "Robot";
		// The characters are swapped and the scene loaded again, so the yeti is player 1; 90
		// frames pass before the rope is thrown.
		Run("load City", "frames 90");
		yeti = P(1);
		robot = P(2);
		RopeSettings rope = yeti.GetComponentInChildren<RopeSettings>();
		Assert.False(rope.isActive);
		Run("press p1B", "frames 2", "release p1B");
		Assert.True(rope.isActive);
		bool caught = false;
		for (int i = 0; i < 40; i++) {
			Frames(1);
			// The catch counts if the robot is parented while dazed in any of the 40 frames; it
			// does not need to last.
			caught |= robot.transform.parent != null && robot.eCurrentState == PS.PS_Dazed;
		}
		Assert.True(caught);
		Frames(60);
		Assert.False(rope.isActive);
		Assert.Null(robot.transform.parent);
		// After the catch ends, the robot must be unparented with x below 3, and the yeti must be
		// ready again.
		Assert.True(robot.transform.position.x < 3);
		Assert.Equal(PS.PS_Ready, yeti.eCurrentState);
	}

	[Fact]
	public void Job13_GrabAndThrow () {
		City();
		UnitPlayer p1 = P(1), p2 = P(2);
		NextTo(p1, "sRubble");
		// A trigger pull next to small rubble must pick it up into carrying1 and light the first
		// HUD throwable slot.
		Run("axis p1RT 1", "frames 2", "axis p1RT 0", "frames 40");
		GameObject held = p1.carrying1;
		Assert.NotNull(held);
		Assert.Equal("sRubble", held.tag);
		Assert.True(GUIBehavior.p1ThrowableSprites[0].enabled);
		LineRenderer arc = p1.GetComponentInChildren<ThrowArc>().GetComponent<LineRenderer>();
		// The throw arc must show only while the right stick is held.
		Run("axis p1Horizontal2 1", "frames 2");
		Assert.True(arc.enabled && arc.gameObject.activeInHierarchy);
		Run("axis p1Horizontal2 0", "frames 2");
		Assert.False(arc.enabled && arc.gameObject.activeInHierarchy);
		float h = p2.health;
		Run("axis p1RT 1", "frames 2", "axis p1RT 0", "frames 100");
		Assert.Null(p1.carrying1);
		// == here is the engine's object equality, which is true once the thrown object has been
		// destroyed even though the reference is not null.
		Assert.True(held == null);
		Assert.False(GUIBehavior.p1ThrowableSprites[0].enabled);
		// Player 2 must lose exactly the small rubble damage, row 0 column 0 of its table.
		Assert.Equal(h - ThrowableSettings.sRubbleSettings[0, 0], p2.health);
		// stunned while holding large rubble, the player drops it
		NextTo(p1, "lRubble");
		Run("axis p1RT 1", "frames 2", "axis p1RT 0", "frames 60");
		GameObject roof = p1.carrying1;
		Assert.Equal("lRubble", roof.tag);
		p1.TakeDamage(1, p2.transform, 0, false, 1);
		Assert.Null(p1.carrying1);
		Assert.True(roof.GetComponent<Throwable>().enabled);
		// it lands and breaks into its pieces
		Frames(5);
		Assert.True(roof == null);
		Assert.NotNull(Obj("lRubble1(Clone)"));
	}

	/// <summary>
	/// Player 1 uses B at a fixed spot by the building. Within 30 frames the building mesh must be
	/// destroyed, the wreck shown, the destruction count 1 and the board kinematic. 60 frames later
	/// at least one townsperson must be active.
	/// </summary>
	[Fact]
	public void Job14_DestructibleCity () {
		City();
		Building b = Obj("Building").GetComponent<Building>();
		GameObject mesh = b.building;
		Run(Move(P(1).name, -8.3f, 0, 18), "frames 2", "press p1B", "frames 2", "release p1B", "frames 30");
		Assert.True(mesh == null);
		Assert.True(b.wreck.activeSelf);
		Assert.Equal(1, ThreatAI.destructCount);
		Assert.True(Obj("board").rigidbody.isKinematic);
		Frames(60);
		Assert.Contains(Object.FindObjectsOfType(typeof(peopleAI)), o => ((peopleAI)o).gameObject.activeInHierarchy);
	}

	[Fact]
	public void Job15_Townspeople () {
		City();
		UnitPlayer robot = P(1);
		Run(Move(robot.name, -6, 0, -10), Move(P(2).name, 3, 0, -10));
		Obj("Building").GetComponent<Building>().swap();
		Frames(2);
		// The first active person found is followed through two rounds.
		peopleAI man = Object.FindObjectsOfType(typeof(peopleAI)).Cast<peopleAI>().First(o => o.gameObject.activeInHierarchy);
		// out of the pool, eaten, then handed out again as the next broken building does
		for (int round = 0; round < 2; round++) {
			Assert.NotNull(man.hood);
			Assert.Equal(420f, man.speed);
			// Exactly one path callback may be registered each round, so handing the same person
			// out again must not add a second.
			Assert.Single(man.seeker.pathCallback.GetInvocationList());
			Vector3 a = man.transform.position;
			Frames(20);
			Assert.True(Vector3.Distance(a, man.transform.position) > 0.5f);
			// The robot takes damage first, and recording health after that sets the baseline. A
			// person placed 2.9 units beside it must, within 3 frames, take exactly row 0 column 0
			// of the global table off the robot's health, be inactive and be back in the pool.
			robot.TakeDamage(100, robot.transform, 0, false, 0);
			float h = robot.health;
			Vector3 r = robot.transform.position;
			man.transform.position = new Vector3(r.x + 2.9f, r.y, r.z);
			Frames(3);
			Assert.Equal(h - GlobalSettings.settings[0, 0], robot.health);
			Assert.False(man.gameObject.activeSelf);
			Assert.Contains(man.gameObject, ObjectPool.instance.pooledObjects.SelectMany(l => l));
			// Objects of this type are taken from the pool at a, and any other one is put straight
			// back, until this person comes out again.
			for (GameObject g; (g = ObjectPool.instance.GetObjectForType(man.name, true, a)) != man.gameObject; )
				ObjectPool.instance.PoolObject(g);
			Frames(2);
		}
		// with the pool's men all out, one more is made at the spot asked for, and goes back to the pool
		Vector3 spot = new Vector3(-20, 0, 30);
		// Calls with true drain the pool until one gives nothing. A call with false must still
		// give an object, placed at the spot asked for.
		while (ObjectPool.instance.GetObjectForType("peasant_male", true, spot)) { }
		GameObject extra = ObjectPool.instance.GetObjectForType("peasant_male", false, spot);
		Assert.Equal(spot, extra.transform.position);
		ObjectPool.instance.PoolObject(extra);
		// List 1 of pooledObjects holds this type here.
		Assert.Contains(extra, ObjectPool.instance.pooledObjects[1]);

		// with a single neighbourhood, a person panics and stays in it
		Setup();
		Run("load City");
		// Only the north neighbourhood stays active before the scene runs.
		Obj("NeighborhoodSouth").SetActive(false);
		Frames(30);
		peopleAI ai = ObjectPool.instance.GetObjectForType("peasant_male", true, new Vector3(-20, 0, 40)).GetComponent<peopleAI>();
		neighborHood north = Obj("NeighborhoodNorth").GetComponent<neighborHood>();
		ai.hood = north;
		Run("frames 20", Move(P(1).name, -20, 0, 30), "frames 20");
		Assert.Equal(420f, ai.speed);
		Assert.Same(north, ai.hood);
	}

	/// <summary>
	/// After 270 frames the car must wait at the stop waypoint, within 5 units. 450 frames later
	/// the signals have swapped: Waypoint1 lets cars through and Waypoint6 stops them. The car has
	/// left for Waypoint2, and within 100 more frames it is over 1 unit past the stop in x.
	/// </summary>
	[Fact]
	public void Job16_Traffic () {
		City();
		Car car = Obj("Car1").GetComponent<Car>();
		Waypoint stop = Obj("Waypoint1").GetComponent<Waypoint>(), cross = Obj("Waypoint6").GetComponent<Waypoint>();
		Transform next = Obj("Waypoint2").transform;
		Assert.True(stop.stop);
		Assert.False(cross.stop);
		Frames(270);
		Assert.Equal(car, stop.car);
		Assert.True(Vector3.Distance(car.transform.position, stop.transform.position) < 5);
		Frames(450);
		Assert.False(stop.stop);
		Assert.True(cross.stop);
		Assert.Null(stop.car);
		Assert.Same(next, car.waypoint);
		Assert.False(car.isStopped);
		Frames(100);
		Assert.True(car.transform.position.x > stop.transform.position.x + 1);
		// further than 15 behind a car going slower than 2, it slows down too
		Car lead = Obj("Car2").GetComponent<Car>();
		// The lead car's coroutines are stopped before its speed is set to 1. It is then put 22
		// units ahead in x at the same z, and within 10 frames the following car must slow by more
		// than 0.4.
		lead.StopAllCoroutines();
		lead.agent.speed = 1;
		float speed = car.agent.speed;
		Vector3 at = car.transform.position;
		Run(Move("Car2", at.x + 22, 0, at.z), "frames 10");
		Assert.True(car.agent.speed < speed - 0.4f);
	}

	/// <summary>
	/// No flock may exist after 30 frames. Damage of 200 to player 2, with the destruction count
	/// set to 1 by hand, must bring one within 3 frames. The flock targets player 1, has flockSize
	/// helicopters, and each starts within 30 units in x of the spawn point farther from the first
	/// player found.
	/// </summary>
	[Fact]
	public void Job17_HelicopterThreat () {
		City();
		UnitPlayer p1 = P(1), p2 = P(2);
		// a player's bullet that hits nothing goes at the end of its life
		GameObject shot = (GameObject)Object.Instantiate(Resources.Load("regBullet"), new Vector3(200, 5, 200), Quaternion.identity);
		shot.GetComponent<BulletReg>().bulletLife = 1;
		Frames(30);
		Assert.Null(Find<helicopterController>());
		p2.TakeDamage(200, p2.transform, 0, false, 0);
		ThreatAI.destructCount = 1;
		Frames(3);
		helicopterController flock = Find<helicopterController>();
		Assert.Same(p1.transform, flock.target);
		Helicopter[] copters = flock.GetComponentsInChildren<Helicopter>();
		Assert.Equal(flock.flockSize, copters.Length);
		UnitPlayer first = Find<UnitPlayer>();
		// Whichever spawn point is farther from that player; on a tie, spawn2.
		Transform far = Vector3.Distance(first.transform.position, flock.spawn1.position) > Vector3.Distance(first.transform.position, flock.spawn2.position) ? flock.spawn1 : flock.spawn2;
		Assert.All(copters, c => Assert.True(Mathf.Abs(c.transform.position.x - far.position.x) < 30));
		float h = flock.target.GetComponent<UnitPlayer>().health;
		// Within 300 frames the target must have lost some health.
		Frames(300);
		Assert.True(flock.target.GetComponent<UnitPlayer>().health < h);
		GameObject heli = Engine.SceneObjects.First(o => o.activeInHierarchy && o.name == "Helicopter(Clone)");
		float mine = p1.health;
		Vector3 at = p1.transform.position;
		// A live helicopter moved 4 units beside player 1 and 5 up must be destroyed within 100
		// frames, and player 1 must have lost at least 10 health; the stray bullet from the start
		// must also be gone by then.
		Run(Move(heli.name, at.x + 4, 5, at.z), "frames 100");
		Assert.True(heli == null);
		Assert.True(p1.health <= mine - 10);
		Assert.True(shot == null);
		// a bomb touching a player and the ground at once goes off once, with its own damage
		GameObject bomb = new GameObject("bomb", typeof(BoxCollider), typeof(Rigidbody));
		bomb.transform.position = new Vector3(p2.transform.position.x + 2.8f, 0.4f, p2.transform.position.z);
		bomb.AddComponent<Bomb>().SetBomb(6, 25, false);
		float h2 = p2.health;
		Frames(10);
		Assert.True(bomb == null);
		Assert.Equal(h2 - 25, p2.health);
	}

	/// <summary>
	/// A blow to player 2 at 10 health must end the match with player 1 as winner. Both input
	/// listeners and player 2's animator are off, and only player 1's winner sprite shows. After
	/// 250 frames the game-over camera is 10 to 30 units from player 1; 10 frames later it has
	/// moved but keeps that distance to 2 places. Space then opens character select in the main
	/// menu.
	/// </summary>
	[Fact]
	public void Job18_GameOver () {
		City();
		UnitPlayer p1 = P(1), p2 = P(2);
		Run(Move(p2.name, -1, 0, 0), "frames 2");
		p2.health = 10;
		Run("press p1X", "frames 1", "release p1X", "frames 5");
		Assert.True(GameLogic.gameOver);
		Assert.Equal(1, GameLogic.winnerNum);
		Assert.False(p1.GetComponent<PlayerInputEventListener>().enabled);
		Assert.False(p2.GetComponent<PlayerInputEventListener>().enabled);
		Assert.False(p2.anim.enabled);
		Assert.True(GUIBehavior.p1WinnerSprite.enabled);
		Assert.False(GUIBehavior.p2WinnerSprite.enabled);
		Frames(250);
		Assert.Equal("CS_GameOver", Get(Camera.main.GetComponent<CameraBehavior>(), "eCurrentState").ToString());
		Vector3 c = Camera.main.transform.position;
		float d = Vector3.Distance(c, p1.transform.position);
		Assert.InRange(d, 10, 30);
		Frames(10);
		Assert.NotEqual(c, Camera.main.transform.position);
		Assert.Equal(d, Vector3.Distance(Camera.main.transform.position, p1.transform.position), 2);
		Run("press space", "frames 3", "release space", "frames 2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(Find<CharacterMenu>());
	}

	/// <summary>
	/// In City the first track is CityMusic1, and 3010 frames later, 60.2 s at 0.02 s per frame,
	/// CityMusic2 plays. After 3000 more frames CityMusic1 plays again, and it must be the very
	/// object that GameMusic holds in currentMusic.
	/// </summary>
	[Fact]
	public void Job19_Music () {
		Menu();
		Assert.True(AudioController.IsPlaylistPlaying());
		Run("load City", "frames 2");
		Assert.Equal("CityMusic1", AudioController.GetCurrentMusic().audioID);
		Frames(3010);
		Assert.Equal("CityMusic2", AudioController.GetCurrentMusic().audioID);
		Frames(3000);
		// the playlist stopped after its last track, and GameMusic started it again
		AudioObject music = AudioController.GetCurrentMusic();
		Assert.Equal("CityMusic1", music.audioID);
		Assert.Same(music, Get(Find<GameMusic>(), "currentMusic"));
	}

	/// <summary>
	/// The despawner must exist at the start and be gone by the end, and the glow effect starts
	/// off. Over 60 frames the radiation sign's scale must fall below 2.3 and rise above 2.8, while
	/// a new pulse object of scale 0.4 never falls to 0.2. Three gas station swaps must start a
	/// camera shake that turns the camera over a degree in one frame and ends within 60 frames.
	/// </summary>
	[Fact]
	public void Job20_Effects () {
		City();
		Assert.NotNull(Obj("Despawner"));
		Camera cam = Camera.main;
		CameraShake shake = cam.GetComponent<CameraShake>();
		Assert.False(cam.GetComponent<GlowEffect>().enabled);
		GameObject sparks = Obj("Sparks");
		Transform sign = Obj("RadSign").transform;
		Transform small = new GameObject("small", typeof(pulse)).transform;
		small.localScale = Vector3.one * 0.4f;
		// low starts at 9 and high at 0, so the first sample sets both.
		float low = 9, high = 0, smallLow = 9;
		for (int i = 0; i < 60; i++) {
			Frames(1);
			low = Mathf.Min(low, sign.localScale.x);
			high = System.Math.Max(high, sign.localScale.x);
			smallLow = Mathf.Min(smallLow, small.localScale.x);
		}
		Assert.True(low < 2.3f && high > 2.8f);
		Assert.True(smallLow > 0.2f);
		gasStation g = Find<gasStation>();
		for (int i = 0; i < 3; i++)
			g.swap();
		Quaternion r = cam.transform.rotation;
		Frames(1);
		Assert.True(shake.Shaking);
		Assert.True(Quaternion.Angle(r, cam.transform.rotation) > 1);
		Frames(60);
		Assert.False(shake.Shaking);
		// After the sparks' duration in frames they must be inactive and in pool list 2.
		Frames((int)(sparks.particleSystem.duration * 50));
		Assert.False(sparks.activeSelf);
		Assert.Contains(sparks, ObjectPool.instance.pooledObjects[2]);
		Assert.Null(Obj("Despawner"));
	}

	/// <summary>
	/// Holding e makes the tongue. Its mesh height is rounded to 3 places and sampled every 5
	/// frames, 8 times, and the heights seen must be 0, 1, 2, 3, 4, 5 in order of first appearance.
	/// RecalculateBounds gives the height as the highest vertex y minus the lowest.
	/// </summary>
	[Fact]
	public void Job21_TongueMesh () {
		City();
		Run("press e", "frames 1");
		MeshFilter tongue = Obj("tongue").GetComponent<MeshFilter>();
		Mesh first = tongue.mesh;
		List<float> tops = new List<float>();
		for (int i = 0; i < 8; i++) {
			tops.Add((float)System.Math.Round(tongue.mesh.bounds.size.y, 3));
			Frames(5);
		}
		Run("release e");
		Assert.Equal(new float[] { 0, 1, 2, 3, 4, 5 }, tops.Distinct());
		// held, e launches once; each replaced mesh is destroyed
		Mesh last = tongue.mesh;
		Frames(10);
		// Ten frames after release the mesh must still be the same object, so no new launch
		// happened.
		Assert.Same(last, tongue.mesh);
		// The engine's object equality makes this true once the first mesh has been destroyed.
		Assert.True(first == null);
	}
}
