/*
 * Homing rocket that steers toward its target's pivot while the target is alive and an obstacle,
 * and otherwise toward the target's position recorded at Init. Steering tightens over time because
 * aimRatio grows by aimSpeed each second. Within explosionDistance of the aim point it either hits
 * the obstacle directly or explodes on the ground. A ground explosion damages living members of
 * the target's faction within explosionRange. The rocket then plays its sound and returns to the
 * pool.
 */
using UnityEngine;

public class Rocket : Mount
{
    const float GROUND_HEIGHT = 0;
    public float speed;
    public float startAimRatio;
    public float aimSpeed;

    public float obstacleBoundOffset = 0.5f;
    public float explosionRange = 1;
    public float rocketSmokeDistance = 0.25f;
    public float scorchSize = 2;
    public float exposionSmokeSpeed = 2;
    public float exposionSmokeSize = 1.5f;
    public float exposionSmokeTime = 1;
    public float exposionSize = 2;
    public Effect soundEffect;

    private Target target;
    private Damage damage;
    private float explosionDistance;
    private Vector3 targetPoint;
    private float aimRatio;
    private Vector3 effectPosition;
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

    public override void Init(Target target, Damage damage)
    {
        this.target = target;
        this.damage = damage;
        aimRatio = startAimRatio;
        targetPoint = target.position;
        // For obstacles the rocket detonates at the target's bound less obstacleBoundOffset;
        // otherwise the threshold is speed times the frame time at Init.
        explosionDistance = target.obstacle ? target.bound - obstacleBoundOffset : Time.deltaTime * speed;
        effectPosition = position;
    }

    void Update()
    {
        // A dead or non-obstacle target falls back to the point fixed at Init, so the rocket still
        // lands where the target stood.
        Vector3 point = target.alive && target.obstacle ? target.pivot : targetPoint;
        if (Utils.IsRangeLow(position, point, explosionDistance))
        {
            if (target.alive && target.obstacle)
            {
                target.Hit(damage);
                effectsLibrary.Emit(EffectsLibrary.EffectType.ShellExplosion, position, exposionSize);
                effectsLibrary.Emit(EffectsLibrary.EffectType.GraySmoke, position, Vector3.up * exposionSmokeSpeed);
            }
            else
            {
                effectsLibrary.Emit(EffectsLibrary.EffectType.Scorch, position, scorchSize);
                effectsLibrary.Emit(EffectsLibrary.EffectType.ShellExplosion, position + Vector3.up, exposionSize);
                effectsLibrary.Emit(EffectsLibrary.EffectType.GraySmoke, position + Vector3.up, Vector3.up * exposionSmokeSpeed, exposionSmokeSize, exposionSmokeTime);

                System.Collections.Generic.List<Target> targets = target.faction.elements;
                for (int i = 0; i < targets.Count; i++)
                {
                    Target element = targets[i];
                    if (element.alive && Utils.IsRangeLow(element.position, position, explosionRange))
                    {
                        element.Hit(damage);
                    }
                }
            }
            if (soundEffect != null)
            {
                soundEffect.Instantiate(position, rotation);
            }
            Remove();
        }
        else
        {
            float deltaTime = Time.deltaTime;
            if (deltaTime > 0)
            {
                // The turn factor is deltaTime * aimRatio: with startAimRatio 1 and aimSpeed 2,
                // aimRatio reaches 2 after 0.5 s and the turn per frame doubles.
                forward = Vector3.Slerp(forward, point - position, deltaTime * aimRatio);
                aimRatio += aimSpeed * deltaTime;
                position += forward * speed * deltaTime;
                // A smoke puff is emitted each time the rocket has moved past rocketSmokeDistance
                // from the last puff, placed half a unit behind the nose.
                if (Utils.IsRangeHigh(position, effectPosition, rocketSmokeDistance))
                {
                    effectPosition = position;
                    effectsLibrary.Emit(EffectsLibrary.EffectType.RocketSmoke, position - forward * 0.5f);
                }
            }
        }
    }
}
