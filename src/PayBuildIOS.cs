/*
 * Singleton holding iOS purchase state: a product info list, a static set of product ids and two
 * flags. IsBuyAvailable returns false, so callers that check it treat in-app purchase as
 * unavailable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PayBuildIOS : MonoSingletonBase<PayBuildIOS>
{
    public List<string> productInfo = new List<string>();

    /// <summary>
    /// Static, so the set is shared by all instances and outlives any single component.
    /// </summary>
    private static HashSet<string> productIdArray = new HashSet<string>();
    private bool fristInit = false;
    private bool isRetryGetProduct = false;

    public void GetProductIdFromIOS(string product){}

    public override void Init()
    {
    }

    /// <summary>
    /// 判断应用内付费是否可用
    /// </summary>
    public bool IsBuyAvailable()
    {
        return false;
    }

    public void Buy(string productId, string gameObjName, string callbackMethodName, string productCost)
    {      
    }

    ///<summary>
    ///恢复购买
    ///</summary>
    public void Restore(string productId, string gameObjName, string callbackMethodName, string productCost)
    {
    }

    private IEnumerator TryGetProductInfo(string productId, string gameObjName, string callbackMethodName, string productCost)
    {
        // When run as a coroutine, it waits two frames and then finishes.
        yield return null;
        yield return null;
    }

    /// <summary>
    /// 调用IOSToast方法
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    public void ShowIOSToast(string title, string message)
    {
    }
}
