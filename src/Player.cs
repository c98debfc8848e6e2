/*
 * Lets game code switch the car's shield through the BarrierEffect it references.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public BarrierEffect barrier;

    public void enableBarrier(bool enable)
    {
        barrier.EnableEffect(enable);
    }
}
