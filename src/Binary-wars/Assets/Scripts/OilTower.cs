/*
 * Drives one truck between an oil point and the nearest friendly storage. After a short delay,
 * FixedUpdate spawns a truck on the NavMesh facing that storage. It then loads the truck in timed
 * phases, drawing income from the resources point each phase, and sends it off. The truck's events
 * move the shared state through Follow, Uploading and Return, and back to Loading when it arrives
 * home. If the truck is destroyed, its handlers are detached and a new one spawns after
 * truckRespawnCooldown. The save record holds position, health rate and the resources point id.
 */
using UnityEngine;

public class OilTower : Structure
{
    #region Constants
    private const int RESOURCES_BAR = 1;
    private const int INCOME_PER_LEVEL = 1;
    private const float TRUCK_SPAWN_DELAY = 0.5f;
    #endregion

    #region Fields
    public int baseIncome = 10;

    public float loadingTime = 5;
    public int loadingPhases = 5;

    public Animation towerAnimation;

    public Truck truckPrefab;
    public float truckRespawnCooldown;

    /// <summary>
    /// Follow means the truck is heading to a storage, Return that it is heading back here, Loading
    /// that phases are running here, and Uploading that a storage has it. None skips the truck
    /// logic but not repair.
    /// </summary>
    public State state;

    public Truck truck;
    public ResourcesPoint resourcesPoint;

    private float timer;
    private int income;

    private int loadingPhase = 0;
    #endregion

    /// <summary>
    /// Share of the point's resources left: 300 of 1000 gives 0.3.
    /// </summary>
    public float resourcesRate
    {
        get { return resourcesPoint.resources / (float)resourcesPoint.maxResources; }
    }

    #region Methods
    public override void Init()
    {
        base.Init();
        // Income per loading phase: baseIncome 10 at income level 2 gives 10 + 1 * 2 = 12.
        income = baseIncome + INCOME_PER_LEVEL * Player.incomeLevel;
        timer = TRUCK_SPAWN_DELAY;
        state = State.Follow;
    }

    private void FixedUpdate()
    {
        float deltaTime = Time.deltaTime;
        if (state != State.None)
        {
            if (truck == null)
            {
                // The countdown runs only while timer is above zero, so truckRespawnCooldown must
                // be positive for a lost truck to be replaced. A failed spawn just restarts the
                // 0.5 second wait.
                if (timer > 0)
                {
                    timer -= deltaTime;
                    if (timer <= 0)
                    {
                        timer = TRUCK_SPAWN_DELAY;
                        SpawnTruck();
                    }
                }
            }
            else if (state == State.Loading)
            {
                if (timer <= 0)
                {
                    if (loadingPhase < loadingPhases)
                    {
                        loadingPhase++;
                        // An empty point still gives baseIncome per phase.
                        if (resourcesPoint.resources > 0)
                        {
                            int value = resourcesPoint.Extract(income);
                            statusBar.SetStatus(RESOURCES_BAR, resourcesRate);
                            truck.Load(value);
                        }
                        else
                        {
                            truck.Load(baseIncome);
                        }
                    }
                    // With loadingTime 5 and five phases, the truck gets a load every second. It
                    // leaves after the last phase, or at once when the point runs dry. If no
                    // storage exists, the state stays Loading with the timer spent, so this check
                    // repeats every step.
                    if (resourcesPoint.resources > 0)
                    {
                        if (loadingPhase < loadingPhases)
                        {
                            timer = loadingTime / loadingPhases;
                        }
                        else
                        {
                            Structure goal = GetResourcesStorage();
                            if (goal != null)
                            {
                                state = State.Follow;
                                truck.Follow(goal);
                            }
                        }
                    }
                    else
                    {
                        Structure goal = GetResourcesStorage();
                        if (goal != null)
                        {
                            state = State.Follow;
                            truck.Follow(goal);
                        }
                    }
                }
                else
                {
                    timer -= deltaTime;
                }
            }
        }

        UpdateRepairLogic(deltaTime);
    }

    public void SetResourcePoint(ResourcesPoint resourcesPoint)
    {
        this.resourcesPoint = resourcesPoint;
        statusBar.SetStatus(RESOURCES_BAR, resourcesRate);
    }

    public void SpawnTruck()
    {
        Structure goal = GetResourcesStorage();
        if (goal != null)
        {
            Vector3 path = (goal.position - position).normalized;
            NavMeshHit hit;
            // Samples a NavMesh point one bound away from the tower toward the storage, within a
            // radius of bound, skipping navigation area 2. If none is found, no truck is made and
            // the countdown retries.
            if (NavMesh.SamplePosition(position + path * bound, out hit, bound, NavMesh.AllAreas & ~(1 << 2)))
            {
                Vector3 pos = hit.position;
                Quaternion qua = Quaternion.LookRotation(path, Vector3.up);
                truck = truckPrefab.Instantiate<Truck>(pos, qua);
                truck.Init();
                truck.onDestroyed += OnTruckDestroyed;
                truck.onPathCompleted += OnTruckPathCompleted;
                truck.onStructureIsUnreachable += OnStructureIsUnreachable;
                truck.onUploadCompleted += OnTruckUploadCompleted;
                // sets capacity to truck
                truck.containerCapacity = income;
                // starts load process
                LoadTruck();
            }
        }
    }

    private void OnTruckUploadCompleted(Truck truck)
    {
        state = State.Return;
        truck.Follow(this);
    }

    private void LoadTruck()
    {
        truck.ResetResources();
        // A dry point waits the whole loadingTime before the first load instead of one phase: 5
        // seconds rather than 1 with the defaults.
        timer = resourcesPoint.resources > 0 ? loadingTime / loadingPhases : loadingTime;
        state = State.Loading;
        loadingPhase = 0;
    }

    private void OnStructureIsUnreachable(Truck truck)
    {
        Structure goal = GetResourcesStorage();
        if (goal != null)
        {
            state = State.Follow;
            truck.Follow(goal);
        }
        else
        {
            state = State.Return;
            truck.Follow(this);
        }
    }

    /// <summary>
    /// Arriving in Follow means the truck reached a storage, which queues it for upload. Arriving
    /// in any other state means it came home, so loading starts again.
    /// </summary>
    private void OnTruckPathCompleted(Truck truck)
    {
        if (state == State.Follow)
        {
            state = State.Uploading;
            ResourcesStorage storage = (ResourcesStorage)truck.structure;
            storage.Upload(truck);
        }
        else
        {
            LoadTruck();
        }
    }

    private void OnTruckDestroyed(Target target)
    {
        truck.onDestroyed -= OnTruckDestroyed;
        truck.onPathCompleted -= OnTruckPathCompleted;
        truck.onStructureIsUnreachable -= OnStructureIsUnreachable;
        truck.onUploadCompleted -= OnTruckUploadCompleted;
        truck = null;
        timer = truckRespawnCooldown;
    }

    public Structure GetResourcesStorage()
    {
        // Picks the faction's nearest ResourcesStorage by squared distance, which orders the same
        // as distance. The first of equally near ones wins, and null means the faction has none.
        System.Collections.Generic.List<Target> elements = faction.elements;
        Structure structure = null;
        float minDistance = float.PositiveInfinity;
        for (int i = 0; i < elements.Count; i++)
        {
            ResourcesStorage potentialStructure = elements[i] as ResourcesStorage;
            if (potentialStructure != null)
            {
                float distance = (potentialStructure.position - position).sqrMagnitude;
                if (distance < minDistance)
                {
                    structure = potentialStructure;
                    minDistance = distance;
                }
            }
        }
        return structure;
    }

    public override void Destroy()
    {
        // The truck is blown up along with its tower rather than left without a home.
        if (truck != null)
        {
            truck.Explose();
            truck = null;
        }

        base.Destroy();
    }

    // create a point prefab and initialize it
    public override void Load(string data)
    {
        string[] components = data.Split(COMPONENTS_SEPARATER);
        if (components.Length == 3)
        {
            Vector3 position = Utils.ParseVector3(components[0]);
            float health = float.Parse(components[1]);
            int id = int.Parse(components[2]);
            OilTower oilTower = Construct<OilTower>(position);
            oilTower.SetHealthRate(health);
            // The point is found by its saved id and given the tower through SetOilTower. A
            // missing id is logged and the tower stays unlinked.
            ResourcesPoint resourcesPoint = ResourcesPoint.FindByID(id);
            if (resourcesPoint != null)
            {
                resourcesPoint.SetOilTower(oilTower);
            }
            else
            {
                Debug.Log("Resources Point (" + id + ") not found.");
            }
        }
        else
        {
            Debug.Log("Error of loading Turret prefab.");
        }
    }

    public override string Save()
    {
        return Utils.Vector3ToString(position) + COMPONENTS_SEPARATER + heathRate + COMPONENTS_SEPARATER + resourcesPoint.id;
    }
    #endregion

    public enum State
    {
        Follow, Return, Loading, Uploading, None
    }
}
