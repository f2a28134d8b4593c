/*
 * Singleton that spawns TankBullet objects from the pool registered as GamePSPool and returns them
 * to it; Init must run before Fire or Recycle.
 */
using UnityEngine;
using PathologicalGames;

public class BulletMgr : MonoSingletonBase<BulletMgr>
{
    private SpawnPool pool;

    public override void Init()
    {
        pool = PoolManager.Pools["GamePSPool"];
    }

    public void Fire(Vector3 startPos, Vector3 dir, int attack)
    {
        var bullet = pool.Spawn("TankBullet");
        var bulletForm = bullet.GetComponent<TankBullet>();
        bulletForm.Fire(startPos, dir, attack);
    }

    public void Recycle(TankBullet bullet)
    {
        // The bullet is reparented to the pool and deactivated before being despawned.
        bullet.transform.SetParent(pool.transform);
        bullet.gameObject.SetActive(false);
        pool.Despawn(bullet.transform);
    }
}
