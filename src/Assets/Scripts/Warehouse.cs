/*
 * Runs a warehouse that owns at most one supply truck. It spawns the truck behind itself, asks
 * SupplyManager for a task and sends the truck there. After a load wait it resupplies the task and
 * drives back, then waits for the next task. A single timer counts down every spawn delay, load
 * wait and respawn cooldown, and the truck's path and destruction events move the state forward.
 */
using UnityEngine;

public class Warehouse : ResourcesStorage {
	private const float CHECK_DELAY = 1f;
	private const float TRUCK_SPAWN_DELAY = 0.5f;

	/// <summary>
	/// None: idle at the warehouse; Follow: driving to a task; Return: driving home; Resupply:
	/// arrived, waiting to deliver.
	/// </summary>
	public enum State {
		None,
		Follow,
		Return,
		Resupply
	}

	public Truck truckPrefab;
	public float truckRespawnCooldown;

	public State state;

	public Truck truck;

	public float loadTime = 1f;
	private float timer;

	private SupplyManager supplyManager;

	#region Monobehaviour

	private void Start()
	{
		supplyManager = SupplyManager.Find();
	}
	#endregion

	#region Structure

	public override void Init()
	{
		base.Init();
		// The first truck spawns half a second after Init.
		timer = TRUCK_SPAWN_DELAY;
	}

	private void FixedUpdate()
	{
		float deltaTime = Time.deltaTime;

		if (truck == null)
		{
			if(timer > 0f)
			{
				timer -= deltaTime;
				if(timer <= 0f)
				{
					// Set before spawning so that a failed spawn retries after CHECK_DELAY; a
					// successful spawn overwrites it with loadTime.
					timer = CHECK_DELAY;
					SpawnTruck();
				}
			}
		}
		else
		{
			if(timer > 0f)
			{
				timer -= deltaTime;
				if(timer <= 0f)
				{
					if(state == State.None)
					{
						var task = supplyManager.InitNewTask(truck);
						if (task != null)
						{
							truck.Follow(task);
							state = State.Follow;
						}
						else
						{
							// No task is available, so check again after loadTime.
							timer = loadTime;
						}
					}
					else if (state == State.Resupply)
					{
						var task = supplyManager.GetTask(truck);
						if (task != null)
						{
							task.Resupply();
							supplyManager.RemoveTask(truck);
						}

						// The truck returns home even when its task is gone.
						state = State.Return;
						truck.Follow(this);
					}
				}
			}
		}

		UpdateUploadLogic(deltaTime);
		UpdateRepairLogic(deltaTime);
	}

	#endregion

	public void SpawnTruck()
	{
		var normal = -forward;
		NavMeshHit navMeshHit;
		// Finds a navigable spot about one bound behind the warehouse, searching within bound of
		// that point.
		if (NavMesh.SamplePosition(position + normal * bound, out navMeshHit, bound, -5))
		{
			var position = navMeshHit.position;
			var rotation = Quaternion.LookRotation(normal, Vector3.up);
			truck = truckPrefab.Instantiate<Truck>(position, rotation);
			truck.Init();
			truck.onDestroyed += OnTruckDestroyed;
			truck.onPathCompleted += OnTruckPathCompleted;
			truck.onStructureIsUnreachable += OnStructureIsUnreachable;
			state = State.None;
			timer = loadTime;
		}
	}

	private void OnStructureIsUnreachable(Truck truck)
	{
		supplyManager.RemoveTask(truck);
		var newTask = supplyManager.InitNewTask(truck);
		if (newTask != null)
		{
			truck.Follow(newTask);
			state = State.Follow;
		}
		else
		{
			state = State.Return;
			truck.Follow(this);
		}
	}

	private void OnTruckPathCompleted(Truck truck)
	{
		// Arrival after Follow starts the resupply wait; any other arrival (a return home) goes
		// back to idle.
		if (state == State.Follow)
		{
			state = State.Resupply;
			timer = loadTime;
		}
		else
		{
			state = State.None;
			timer = loadTime;
		}
	}

	private void OnTruckDestroyed(Target target)
	{
		truck.onDestroyed -= OnTruckDestroyed;
		truck.onPathCompleted -= OnTruckPathCompleted;
		truck.onStructureIsUnreachable -= OnStructureIsUnreachable;
		supplyManager.RemoveTask(truck);
		truck = null;
		// Clearing the truck makes FixedUpdate count down this cooldown and then spawn a
		// replacement.
		timer = truckRespawnCooldown;
	}

	public override void Destroy()
	{
		if (truck != null)
		{
			// The truck is blown up together with the warehouse.
			truck.Explose();
		}
		base.Destroy();
	}
}
