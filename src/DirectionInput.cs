/*
 * Turns pointer input on this UI element into a flat world direction in x and z for the player's
 * dinosaur. Pointer down clears the direction and dragging sets it from the drag vector. A release
 * with no drag aims from the dinosaur's screen position toward the release point. Other code reads
 * the public direction field.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DirectionInput : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    private const float MIN_MOVE_DISTANCE = 30; // 最小触发距离
    public static DirectionInput Instance;
    public bool enableTouch = true;
    public Vector3 direction = Vector3.zero;
    Camera mainCamera;
    public bool isTouching = false;
    Vector2 touchBeginPos;
    Vector2 touchEndPos;
    
    void Awake()
    {
        Instance = this;
        Init();
    }

    public void Init()
    {
        mainCamera = CameraFollow.Instance.GetComponent<Camera>();
        // Multi-touch is off so that a single finger drives the direction.
        Input.multiTouchEnabled = false;
    }


    bool IsCanTouch()
    {
        return enableTouch;
    }
    void Update()
    {

        if (enableTouch == false)
        {
            return;
        }
    }

    void KeyBoardInput()
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
        isTouching = true;
        touchBeginPos = data.position;
        direction = Vector3.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isTouching)
            return;
        touchEndPos = eventData.position;
        // Screen x maps to world x and screen y to world z, so dragging up the screen points along
        // world +z.
        var touchdirection = (touchEndPos - touchBeginPos).normalized;
        direction.x = touchdirection.x;
        direction.y = 0;
        direction.z = touchdirection.y;
    }

    public void OnPointerUp(PointerEventData data)
    {
        isTouching = false;
        // A zero direction means no drag happened since pointer down, so this counts as a tap.
        if (direction == Vector3.zero)
        {
            var screenMousePos = data.position;
            var screenPos = mainCamera.WorldToScreenPoint(CharacterMgr.Instance.transform.position);
            var screenDinosourPos = new Vector2(screenPos.x, screenPos.y);
            var touchdirection = (screenMousePos - screenDinosourPos).normalized;
            direction.x = touchdirection.x;
            direction.y = 0;
            direction.z = touchdirection.y;
        }
    }

}
