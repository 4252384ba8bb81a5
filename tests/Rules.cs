/*
 * Tests of the game's rules, each run through the Play helpers: a test first resets the host with
 * Setup (directly or via Menu, Title or City), then feeds it input commands and frame counts, and
 * then reads component fields, private fields through reflection, or static GlobalSettings values.
 * Because GlobalSettings and Application.dataPath are static and shared, the assembly attribute in
 * Play turns off parallel test runs so one test's values cannot leak into another's. Most asserts
 * compare against figures that the test captures just before it acts, such as health, power or
 * walk speed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using PS = UnitPlayer.ePlayerStates;

// The rules, branches and error paths the jobs rest on.
public class Rules {
	[Fact]
	public void ReadXLS_SkipsFirstColumnAndRow_InEachForm_AndThrowsOnAMissingFile () {
		Setup();
		// Setup runs first because it changes the current directory; dataPath then points at the
		// tests folder, so the relative paths below resolve to its Data subfolder.
		Application.dataPath = Here();
		// The type of the second argument picks the overload, and so the element type: int here,
		// float and string below.
		int[,] i = ExcelReader.ReadXLS("/Data/Whole1.xls", 1);
		// Indexing is [column, row]: two columns and three rows remain after the first column and
		// row are skipped, with row 2 of column 1 read as 30.
		Assert.Equal(new[] { 2, 3, 1, -2, 3, 30 }, new[] { i.GetLength(0), i.GetLength(1), i[0, 0], i[0, 1], i[0, 2], i[1, 2] });
		Assert.Equal(20f, ExcelReader.ReadXLS("/Data/Whole1.xls", 1f)[1, 1]);
		Assert.Equal("-2", ExcelReader.ReadXLS("/Data/Whole1.xls", "")[0, 1]);
		// ThrowsAny passes for any exception type, since the exact one is not pinned down.
		Assert.ThrowsAny<System.Exception>(() => ExcelReader.ReadXLS("/Data/Missing1.xls", 1));
	}

	[Theory]
	[InlineData("p2X")]
	[InlineData("space")]
	public void Opening_SkipsToTheMenu_OnAButtonOrSpace (string key) {
		Setup();
		Frames(2);
		// No frames run after the release, so the level must already have changed while the key
		// was held.
		Run("press " + key, "frames 2", "release " + key);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void Menus_IgnoreAPushInsideTheDeadZone () {
		Menu();
		// The push is half of settings[0, 4], the value the test treats as the dead zone;
		// startBtn[1] must still be active afterwards.
		Stick("p1Vertical1", -GlobalSettings.settings[0, 4] / 2);
		Assert.True(Find<TitleMenu>().startBtn[1].activeSelf);
	}

	[Fact]
	public void SettingsSlider_StopsAtFull () {
		Menu();
		// At 0.99, a single step to the right would go past 1, so the asserted exact 1 shows the
		// slider clamps.
		GlobalSettings.musicVolume = 0.99f;
		Enter(1);
		Tap("p1A");
		// Thirty frames let the settings screen finish opening before the stick is pushed.
		Frames(30);
		Run("axis p1Horizontal1 1", "frames 20", "axis p1Horizontal1 0", "frames 2");
		Assert.Equal(1f, GlobalSettings.musicVolume);
	}

	// 2 tutorial, 3 credits, 0 character select
	[Theory]
	[InlineData(2, 5, false)]
	[InlineData(2, 70, true)]
	[InlineData(3, 70, true)]
	[InlineData(0, 70, true)]
	public void HoldingB_ReturnsToTheTitle (int screen, int frames, bool back) {
		Title(screen);
		// Fifteen frames pass the screen's input lock, so the B hold is read from its start.
		Frames(15);
		Hold("p1B", frames);
		Frames(3);
		// Returning is judged only by a TitleMenu existing again; a 5-frame hold is too short,
		// while 70 frames is enough.
		Assert.Equal(back, Find<TitleMenu>() != null);
	}

	// player 2 on Yeti, then on Robot: the random pick is one of the two
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RandomPick_NeverTakesTheOtherPlayersCharacterAndColour (bool robot) {
		Title(0);
		Frames(15);
		CharacterSelector p1 = Find<CharacterMenu>().p1, p2 = Find<CharacterMenu>().p2;
		// Moving the other player off their character first lets the test reach Random from a
		// known spot.
		Stick(robot ? "p2Horizontal1" : "p1Horizontal1", -1);
		// When the colours differ, p1's colour is stepped once so that Random sees the same colour
		// as p2.
		if (p1.materialNum != p2.materialNum)
			Stick("p1Vertical1", 1);
		Stick("p1Horizontal1", robot ? 1 : -1);
		Assert.Equal(new[] { "Random", robot ? "Robot" : "Yeti" }, new[] { p1.spawnName, p2.spawnName });
		Assert.Equal(p1.materialNum, p2.materialNum);
		Tap("p1A");
		Tap("p2A");
		// 170 frames give the random pick time to resolve and be written to GlobalSettings.
		Frames(170);
		Assert.False(GlobalSettings.p1Character == GlobalSettings.p2Character && GlobalSettings.p1CharMat == GlobalSettings.p2CharMat);
	}

	[Theory]
	[InlineData(0, 0f)]
	[InlineData(1, 0.5f)]
	[InlineData(2, 0.8f)]
	[InlineData(3, 1f)]
	[InlineData(-1, 1f)]
	public void TakeDamage_WhileBlocking_DependsOnHowHardTheBlowBreaksTheBlock (int breakBlock, float part) {
		City();
		UnitPlayer p = P(2);
		Run("press p2Y", "frames 2");
		Assert.True(p.blocking);
		float h = p.health;
		// The part lost is 100 times part, so a breakBlock of 2 costs 80, while -1 counts as a
		// full break; the asserts compare to three decimal places.
		p.TakeDamage(100, p.transform, breakBlock, false, 0);
		Assert.Equal(h - 100 * part, p.health, 3);
	}

	[Fact]
	public void TakeDamage_NothingWhileGettingUp () {
		City();
		UnitPlayer p = P(2);
		// The true flag and 0.5 knock the player down; the loop below then waits for PS_GetUp for
		// up to 500 frames.
		p.TakeDamage(10, p.transform, 0, true, 0.5f);
		for (int i = 0; i < 500 && p.eCurrentState != PS.PS_GetUp; i++)
			Frames(1);
		Assert.Equal(PS.PS_GetUp, p.eCurrentState);
		float h = p.health;
		p.TakeDamage(100, p.transform, 0, false, 0);
		Assert.Equal(h, p.health);
	}

	[Fact]
	public void BlockedPlainHit_StunsTheAttacker () {
		City();
		UnitPlayer p1 = P(1), p2 = P(2);
		// p2 stands just beside p1 at x -1 and holds LB before p1 attacks.
		Run(Move(p2.name, -1, 0, 0), "press p2LB", "frames 3");
		float h = p2.health;
		Run("press p1X", "frames 2", "release p1X");
		Assert.Equal(h, p2.health);
		Assert.Equal(PS.PS_Dazed, p1.eCurrentState);
	}

	[Fact]
	public void Jump_OnlyFromTheGround () {
		City();
		UnitPlayer p = P(1);
		// Starting 30 units up, the one-frame A press must leave canJump true.
		Run(Move(p.name, -6, 30, 0), "press p1A", "frames 1", "release p1A");
		Assert.True(p.canJump);
	}

	[Fact]
	public void AttackInTheAir_IsAJumpAttackThatLandsOnTheOpponent () {
		City();
		UnitPlayer p1 = P(1), p2 = P(2);
		Run(Move(p2.name, -1, 0, 0), "frames 2");
		float h = p2.health;
		Run(Move(p1.name, -6, 20, 0), "press p1X", "frames 12");
		Assert.True(p1.anim.GetBool("jAttack"));
		Run("release p1X", "frames 120");
		// After landing, p2 loses exactly stats[0, 20].
		Assert.Equal(h - p1.stats[0, 20], p2.health);
		Assert.Equal(PS.PS_Ready, p1.eCurrentState);
	}

	[Fact]
	public void Utility_NeedsItsPower () {
		City();
		UnitPlayer p = P(1);
		// Power one short of stats[0, 24]: the press must neither spend it nor change the state.
		p.power = p.stats[0, 24] - 1;
		Run("press p1B", "frames 2", "release p1B");
		Assert.Equal(p.stats[0, 24] - 1, p.power);
		Assert.Equal(PS.PS_Ready, p.eCurrentState);
	}

	[Fact]
	public void YetiTongue_BringsAPickupToTheHand () {
		City("Yeti", "Robot");
		Frames(60);
		UnitPlayer yeti = P(1);
		// Player 2 is moved out of the way and the small rock is placed where the tongue should
		// reach it.
		Run(Move(P(2).name, 6, 0, -11), Move("sRubble", 2, 7, 0), "press p1B", "frames 2", "release p1B", "frames 100");
		Assert.NotNull(yeti.carrying1);
		Assert.Same(yeti.GetComponent<RagdollLimbs>().rHand.transform, yeti.carrying1.transform.parent);
	}

	[Theory]
	[InlineData("fRubble")]
	[InlineData("rRubble")]
	[InlineData("lRubble")]
	[InlineData("House")]
	public void ThrownKinds_HaveTheirOwnImpact (string kind) {
		City();
		UnitPlayer p1 = P(1), p2 = P(2);
		if (kind == "lRubble" || kind == "House")
			Run(Move(p2.name, -3, 0, 4));
		NextTo(p1, kind);
		// The first RT pull picks the thing up and the second one throws it.
		Run("axis p1RT 1", "frames 2", "axis p1RT 0", "frames 60");
		GameObject held = p1.carrying1;
		Assert.NotNull(held);
		Run("axis p1RT 1", "frames 2", "axis p1RT 0", "frames 120");
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(held == null);
		Dots d = p2.GetComponent<Dots>();
		if (kind == "fRubble")
			Assert.True(d.fireActive);
		else if (kind == "rRubble")
			Assert.True(d.radActive);
		else
			Assert.NotNull(Obj(kind == "House" ? "smash" : "lRubble1(Clone)"));
	}

	[Fact]
	public void Dots_BurnHurtsOverTime_RadSlowsUntilItEnds () {
		City();
		UnitPlayer p = P(1);
		Dots d = p.GetComponent<Dots>();
		float h = p.health, walk = p.currentBaseMove;
		d.AddFireDot(10, 1);
		d.AddRadDot(2, 1);
		Frames(2);
		Assert.True(d.fireActive && d.radActive);
		Assert.Equal(walk / 2, p.currentBaseMove);
		Assert.False(p.canJump);
		Frames(60);
		Assert.False(d.fireActive || d.radActive);
		// The range allows for frame timing when the burn damage is added up over the 60 frames.
		Assert.InRange(h - p.health, 9f, 11f);
		Assert.Equal(walk, p.currentBaseMove);
		Assert.True(p.canJump);
	}

	// a loose rock flung at a thing from the south
	static void Fling (string thing) {
		Bounds b = Obj(thing).collider.bounds;
		// The rock starts 3 units south of the thing's near face and 2 units up, then flies north
		// at 10 units a second.
		Run(Move("sRubble", b.center.x, 2, b.min.z - 3));
		Obj("sRubble").rigidbody.velocity = new Vector3(0, 0, 10);
	}

	// a rock thrown as small rubble (destroy force 1) or large rubble (2) blowing up against a building's section
	[Theory]
	[InlineData(1, false)]
	[InlineData(3, true)]
	public void ThrownRubble_BreaksBuildingsOnlyFromDestroyForceTwo (int size, bool breaks) {
		City();
		Building b = Obj("BuildingSection").GetComponent<Building>();
		Fling("BuildingSection");
		ThrowableRubble t = Obj("sRubble").AddComponent<ThrowableRubble>();
		// The size is set while the component is disabled, and the component is then enabled
		// again.
		t.enabled = false;
		t.size = size;
		t.enabled = true;
		Frames(30);
		// Get walks up the base types until it finds the private field.
		Assert.True((bool)Get(t, "hasExploded"));
		Assert.Equal(breaks, b.building == null);
	}

	[Theory]
	[InlineData("Statue", "broken")]
	[InlineData("Mailbox", "wreck")]
	[InlineData("Tree", "greenTree")]
	public void Scenery_StruckByARock_ShowsItsBrokenPart (string thing, string shown) {
		City();
		Transform part = Obj(thing).transform.Find(shown);
		// The part is found by its child name and must start hidden.
		Assert.False(part.gameObject.activeSelf);
		Fling(thing);
		Frames(30);
		Assert.True(part.gameObject.activeSelf);
	}

	[Fact]
	public void PowerLines_ShockAndPushAPlayer () {
		City();
		UnitPlayer p = P(1);
		float z = Obj("PowerLines").collider.bounds.max.z + 3;
		Run(Move(p.name, 0, 0, z), Move(P(2).name, -12, 0, z), "frames 5");
		float h = p.health;
		Run("axis p1Vertical1 -1", "frames 10", "axis p1Vertical1 0", "frames 5");
		Assert.Equal(h - 30, p.health);
		Assert.Equal(PS.PS_Ragdoll, p.eCurrentState);
		// Being flung to more than 2 units north of the start shows the push.
		Assert.True(p.transform.position.z > z + 2);
	}

	[Fact]
	public void House_CrumblesTheWayItIsHit_AndTheCrumbleGoes () {
		City();
		Transform house = Obj("House").transform, crumble = house.Find("crumble"), corpse = house.Find("corpse");
		Bounds b = house.collider.bounds;
		Run(Move("sRubble", b.min.x - 1.6f, 7, b.center.z));
		// Dropped at the house's west side and moving east, the rock picks one of the left crumble
		// animations.
		Obj("sRubble").rigidbody.velocity = new Vector3(3, -15, 0);
		Frames(30);
		Assert.True(crumble.animation["left1"].enabled || crumble.animation["left2"].enabled);
		Assert.True(corpse.gameObject.activeSelf);
		Frames(100);
		// The crumble object is destroyed, while the corpse stays.
		Assert.True(crumble == null);
		Assert.True(corpse.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(2, false)]
	[InlineData(3, true)]
	public void GasStation_ExplodesOnItsThirdHit_HurtingPlayersNear (int hits, bool blown) {
		City();
		UnitPlayer p = P(1);
		gasStation g = Find<gasStation>();
		GameObject wreck = g.wreck;
		float h = p.health;
		// swap is called directly, once per hit; only the third hit costs 30 health.
		for (int i = 0; i < hits; i++)
			g.swap();
		Frames(2);
		Assert.Equal(blown, wreck.activeSelf);
		Assert.Equal(blown ? h - 30 : h, p.health);
		// the blasted pieces come down, lie on the ground, then lose their bodies
		if (blown) {
			Frames(500);
			// Every collider ends up on the ground with its rigidbody removed.
			Assert.All(wreck.GetComponentsInChildren<Collider>(), c => Assert.True(c.bounds.min.y < 0.1f && !c.rigidbody));
		}
	}

	[Theory]
	[InlineData(2, false)]
	[InlineData(3, true)]
	public void Building_CollapsesOnceThreePillarsBreak_AndItsDebrisIsCleanedUp (int broken, bool collapses) {
		City();
		Building b = Obj("Building").GetComponent<Building>();
		b.swap();
		GameObject[] pillars = { b.pillar1, b.pillar2, b.pillar3, b.pillar4 };
		for (int i = 0; i < broken; i++) {
			pillars[i].rigidbody.isKinematic = false;
			// A huge upward impulse on a pillar that is no longer kinematic snaps its joint.
			pillars[i].rigidbody.AddForce(Vector3.up * 1e6f, ForceMode.Impulse);
		}
		Frames(5);
		Assert.Equal(broken, pillars.Count(p => p.GetComponent<checkBrokenJoint>().broken));
		Assert.Equal(collapses, b.rbodies.All(r => !r.isKinematic));
		Assert.False(Obj("board").rigidbody.isKinematic);
		Frames(500);
		Assert.Equal(collapses, b.rbodies.All(r => r == null));
		Assert.Equal(collapses, b.wreck.GetComponentsInChildren<Collider>().All(c => c.bounds.min.y < 0.1f));
	}

	[Fact]
	public void Nuke_GoesOffWithItsGlow_AfterEnoughDamage () {
		City();
		Nuke n = Find<Nuke>();
		nukeSection s = Obj("nukeSection").GetComponent<nukeSection>();
		GlowEffect glow = Camera.main.GetComponent<GlowEffect>();
		GameObject flash = n.glow;
		// Up to 100 hits of 10 each, stopping once the flash is active.
		for (int i = 0; i < 100 && !flash.activeSelf; i++) {
			s.takeDamage(10);
			Frames(1);
		}
		Assert.True(flash.activeSelf);
		Assert.True(n.wreck.activeSelf);
		Frames(20);
		Assert.True(glow.glowIntensity > 1);
		Frames(200);
		Assert.True(flash == null);
		// The flash object is gone and the glow has faded back to zero or below.
		Assert.True(glow.glowIntensity <= 0);
	}

	[Fact]
	public void ObjectPool_BuffersPerPrefab_AndMatchesByName () {
		City();
		ObjectPool pool = ObjectPool.instance;
		// Index 0 holds three buffered objects; a get takes one out and PoolObject puts it back.
		Assert.Equal(3, pool.pooledObjects[0].Count);
		GameObject f = pool.GetObjectForType("peasant_female", true, new Vector3(1, 0, 5));
		Assert.True(f.activeSelf && f.transform.position == new Vector3(1, 0, 5));
		Assert.Equal(2, pool.pooledObjects[0].Count);
		pool.PoolObject(f);
		Assert.False(f.activeSelf);
		Assert.Equal(3, pool.pooledObjects[0].Count);
		Assert.Null(pool.GetObjectForType("dragon", false, Vector3.zero));
		// With the flag true, a Sparks get returns null; with false, one comes back anyway.
		Assert.Null(pool.GetObjectForType("Sparks", true, Vector3.zero));
		Assert.NotNull(pool.GetObjectForType("Sparks", false, Vector3.zero));
		GameObject stray = new GameObject("stray");
		pool.PoolObject(stray);
		// An object whose name matches no prefab is left as it was, still active.
		Assert.True(stray.activeSelf);
	}

	[Fact]
	public void People_PanicOffToAnotherHood_WhenAPlayerComesNear () {
		City();
		GameObject g = ObjectPool.instance.GetObjectForType("peasant_male", true, new Vector3(-20, 0, 40));
		peopleAI ai = g.GetComponent<peopleAI>();
		neighborHood north = Obj("NeighborhoodNorth").GetComponent<neighborHood>();
		ai.hood = north;
		Frames(20);
		Assert.NotEqual(420f, ai.speed);
		Run(Move(P(1).name, -20, 0, 30), "frames 20");
		// 420 is the speed the test reads as panic.
		Assert.Equal(420f, ai.speed);
		Assert.NotEqual(north.neighborID, ai.hood.neighborID);
	}

	[Theory]
	[InlineData(9f, 6.5f)]
	[InlineData(6f, 4f)]
	[InlineData(4f, 1.5f)]
	[InlineData(2f, 0.5f)]
	public void Car_SlowsInStepsForAClosedStop (float distance, float speed) {
		City();
		Car car = Obj("Car1").GetComponent<Car>();
		Vector3 stop = Obj("Waypoint1").transform.position;
		// The car is placed distance units west of the stop; one frame later its private
		// desiredSpeed falls in steps, for example 6 units gives 4.
		Run(Move("Car1", stop.x - distance, 0, stop.z), "frames 1");
		Assert.Equal(speed, (float)Get(car, "desiredSpeed"));
	}

	[Fact]
	public void Car_StopsCloseBehindACar_AndFollowsOneFurtherAhead () {
		City();
		Car car = Obj("Car1").GetComponent<Car>();
		Vector3 at = car.transform.position;
		Run(Move("Car2", at.x + 25, 0, at.z), "frames 3");
		Assert.False(car.isStopped);
		// Car2 at 25 units ahead lets Car1 keep going; at 10 units ahead, Car1 stops.
		Run(Move("Car2", at.x + 10, 0, at.z), "frames 3");
		Assert.True(car.isStopped);
	}

	[Theory]
	[InlineData(true, false, 3f, true)]
	[InlineData(true, false, -3f, false)]
	[InlineData(false, true, -3f, true)]
	[InlineData(false, true, 3f, false)]
	[InlineData(false, false, 3f, false)]
	public void StopWaypoint_LetsCarsThroughOnlyFromTheAllowedSide (bool forward, bool backward, float dz, bool passes) {
		City();
		Car car = Obj("Car1").GetComponent<Car>();
		Waypoint w = Obj("Waypoint7").GetComponent<Waypoint>();
		w.stop = true;
		w.allowForward = forward;
		w.allowBackward = backward;
		// Passing means the car's target moved on to Waypoint8 and the stop released it.
		Run(Move("Car1", w.transform.position.x, 0, w.transform.position.z + dz), "frames 2");
		Assert.Equal(passes, car.waypoint == Obj("Waypoint8").transform);
		Assert.Equal(passes, w.car == null);
	}
}
