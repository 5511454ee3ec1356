/*
 * Moves the checkpoint to the given z while keeping its x and y.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public Checkpoint()
    {
    }

    public void Init(int _position)
    {
        Vector3 targetPos = transform.position;
        targetPos.z = _position;
        this.transform.position = targetPos;
    }
}
