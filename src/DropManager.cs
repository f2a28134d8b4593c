/*
 * Spawns pooled coins in a ring around a point and tracks each live coin so coins can be recycled
 * singly or all at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropManager : MonoSingletonBase<DropManager>
{
    private PathologicalGames.SpawnPool pool;
    public List<Coin> coinList = new List<Coin>();

	public override void Init()
	{
		pool = PathologicalGames.PoolManager.Pools["GamePSPool"];
	}

    //coin掉落
    public void DropCoin(Vector3 pos, int coinVal)
    {
        // Splits coinVal into at most five coins. coinVal 12 gives five coins of 12/5 = 2, and the
        // remainder 2 adds one each to the first two, so 3,3,2,2,2 sums to 12. coinVal 3 gives
        // three coins of 1, since a share of 0 is raised to 1. A coinVal of 0 spawns nothing.
        var maxCoin = 5;
        var coinCount = (coinVal <= maxCoin) ? coinVal : maxCoin;
        int[] coinArr = new int[coinCount];
        var remainer = coinVal % maxCoin;
        for (int ii = 0; ii < coinCount; ii++)
        {
            var val = coinVal / maxCoin;
            val = (val <= 0) ? 1 : val;
            coinArr[ii] = val;
        }
        if (coinVal > maxCoin)
        {
            for (int jj = 0; jj < remainer; jj++)
            {
                coinArr[jj]++;
            }
        }
        var dir = CharacterMgr.Instance.transform.forward.normalized;
        for (int ii = 0; ii < coinCount; ii++)
        {
            var trans = pool.Spawn("Coin");
            trans.gameObject.SetActive(true);
            var coin = trans.GetComponent<Coin>();
            coin.SetData(coinArr[ii]);
            // Coins are 72 degrees apart, so five of them make an even ring 8 units out at height
            // 1.5, starting along the player's forward.
            var vec = Quaternion.AngleAxis(72 * ii, Vector3.up) * dir;
            var dis = 8f;
            var targetPos = pos + dis * vec;
            targetPos.y = 1.5f;
            trans.position = pos;
            coin.PlayerBezierMove(pos, targetPos);
            coinList.Add(coin);
        }
    }

    public void RecycleCoin(Coin coin)
    {
        coinList.Remove(coin);
        pool.Despawn(coin.transform);
    }

    public void RecycleAllCoin()
    {
        // Null entries are removed here. For a live coin, the loop moves on only when its Recycle
        // call takes it out of coinList.
        while (coinList.Count > 0)
        {
            if (coinList[0] != null)
            {
                coinList[0].Recycle();
            }
            else
            {
                coinList.RemoveAt(0);
            }
        }

        coinList.Clear();
    }
}
