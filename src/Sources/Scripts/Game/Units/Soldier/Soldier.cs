/*
 * Runs an infantry unit as a state machine. FixedUpdate handles Move, Follow and Attack using
 * targets from the commander, and Explose enters a Death state. The soldier fires only in Attack,
 * aiming on one step and shooting on later steps when the rifle is ready, with a sound for each
 * shot. Update drives the walk animation and bends the shadow with the animator's DeltaStep value.
 * After death the body stays for REMOVE_DELAY seconds while its shadow flattens.
 */
using UnityEngine;

public class Soldier : Unit, EnemiesObserver
{
    private const float STOPPING_DISTANCE = 1f;
    private const float SMOOTH_RATIO = 10f;
    private const float REMOVE_DELAY = 2f;
    private const int DELAY = 10;

    public enum State
    {
        Move,
        Follow,
        Attack,
        Death
    }

    public Animator animator;

    public Rifle weapon;

    public float damage;
    public float cooldown;

    public float agroDistance;
    public float maxAttackRange;
    public float minAttackRange;

    public Transform shadow;
    public float shadowAnimationAngle = 30f;
    public Vector3 shadowAnimationScale = new Vector3(1.25f, 1f, 1.25f);
    public Vector3 shadowDeadSize = new Vector3(1.25f, 1f, 2.5f);

    public State state;
    public Target target;

    public AudioSource[] audioSources;
    public AudioClip attackClip;
    public AudioClip[] deadClips;
    public Interval soundPitch;

    private Commander commander;

    private int audioSourceIndex;

    /// <summary>
    /// Parameter hashes are computed once per instance so animator calls skip string lookups.
    /// </summary>
    private int deltaStep = Animator.StringToHash("DeltaStep");
    private int speedParam = Animator.StringToHash("Speed");
    private int dieTrigger = Animator.StringToHash("Die");

    private void OnEnable()
    {
        RestoreHealth(1f);

        target = null;
        state = State.Move;

        shadow.localScale = Vector3.one;
        shadow.localRotation = Quaternion.identity;

        // Re-enables the movement that Explose disabled, so a pooled soldier can walk again.
        movement.disable = false;

        // On the first enable the commander is still null and Start registers instead; later
        // enables of a pooled instance register here.
        if (commander != null)
        {
            commander.AddObserver(this);
        }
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
            // turns itself off.
            enabled = false;
        }

        weapon.Init(damage, cooldown);

        RandomizeTick(DELAY);
    }

    private void OnMovementNavMeshUpdated(Movement movement)
    {
    }

    private void FixedUpdate()
    {
        switch (state)
        {
            case State.Move:

                // When GetTick(DELAY) reports true, the move order is renewed only if the current
                // destination lies more than agroDistance from the attack point; otherwise an
                // unreachable path is cancelled.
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
                    // Within minAttackRange the soldier stops, switches to Attack and adds an
                    // assist. Otherwise it repaths only when the target has drifted more than
                    // minAttackRange from the current destination.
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
                        // Aiming and firing happen on separate steps: while the rifle is not aimed
                        // only Aim runs, and once it is aimed it fires each time it is ready.
                        if (weapon.aimed)
                        {
                            if (weapon.ready)
                            {
                                weapon.Attack(target);
                                PlaySound(attackClip);
                            }
                        }
                        else
                        {
                            weapon.Aim(target.position);
                        }
                    }
                    else
                    {
                        // Leaving range resets the rifle, returns the soldier to Follow and
                        // removes the assist added on entering Attack.
                        weapon.Reset();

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
    }

    private void Update()
    {
        if (visible)
        {
            if (state != State.Death)
            {
                animator.SetFloat(speedParam, movement.isMoving ? 1f : 0f);

                // The DeltaStep value read back from the animator drives the shadow. A value of
                // 0.5 turns it by half of shadowAnimationAngle and scales it halfway to
                // shadowAnimationScale; the sign affects only the twist direction.
                float deltaStepValue = animator.GetFloat(deltaStep);
                shadow.localRotation = Quaternion.Euler(Vector3.up * shadowAnimationAngle * deltaStepValue);
                shadow.localScale = Vector3.Lerp(Vector3.one, shadowAnimationScale, Mathf.Abs(deltaStepValue));
            }
            else
            {
                float deltaTime = Time.deltaTime;

                // After death the shadow eases toward no rotation and toward shadowDeadSize by a
                // deltaTime fraction each frame.
                shadow.localRotation = Quaternion.Lerp(shadow.localRotation, Quaternion.identity, deltaTime);
                shadow.localScale = Vector3.Lerp(shadow.localScale, shadowDeadSize, deltaTime);
            }
        }
    }

    public override void Explose()
    {
        if (commander != null)
        {
            if (state == State.Attack && target != null)
            {
                commander.RemoveAttackAssist(target);
            }
            commander.RemoveObserver(this);
        }

        // In Death, OnEnemyDiscovered ignores new enemies, FixedUpdate has no case to run, and
        // Update switches to the shadow fade.
        state = State.Death;

        movement.Reset();
        movement.disable = true;

        animator.SetTrigger(dieTrigger);

        PlaySound(deadClips[Random.Range(0, deadClips.Length)]);

        Destroy();

        // Removal waits REMOVE_DELAY seconds and is called through Invoke by method name, so the
        // death animation and sound can play.
        Invoke("Remove", REMOVE_DELAY);
    }

    public Vector3 GetLocation()
    {
        return position;
    }

    public float GetRange()
    {
        return agroDistance;
    }

    public void OnEnemyDiscovered(Target enemy)
    {
        // Uses the same selection rules as the helicopter: take any accepted enemy when free, keep
        // the target while attacking, otherwise prefer a higher attackPriority, then fewer
        // assistance marks, then the nearer enemy by squared distance. A dead soldier takes no
        // targets.
        if (state != State.Death && weapon.CheckTarget(enemy))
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

    private void PlaySound(AudioClip audioClip)
    {
        // Cycles through the audio sources so a new sound does not cut off the previous one until
        // the list wraps; each play gets a fresh pitch from soundPitch.
        AudioSource audioSource = audioSources[audioSourceIndex++ % audioSources.Length];
        audioSource.Stop();
        audioSource.pitch = soundPitch.random;
        audioSource.clip = audioClip;
        audioSource.Play();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.gray;

        Gizmos.DrawSphere(movement.destinationPoint, 0.25f);
        Gizmos.DrawLine(position, movement.destinationPoint);
    }
}
