/*
 * Drives the player's dinosaur on top of the shared controller base. Init publishes it as the
 * static Instance, marks it as not an NPC, reads its score scale from player data and fetches the
 * effect pool, so Init must run before StartMove. StartMove and StopMove wrap the base versions,
 * attaching a pooled colored circle under the character and returning it, plus any coin-range
 * effect, to the same pool. Each frame, UpdateFrame copies the latest non-zero direction input
 * before the base runs its checks and movement.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class CharacterMgr : DinosaurControllerBase {
    /// <summary>
    /// Holds the spawned coin-range effect while it is shown and null otherwise, which is what
    /// HideDoubleRangeCoinEff checks before despawning.
    /// </summary>
    private Transform coinParticleEffectTransform;

    /// <summary>
    /// Set in both Awake and Init. Coin and the controller base read it for view tests and NPC
    /// level caps.
    /// </summary>
    public static CharacterMgr Instance;

    private Transform circleTransform;

    /// <summary>
    /// Looked up by name only once in Init, so spawn and despawn calls made before Init would find
    /// it null.
    /// </summary>
    private SpawnPool pool;

    private void Awake() {
        Instance = this;
        // Cached here so it is ready before Init, which sets it again in the base.
        selfTransform = transform;
    }

    public override void Init(int dinasourId) {
        Instance = this;
        base.Init(dinasourId);
        isNpc = false;
        ScoreScale = SingletonBase<PlayerData>.Instance.playerData.playerInfo.scoreScale;

        if (TopInfoPanel.Instance != null) {
            TopInfoPanel.Instance.BindAction();
        }

        if (pool == null) {
            pool = PoolManager.Pools["GamePSPool"];
        }
    }

    private void OnDestroy() {
        if (TopInfoPanel.Instance != null) {
            TopInfoPanel.Instance.UnbindAction();
        }
    }

    #region 设置Player

    public void SetCharacterActive(bool isActive) {
        dinosaurMove.gameObject.SetActive(isActive);
    }

    #endregion

    #region 移动

    public override void StartMove() {
        base.StartMove();
        StartCoroutine(IECheckStartMoveDirection());
        BindCircle();
    }

    /// <summary>
    /// After a 3 second wait, if the mover still has no direction because no input came, it starts
    /// heading along world forward so the character does not stay still.
    /// </summary>
    private IEnumerator IECheckStartMoveDirection() {
        yield return new WaitForSeconds(3);
        if (dinosaurMove.moveDirection == Vector3.zero) {
            direction = Vector3.forward;
            dinosaurMove.SetMoveDirection(Vector3.forward);
        }
    }

    public override void StopMove() {
        base.StopMove();
        HideDoubleRangeCoinEff();
        UnBindCircle();
    }

    public void CheckDoubleRangeCoinEff() {
        if (GameMgr.Instance.isDoubleRangeCoinRadius) {
            coinParticleEffectTransform = pool.Spawn("Buff_XiShou");
            coinParticleEffectTransform.SetParent(transform);
            coinParticleEffectTransform.localPosition = Vector3.zero;
            coinParticleEffectTransform.localScale = Vector3.one;
            coinParticleEffectTransform.gameObject.SetActive(true);
        }
    }

    public void HideDoubleRangeCoinEff() {
        if (coinParticleEffectTransform != null) {
            coinParticleEffectTransform.SetParent(pool.transform);
            pool.Despawn(coinParticleEffectTransform);
            coinParticleEffectTransform = null;
        }
    }

    private void BindCircle() {
        circleTransform = pool.Spawn("Circle");
        circleTransform.SetParent(selfTransform);
        circleTransform.localPosition = Vector3.zero;
        circleTransform.localScale = Vector3.one;
        circleTransform.localRotation = Quaternion.identity;
        circleTransform.gameObject.SetActive(true);
        Color color;
        // The circle takes the HTML color string at infoData.colorId, so infoData must be set
        // before StartMove.
        ColorUtility.TryParseHtmlString(UIMgr.npcColors[infoData.colorId], out color);
        circleTransform.GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", color);
    }

    private void UnBindCircle() {
        if (circleTransform != null) {
            circleTransform.SetParent(pool.transform);
            pool.Despawn(circleTransform);
        }
    }

    public override void UpdateFrame() {
        // Direction is updated first so the base movement step in this same frame uses this
        // frame's input.
        UpdateMoveControl();
        base.UpdateFrame();
    }

    private void UpdateMoveControl() {
        if (dinosaurMove.isMove) {
            Vector3 dir = DirectionInput.Instance.direction;
            // A zero input keeps the last direction, so releasing the control does not stop the
            // character.
            if (dir != Vector3.zero) {
                direction = dir;
            }

            dinosaurMove.SetMoveDirection(direction);
        }
    }

    #endregion

    #region 恐龙类型相关

    protected override void DinasourLevelChange(int level) {
        base.DinasourLevelChange(level);
        GameMgr.Instance.SetEnvByDinasourLevel(level);
    }

    #endregion

    public bool IsInViewRange(Transform objTransform) {
        var checkPointPos = objTransform.position;
        var checkPos = CameraFollow.Instance.selfCamera.WorldToViewportPoint(checkPointPos);
        // Viewport coordinates run from 0 to 1 across the view. The bounds are exclusive, so a
        // point exactly on an edge counts as outside.
        if ((0 < checkPos.x && checkPos.x < 1) && (0 < checkPos.y && checkPos.y < 1)) {
            return true;
        }

        return false;
    }
}
