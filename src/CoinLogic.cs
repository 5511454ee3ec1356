/*
 * Moves a coin in two phases. After SetTargetPos it slides toward the target at 5 units/s, with
 * its height taken from the burst curve. Once it is within 0.1 units of the target, it follows the
 * player's node at 8 units/s.
 */
using UnityEngine;

public class CoinLogic : MonoBehaviour
{
    private bool isTracking = false;

    [HideInInspector]
    public Vector3 targetPos = Vector3.zero;

    [Header("Animator")]
    public Animator controller;

    float initialDistance;

    [Header("Burst Curve")]
    public AnimationCurve curve;

    private void Update()
    {
        if (!isTracking)
        {
            GoToTargetPos();
        }
        else
        {
            TrackToPlayer();
        }
    }

    public void TrackToPlayer()
    {
        transform.position = Vector3.MoveTowards(transform.position, Player.Instance.GetNodePositon(), Time.deltaTime * 8.0f);
    }

    private void GoToTargetPos()
    {
        //Get main Vector
        transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * 5.0f);

        //Get Distance Without Y
        Vector3 pos = transform.position;
        pos.y = 0;
        float xzDistance = Vector3.Distance(pos, targetPos);

        //Modify Y based off evaluate
        pos = transform.position;
        // The curve input is distance travelled over distance left, and it grows without bound
        // near the target. With initialDistance 4 it is 1 with 2 units left and 3 with 1 unit
        // left.
        pos.y = curve.Evaluate((initialDistance - xzDistance) / xzDistance);

        // float.Equals treats NaN as equal to NaN, unlike ==, so a NaN height, as from 0 / 0, is
        // caught and set to 0.
        if(pos.y.Equals(float.NaN) == true)
        {
            pos.y = 0;
        }

        transform.position = pos;

        if(xzDistance < 0.1f)
        {
            isTracking = true;
            Invoke("TrackToPlayer", 0.2f);
        }
    }

    public void SetTargetPos(Vector3 _target)
    {
        targetPos = _target;
        // Measures from the coin's current position, so call it after placing the coin; until then
        // initialDistance is 0.
        initialDistance = Vector3.Distance(transform.position, targetPos);
    }
}
