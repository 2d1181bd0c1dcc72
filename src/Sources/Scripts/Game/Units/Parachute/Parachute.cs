/*
 * Drops a pooled parachute carrying a unit. It scales in, glides from its spawn point to a landing
 * point while swaying, then spawns the real unit there and scales out before returning to the
 * pool. Instantiate must be called on the prefab, because it sets the start point, landing point,
 * duration and difficulty on the popped instance. OnEnable resets only the timer, the state and
 * the visuals.
 */
using UnityEngine;

public class Parachute : AObject
{
    public enum State
    {
        Appear,
        Landing,
        Disapear,
    }

    public GameObject unitView;

    public Transform shadowTransform;
    public Transform viewTransform;
    public Transform parachuteTransform;

    public AnimationCurve wavingCurve;
    public Vector3 wavingAngle;

    public AnimationCurve appearScaleCurve;
    public AnimationCurve shadowAppearScaleCurve;
    public AnimationCurve shadowScaleCurve;
    public AnimationCurve disappearScaleCurve;
    public AnimationCurve shadowDisappearScaleCurve;

    public Unit unitPrefab;

    public float appearTime = 0.25f;
    public float gravity;

    public State state;

    private float difficulty;

    private Vector3 startPoint;
    private Vector3 landingPoint;

    private float timer;
    private float time;

    public Parachute Instantiate(Vector3 position, Quaternion rotation, Vector3 destination, float difficulty = 0f)
    {
        GameObject spawnableGo = SceneResources.Pop(gameObject, position, rotation);
        spawnableGo.gameObject.SetActive(true);

        Parachute parachute = spawnableGo.GetComponent<Parachute>();

        parachute.landingPoint = destination;
        parachute.startPoint = position;
        // gravity works as a descent speed: 20 units at a gravity of 5 give a 4 second landing.
        parachute.time = Vector3.Distance(position, destination) / gravity;
        parachute.difficulty = difficulty;

        return parachute;
    }

    public void Remove()
    {
        gameObject.SetActive(false);
        SceneResources.Push(gameObject);
    }

    private void OnEnable()
    {
        timer = 0f;

        state = State.Appear;

        unitView.SetActive(true);

        parachuteTransform.localScale = Vector3.one * appearScaleCurve.Evaluate(0f);
        parachuteTransform.localRotation = Quaternion.identity;

        shadowTransform.localScale = Vector3.one * shadowAppearScaleCurve.Evaluate(0f);
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        float rate = 0f;

        switch (state)
        {
            case State.Appear:

                if ((timer += deltaTime) < appearTime)
                {
                    rate = Mathf.Clamp01(timer / appearTime);
                    parachuteTransform.localScale = Vector3.one * appearScaleCurve.Evaluate(rate);
                    shadowTransform.localScale = Vector3.one * shadowAppearScaleCurve.Evaluate(rate);
                }
                else
                {
                    timer = 0f;
                    state = State.Landing;
                }

                break;

            case State.Landing:

                timer += deltaTime;
                rate = Mathf.Clamp01(timer / time);

                // Interpolates linearly by the elapsed fraction, so the descent speed is constant
                // and the position ends exactly on landingPoint when rate reaches 1.
                position = Vector3.Lerp(startPoint, landingPoint, rate);

                // PingPong over the running timer swings the curve input between 0 and 1 with a
                // two second period, starting at 0.5 so the sway begins mid-swing.
                viewTransform.localRotation = Quaternion.Slerp(Quaternion.Euler(-wavingAngle), Quaternion.Euler(wavingAngle), wavingCurve.Evaluate(Mathf.PingPong(0.5f + timer, 1f)));
                shadowTransform.localScale = Vector3.one * shadowScaleCurve.Evaluate(rate);

                if (timer >= time)
                {
                    // Hides the carried model as the real unit is spawned with the parachute's
                    // position and rotation, initialised, and given the stored difficulty.
                    unitView.SetActive(false);

                    Unit unit = unitPrefab.Instantiate<Unit>(position, rotation);
                    unit.Init();
                    unit.SetDifficulty(difficulty);

                    timer = 0f;
                    state = State.Disapear;
                }

                break;

            case State.Disapear:

                // Shrinks over the same appearTime used for the opening, then returns the object
                // to the pool.
                if (timer < appearTime)
                {
                    timer += deltaTime;
                    rate = Mathf.Clamp01(timer / appearTime);
                    parachuteTransform.localScale = Vector3.one * disappearScaleCurve.Evaluate(rate);
                    shadowTransform.localScale = Vector3.one * shadowDisappearScaleCurve.Evaluate(rate);

                    if (timer >= appearTime)
                    {
                        Remove();
                    }
                }

                break;
        }
    }

    private void LateUpdate()
    {
        // Offsets the shadow down by the current height, so with an unrotated, unscaled root it
        // stays on the y = 0 plane during the descent.
        shadowTransform.localPosition = Vector3.down * position.y;
    }
}
