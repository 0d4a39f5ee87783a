/*
 * Tracks the rum supply, which drains at drinkingSpeed per second and is capped at startingRum.
 * Barrels refill it, cannonballs take from it and throw a barrel off the boat, and running out
 * ends the game once. The bar's x scale shows the amount used.
 */
using UnityEngine;
public class RumScript : MonoBehaviour {

    public float drinkingSpeed = 1f;

    public float startingRum;

    public RectTransform rumBar;

    public RectTransform rumBarMiddle;

    public GameObject barreParticle;

    public bool useRumBar = true;

    public float barSmooth = 0.001f;

    private float currentRum;

    private bool showEndMessagge;

    private Vector3 barScale;

    private Vector3 targetScaleMiddleBar;

    private void Start() {
        currentRum = startingRum;
        barScale = rumBar.transform.localScale;
    }

    private void Update() {
        float dt = Time.deltaTime;

        if (useRumBar)
        {
            checkBars(dt);
            // When the supply reaches zero, the bar is forced full and the game-over request is
            // sent only once, guarded by showEndMessagge.
            if (currentRum > 0f)
            {
                drinkRum(dt);
            }
            else
            {
                barScale.x = 1f;
                rumBar.localScale = barScale;
                if (!showEndMessagge)
                {
                    showEndMessagge = true;
                    noMoreRum();
                }
            }
        }
    }

    public void addRum(float newRum) {
        // A negative amount counts as damage and throws a barrel before the subtraction.
        if (newRum < 0f) {
            barrelDrop();
        }
        currentRum += newRum;
        if (currentRum > startingRum) {
            currentRum = startingRum;
        }
    }

    private void drinkRum(float dt) {
        if (currentRum > 0f) {
            // This step can push the value below zero. Update then takes the empty branch on the
            // next frame.
            currentRum -= drinkingSpeed * dt;
        } else {
            currentRum = 0f;
        }
    }

    private void checkBars(float dt) {
        float lerpedValue = currentRum / startingRum;
        // The scale shows the rum used. With startingRum 100 and 25 left, the target x is 0.75.
        barScale.x = Mathf.Lerp(1f, 0f, lerpedValue);
        Vector3 newBarSize = Maths.LerpDamp(rumBar.localScale, barScale, barSmooth, dt);
        rumBar.localScale = newBarSize;
        targetScaleMiddleBar = rumBar.localScale;
        Vector3 smooth = Maths.LerpDamp(rumBarMiddle.localScale, targetScaleMiddleBar, barSmooth, dt );
        // The middle bar is eased separately only while it is at least 0.99 ahead of the main bar.
        // Otherwise it copies the main bar's scale.
        if (smooth.x - rumBar.localScale.x >= 0.99)
        {
            rumBarMiddle.localScale = smooth;
        }
        else
        {
            rumBarMiddle.localScale = targetScaleMiddleBar;
            
        }
    }

    private void noMoreRum(){
        Singleton<MyGameManager>.Instance.EnterState(MyGameManager.GameState.GameOver, null);
    }

    private void OnTriggerEnter(Collider other)
    {
        RumBarrel rb = other.GetComponent<RumBarrel>();
        CannonBall cb = other.GetComponent<CannonBall>();
        if (rb != null)
        {
            addRum(rb.rumQuantity);
            rb.DestroyBarrel();
        }

        // Cannonballs do no damage during the shovel phase and are not destroyed then.
        if (cb != null && Singleton<MyGameManager>.Instance.CurrState != MyGameManager.GameState.ShovelPhase)
        {
            addRum(-cb.damage);
            cb.destroyBall(true);
        }
    }

    private void barrelDrop(){
        GameObject newBarrel = Instantiate(barreParticle, transform.position, transform.rotation);
        Rigidbody barrelRb = newBarrel.GetComponent<Rigidbody>();
        Vector3 throwVelocity = new Vector3(Random.Range(-5f, 5f), Random.Range(10f, 15f), Random.Range(-5f, 5f));
        // The barrel inherits half the boat's velocity, then gets a random upward kick of 10 to 15
        // and sideways kicks of up to 5, plus a random spin.
        barrelRb.velocity = GetComponent<CharacterController>().velocity/2;
        barrelRb.AddForce(throwVelocity, ForceMode.VelocityChange);
        Vector3 throwTorque = new Vector3(Random.Range(-50f, 50f), Random.Range(-50f, 50f), Random.Range(-50f, 50f));
        barrelRb.AddTorque(throwTorque, ForceMode.VelocityChange);
    }
}
