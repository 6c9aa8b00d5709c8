using UnityEngine;

public class ProjectorFollow : MonoBehaviour {
  public Transform target;
  private Transform thisTransform;

  public void Start() {
    // Make sure the projector is pointing in the right direction when
    // we start up 
    thisTransform = transform;
    Vector3 euler = thisTransform.eulerAngles;
    // Pitch 90 points the projector straight down, and roll is then cleared.
    euler.x = 90;
    thisTransform.eulerAngles = euler;
    euler = thisTransform.eulerAngles;
    euler.z = 0;
    thisTransform.eulerAngles = euler;
  }

  public void Update() {
    // The projector sits at a fixed height above the target, and only its yaw follows.
    thisTransform.position = target.position + new Vector3(0, 2.143812f, 0);
    Vector3 euler = thisTransform.eulerAngles;
    euler.y = target.eulerAngles.y;
    thisTransform.eulerAngles = euler;
  }
}
