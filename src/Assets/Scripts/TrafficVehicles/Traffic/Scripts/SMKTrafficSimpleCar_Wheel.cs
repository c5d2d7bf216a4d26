using UnityEngine;

// The project's traffic car wheel: turns its visual wheel with the car's speed.
public class SMKTrafficSimpleCar_Wheel : MonoBehaviour
{
    public Transform VisualWheelTransform;
    public float radius = 0.35f;

    private TSTrafficAI ai;

    public void Initialize()
    {
        ai = GetComponentInParent<TSTrafficAI>();
    }

    private void Update()
    {
        if (ai == null || VisualWheelTransform == null || radius <= 0f)
            return;
        float degrees = ai.CarSpeed * Time.deltaTime / radius * Mathf.Rad2Deg;
        VisualWheelTransform.Rotate(degrees, 0f, 0f, Space.Self);
    }
}
