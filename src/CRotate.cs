using UnityEngine;

public class CRotate : MonoBehaviour
{
    public float speed;
    public bool useUnscaledTime;
    // Update is called once per frame
    void Update()
    {
        // speed is degrees per second about Z. Unscaled time keeps it spinning while
        // Time.timeScale is 0.
        this.transform.Rotate(Vector3.forward * (useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed);
    }
}
