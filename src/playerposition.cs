using Mirror;
using UnityEngine;

/// <summary>
/// pos script attached to player
/// </summary>
public class playerposition : NetworkBehaviour
{
    /// <summary>
    /// mirror mirror transform
    /// </summary>
    public Transform mirrorTransform;
    
    /// <summary>
    /// this is player position variable that is synced by the server to all other clients
    /// </summary>
    [SyncVar(hook = nameof(OnPlayerPositionChanged))]
    public Vector3 playerPosition;
    
  

    /// <summary>
    /// Whether the player is currently colliding with the reflection wall.
    /// </summary>
    private bool isColliding;

    // Start is called before the first frame update
    private void Start()
    {
        // The scene must contain an active object named "Cube", or mirrorTransform stays null.
        mirrorTransform = GameObject.Find("Cube").transform;
        
    }

    // Update is called once per frame
    private void Update()
    {
        Debug.Log("position1");

        // Only the owning client reads input. Other copies of this player follow the synced
        // position.
        if (!isLocalPlayer)
        {
            return;
        }
        Debug.Log("position2");

        if (Input.GetKeyDown(KeyCode.K))
        {
            Debug.Log("position3");
            //vectors for the object and the mirror so that difference can be found to change from original position
            Vector3 objectPosition = transform.position - mirrorTransform.position;
            // Reflects through the mirror point. A player at (5,0,2) with the mirror at (1,0,0)
            // has offset (4,0,2) and moves to (-3,0,-2).
            Vector3 mirrorPosition = mirrorTransform.position - objectPosition;

            Debug.Log("position45df");

            CmdChangePlayerPosition(mirrorPosition);
        }
    }

    /// <summary>
    /// asking command the change position for all the clients on scene
    /// the mirrored position is worked out on the server from the player's own position and the mirror
    /// </summary>
    /// <param name="newPosition"></param>
    [Command]
    private void CmdChangePlayerPosition(Vector3 newPosition)
    {
        Debug.Log("position45");
        // The server computes the result from its own transform and mirror, not from the sent
        // value.
        Vector3 objectPosition = transform.position - mirrorTransform.position;
        playerPosition = mirrorTransform.position - objectPosition;

    }

    /// <summary>
    /// called when the player position is changed linked with syncvar for position
    /// </summary>
    /// <param name="oldPosition"></param>
    /// <param name="newPosition"></param>
    private void OnPlayerPositionChanged(Vector3 oldPosition, Vector3 newPosition)
    {
        // Moves this copy of the player on each client that receives the synced change.
        transform.position = newPosition;
        
    }
}
