/*
 * Flies a bombing run: OnInit sets the route height and a four-point path that crosses the
 * commander's attack point and then returns to the spawn position. Bombs drop only between passing
 * the first and the third point, at most one per cooldown, and the bomber destroys itself when the
 * path ends.
 */
using UnityEngine;

public class Bomber : Airplane
{
    public Bomb bombPrefab;
    public Transform[] bombSpawnerPoints;

    public float bombingCooldown;
    public Interval bombingLineDistance;

    public float damage;

    private bool isBombingArea;
    private float bombingTimer;

    private int pointIndex;

    protected override void OnInit()
    {
        isBombingArea = false;
        SetHeight(airRouteManager.GetRouteHeight());

        Vector3 attackPoint = commander.GetAttackPoint(this);
        Vector3 direction = (attackPoint - position).normalized;
        float angle = 90f * airRouteManager.GetRouteDirection();

        // The first and third points sit on opposite sides of the attack point, along the approach
        // direction turned by plus and minus the route angle, each one half of a read of
        // bombingLineDistance away.
        Vector3 destination1 = attackPoint + Quaternion.Euler(Vector3.up * angle) * direction * bombingLineDistance.random / 2f;
        Vector3 destination2 = attackPoint;
        Vector3 destination3 = attackPoint + Quaternion.Euler(Vector3.down * angle) * direction * bombingLineDistance.random / 2f;
        Vector3 destination4 = position;

        SetPath(destination1, destination2, destination3, destination4);
    }

    protected override void OnPathCompleted()
    {
        Destroy();
    }

    protected override void OnPathPointPassed(int pointIndex)
    {
        if (pointIndex == 0)
        {
            isBombingArea = true;
        }
        else if (pointIndex == 2)
        {
            isBombingArea = false;
        }
    }

    private void FixedUpdate()
    {
        if (isBombingArea)
        {
            if (bombingTimer > 0f)
            {
                bombingTimer -= Time.deltaTime;
            }
            else
            {
                // Bombs the first enemy for which Utils.IsRangeLow holds, using that enemy's bound
                // as the range, and cycles through the spawner points. With no enemy in range the
                // timer stays expired, so every later step checks again.
                var enemies = faction.enemies;
                for (int i = 0; i < enemies.Count; i++)
                {
                    Target t = enemies[i];
                    if (Utils.IsRangeLow(position, t.position, t.bound))
                    {
                        Transform spawnerPoint = bombSpawnerPoints[pointIndex++ % bombSpawnerPoints.Length];
                        Mount mount = bombPrefab.Instantiate(spawnerPoint.position, spawnerPoint.rotation);
                        mount.Init(t, new Damage(damage));
                        bombingTimer = bombingCooldown;
                        break;
                    }
                }
            }
        }
    }
}
