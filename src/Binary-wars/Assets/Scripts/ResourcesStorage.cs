/*
 * Unloads trucks one at a time in arrival order. Upload queues a truck and watches for its
 * destruction, and each physics step UpdateUploadLogic either starts the next queued truck or runs
 * the current one's phases. Each phase pays the truck's Upload result to the faction, with one
 * phase per container, uploadingTime apart. After the last phase the truck is told it is done and
 * released. Destroy interrupts the active truck and all queued ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ResourcesStorage : Structure
{
    #region Fields
    public Truck uploadingTruck;

    public float uploadingTime = 1f;
    public int baseUploadingPhases = 5;

    private Queue<Truck> uploadQueue = new Queue<Truck>();

    private float uploadingTimer;
    private int uploadingPhases;
    private int uploadingPhase;
    #endregion

    public override void Init()
    {
        base.Init();

        uploadingTruck = null;
        // Clears anything left over from an earlier use of a reused object.
        uploadQueue.Clear();
    }

    public virtual void Upload(Truck truck)
    {
        truck.onDestroyed += OnTruckDestroyed;
        uploadQueue.Enqueue(truck);
    }

    private void FixedUpdate()
    {
        float deltaTime = Time.deltaTime;

        UpdateRepairLogic(deltaTime);

        UpdateUploadLogic(deltaTime);
    }

    protected void UpdateUploadLogic(float deltaTime)
    {
        if (uploadingTruck == null)
        {
            if (uploadQueue.Count > 0)
            {
                uploadingTruck = uploadQueue.Dequeue();
                uploadingTimer = uploadingTime;
                uploadingPhase = 0;
                // Three containers with uploadingTime 1 give three payments about one second
                // apart. With zero containers, the truck still pays once.
                uploadingPhases = uploadingTruck.containersCount;
            }
        }
        else if (uploadingTimer <= 0)
        {
            uploadingPhase++;
            faction.Income(uploadingTruck.Upload());
            if (uploadingPhase < uploadingPhases)
            {
                uploadingTimer = uploadingTime;
            }
            else
            {
                uploadingTruck.CompleteUpload();
                uploadingTruck.onDestroyed -= OnTruckDestroyed;
                uploadingTruck = null;
            }
        }
        else
        {
            uploadingTimer -= deltaTime;
        }
    }

    private void OnTruckDestroyed(Target truck)
    {
        // if destroyed truck is uploaded then reset process, if it is queued then drop it
        truck.onDestroyed -= OnTruckDestroyed;
        if (uploadingTruck == truck)
        {
            uploadingTruck = null;
        }
        else
        {
            // A queued truck is filtered out by rebuilding the queue. The active one is just
            // dropped, and the next is taken on the following step.
            uploadQueue = new Queue<Truck>(uploadQueue.Where(queued => queued != truck));
        }
    }

    public override void Destroy()
    {
        if (uploadingTruck != null)
        {
            uploadingTruck.InterruptUpload();
            uploadingTruck.onDestroyed -= OnTruckDestroyed;
            uploadingTruck = null;
        }
        while (uploadQueue.Count > 0)
        {
            Truck truck = uploadQueue.Dequeue();
            truck.onDestroyed -= OnTruckDestroyed;
            truck.InterruptUpload();
        }

        base.Destroy();
    }
}
