/*
 * Projectile with no physical flight. Init computes the travel time to the target's pivot and
 * emits a tracer and glow. FixedUpdate counts that time down and then hits the target if it is
 * still alive before returning the bullet to the pool.
 */
using UnityEngine;

public class Bullet : Mount
{
    public float speed;
    private float timer;
    private Target target;
    private Damage damage;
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
        float distance = Vector3.Distance(position, target.pivot);
        Vector3 direction = (target.pivot - position).normalized;
        // Flight time from distance and speed: 20 units at speed 40 give 0.5 s, which also sets
        // the tracer's duration.
        timer = distance / speed;
        effectsLibrary.Emit(EffectsLibrary.EffectType.Tracer, position, direction * speed, timer);
        effectsLibrary.Emit(EffectsLibrary.EffectType.Glow, position);
    }

    void FixedUpdate()
    {
        if (timer > 0)
        {
            // Damage lands when the timer expires, wherever the target has moved since Init.
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                if (target.alive)
                {
                    target.Hit(damage);
                }
                Remove();
            }
        }
    }
}
