/*
 * Artillery shell that flies a quadratic Bezier arc built in Init and sampled in Update by the
 * elapsed fraction of its flight time. At the end of the arc it hits a living obstacle target
 * directly. For a non-obstacle target it explodes on the ground and damages living members of the
 * target's faction within explosionRange. It then plays its sound and returns to the pool. The
 * Bezier object is kept across reuses, and Init resets only its points.
 */
using UnityEngine;

public class Shell : Mount
{
    public float speed;
    public float heightRate;
    public float obstacleBoundOffset = 0.5f;
    public float explosionRange = 1;
    public float fireSmokeTime = 0.5f;
    public float fireSmokeSpeed = 5;
    public float scorchSize = 2;
    public float exposionSmokeSpeed = 2;
    public float exposionSmokeSize = 1.5f;
    public float exposionSmokeTime = 1;
    public float exposionSize = 2;
    public Effect soundEffect;
    private float time;
    private float timer;
    private Target target;
    private Damage damage;
    private QuadBez quadBez;
    private Vector3 previousPosition;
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
        Vector3 direction = target.pivot - position;
        Vector3 normal, attackPoint;
        float quadLength;
        normal = direction.normalized;
        // For an obstacle the arc ends short of the pivot by the target's bound minus
        // obstacleBoundOffset, along the line from the shell; a non-obstacle target is aimed at
        // its position.
        attackPoint = target.obstacle ? target.pivot - normal * (target.bound - obstacleBoundOffset) : target.position;
        quadLength = Vector3.Distance(position, attackPoint);
        if (quadBez == null)
        {
            quadBez = new QuadBez();
        }
        quadBez.point0 = position;
        // The control point sits above the midpoint by quadLength * heightRate: with quadLength 20
        // and heightRate 0.25 it is 10 units along the line and 5 units up.
        quadBez.point1 = (position + normal * quadLength / 2) + Vector3.up * quadLength * heightRate;
        quadBez.point2 = attackPoint;
        // Both fields start at the flight time: time keeps the total for the interpolation
        // parameter while timer counts down.
        time = timer = quadLength / speed;
        previousPosition = position;

        effectsLibrary.Emit(EffectsLibrary.EffectType.WhiteSmoke, position, normal * fireSmokeSpeed, fireSmokeTime);
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        if (timer > 0 && deltaTime > 0)
        {
            timer -= deltaTime;
            // 1 - timer / time runs from 0 at launch toward 1 at landing.
            position = quadBez.Interp(1 - timer / time);
            // Heading comes from the last frame's movement, so the shell points along its arc.
            forward = position - previousPosition;
            previousPosition = position;

            if (timer <= 0)
            {
                // An obstacle's explosion effects play even if the target died in flight; only the
                // damage is skipped.
                if (target.obstacle)
                {
                    if (target.alive)
                    {
                        target.Hit(damage);
                    }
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
                if(soundEffect != null)
                {
                    soundEffect.Instantiate(position, rotation);
                }
                Remove();
            }
        }
    }

    /// <summary>
    /// Shows the three control points and the control polygon of the last arc built by Init.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (quadBez != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(quadBez.point0, 0.25f);
            Gizmos.DrawSphere(quadBez.point1, 0.25f);
            Gizmos.DrawSphere(quadBez.point2, 0.25f);
            Gizmos.DrawLine(quadBez.point0, quadBez.point1);
            Gizmos.DrawLine(quadBez.point1, quadBez.point2);
        }
    }
}
