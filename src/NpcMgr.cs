using System;
using UnityEngine;

/// <summary>
/// Rival-controlled creature: heads for the nearest standing obstacle or item box around it, or
/// back toward its own spawn point when none is in reach, so it stays in the arena. Middle and hard
/// rivals also watch the dinosaurs close to them, going for a smaller one and turning away from a
/// bigger one.
/// </summary>
public class NpcMgr : DinosaurControllerBase {
    /// <summary>
    /// The way is chosen again every 5th frame, as the base class spaces its scans.
    /// </summary>
    static int DecideInterval = 4;
    /// <summary>
    /// The reach of the obstacle scan, as InitCheck's.
    /// </summary>
    static float ObstacleCheckRadius = 30f;
    private int decideCounter = 0;
    private RaycastHit[] obstacleHitArr = new RaycastHit[200];
    private RaycastHit[] surroundHitArr = new RaycastHit[8];

    #region 移动

    public override void UpdateFrame() {
        UpdateMoveControl();
        base.UpdateFrame();
    }

    private void UpdateMoveControl() {
        if (!dinosaurMove.isMove) {
            return;
        }

        decideCounter++;
        if (decideCounter > DecideInterval) {
            decideCounter = 0;
            direction = ChooseDirection();
            dinosaurMove.SetMoveDirection(direction);
        }
    }

    /// <summary>
    /// A rival that has strayed beyond the scan's reach of its spawn point turns back to it, so no
    /// chase or flight takes it out of the arena. Within reach a dinosaur close by comes first (away
    /// from a bigger one, toward a smaller one); a rival that has reached an obstacle stands and
    /// smashes it; else it heads for the nearest obstacle, or the spawn point when none is in reach.
    /// </summary>
    private Vector3 ChooseDirection() {
        var pos = selfTransform.position;
        Vector3 dir = MonoSingletonBase<InitialPointMgr>.Instance.GetInitialPos(infoData.initialIndex) - pos;
        if (dir.sqrMagnitude <= ObstacleCheckRadius * ObstacleCheckRadius) {
            Vector3 surroundDir = GetSurroundDirection(pos);
            if (surroundDir != Vector3.zero) {
                dir = surroundDir;
            }
            else if (dinosaurMove.isAttackObj) {
                return Vector3.zero;
            }
            else {
                Transform target = GetClosestObstacle(pos);
                if (target != null) {
                    dir = target.position - pos;
                }
            }
        }

        dir.y = 0;
        return dir.sqrMagnitude < 0.01f ? direction : dir.normalized;
    }

    private Transform GetClosestObstacle(Vector3 pos) {
        Transform closest = null;
        float closeDistance = Mathf.Infinity;
        int rayHitCount = Physics.SphereCastNonAlloc(pos, ObstacleCheckRadius, dinosaurMove.transform.forward, obstacleHitArr, 0.1f, 1);
        for (int i = 0; i < rayHitCount; i++) {
            var hitTransform = obstacleHitArr[i].transform;
            if (hitTransform.CompareTag("Obstacle")) {
                float dis = (hitTransform.position - pos).sqrMagnitude;
                if (dis < closeDistance) {
                    closeDistance = dis;
                    closest = hitTransform;
                }
            }
        }

        return closest;
    }

    /// <summary>
    /// Easy rivals do not watch. Bigger and smaller are as AttackHit settles a meeting: by body
    /// size, and equal sizes by score.
    /// </summary>
    private Vector3 GetSurroundDirection(Vector3 pos) {
        float checkRadius;
        switch (infoData.difficultyType) {
            case NPCDifficultyType.Middle:
                checkRadius = BuildSetting.Instance.surroundCheckRadius_middle;
                break;
            case NPCDifficultyType.Difficulty:
                checkRadius = BuildSetting.Instance.surroundCheckRadius_diffculty;
                break;
            default:
                return Vector3.zero;
        }

        checkRadius *= dinosaurMove.bodyScale;
        int rayHitCount = Physics.SphereCastNonAlloc(pos, checkRadius, dinosaurMove.transform.forward, surroundHitArr, 0.1f, 1 << 12);
        Vector3 away = Vector3.zero, toward = Vector3.zero;
        float selfBodySize = dinosaurMove.GetBodySize();
        for (int i = 0; i < rayHitCount; i++) {
            DinosaurControllerBase other = surroundHitArr[i].transform.GetComponent<DinosaurControllerBase>();
            if (other == null || other == this) {
                continue;
            }

            Vector3 dir = other.selfTransform.position - pos;
            float otherBodySize = other.dinosaurMove.GetBodySize();
            bool isBigger = Math.Abs(selfBodySize - otherBodySize) < 0.001f ? other.ScoreCount >= ScoreCount : otherBodySize > selfBodySize;
            if (isBigger) {
                away -= dir;
            }
            else if (toward == Vector3.zero || dir.sqrMagnitude < toward.sqrMagnitude) {
                toward = dir;
            }
        }

        return away != Vector3.zero ? away : toward;
    }

    #endregion
}
