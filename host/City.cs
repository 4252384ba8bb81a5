/*
 * Builds the City match level in code. Register hands Build to the engine under that level name,
 * and Build creates every scene object through the Kit helpers, then fills in each component's
 * fields with the objects it needs. Small private builders each make one kind of structure: a
 * building, house, gas station, nuke or road. Some steps depend on order. The camera's GlowEffect
 * is made first so it can be passed to Nuke, and the sparks object exists before the pool that
 * lists it. The pillar returned by Building becomes the billboard's root, and Road makes all
 * twenty waypoints before linking any of them.
 */
using System;
using UnityEngine;

// Level City, the match: players spawn a few units either side of the middle; pickups lie just
// south of them, buildings stand north, the gas station, statue and tree west, the power lines,
// nuke and a house south, and the road with its traffic east.
public static class City {
	public static void Register () {
		Engine.RegisterLevel("City", Build);
	}

	static void Build () {
		Kit.Obj("GameLogic", null, Vector3.zero, typeof(GameLogic), typeof(GUIBehavior));
		// Tag is given no layer here, so the camera lands on layer 0. Placed 30 up and 40 back,
		// then pitched 35 degrees down, it looks along +z toward the middle of the field.
		GameObject cam = Kit.Tag(Kit.Obj("Main Camera", null, new Vector3(0, 30, -40), typeof(Camera)), "MainCamera");
		cam.transform.rotation = Quaternion.Euler(35, 0, 0);
		CameraBehavior cb = cam.AddComponent<CameraBehavior>();
		cb.camMinDist = 10;
		cb.camMaxDist = 100;
		cam.AddComponent<CameraShake>();
		GlowEffect glow = cam.AddComponent<GlowEffect>();
		Kit.Obj("camAncor", null, Vector3.zero);
		// Yaw 90 turns this spawn to face +x and yaw -90 turns the other to face -x, so the two
		// players start 12 units apart, facing each other.
		Kit.Obj("Player1Spawn", null, new Vector3(-6, 0, 0)).transform.rotation = Quaternion.Euler(0, 90, 0);
		Kit.Obj("Player2Spawn", null, new Vector3(6, 0, 0)).transform.rotation = Quaternion.Euler(0, -90, 0);
		Kit.Obj("WorldCenter", null, Vector3.zero);
		Hud();

		Kit.Obj("GlobalSettings", null, Vector3.zero, typeof(GlobalSettings));
		Kit.Obj("ThrowableSettings", null, Vector3.zero, typeof(ThrowableSettings));
		Kit.Obj("Player1InputEventManager", null, Vector3.zero, typeof(Player1InputEventManager));
		Kit.Obj("Player2InputEventManager", null, Vector3.zero, typeof(Player2InputEventManager));
		Kit.Obj("GameMusic", null, Vector3.zero, typeof(GameMusic));
		// Only the playlist is set here; the two track names are the ones this level cycles
		// through.
		Kit.Obj("AudioController", null, Vector3.zero).AddComponent<AudioController>().musicPlaylist = new[] { "CityMusic1", "CityMusic2" };
		Kit.Obj("ThreatAI", null, Vector3.zero, typeof(ThreatAI));
		// a pooled effect: it plays once and goes back to the pool's third list
		GameObject sparks = Kit.Obj("Sparks", null, new Vector3(3, 2, 8), typeof(ParticleSystem), typeof(EffectPool));
		sparks.particleSystem.duration = 1;
		ObjectPool pool = Kit.Obj("ObjectPool", null, Vector3.zero).AddComponent<ObjectPool>();
		// The three arrays line up by index. Index 0 is the female peasant, 1 the male and 2 the
		// sparks, so 3 of each peasant are buffered and none of the sparks.
		pool.objectPrefabs = new[] { Kit.Load("peasant_female"), Kit.Load("peasant_male"), sparks };
		pool.amountToBuffer = new[] { 3, 3, 0 };
		pool.defaultBufferAmount = 0;
		Kit.Obj("neighborhoodManager", null, Vector3.zero, typeof(neighborhoodManager));
		// The two neighbourhoods sit 34 units either side of the middle on z; Hood gives each one
		// three targets.
		Hood("NeighborhoodNorth", 34);
		Hood("NeighborhoodSouth", -34);

		GameObject ground = Kit.Tag(Kit.Obj("Ground", null, Vector3.zero), "Untagged", Kit.Ground);
		// A 600 by 2 by 600 box centred at y = -1 puts the ground's top face at y = 0, where
		// everything else is set to stand.
		Kit.Box(ground, new Vector3(600, 2, 600), -1);

		// pickups, one of each kind
		Pickup("sRubble", "sRubble", new Vector3(-7, 1, -6), Vector3.one * 2, Kit.Rubble);
		Pickup("fRubble", "fRubble", new Vector3(-3.5f, 1, -6), Vector3.one * 2, Kit.Rubble);
		Pickup("rRubble", "rRubble", new Vector3(0, 1, -6), Vector3.one * 2, Kit.Rubble);
		Pickup("BuildingPiece", "Building", new Vector3(3.5f, 1, -6), Vector3.one * 2, Kit.Rubble);
		// Large rubble is wider than the others and takes the Roof1 material instead of a material
		// named after its mesh.
		Pickup("lRubble", "lRubble", new Vector3(8, 1, -6), new Vector3(4, 2, 4), Kit.Rubble, "Roof1");
		Pickup("ParkedCar", "car", new Vector3(-14, 1.25f, -6), new Vector3(3, 2.5f, 5), Kit.CarLayer);

		// north: buildings
		GameObject pillar = Building(new Vector3(0, 0, 18));
		GameObject sign = Kit.Obj("Billboard", null, new Vector3(9, 0, 9));
		Kit.Piece("board", sign, new Vector3(0, 6, 0), true, 3);
		Kit.Piece("post", sign, new Vector3(0, 3, 0), true, 1);
		sign.AddComponent<kinematicDep>().root = pillar;
		BuildingAni(new Vector3(-16, 0, 18));
		// A section 10 tall with Struct's box centre at 5 spans y 0 to 10. It holds one person and
		// swaps to a three-piece kinematic wreck.
		GameObject sec = Struct("BuildingSection", new Vector3(16, 0, 18), "BuildingSection", new Vector3(8, 10, 8));
		buildingSection bs = sec.AddComponent<buildingSection>();
		bs.numPeople = 1;
		bs.building = Kit.Mesh("building", sec, Vector3.zero);
		bs.wreck = Wreck(sec, 3, true);
		House("House2", new Vector3(16, 0, 2), 2);

		// west
		GasStation(new Vector3(-18, 0, 0));
		// The mailbox is tagged and layered like a building. Its particle emitter sits at y = 3,
		// the top of its 3-tall box.
		GameObject box = Struct("Mailbox", new Vector3(-5, 0, 8), "Building", new Vector3(1.5f, 3, 1.5f));
		sceneBreakable sb = box.AddComponent<sceneBreakable>();
		sb.building = Kit.Mesh("building", box, Vector3.zero);
		sb.wreck = Wreck(box, 2, true);
		sb.particle = Kit.Obj("particle", box, new Vector3(0, 3, 0), typeof(ParticleEmitter));
		GameObject st = Kit.Obj("Statue", null, new Vector3(-10, 0, 9));
		Kit.Box(st, new Vector3(3, 8, 3), 4);
		statue sta = st.AddComponent<statue>();
		sta.unbroken = Kit.Mesh("unbroken", st, Vector3.zero);
		sta.broken = Kit.Mesh("broken", st, Vector3.zero);
		// Only the unbroken mesh shows at the start; the broken one waits inactive.
		sta.broken.SetActive(false);
		GameObject tr = Kit.Obj("Tree", null, new Vector3(-16, 0, -14));
		Kit.Box(tr, new Vector3(4, 12, 4), 6, true);
		Tree tree = tr.AddComponent<Tree>();
		tree.snowTree = Kit.Mesh("snowTree", tr, Vector3.zero);
		tree.greenTree = Kit.Mesh("greenTree", tr, Vector3.zero);
		Kit.Clips(tree.greenTree, 1, "sway");
		// The snow-covered tree shows at first, and the green tree with its one-second sway clip
		// stays hidden.
		tree.greenTree.SetActive(false);
		tree.snowFallOff = Kit.Load("Throwables/Particles/Dust");

		// south
		GameObject lines = Kit.Obj("PowerLines", null, new Vector3(0, 0, -15));
		// The box is a trigger, 16 wide, 8 tall and 1 deep, with its centre at 4 so it rises from
		// the ground.
		Kit.Box(lines, new Vector3(16, 8, 1), 4, true);
		lines.AddComponent<PowerLines>();
		Kit.Clips(lines, 1, "pLhit");
		Nuke(new Vector3(-12, 0, -26), glow);
		Kit.Obj("RadSign", null, new Vector3(-4, 6, -24), typeof(pulse)).transform.localScale = Vector3.one * 3;
		House("House", new Vector3(16, 0, -20), 1);

		// things that only show an effect
		Kit.Obj("Despawner", null, new Vector3(5, 0, 8), typeof(Despawn)).GetComponent<Despawn>().despawnTime = 3;
		Kit.Obj("TongueTest", null, new Vector3(0, 4, 9), typeof(TongueTest));

		Road();
	}

	/// <summary>
	/// Makes 28 sprites under HUD: the same 14 names for each player, prefixed P1 or P2, such as
	/// P1HpBar and P2HouseSprite.
	/// </summary>
	static void Hud () {
		GameObject hud = Kit.Obj("HUD", null, Vector3.zero);
		foreach (string p in new[] { "P1", "P2" })
			foreach (string s in new[] { "HpBar", "PowerBar", "Portrait", "Fire", "Rad", "WinSprite", "TriggerUp", "TriggerDown",
				"sRubbleSprite", "fRubbleSprite", "rRubbleSprite", "lRubbleSprite", "CarSprite", "HouseSprite" }) {
				UISprite sp = Kit.Obj(p + s, hud, Vector3.zero, typeof(UISprite)).GetComponent<UISprite>();
				// Every sprite starts enabled except the win sprite and the trigger-down sprite.
				sp.enabled = s != "WinSprite" && s != "TriggerDown";
			}
	}

	static void Hood (string name, float z) {
		// i runs -1, 0, 1, giving targets at local (-12, 0, 4), (0, 0, 0) and (12, 0, 4). The
		// parent is unrotated, so for the north hood at z = 34 the world positions are (-12, 0,
		// 38), (0, 0, 34) and (12, 0, 38).
		neighborHood h = Kit.Obj(name, null, new Vector3(0, 0, z), typeof(neighborHood)).GetComponent<neighborHood>();
		for (int i = -1; i <= 1; i++)
			h.targets.Add(Kit.Obj("target", h.gameObject, new Vector3(i * 12, 0, Math.Abs(i) * 4)).transform);
	}

	/// <summary>
	/// With mat null, Kit.Mesh falls back to the mesh's own name, "mesh", as its material name. The
	/// box is centred on the object, so a size-2 pickup placed at y = 1 rests on the ground at y =
	/// 0. The body is non-kinematic with mass 10, so physics moves it from the start.
	/// </summary>
	static GameObject Pickup (string name, string tag, Vector3 pos, Vector3 size, int layer, string mat = null) {
		GameObject g = Kit.Tag(Kit.Obj(name, null, pos), tag, layer);
		Kit.Mesh("mesh", g, Vector3.zero, mat);
		Kit.Box(g, size, 0);
		Kit.Body(g, false, 10);
		return g;
	}

	// a structure standing on the ground: a box collider of that size, tagged, on layer Building
	static GameObject Struct (string name, Vector3 pos, string tag, Vector3 size) {
		GameObject g = Kit.Tag(Kit.Obj(name, null, pos), tag, Kit.Building);
		// Centring the box at half its height puts its bottom at the object's origin. A structure
		// 10 tall gets centre 5 and spans y 0 to 10.
		Kit.Box(g, size, size.y / 2);
		return g;
	}

	/// <summary>
	/// Pieces step 2.5 along x, starting at -pieces, and 2 up in y. Three pieces go to x -3, -0.5,
	/// 2 and y 1, 3, 5; four go to x -4, -1.5, 1, 3.5 and y 1, 3, 5, 7.
	/// </summary>
	static GameObject Wreck (GameObject parent, int pieces, bool kinematic) {
		GameObject w = Kit.Obj("wreck", parent, Vector3.zero);
		for (int i = 0; i < pieces; i++)
			Kit.Piece("piece" + i, w, new Vector3(i * 2.5f - pieces, 1 + i * 2, 0), kinematic);
		return w;
	}

	// a building: swaps to its wreck when struck; it collapses when three of its four pillars break
	static GameObject Building (Vector3 pos) {
		GameObject g = Struct("Building", pos, "Building", new Vector3(10, 24, 10));
		Building b = g.AddComponent<Building>();
		b.numPeople = 3;
		b.building = Kit.Mesh("building", g, Vector3.zero);
		b.wreck = Wreck(g, 4, true);
		GameObject[] p = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// i < 2 picks x = -6 and an even i picks z = -6, so the four pillars stand at
			// (-6,3,-6), (-6,3,6), (6,3,-6) and (6,3,6). Each sits at y = 3, so its 6-tall box
			// spans 0 to 6.
			p[i] = Kit.Tag(Kit.Mesh("pillar" + (i + 1), g, new Vector3(i < 2 ? -6 : 6, 3, i % 2 == 0 ? -6 : 6)), "Untagged", Kit.Rubble);
			Kit.Box(p[i], new Vector3(2, 6, 2), 0);
			Kit.Body(p[i], true, 10);
			// The joint's breakForce is 100; no connected body is set.
			p[i].AddComponent<CharacterJoint>().breakForce = 100;
			p[i].AddComponent<checkBrokenJoint>();
		}
		b.pillar1 = p[0];
		b.pillar2 = p[1];
		b.pillar3 = p[2];
		b.pillar4 = p[3];
		return p[0];
	}

	/// <summary>
	/// Four collapse clips of two seconds each are added; "front", the first, becomes the default.
	/// </summary>
	static void BuildingAni (Vector3 pos) {
		GameObject g = Struct("BuildingAni", pos, "Building", new Vector3(10, 20, 10));
		BuildingAni b = g.AddComponent<BuildingAni>();
		b.numPeople = 2;
		b.building = Kit.Mesh("building", g, Vector3.zero);
		b.wreckAni = Kit.Mesh("wreckAni", g, Vector3.zero);
		Kit.Clips(b.wreckAni, 2, "front", "left", "right", "back");
	}

	static void House (string name, Vector3 pos, int look) {
		GameObject g = Struct(name, pos, "House", new Vector3(8, 8, 8));
		House h = g.AddComponent<House>();
		// look selects both the material, House1 or House2, and the debris prefab
		// Throwables/lRubble1 or lRubble2 that Prefabs registers.
		h.house = Kit.Mesh("house", g, Vector3.zero, "House" + look);
		// The chimney sits at y = 8, the top of the house's 8-tall box.
		h.chimney = Kit.Obj("chimney", g, new Vector3(2, 8, 0));
		h.crumble = Kit.Mesh("crumble", g, Vector3.zero);
		Kit.Clips(h.crumble, 1.5f, "top1", "top2", "left1", "left2", "right1", "right2", "forward1", "forward2", "back1", "back2");
		h.corpse = Kit.Mesh("corpse", g, Vector3.zero);
		h.debris = Kit.Load("Throwables/lRubble" + look);
	}

	static void GasStation (Vector3 pos) {
		GameObject g = Struct("GasStation", pos, "Building", new Vector3(10, 10, 8));
		gasStation s = g.AddComponent<gasStation>();
		s.building = Kit.Mesh("building", g, Vector3.zero);
		s.wreck = Wreck(g, 3, true);
		// Wreck and blast mark start hidden, so only the intact station shows. Explode and
		// Throwables/Particles/Fire are loaded from paths that Prefabs registers.
		s.wreck.SetActive(false);
		s.blastMark = Kit.Mesh("blastMark", g, Vector3.zero);
		s.blastMark.SetActive(false);
		s.gSexplode = Kit.Obj("gSexplode", g, new Vector3(0, 2, 0));
		s.explosion = Kit.Load("Explode");
		s.fire = Kit.Load("Throwables/Particles/Fire");
	}

	// the nuke: sections pass the damage on; at zero it swaps to its wreck and its glow object flashes
	static void Nuke (Vector3 pos, GlowEffect glow) {
		GameObject g = Struct("Nuke", pos, "nuke", new Vector3(8, 14, 8));
		Nuke n = g.AddComponent<Nuke>();
		n.numPeople = 0;
		n.building = Kit.Mesh("building", g, Vector3.zero);
		n.wreck = Wreck(g, 3, true);
		// Two nukeSection components point at the same Nuke: one on the root and one on a child 6
		// units ahead in z with its own 4-unit box. Either can take the hit.
		g.AddComponent<nukeSection>().nuke = n;
		GameObject sec = Kit.Tag(Kit.Obj("nukeSection", g, new Vector3(0, 0, 6)), "nuke", Kit.Building);
		Kit.Box(sec, new Vector3(4, 4, 4), 2);
		sec.AddComponent<nukeSection>().nuke = n;
		// The glow object sits at y = 16, just above the 14-tall box, and starts inactive. It
		// holds the camera's GlowEffect.
		GameObject ng = Kit.Obj("NuclearGlow", g, new Vector3(0, 16, 0));
		ng.AddComponent<nuclearGlow>().glow = glow;
		ng.SetActive(false);
		n.glow = ng;
	}

	// a loop of 20 waypoints (x 26..66, z -20..20): the corners, and 16 stop waypoints the traffic light
	// switches, 8 on the sides along z (perpendicular) and 8 on the sides along x (parallel)
	static void Road () {
		GameObject road = Kit.Obj("Road", null, Vector3.zero);
		Vector3[] c = { new Vector3(26, 0, -20), new Vector3(66, 0, -20), new Vector3(66, 0, 20), new Vector3(26, 0, 20) };
		Waypoint[] w = new Waypoint[20];
		for (int i = 0; i < 20; i++) {
			// i / 5 picks the side and i % 5 / 5f the fraction along it. For i = 7, side 1 runs
			// from (66,0,-20) to (66,0,20) at 0.4, giving (66,0,-4). Corners fall at i = 0, 5, 10,
			// 15.
			GameObject p = Kit.Obj("Waypoint" + i, road, Vector3.Lerp(c[i / 5], c[(i / 5 + 1) % 4], i % 5 / 5f));
			Kit.Box(p, Vector3.one * 2, 1, true);
			w[i] = p.AddComponent<Waypoint>();
		}
		TrafficLight tl = Kit.Obj("TrafficLight", road, new Vector3(46, 0, 0)).AddComponent<TrafficLight>();
		int perp = 0, para = 0;
		for (int i = 0; i < 20; i++) {
			// The modulo wraps waypoint 19 back to 0 and closes the loop. This is why every
			// waypoint must exist before the linking starts.
			w[i].nextPoint1 = w[(i + 1) % 20].gameObject;
			if (i % 5 == 0)
				continue;
			// Sides 0 and 2 (i 1–4 and 11–14) run along x and fill paraLane1 to paraLane8. Sides 1
			// and 3 (i 6–9 and 16–19) run along z and fill perpLane1 to perpLane8. The
			// pre-increment starts each count at 1.
			string lane = i / 5 % 2 == 0 ? "paraLane" + ++para : "perpLane" + ++perp;
			// The field is looked up by name. If TrafficLight has no such public field, GetField
			// returns null and SetValue throws.
			typeof(TrafficLight).GetField(lane).SetValue(tl, w[i].gameObject);
		}
		// The cars start on opposite sides of the loop, at waypoints 0 and 10.
		RoadCar("Car1", road, w, 0);
		RoadCar("Car2", road, w, 10);
	}

	static void RoadCar (string name, GameObject road, Waypoint[] w, int from) {
		// from + 1 must be below 20. For from = 0, a = (26,0,-20) and b = (34,0,-20), so the car
		// sits at (30,0,-20) facing +x. For from = 10, it sits at (62,0,20) facing -x.
		Vector3 a = w[from].transform.position, b = w[from + 1].transform.position;
		GameObject g = Kit.Tag(Kit.Mesh(name, road, Vector3.Lerp(a, b, 0.5f)), "car", Kit.CarLayer);
		g.transform.rotation = Quaternion.LookRotation(b - a);
		Kit.Box(g, new Vector3(3, 2.5f, 5), 1.25f);
		Kit.Body(g, true, 10);
		g.AddComponent<NavMeshAgent>().speed = 5;
		Car car = g.AddComponent<Car>();
		// The car's first target is the waypoint it faces, not the one behind it.
		car.waypoint = w[from + 1].transform;
		// The box spans z -2.5 to 2.5, so a probe at z = 3 sits half a unit past the car's front.
		car.nose_probe = Kit.Obj("nose_probe", g, new Vector3(0, 1.25f, 3)).transform;
	}
}
