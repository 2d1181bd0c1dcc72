using UnityEngine;

public class Tank : Unit, EnemiesObserver {

	private const float STOPPING_DISTANCE = 1f;
	private const int DELAY = 10;

	public enum State {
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
	public float bonusChance = 0.6f;
	public int bonusReward = 5;
	public Barrel barrelPrefab;
	public AudioSource audioSource;
	public Interval enginePitchRange = new Interval(0.5f, 1f);
	public Interval engineVolumeRange = new Interval(0.5f, 1f);

	private float engineRate;

	public State state;
	public Target target;
	private Commander commander;

    #region Unit

	public override void SetDifficulty(float difficulty)
	{
		base.SetDifficulty(difficulty);
	}

	#endregion

	#region Monobehaviour

	private void OnEnable()
	{
		RestoreHealth(1f);
		target = null;
		state = State.Move;

		if (commander != null)
		{
			commander.AddObserver(this);
		}

		// Set initial engine sound
		engineRate = 0f;
		audioSource.volume = engineVolumeRange.Lerp(engineRate);
		audioSource.pitch = enginePitchRange.Lerp(engineRate);
	}

	private void Start()
	{
		commander = Commander.Find();
		if (commander != null)
		{
			commander.AddObserver(this);
		}

		weapon.Init(damage, cooldown);

		RandomizeTick(DELAY);
	}

	private void FixedUpdate()
	{
		switch (state)
		{
			case State.Move:
				if (GetTick(DELAY))
				{
					var destination = commander.GetAttackPoint(this);
					if (Utils.IsRangeHigh(movement.destinationPoint, destination, agroDistance))
					{
						movement.Reset();
						movement.Move(destination, agroDistance);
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

		// Update engine sound
		if (movement.isMoving)
		{
			if (engineRate < 1f)
			{
				engineRate = Mathf.Clamp01(engineRate + Time.deltaTime);
				audioSource.volume = engineVolumeRange.Lerp(engineRate);
				audioSource.pitch = enginePitchRange.Lerp(engineRate);
			}
		}
		else if (engineRate > 0f)
		{
			engineRate = Mathf.Clamp01(engineRate - Time.deltaTime);
			audioSource.volume = engineVolumeRange.Lerp(engineRate);
			audioSource.pitch = enginePitchRange.Lerp(engineRate);
		}
	}

	#endregion

	#region EnemeisObserver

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
					int enemyAssist = commander.GetAssistanceMarks(enemy);
					int targetAssist = commander.GetAssistanceMarks(target);
					if (enemyAssist < targetAssist)
					{
						target = enemy;
						movement.Move(target, minAttackRange);
					}
					else if (enemyAssist == targetAssist)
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

	#endregion

	public override void Explose()
	{
		if (bonusReward > 0 && Random.value < bonusChance)
		{
			var direction = Random.insideUnitCircle.normalized;
			var offset = new Vector3(direction.x, 0, direction.y) * bound;
			var point = movement.GetNavPoint(position + offset, bound);
			barrelPrefab.Instantiate(position, point, bonusReward);
		}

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
			explosionEffect.Instantiate(position, rotation);
		}

		movement.Reset();
		Destroy();
	}

	public override void Destroy()
	{
		base.Destroy();
		Remove();
	}

	#region Editor

#if (UNITY_EDITOR)

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.gray;
		Gizmos.DrawSphere(movement.destinationPoint, 0.25f);
		Gizmos.DrawLine(position, movement.destinationPoint);
	}

#endif

	#endregion
}
