/*
 * Animates a pooled wreck of a downed airplane. It keeps flying forward while a gravity vector
 * pulls it down, the model tilts toward a fixed pitch and a roll to a random side, and smoke puffs
 * trail from the engines. When its height reaches groundHeight it spawns an explosion and returns
 * to the pool. The spawn height recorded in OnEnable sets the shadow's scale as the wreck falls.
 */
using UnityEngine;

public class ShotDownAirplane : AObject
{
    public Effect explosionEffect;

    public Transform viewTranform;
    public Transform shadowTransform;

    public Transform[] enginesTransforms;

    public Vector3 engineRotate;

    public float smokeDeltaTime = 0.1f;
    public float smokeDeltaPosition = 0.5f;
    public Color smokeColor = Color.gray;

    public float pitchAngle = 20f;
    public float rollAngle = 20f;
    public float viewRotateSmooth = 1f;

    public float groundHeight;

    public Vector3 gravity;

    public Vector3 defaultShadowScale = Vector3.one;
    public Vector3 landingShadowScale = Vector3.one;

    public float speed;

    private float defaultHeight;
    private Quaternion viewLocalRotation;

    private float timer;
    private int engineIndex;

    private EffectsLibrary effectsLibraryReference;

    private EffectsLibrary effectsLibrary
    {
        get
        {
            if (effectsLibraryReference == null)
            {
                effectsLibraryReference = EffectsLibrary.Find();
            }
            return effectsLibraryReference;
        }
    }

    public ShotDownAirplane Instantiate(Vector3 position, Quaternion rotation)
    {
        var spawnableGo = SceneResources.Pop(gameObject, position, rotation);
        spawnableGo.gameObject.SetActive(true);

        ShotDownAirplane exploder = spawnableGo.GetComponent<ShotDownAirplane>();
        return exploder;
    }

    public void Remove()
    {
        gameObject.SetActive(false);
        SceneResources.Push(gameObject);
    }

    private void OnEnable()
    {
        shadowTransform.localPosition = Vector3.down * position.y;
        shadowTransform.localScale = defaultShadowScale;

        viewTranform.localRotation = Quaternion.identity;
        defaultHeight = position.y;

        // Mathf.Sign returns 1 for zero, so the roll is always exactly plus or minus rollAngle.
        viewLocalRotation = Quaternion.Euler(new Vector3(pitchAngle, 0f, Mathf.Sign(Random.value - 0.5f) * rollAngle));
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (deltaTime > 0f)
        {
            for (int i = 0; i < enginesTransforms.Length; i++)
            {
                enginesTransforms[i].Rotate(engineRotate * deltaTime);
            }

            // Lerping by deltaTime times the smooth factor each frame eases toward the target
            // tilt, quickly at first and more slowly near it.
            viewTranform.localRotation = Quaternion.Lerp(viewTranform.localRotation, viewLocalRotation, deltaTime * viewRotateSmooth);

            position += (forward * speed + gravity) * deltaTime;

            if ((timer += deltaTime) > smokeDeltaTime)
            {
                // Engines take turns emitting smoke, each puff offset by a random point within
                // smokeDeltaPosition; resetting the timer to zero makes each gap at least
                // smokeDeltaTime.
                Vector3 smokePosition = enginesTransforms[engineIndex++ % enginesTransforms.Length].position - Random.insideUnitSphere * smokeDeltaPosition;
                effectsLibrary.Emit(EffectsLibrary.EffectType.GraySmoke, smokePosition, smokeColor);
                timer = 0f;
            }

            if (position.y <= groundHeight)
            {
                explosionEffect.Instantiate(viewTranform.position, viewTranform.rotation);
                Remove();
            }
        }
    }
    private void LateUpdate()
    {
        float height = position.y;

        // The term 1 - height / defaultHeight is 0 at the spawn height and 1 at y = 0; at half the
        // spawn height the shadow is halfway between the two scales.
        shadowTransform.localScale = Vector3.Lerp(defaultShadowScale, landingShadowScale, 1f - height / defaultHeight);
        shadowTransform.localPosition = Vector3.down * height;
    }
}
