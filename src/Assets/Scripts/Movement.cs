using UnityEngine;

public class Movement : MonoBehaviour
{
    void Update()
    {
        // Applies the gyro's z rate once per frame, without scaling by frame time.
        transform.Rotate(0, 0, Input.gyro.rotationRateUnbiased.z);
    }
}
