/*
 * Animated variant of Building: swap shows a separate wreck object and plays a fall animation
 * chosen from a collision normal or a side number. It then detaches the wreck, counts the
 * destruction, starts spawning people and destroys the building object.
 */
using UnityEngine;


public class BuildingAni : Building {
    public GameObject wreckAni;

    void Start () {
      wreckAni.SetActive(false);
    }

    override public void swap(Collision col=null) {
        wreckAni.SetActive(true);
        if(col != null) {
          // Only the first contact's normal is used, and the tests run in order, so a normal of
          // (0.5,-0.1,0) plays "front" because y is checked before x.
          if(col.contacts[0].normal.y < 0) {
            wreckAni.animation.Play("front");
          }
          else if(col.contacts[0].normal.x >0) {
            wreckAni.animation.Play("left");
          }
          else if(col.contacts[0].normal.x < 0) {
            wreckAni.animation.Play("right");
          }
          else if(col.contacts[0].normal.z < 0) {
            wreckAni.animation.Play("front");
          }
          else if(col.contacts[0].normal.z > 0) {
            wreckAni.animation.Play("back");
          }
      }
      else {
        wreckAni.animation.Play();
      }
      ThreatAI.destructCount = ThreatAI.destructCount + 1;
      // Unparenting lets the wreck survive the Destroy of this object below.
      wreckAni.transform.parent = null;
      spawnPeople();
      Destroy(gameObject);
    }

    override public void swap(int side) {
      wreckAni.SetActive(true);
      // Sides 1 to 4 map to front, right, left and back; any other value plays nothing but still
      // counts the destruction and destroys the building.
      switch(side) {
        case 1:  wreckAni.animation.Play("front");
          break;
        case 2: wreckAni.animation.Play("right");
          break;
        case 3: wreckAni.animation.Play("left");
          break;
        case 4: wreckAni.animation.Play("back");
          break;
        default:
          break;
      }
      ThreatAI.destructCount = ThreatAI.destructCount + 1;
      wreckAni.transform.parent = null;
      spawnPeople();
      Destroy(gameObject);
    }

}
