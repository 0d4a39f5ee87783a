/*
 * Turns a compass image each frame to match the yaw of the player's visuals. While the game
 * manager is in the shovel phase the compass points straight up, and it shows the heading only
 * while driving or after game over.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerCompass : MonoBehaviour {
    Player thePlayer;

    public RawImage compass;

    private void Start() {
        thePlayer = GetComponent<Player>();
    }

    private void Update() {
        PointCompassToNorth();
    }

    private void PointCompassToNorth()
    {
        Vector3 fwd = thePlayer.playerVisuals.transform.forward;
        fwd.y = 0;
        float angle = 0f;
        // Any other game state also leaves the angle at zero.
        if (Singleton<MyGameManager>.Instance.CurrState == MyGameManager.GameState.ShovelPhase)
        {
            angle = 0f;
        }
        else if (Singleton<MyGameManager>.Instance.CurrState == MyGameManager.GameState.DrivingBoat || Singleton<MyGameManager>.Instance.CurrState == MyGameManager.GameState.GameOver)
        {
            // The angle is the yaw of the flattened forward direction, measured from world forward
            // about the up axis. It is negated so the image turns against the heading.
            angle = Vector3.SignedAngle(Vector3.forward, fwd.normalized, Vector3.up);
        }

        compass.rectTransform.eulerAngles = new Vector3(0f, 0f, -angle);
    }

}
