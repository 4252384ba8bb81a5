/*
 * Registers a builder for each Resources path the game scripts load. Each builder is a closure
 * that runs only when the engine asks for that path, so every lambda captures a per-iteration copy
 * of the name. Builders compose. Player uses Body, Model and Limb, HouseThrow uses Carried, and
 * Model loads materials through the same Player/Materials paths the first loop registers. The
 * groups are materials, effects, throwables, players, peasants, bullets and the helicopter
 * controller.
 */
using System;
using UnityEngine;
using Pathfinding;

// The Resources assets the game scripts load (Menus/* are in Menus.cs): blank placeholders carrying
// the tags, layers and components the scripts use.
public static class Prefabs {
	static void Asset (string path, Func<UnityEngine.Object> build) {
		Engine.RegisterAsset(path, build);
	}

	public static void Register () {
		foreach (string m in new[] { "Robot1", "Robot2", "Robot1Sil", "Robot2Sil", "Yeti1", "Yeti2", "Yeti1Sil", "Yeti2Sil",
			"YetiHair1", "YetiHair2", "eyes", "M_tongue" }) {
			// Each lambda captures its own n, so it builds the material named in its own
			// iteration.
			string n = m;
			Asset("Player/Materials/" + n, () => Kit.Mat(n));
		}
		foreach (string p in new[] { "Explode", "RobotBlood1", "RobotBlood2", "YetiBlood1", "YetiBlood2", "Player/Particles/blockHit",
			"Throwables/Particles/Dust", "Throwables/Particles/fDust", "Throwables/Particles/rDust", "Throwables/Particles/Explode",
			"Throwables/Particles/dissolveDust" }) {
			string n = p;
			// These effects remove themselves after 2 seconds. The four in the next loop pass 0
			// and stay until something else removes them.
			Asset(n, () => Fx(n, 2));
		}
		foreach (string p in new[] { "Smoke", "ChimneyFire", "Throwables/Particles/Fire", "Throwables/Particles/Rad" }) {
			string n = p;
			Asset(n, () => Fx(n, 0));
		}
		Asset("Smoke Trail", () => Kit.Obj("Smoke Trail", null, Vector3.zero, typeof(ParticleEmitter)));
		Asset("Throwables/Particles/throwTrail", () => Kit.Obj("throwTrail", null, Vector3.zero, typeof(TrailRenderer)));

		Asset("Throwables/sRubble", () => Carried("sRubble", "sRubble", "Rubble", 2));
		for (int i = 1; i <= 3; i++) {
			// The for variable i is shared across iterations. Without this copy every lambda would
			// see i's final value, 4, and build names ending in 4.
			string n = i.ToString();
			// roofThrow1 to roofThrow3 are size-8 carried pieces tagged lRubble, using materials
			// Roof1 to Roof3.
			Asset("Throwables/roofThrow" + n, () => Carried("roofThrow" + n, "lRubble", "Roof" + n, 8));
			Asset("Throwables/lRubble" + n, () => {
				GameObject g = Kit.Obj("lRubble" + n, null, Vector3.zero);
				for (int k = 0; k < 3; k++)
					Kit.Piece("piece" + k, g, new Vector3(k * 3 - 3, 1, 0), false);
				return g;
			});
		}
		foreach (string h in new[] { "HouseThrow1", "HouseThrow2", "HouseThrow3", "HouseThrow4", "wHouseThrow" }) {
			string n = h;
			Asset("Throwables/" + n, () => HouseThrow(n));
		}
		Asset("Throwables/HouseCorpse", () => Kit.Mesh("HouseCorpse", null, Vector3.zero));

		Asset("Player/Robot", () => Player("Robot"));
		Asset("Player/Yeti", () => Player("Yeti"));
		// The shared body with the robot's model, but no UnitPlayer, ragdoll limbs or effects.
		Asset("Player/RandomObj", () => {
			GameObject g = Body("RandomObj");
			Model(g, "Robot1", "Robot1", "Robot1");
			return g;
		});

		Asset("peasant_female", () => Peasant("peasant_female", false));
		Asset("peasant_male", () => Peasant("peasant_male", true));
		Asset("regBullet", () => RegBullet("regBullet"));
		Asset("regBullet2", () => RegBullet("regBullet2"));
		Asset("HelicopterController", HelicopterController);
	}

	// a particle effect; one-shot effects remove themselves after despawn seconds
	static GameObject Fx (string path, float despawn) {
		// Keeps the text after the last slash: "Throwables/Particles/Dust" becomes "Dust". With no
		// slash, LastIndexOf gives -1 and the whole path is kept.
		GameObject g = Kit.Obj(path.Substring(path.LastIndexOf('/') + 1), null, Vector3.zero, typeof(ParticleSystem));
		if (despawn > 0)
			g.AddComponent<Despawn>().despawnTime = despawn;
		return g;
	}

	// something only ever made in a player's hand: its collider stays off until it is thrown
	static GameObject Carried (string name, string tag, string mat, float size) {
		GameObject g = Kit.Tag(Kit.Obj(name, null, Vector3.zero), tag, Kit.Rubble);
		Kit.Mesh("mesh", g, Vector3.zero, mat);
		// The box is added disabled, and the body is kinematic with mass 10.
		Kit.Box(g, Vector3.one * size, 0).enabled = false;
		Kit.Body(g, true, 10);
		return g;
	}

	static GameObject HouseThrow (string name) {
		// Removing "Throw" from the name gives the material: "HouseThrow1" becomes "House1", and
		// "wHouseThrow" becomes "wHouse".
		GameObject g = Carried(name, "hThrow", name.Replace("Throw", ""), 10);
		ThrowableHouse t = g.AddComponent<ThrowableHouse>();
		// Finds the "mesh" child that Carried created.
		t.house = g.transform.Find("mesh").gameObject;
		t.smash = Kit.Obj("smash", g, Vector3.zero);
		for (int k = 0; k < 3; k++)
			Kit.Piece("piece" + k, t.smash, new Vector3(k * 4 - 4, 2, 0), false);
		// Three loose pieces at x -4, 0, 4 wait hidden under smash.
		t.smash.SetActive(false);
		return g;
	}

	// the body every character shares: tag and layer Player, Animator, upright Rigidbody, capsule; heavy, as the
	// scripts' forces expect (18000 down every frame, blasts of 500000 per point of destroy force)
	static GameObject Body (string name) {
		GameObject g = Kit.Tag(Kit.Obj(name, null, Vector3.zero, typeof(Animator), typeof(Rigidbody), typeof(CapsuleCollider)), "Player", Kit.Player);
		g.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		g.rigidbody.mass = 1000;
		return g;
	}

	static GameObject Model (GameObject g, params string[] mats) {
		GameObject m = Kit.Obj("Model", g, Vector3.zero, typeof(SkinnedMeshRenderer));
		Material[] ms = new Material[mats.Length];
		for (int i = 0; i < ms.Length; i++)
			ms[i] = Resources.Load("Player/Materials/" + mats[i]) as Material;
		m.renderer.materials = ms;
		return m;
	}

	/// <summary>
	/// Positions are for the right-hand limbs. Player mirrors x for the left, so rShoulder is at
	/// (2.5, 13, 0) and lShoulder at (-2.5, 13, 0).
	/// </summary>
	static readonly string[] limbs = { "Shoulder", "Elbow", "Hand", "Hip", "Knee", "Foot" };
	static readonly Vector3[] limbPos = { new Vector3(2.5f, 13, 0), new Vector3(3.5f, 10.5f, 1.5f), new Vector3(2, 9, 3.5f),
		new Vector3(1.2f, 7, 0), new Vector3(1.2f, 4, 0.5f), new Vector3(1.2f, 1, 1) };

	static GameObject Limb (GameObject g, RagdollLimbs rl, string name, Vector3 pos) {
		GameObject l = Kit.Tag(Kit.Obj(name, g, pos, typeof(SphereCollider)), "Untagged", Kit.Player);
		l.collider.enabled = false;
		// The name must match a public RagdollLimbs field such as lShoulder or jaw. Otherwise
		// GetField returns null and SetValue throws.
		typeof(RagdollLimbs).GetField(name).SetValue(rl, l);
		return l;
	}

	static GameObject Player (string kind) {
		bool yeti = kind == "Yeti";
		GameObject g = Body(kind);
		CapsuleCollider cap = g.GetComponent<CapsuleCollider>();
		cap.radius = 2.5f;
		// The yeti's capsule, height 15 with centre 6.3, spans y -1.2 to 13.8. The robot's, height
		// 17 with centre 8, spans -0.5 to 16.5.
		cap.height = yeti ? 15 : 17;
		cap.center = new Vector3(0, yeti ? 6.3f : 8, 0);
		UnitPlayer u = yeti ? (UnitPlayer)g.AddComponent<UnitPlayerYeti>() : g.AddComponent<UnitPlayerRobot>();
		u.plyrRenderer = yeti ? Model(g, "Yeti1", "eyes", "YetiHair1") : Model(g, "Robot1", "Robot1", "Robot1");
		RagdollLimbs rl = g.AddComponent<RagdollLimbs>();
		for (int i = 0; i < limbs.Length; i++) {
			Vector3 p = limbPos[i];
			Limb(g, rl, "l" + limbs[i], new Vector3(-p.x, p.y, p.z));
			Limb(g, rl, "r" + limbs[i], p);
		}
		Limb(g, rl, "jaw", new Vector3(0, 14, 1.5f));
		Limb(g, rl, "head", new Vector3(0, 15, 0));
		Dots d = g.AddComponent<Dots>();
		d.fireParticles = Kit.Obj("FireFx", g, new Vector3(0, 8, 0), typeof(ParticleEmitter));
		d.radParticles = Kit.Obj("RadFx", g, new Vector3(0, 8, 0), typeof(ParticleSystem));
		d.radParticles.SetActive(false);
		Kit.Obj("ThrowArc", g, Vector3.zero, typeof(LineRenderer), typeof(ThrowArc));
		u.buttWave = Kit.Obj("ButtWave", g, Vector3.zero, typeof(ParticleSystem));
		if (yeti) {
			// the tongue points 35 degrees down: its tip sweeps from chest height to the ground about 15 units ahead
			GameObject t = Kit.Obj("Tongue", g, new Vector3(0, 11, 2), typeof(RopeSettings));
			t.transform.localRotation = Quaternion.Euler(35, 0, 0);
			RopeSettings rs = t.GetComponent<RopeSettings>();
			// The rope end starts one unit along the tongue's pitched forward axis and gets a
			// kinematic body of mass 1.
			rs.ropeEnd = Kit.Mesh("RopeEnd", t, Vector3.forward);
			Kit.Body(rs.ropeEnd, true);
			RopeLauncher rope = t.AddComponent<RopeLauncher>();
			rope.ropeSets = rs;
			rope.hideAfterLaunch = true;
			rope.launchDist = 20;
			((UnitPlayerYeti)u).tongue = t;
		} else {
			GameObject dt = Kit.Obj("DashTrail", g, new Vector3(0, 8, 0));
			dt.AddComponent<DashTrail>().trail = Kit.Obj("Trail", dt, Vector3.zero, typeof(TrailRenderer));
		}
		return g;
	}

	static GameObject Peasant (string name, bool male) {
		// Peasants are tagged people and stay on layer 0. The capsule, 3.5 tall with centre 1.75,
		// spans y 0 to 3.5 from the feet.
		GameObject g = Kit.Tag(Kit.Mesh(name, null, Vector3.zero), "people");
		CapsuleCollider cap = g.AddComponent<CapsuleCollider>();
		cap.radius = 0.8f;
		cap.height = 3.5f;
		cap.center = new Vector3(0, 1.75f, 0);
		Kit.Body(g, false).constraints = RigidbodyConstraints.FreezeRotation;
		peopleAI ai = g.AddComponent<peopleAI>();
		ai.male = male;
		ai.female = !male;
		ai.seeker = g.AddComponent<Seeker>();
		ai.visible = g.AddComponent<checkVisible>();
		// Male peasants get an Animator, while female ones get legacy clips with walk_w as the
		// default.
		if (male)
			ai.animator = g.AddComponent<Animator>();
		else
			Kit.Clips(g, 1, "walk_w", "run_w");
		return g;
	}

	static GameObject RegBullet (string name) {
		GameObject g = Kit.Obj(name, null, Vector3.zero, typeof(SphereCollider));
		// Bullets have mass 1 and no gravity, and they use the same Explode prefab as the gas
		// station.
		Kit.Body(g, false).useGravity = false;
		Kit.Obj("Fx", g, Vector3.zero, typeof(ParticleEmitter));
		g.AddComponent<BulletReg>().xplosion = Kit.Load("Explode");
		return g;
	}

	// the flock's controller, with its helicopter and that helicopter's bullet as prefabs of their own;
	// the gun sits far enough ahead that a bullet never starts inside its own helicopter
	static UnityEngine.Object HelicopterController () {
		GameObject b = Kit.Obj("bullet", null, Vector3.zero, typeof(SphereCollider));
		b.GetComponent<SphereCollider>().radius = 0.5f;
		Kit.Body(b, false).useGravity = false;
		b.AddComponent<bullet>();

		GameObject h = Kit.Tag(Kit.Obj("Helicopter", null, Vector3.zero), "Untagged", Kit.Heli);
		Kit.Box(h, new Vector3(1.5f, 1, 3), 0);
		Kit.Body(h, false, 50).useGravity = false;
		Helicopter heli = h.AddComponent<Helicopter>();
		heli.bullet = b;
		// The helicopter's box spans z -1.5 to 1.5. A bullet of radius 0.5 placed at z = 5 spans
		// 4.5 to 5.5, three units clear.
		heli.gunPos = Kit.Obj("GunPos", h, new Vector3(0, 0, 5)).transform;
		heli.heliModel = Kit.Mesh("Model", h, Vector3.zero);
		Kit.Clips(heli.heliModel, 1, "Take 001");
		heli.seeker = h.AddComponent<Seeker>();

		GameObject c = Kit.Obj("HelicopterController", null, Vector3.zero);
		// The trigger volume is 48 by 48 across and 10 tall, centred 65 up. Spawns sit 60 units
		// either side of it.
		Kit.Box(c, new Vector3(48, 10, 48), 65, true);
		helicopterController hc = c.AddComponent<helicopterController>();
		hc.prefab = heli;
		hc.flockSize = 3;
		hc.spawn1 = Kit.Obj("Spawn1", c, new Vector3(-60, 0, 0)).transform;
		hc.spawn2 = Kit.Obj("Spawn2", c, new Vector3(60, 0, 0)).transform;
		return c;
	}
}
