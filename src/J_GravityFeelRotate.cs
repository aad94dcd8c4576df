/*
 * Each fixed step, picks the side gravity pulls toward from the accelerometer axis with the larger
 * magnitude, and publishes it in the static m_tarPhoneDir. It then turns this object about its
 * local z axis toward 0, ±90 or 180 degrees, keeping the x and z angles captured at start and
 * turning at a capped speed.
 */
using UnityEngine;

public class J_GravityFeelRotate : BasicBehaviour
{
    private Vector3 initRotation;
    /// <summary>
    /// Static, so every instance writes it and any other code can read the latest direction.
    /// </summary>
    public static JGravityDir m_tarPhoneDir = JGravityDir.down;

    protected override void doStart()
    {
        initRotation = transform.localEulerAngles;
    }

    protected override void doFixedUpdate()
    {
        // Example: an acceleration of (0.3, -0.9) has the larger y and a negative y, so the result
        // is down and the target angle is 0.
        if (Mathf.Abs(Input.acceleration.y) > Mathf.Abs(Input.acceleration.x))
        {
            if (Input.acceleration.y < 0)
            {
                m_tarPhoneDir = JGravityDir.down;
            }
            else
            {
                m_tarPhoneDir = JGravityDir.up;
            }
        }
        else
        {
            if (Input.acceleration.x < 0)
                m_tarPhoneDir = JGravityDir.left;
            else
                m_tarPhoneDir = JGravityDir.right;
        }
        switch (m_tarPhoneDir)
        {
            case JGravityDir.left:
                rotateTo(-90);
                break;
            case JGravityDir.right:
                rotateTo(90);
                break;
            case JGravityDir.down:
                rotateTo(0);
                break;
            case JGravityDir.up:
                rotateTo(180);
                break;
        }
    }

    /// <summary>
    /// Builds the target by briefly resetting x and z to their start values (keeping the current y)
    /// and rotating by angle about the local forward axis. It then goes back toward it from the
    /// previous rotation by at most 180 degrees times deltaTime per call, so a 90-degree change
    /// takes about half a second of steps.
    /// </summary>
    private void rotateTo(float angle)
    {
        Quaternion bfRotation = transform.localRotation;
        transform.localEulerAngles = new Vector3(initRotation.x, transform.localEulerAngles.y, initRotation.z);
        transform.Rotate(Vector3.forward, angle, Space.Self);
        Quaternion afRotation = transform.localRotation;
        //Rotate from BeforeRotation to AfterRotation with constant speed<unit:angle/seconds>
        transform.localRotation = Quaternion.RotateTowards(bfRotation, afRotation, 180 * Time.deltaTime);
    }

    public enum JGravityDir
    {
        down,
        up,
        left,
        right
    }
}
