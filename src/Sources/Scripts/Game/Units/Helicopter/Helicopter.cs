/*
 * Drives a helicopter as a three-state machine run in FixedUpdate: Move heads for the commander's
 * attack point, Follow chases a chosen target, and Attack holds position and fires. Targets arrive
 * through OnEnemyDiscovered because the unit registers with the commander as an enemies observer.
 * Losing a target returns the unit to Move and asks the commander to review it. Attack assists are
 * added on entering Attack and removed on leaving it or on death. Engine sound pitch ramps up with
 * movement, and the rotors and shadow animate only while the unit is visible.
 */
using UnityEngine;

public class Helicopter : Unit, EnemiesObserver
{
    private const float STOPPING_DISTANCE = 1f;
    private const int DELAY = 10;

    public enum State
    {
        Move,
        Follow,
        Attack
    }

    public Weapon weapon;

    public float damage;
    public float cooldown;

    public float agroDistance;
    public float maxAttackRange;
    public float minAttackRange;

    public Effect explosionEffect;
    public Barrel barrelPrefab;

    public float bonusChance = 0.6f;
    public int bonusReward = 5;

    public Transform mainEngine;
    public Transform tailEngine;
    public AudioSource audioSource;

    public Vector3 mainEngineRotateAngle;
    public Vector3 tailEngineRotateAngle;

    public Transform modelTransform;
    public Interval enginePitchRange = new Interval(0.8f, 0.9f);

    public Transform shadowTransform;
    public Vector3 shadowDefaultScale = Vector3.one;
    public Vector3 shadowPitchScale = Vector3.one;

    public State state;
    public Target target;

    /// <summary>
    /// Found in Start. OnEnable registers only when this is already set, which happens when a
    /// pooled instance is enabled again, so the first enable does not register twice.
    /// </summary>
    private Commander commander;

    /// <summary>
    /// Runs from 0 at rest to 1 at full speed and changes by deltaTime each step, so a full ramp
    /// takes one second.
    /// </summary>
    private float engineRate;

    private void OnEnable()
    {
        RestoreHealth(1f);

        target = null;
        state = State.Move;

        if (commander != null)
        {
            commander.AddObserver(this);
        }

        engineRate = 0f;
        audioSource.pitch = enginePitchRange.Lerp(engineRate);
    }

    private void Start()
    {
        commander = Commander.Find();
        if (commander != null)
        {
            commander.AddObserver(this);
        }
        else
        {
            // FixedUpdate calls the commander without null checks, so without one the component
            // disables itself.
            enabled = false;
        }

        weapon.Init(damage, cooldown);

        RandomizeTick(DELAY);
    }

    private void LateUpdate()
    {
        if (visible)
        {
            float deltaTime = Time.deltaTime;

            mainEngine.Rotate(mainEngineRotateAngle * deltaTime);
            tailEngine.Rotate(tailEngineRotateAngle * deltaTime);

            shadowTransform.localRotation = weapon.localRotation;
            // Vector3.Angle ranges from 0 to 180, so the factor runs from 0 to 1; a model tilted
            // 90 degrees from the root's forward gives the halfway scale.
            shadowTransform.localScale = Vector3.Lerp(shadowDefaultScale, shadowPitchScale, Vector3.Angle(forward, modelTransform.forward) / 180f);
        }
    }

    private void FixedUpdate()
    {
        switch (state)
        {
            case State.Move:

                // When GetTick(DELAY) reports true, the move order is renewed only if the current
                // destination lies more than agroDistance from the attack point, per
                // Utils.IsRangeHigh; otherwise an unreachable path is cancelled.
                if (GetTick(DELAY))
                {
                    Vector3 attackPoint = commander.GetAttackPoint(this);
                    if (Utils.IsRangeHigh(movement.destinationPoint, attackPoint, agroDistance))
                    {
                        movement.Reset();
                        movement.Move(attackPoint, agroDistance);
                    }
                    else if (movement.isPathUnreachable)
                    {
                        movement.Reset();
                        movement.Stop();
                    }
                }

                break;

            case State.Follow:

                if (target != null && target.alive)
                {
                    // Within minAttackRange the unit stops, switches to Attack and registers an
                    // assist. Otherwise it repaths only when the target has moved more than
                    // minAttackRange off the current destination.
                    if (Utils.IsRangeLow(target.position, position, minAttackRange))
                    {
                        movement.Stop();

                        state = State.Attack;
                        commander.AddAttackAssist(target);
                    }
                    else if (Utils.IsRangeHigh(target.position, movement.destinationPoint, minAttackRange))
                    {
                        movement.Reset();
                        movement.Move(target, minAttackRange);
                    }
                    else if (movement.isPathUnreachable)
                    {
                        movement.Reset();
                        movement.Stop();
                    }

                    // Follow also shoots while moving whenever the target is within
                    // maxAttackRange, and resets the weapon when it is not.
                    if (Utils.IsRangeLow(target.position, position, maxAttackRange))
                    {
                        weapon.Aim(target.position);
                        if (weapon.ready && weapon.aimed)
                        {
                            weapon.Attack(target);
                        }
                    }
                    else
                    {
                        weapon.Reset();
                    }
                }
                else
                {
                    target = null;
                    movement.Stop();

                    state = State.Move;
                    commander.ReviewObserver(this);
                }

                break;

            case State.Attack:

                if (target != null && target.alive)
                {
                    if (Utils.IsRangeLow(target.position, position, maxAttackRange))
                    {
                        weapon.Aim(target.position);

                        if (weapon.ready && weapon.aimed)
                        {
                            weapon.Attack(target);
                        }
                    }
                    else
                    {
                        // The target has slipped out of range, so the unit goes back to chasing
                        // and drops the assist added on entering Attack.
                        state = State.Follow;
                        commander.RemoveAttackAssist(target);
                    }
                }
                else
                {
                    weapon.Reset();
                    target = null;

                    state = State.Move;
                    commander.ReviewObserver(this);
                }

                break;
        }

        // For example, half a second of movement from rest raises engineRate to 0.5, and that
        // value is passed to enginePitchRange.Lerp.
        if (movement.isMoving)
        {
            if (engineRate < 1f)
            {
                engineRate = Mathf.Clamp01(engineRate + Time.deltaTime);
                audioSource.pitch = enginePitchRange.Lerp(engineRate);
            }
        }
        else
        {
            if (engineRate > 0f)
            {
                engineRate = Mathf.Clamp01(engineRate - Time.deltaTime);
                audioSource.pitch = enginePitchRange.Lerp(engineRate);
            }
        }
    }

    /// <summary>
    /// Observer interface members: they return the unit's position and use agroDistance as its
    /// range.
    /// </summary>
    public Vector3 GetLocation()
    {
        return position;
    }

    public float GetRange()
    {
        return agroDistance;
    }

    /// <summary>
    /// If no target is held, any enemy the weapon accepts is taken, and during Attack the current
    /// target is kept. Otherwise a candidate replaces the target if it has a higher attackPriority.
    /// On equal priority it must have fewer assistance marks from the commander, and on equal marks
    /// it must be nearer, compared by squared distance.
    /// </summary>
    public void OnEnemyDiscovered(Target enemy)
    {
        if (weapon.CheckTarget(enemy))
        {
            if (target == null)
            {
                target = enemy;
                movement.Move(target, minAttackRange);

                state = State.Follow;
            }
            else if (state != State.Attack)
            {
                if (enemy.attackPriority > target.attackPriority)
                {
                    target = enemy;
                    movement.Move(target, minAttackRange);
                }
                else if (enemy.attackPriority == target.attackPriority)
                {
                    int enemyAssistanceMarks = commander.GetAssistanceMarks(enemy);
                    int targetAssistanceMarks = commander.GetAssistanceMarks(target);

                    if (enemyAssistanceMarks < targetAssistanceMarks)
                    {
                        target = enemy;
                        movement.Move(target, minAttackRange);
                    }
                    else if (enemyAssistanceMarks == targetAssistanceMarks)
                    {
                        if ((position - enemy.position).sqrMagnitude < (position - target.position).sqrMagnitude)
                        {
                            target = enemy;
                            movement.Move(target, minAttackRange);
                        }
                    }
                }
            }
        }
    }

    public override void Explose()
    {
        // With a positive bonusReward and a roll below bonusChance (0.6 by default), a barrel is
        // sent from here to a nav point one bound away in a random horizontal direction.
        if (bonusReward > 0 && Random.value < bonusChance)
        {
            Vector2 direction = Random.insideUnitCircle.normalized;
            Vector3 delta = new Vector3(direction.x, 0f, direction.y) * bound;
            Vector3 destination = movement.GetNavPoint(position + delta, bound);

            barrelPrefab.Instantiate(position, destination, bonusReward);
        }

        // Clears the commander's assist and observer entries before removal so that none outlives
        // the unit.
        if (commander != null)
        {
            if (state == State.Attack && target != null)
            {
                commander.RemoveAttackAssist(target);
            }
            commander.RemoveObserver(this);
        }

        if (explosionEffect != null)
        {
            explosionEffect.Instantiate(modelTransform.position, modelTransform.rotation);
        }

        movement.Reset();

        Destroy();
    }

    public override void Destroy()
    {
        base.Destroy();
        Remove();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.gray;

        Gizmos.DrawSphere(movement.destinationPoint, 0.25f);
        Gizmos.DrawLine(position, movement.destinationPoint);
    }
}
