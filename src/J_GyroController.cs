using UnityEngine;

/// <summary>
/// On the AR camera: while the gyro is on, the camera turns with the phone.
/// </summary>
public class J_GyroController : MonoBehaviour
{
    public static bool m_GyroEnable;

    public void SetGyroEnable(bool isEnable)
    {
        m_GyroEnable = isEnable;
        Input.gyro.enabled = isEnable;
    }

    void Update()
    {
        if (!m_GyroEnable)
        {
            return;
        }
        // The gyro's attitude is right-handed; flipping z and w turns it into Unity's left-handed
        // frame, and the 90 degree tilt makes a phone lying flat look down.
        Quaternion att = Input.gyro.attitude;
        transform.localRotation = Quaternion.Euler(90, 0, 0) * new Quaternion(att.x, att.y, -att.z, -att.w);
    }
}
