/*
 * Bobs the object up and down by yRange around its starting local position. It starts at the
 * bottom, and each eased leg takes upDownTime seconds. When a leg ends, that end becomes the next
 * start and the direction flips.
 */
using UnityEngine;

public class FloatingShip : MonoBehaviour {

    public float yRange = 2f;

    public float rollMaxOffset = 10f;

    public float pitchMaxOffset = 10f;

    public float upDownTime = 1.5f;

    private float upDownTimer = 0f;

    private bool up = true;

    private Vector3 startingLocalPos = Vector3.zero;

    private Vector3 topPos = Vector3.zero;

    private Vector3 botPos = Vector3.zero;

    private Vector3 origPos = Vector3.zero;

    private void Start() {
        startingLocalPos = transform.localPosition;
        topPos = startingLocalPos + (Vector3.up * yRange);
        botPos = startingLocalPos - (Vector3.up * yRange);
        transform.localPosition = botPos;
        // origPos is the start of the current leg. Update lerps from it toward the top or bottom
        // end.
        origPos = botPos;
    }

    private void Update() {
        float dt = Time.deltaTime;

        UpDown(dt);
    }

    private void UpDown(float dt)
    {
        upDownTimer += dt;

        float t1 = upDownTimer/upDownTime;
        // The clamp keeps an overshooting frame at the leg's end, so the lerp never passes the
        // target.
        t1 = Mathf.Clamp01(t1);

        t1 = easeInOutQuad(t1, 0f, 1f, 1f);

        Vector3 targetPos = Vector3.zero;

        if (up)
        {
            targetPos = topPos;
        }
        else
        {
            targetPos = botPos;
        }

        transform.localPosition = Vector3.Lerp(origPos, targetPos, t1);

        // The timer resets to zero instead of carrying over the leftover time, so each leg
        // restarts cleanly.
        if (t1 >= 1f)
        {
            origPos = up? topPos : botPos;
            up = !up;
            upDownTimer = 0f;
        }
    }

    /// <summary>
    /// Quadratic ease-in-out from b to b+c over duration d. With b=0, c=1 and d=1, t=0.25 gives
    /// 0.125 and t=0.75 gives 0.875.
    /// </summary>
    private float easeInOutQuad(float t, float b, float c, float d)
    {
        t /= d / 2;
        if (t < 1) return c / 2 * t * t + b;
        t--;
        return -c / 2 * (t * (t - 2) - 1) + b;
    }
}
