/*
 * Simulates a six-sided die with its rigidbody. ResetPosition puts it back at its start point,
 * gives it a random axis-aligned orientation and picks a random push. Throw only sets a flag. The
 * next Update applies the forces and starts the sounds. Update also notices when the body wakes,
 * and when it falls asleep again it reads which local axis points most nearly up as the result.
 */
using UnityEngine;

public class RollableDice : MonoBehaviour {

    [Header("Sound")]
    public AudioReference arefDiceThrow;
    public AudioReference arefDiceRoll;

    [Space(10)]
    public bool rolling;
    /// <summary>
    /// The value is 1 to 6 once a roll settles; until then it keeps the previous result.
    /// </summary>
    public int value;
    public float[] faces;

    public Vector3 initialRotation;
    public Vector3 forcePower;
    public Vector3 forceLocation;
    public float maxForcePower = 7f;

    private Vector3 initialPosition;
    private bool throwing;

    void Start() {
        faces = new float[6];
        initialPosition = transform.position;
        ResetPosition();
    }

    public void ResetPosition() {

        rigidbody.Sleep();
        transform.position = initialPosition;
        // Random.Range(0, 4) with int arguments returns 0 to 3, so each axis gets 0, 90, 180 or
        // 270 degrees.
        transform.eulerAngles = new Vector3(Random.Range(0,4) * 90f, Random.Range(0, 4) * 90f, Random.Range(0, 4) * 90f);
        initialRotation = transform.eulerAngles;

        // The push point is a random offset within half the die's scale on each axis, so the push
        // also adds spin. It is applied relative to the die's current position.
        forceLocation.x = Random.Range(-transform.localScale.x / 2f, transform.localScale.x / 2f);
        forceLocation.y = Random.Range(-transform.localScale.y / 2f, transform.localScale.y / 2f);
        forceLocation.z = Random.Range(-transform.localScale.z / 2f, transform.localScale.z / 2f);

        // With maxForcePower 7, the upward force ranges from 5.6 to 8.4.
        forcePower = Vector3.up * Random.Range(maxForcePower * 0.8f, maxForcePower * 1.2f);
    }

    public void Throw() {
        throwing = true;
    }

    void Update() {

        if (!rolling && !rigidbody.IsSleeping()) {
            rolling = true;
        }
        if (rolling && rigidbody.IsSleeping()) {
            rolling = false;

            faces[0] = Vector3.Angle(Vector3.up, transform.right);
            faces[1] = Vector3.Angle(Vector3.up, transform.forward);
            faces[2] = Vector3.Angle(Vector3.up, transform.up);
            faces[3] = Vector3.Angle(Vector3.up, -transform.up);
            faces[4] = Vector3.Angle(Vector3.up, -transform.forward);
            faces[5] = Vector3.Angle(Vector3.up, -transform.right);

            value = 0;
            // The smallest angle to world up is the face on top, and the strict comparison keeps
            // the lower index on ties. The order is right, forward, up, down, back, left, which
            // maps to 1 to 6.
            for (int i = 0; i < 6; i++) {
                if (faces[i] < faces[value]) { value = i; }
            }

            value = value + 1;

            arefDiceRoll.channel.Stop();
        }

        if (throwing) {
            throwing = false;
            rigidbody.AddForceAtPosition(forcePower, forceLocation + transform.position);
            // This horizontal force points toward the world origin and grows with distance from
            // it, scaled by a tenth of maxForcePower.
            Vector3 moveForce = -transform.position;
            moveForce.y = 0f;
            rigidbody.AddForce(moveForce * maxForcePower * 0.1f);

            arefDiceThrow.channel.Play();
            arefDiceRoll.channel.PlayDelayed(0.5f);
        }

    }

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + transform.right);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.position + transform.up);

        // The sphere marks where the push will be applied; it is drawn in blue because the color
        // set last stays in effect.
        Gizmos.DrawSphere(forceLocation + transform.position, 0.1f);
    }
}
