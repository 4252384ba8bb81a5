/*
 * Destructible building. Awake loads prefabs and caches the wreck's rigidbodies and the four
 * pillar joint checkers. Start hides the wreck after the first frame and, if pillars exist, polls
 * them every frame until three are broken, then releases the wreck bodies. swap removes the intact
 * model and collider, shows the wreck, bumps ThreatAI.destructCount and spawns people around the
 * building one per second.
 */
using UnityEngine;
using System.Collections;


public class Building : MonoBehaviour {
    public int numPeople = 5;
    public Rigidbody[] rbodies;
    public GameObject wreck;
    public GameObject building;
    public GameObject corpse;
    public GameObject blastMark;
    public GameObject pillar1;
    public GameObject pillar2;
    public GameObject pillar3;
    public GameObject pillar4;

    private checkBrokenJoint p1Break;
    private checkBrokenJoint p2Break;
    private checkBrokenJoint p3Break;
    private checkBrokenJoint p4Break;
    private GameObject male;
    private GameObject female;
    private GameObject smoke;

    private bool hasSmoke;
    int buildMask = 0;

  void Awake() {
		smoke = Resources.Load("Smoke") as GameObject;
		male = Resources.Load("peasant_male") as GameObject;
		female = Resources.Load("peasant_female") as GameObject;
    if (wreck != null) {
      rbodies = wreck.GetComponentsInChildren<Rigidbody>();
      // Only pillar1 is tested; the other three checkers are read under the same condition.
      if (pillar1 != null) {
        p1Break = pillar1.GetComponent<checkBrokenJoint>();
        p2Break = pillar2.GetComponent<checkBrokenJoint>();
        p3Break = pillar3.GetComponent<checkBrokenJoint>();
        p4Break = pillar4.GetComponent<checkBrokenJoint>();
      }
    }
  }
 	IEnumerator Start () {
    buildMask = 1 << LayerMask.NameToLayer("Building");
    if(p1Break) {
      StartCoroutine(checkCollapse());
    }
    // The wreck stays active through the whole first frame and is hidden only after it ends.
    yield return new WaitForEndOfFrame();

    wreck.SetActive(false);
  }

    virtual public void takeDamage(float damage) {
    }

    /// <summary>
    /// The collider is removed so the building no longer turns up in later overlap queries against
    /// it.
    /// </summary>
    virtual public void swap(Collision col = null) {
      if(collider) {
        Destroy(collider);
      }
      Destroy(building);
      wreck.SetActive(true);
      ThreatAI.destructCount = ThreatAI.destructCount + 1;

      if(numPeople > 0) {
          spawnPeople();
      }
    }

    virtual public void swap(int side) {
    }

    IEnumerator checkCollapse() {

      while(true) {
        if(p1Break.broken && p2Break.broken && p3Break.broken && p4Break.broken) {
          collapse();
          yield break;
        }

        // Any three of four broken pillars is enough; the coroutine ends after the first collapse.
        if((p1Break.broken && p2Break.broken && p3Break.broken) ||
          (p1Break.broken && p2Break.broken && p4Break.broken) ||
          (p1Break.broken && p3Break.broken && p4Break.broken) ||
          (p2Break.broken && p3Break.broken && p4Break.broken)) {
            collapse();
            yield break;
          }

          yield return null;
      }
    }
    public void collapse() {

      for(int a = 0; a < rbodies.Length; a++) {
        // Destroyed pieces compare equal to null in Unity and are skipped.
        if(rbodies[a] != null) {
          rbodies[a].isKinematic = false;
          rbodies[a].gameObject.AddComponent("destroyRbody");
        }
      }
    }
    public void spawnPeople() {
      StartCoroutine(spawn());
    }

    private IEnumerator spawn() {

      float spawRadius = 20.0f;
      // numPeople counts down as people appear, so a later call after it reaches zero spawns
      // nobody. The position is a random direction scaled to 20 and flattened: (0.3,0.4,0)
      // normalizes to (0.6,0.8,0), becoming an offset of (12,16,0) with y then set to 0.
      while( numPeople > 0 ) {
            Vector3 posit = Random.insideUnitSphere;
            posit.Normalize();
            posit *= spawRadius;
            posit += transform.position;
            posit.y = 0;

            if(Random.value < 0.5f) {
              ObjectPool.instance.GetObjectForType("peasant_female", true , posit);
            }
            else {
              ObjectPool.instance.GetObjectForType("peasant_male", true , posit);
            }

            yield return new WaitForSeconds(1);

            numPeople--;
      }
      yield break;
    }

    void addSmoke() {

      // hasSmoke limits the building to a single smoke instance.
      if (!hasSmoke) {
          Instantiate(smoke, building.transform.position, Quaternion.AngleAxis(90, Vector3.up));
          hasSmoke = true;
      }
    }
}
