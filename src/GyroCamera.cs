using UnityEngine;

/// <summary>
/// Turns the camera it sits on with the device's gyro while enabled (off while paused and
/// while waiting for the answer). The device's attitude at Start is taken as straight ahead.
/// </summary>
public class GyroCamera : MonoBehaviour
{
    private Quaternion m_startInverse = Quaternion.identity;

    private void Start()
    {
        Input.gyro.enabled = true;
        m_startInverse = Quaternion.Inverse(GetAttitude());
    }

    private void Update()
    {
        transform.localRotation = m_startInverse * GetAttitude();
    }

    /// <summary>
    /// The gyro's right-handed attitude (device lying flat) in Unity's camera space.
    /// </summary>
    private static Quaternion GetAttitude()
    {
        Quaternion attitude = Input.gyro.attitude;
        return Quaternion.Euler(90f, 0f, 0f) * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
    }
}
