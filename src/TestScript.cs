/*
 * Test helper that spins its rigidbody once at start using the given torque. Each frame it prints
 * its world position and a footprint rectangle in the x-z plane.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
    public Text TransformPos;
    public Text RectPos;

    private Rect bottomRect;
    private Rigidbody rb;
    public Vector3 angularVelocity = Vector3.zero;

    void Awake()
    {
        // Awake runs before Start, so rb is already set when the torque is applied.
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        rb.isKinematic = false;
        rb.AddTorque(angularVelocity);
    }

    void Update ()
    {
        // The rectangle's size comes from local scale x and z and its center from world x and z,
        // so the printed y values are really world z. For example, scale 2 at x 5 gives xMin 4 and
        // xMax 6.
        bottomRect = new Rect(0, 0, transform.localScale.x, transform.localScale.z);
        bottomRect.center = new Vector2(transform.position.x, transform.position.z);

        TransformPos.text = "Transform Pos:\n" + "x: " + transform.position.x + " y: " + transform.position.y + " z: " + transform.position.z;
        RectPos.text = "Rect Pos:\n" + "x: " + bottomRect.center.x + " y: " + bottomRect.center.y + "\n" +
            "xMin: " + bottomRect.xMin + " xMax: " + bottomRect.xMax + "\n" +
            "yMin: " + bottomRect.yMin + " yMax: " + bottomRect.yMax;
	}
}
