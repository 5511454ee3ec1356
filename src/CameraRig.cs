using UnityEngine;

/// <summary>
/// The in-game camera rig: follows the player's node from behind during a run and swings up to a
/// view of the death spot at game over.
/// </summary>
public class CameraRig : MonoBehaviour
{
    public static CameraRig Instance = null;

    [Header("Camera")]
    public Camera followCam;

    [Header("Offsets From the Player")]
    [SerializeField] private Vector3 followOffset = new Vector3(0, 6, -8);
    [SerializeField] private Vector3 deathOffset = new Vector3(0, 12, -4);

    [Header("Follow Speed")]
    [SerializeField] private float followSpeed = 5.0f;

    private Vector3 currentOffset;

    private void Awake()
    {
        if (Instance == null) Instance = this;

        currentOffset = followOffset;
    }

    private void LateUpdate()
    {
        if (!GameManager.IsCurrentGameState(GameState.InGame, GameState.MiniBoss, GameState.GameOver))
            return;

        Vector3 target = Player.Instance.GetNodePositon() + currentOffset;
        transform.position = Vector3.Lerp(transform.position, target, followSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Back behind the player at once, for the start of a run.
    /// </summary>
    public void ResetCamera()
    {
        currentOffset = followOffset;
        transform.position = Player.Instance.GetNodePositon() + currentOffset;
    }

    /// <summary>
    /// The rig moves over to the death view in the following frames.
    /// </summary>
    public void GoToDeathPos()
    {
        currentOffset = deathOffset;
    }
}
