/*
 * Moves the main camera between preset views and, while following, eases it each frame toward the
 * player. SetCamera copies one of five CameraParam presets into curCameraParam and can snap the
 * camera there at once. Update then chases target.position plus the preset offset at the preset
 * angle, or for the game-end view keeps turning toward the player. Init has to run before
 * SetCamera, because it sets target, selfTransform and selfCamera, which SetCamera uses.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake wins.
    /// </summary>
    public static CameraFollow Instance;

    Transform target;

    [HideInInspector]
    public Transform selfTransform;

    public CameraParam gamePlayParam;
    public CameraParam mainPanelParam;
    public CameraParam effectParam;
    public CameraParam selectParam;
    public CameraParam gameEndEffectParam;
    public CameraParam curCameraParam;

    public bool isFollow = false;
    public Camera selfCamera;

    CameraType curCameraType;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Re-reads target from CharacterMgr; Init does the same before applying the main panel view.
    /// </summary>
    public void SetTarger()
    {
        target = CharacterMgr.Instance.selfTransform;
    }

    public void Init()
    {
        target = CharacterMgr.Instance.selfTransform;
        selfTransform = transform;
        selfCamera = selfTransform.GetComponent<Camera>();
        SetCamera(CameraType.MainPanel);
    }

    public void StartFollow()
    {
        isFollow = true;
    }

    public void StopFollow()
    {
        isFollow = false;
    }

    /// <summary>
    /// Position eases by a fraction t = smoothDeltaTime * followSpeed each frame; at 60 fps and
    /// followSpeed 5, t is about 0.083, so the camera closes part of the gap every frame rather
    /// than jumping.
    /// </summary>
    void UpdateCamera()
    {
        Vector3 dest = target.position+ curCameraParam.distance;
        Vector3 pos = Vector3.Slerp(selfTransform.position, dest, Time.smoothDeltaTime * curCameraParam.followSpeed);
        selfTransform.position = pos;
        // SlerpUnclamped overshoots when smoothDeltaTime * angleFolowSpeed exceeds 1, so that
        // product needs to stay at or below 1.
        selfTransform.localRotation = Quaternion.SlerpUnclamped(selfTransform.localRotation,Quaternion.Euler(curCameraParam.angle),Time.smoothDeltaTime* curCameraParam.angleFolowSpeed);
    }

    void UpdateGameEndEffectCamera()
    {
        Vector3 dest = target.position + curCameraParam.distance;
        Vector3 pos = Vector3.Slerp(selfTransform.position, dest, Time.smoothDeltaTime * curCameraParam.followSpeed);
        selfTransform.position = pos;
        // Rotation turns toward the player rather than to a fixed preset angle.
        var dir = (target.position - selfTransform.position);
        selfTransform.rotation = Quaternion.SlerpUnclamped(selfTransform.localRotation, Quaternion.LookRotation(dir), Time.smoothDeltaTime * curCameraParam.angleFolowSpeed);
    }

    void UpdateSelectCamera()
    {
        Vector3 dest = curCameraParam.distance;
        Vector3 pos = Vector3.Slerp(selfTransform.position, dest, Time.smoothDeltaTime * curCameraParam.followSpeed);
        selfTransform.position = pos;
        selfTransform.localRotation = Quaternion.SlerpUnclamped(selfTransform.localRotation, Quaternion.Euler(curCameraParam.angle), Time.smoothDeltaTime * curCameraParam.angleFolowSpeed);
    }

    void Update()
    {
        // MainPanel and Effect views have no per-frame update, so while following they stay where
        // SetCamera left them.
        if(isFollow)
        {
            if (curCameraType == CameraType.GamePlay)
            {
                UpdateCamera();
            }
            else if (curCameraType == CameraType.GameEndEffect)
            {
                UpdateGameEndEffectCamera();
            }
            else if (curCameraType == CameraType.Select)
            {
                UpdateCamera();
            }
        }
    }

    public void SetCamera(CameraType cameraType,bool isApply = true)
    {
        curCameraType = cameraType;

        // A type not listed below keeps this fresh default with all fields zero.
        CameraParam p = new CameraParam();
        switch(cameraType)
        {
            case CameraType.GamePlay:
                p = gamePlayParam;
                break;
            case CameraType.Effect:
                p = effectParam;
                break;
            case CameraType.MainPanel:
                p = mainPanelParam;
                break;
            case CameraType.Select:
                p = selectParam;
                break;
            case CameraType.GameEndEffect:
                p = gameEndEffectParam;
                break;
        }

        // Fields are copied rather than the reference taken, so SetGameCameraDistance changes only
        // curCameraParam and the preset stays intact.
        curCameraParam.distance = p.distance;
        curCameraParam.angle = p.angle;
        curCameraParam.fieldOfView = p.fieldOfView;
        curCameraParam.followSpeed = p.followSpeed;
        curCameraParam.angleFolowSpeed = p.angleFolowSpeed;

        selfCamera.fieldOfView = curCameraParam.fieldOfView;

        // With isApply false the camera keeps its pose and, if following, eases into the new view.
        if (isApply)
        {
            Vector3 dest = target.position + curCameraParam.distance;
            selfTransform.position = dest;
            selfTransform.localRotation = Quaternion.Euler(curCameraParam.angle);
        }
    }

    public void SetGameCameraDistance(Vector3 distance)
    {
        if(curCameraType != CameraType.GamePlay)
        {
            return;
        }
        curCameraParam.distance = distance;
    }

    public void Test(int i)
    {
    }
}

[System.Serializable]
public class CameraParam
{
    public Vector3 distance;
    public Vector3 angle;
    public int fieldOfView;
    public float followSpeed;
    public float angleFolowSpeed;
}
