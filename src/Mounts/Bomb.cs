/*
 * Falling projectile that moves each frame by its gravity vector, used as a constant velocity,
 * while turning its nose toward that vector. While its target is alive and an obstacle, coming
 * within the target's bound gives a direct hit on that target alone. Otherwise, reaching ground
 * height explodes it with scorch and smoke effects and damages every living element of the
 * target's faction inside explosionRange. Either way the sound plays and the bomb returns to the
 * pool through Remove.
 */
using UnityEngine;

public class Bomb : Mount
{
    const float GROUND_HEIGHT = 0;
    public Vector3 gravity;
    public float rotateSmooth;
    public float explosionRange;
    public float scorchSize = 2;
    public float explosionSmokeSpeed = 2;
    public float explosionSmokeSize = 1.5f;
    public float explosionSmokeTime = 1;
    public float explosionSize = 2;
    public Effect soundEffect;

    private Damage damage;
    private Target target;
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
        this.damage = damage;
        this.target = target;
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        // Skipped at zero frame time, so nothing moves or collides while time is paused.
        if (deltaTime > 0)
        {
            position += gravity * deltaTime;
            // The Slerp factor scales with frame time: with rotateSmooth 4 and a 0.02 s frame, the
            // nose covers 8 percent of the remaining angle toward gravity.
            forward = Vector3.Slerp(forward, gravity, deltaTime * rotateSmooth);
            if (target.alive && target.obstacle)
            {
                if (Utils.IsDistanceLow(position, target.position, target.bound))
                {
                    Hit(target);
                }
                else if (position.y <= GROUND_HEIGHT)
                {
                    Explose();
                }
            }
            else if (position.y <= GROUND_HEIGHT)
            {
                Explose();
            }
        }
    }

    void Hit(Target target)
    {
        target.Hit(damage);
        effectsLibrary.Emit(EffectsLibrary.EffectType.ShellExplosion, position, explosionSize);
        effectsLibrary.Emit(EffectsLibrary.EffectType.GraySmoke, position, Vector3.up * explosionSmokeSpeed);

        if(soundEffect != null)
        {
            soundEffect.Instantiate(position, rotation);
        }

        Remove();
    }

    void Explose()
    {
        effectsLibrary.Emit(EffectsLibrary.EffectType.Scorch, position, scorchSize);
        effectsLibrary.Emit(EffectsLibrary.EffectType.ShellExplosion, position + Vector3.up, explosionSize);
        effectsLibrary.Emit(EffectsLibrary.EffectType.GraySmoke, position + Vector3.up, Vector3.up * explosionSmokeSpeed, explosionSmokeSize, explosionSmokeTime);

        // Area damage goes through the target's faction list, so a dead or non-obstacle target
        // still decides whose units the blast can reach.
        System.Collections.Generic.List<Target> targets = target.faction.elements;
        for (int i = 0; i < targets.Count; i++)
        {
            Target element = targets[i];
            if (element.alive && Utils.IsRangeLow(element.position, position, explosionRange))
            {
                element.Hit(damage);
            }
        }
        if (soundEffect != null)
        {
            soundEffect.Instantiate(position, rotation);
        }
        Remove();
    }
}
