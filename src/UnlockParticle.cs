using UnityEngine;

public class UnlockParticle : MonoBehaviour {
    // the rotation speed of the particle
    public float angleSpeed;
    // the total rotation angle the particle should rotate before conclusion
    public float totalAngle;
    // the angle each frame counter
    private float angleCounter;

    // Use this for initialization
    void Start() {
        // record the rotation state
        angleCounter = 0f;
    }

    // Update is called once per frame before physical engine
    void FixedUpdate() {
        // rotation around the center
        transform.RotateAround(Vector3.zero, Vector3.forward, angleSpeed * Time.fixedDeltaTime);
        // increment the angle counter by the current round angle
        angleCounter = angleCounter + angleSpeed * Time.fixedDeltaTime;
        // add condition for the first round
        if (angleCounter >= totalAngle) {
            // The counter keeps building up across frames; once it reaches totalAngle the particle
            // is destroyed, e.g. speed 90 over 4 turns of 90 = 360.
            angleCounter = 0f;
            // destroy this particle
            Destroy(gameObject);
        }
    }
}
