/*
 * Rotating obstacle that turns around its y axis and reverses direction each time a child trigger
 * fires. On the first frame it has a parent, it reads the grandparent's name as ground_ followed
 * by a number. It sets maxRotationY to that number minus occupiedAngleDegree, and a result of
 * exactly 0 stops the rotation. Disabling clears the cached name, so a reused thorn parses its new
 * ground again.
 */
using PathologicalGames;
using UnityEngine;
using EvriDor.Modules;

public class Thorn : ItemObject
{
    private Quaternion startRotation;
    private float endRotationYLeft;
    private float endRotationYRight;

    private float maxRotationY;

    private bool enableRotate;
    private bool inverseRotation;
    private bool hasParentName;

    private string groundParentName;

    public float occupiedAngleDegree = 30;
    public float angularSpeed = 5f;
    public float stopTime = 1;

    void OnEnable()
    {
    }

    void Update()
    {
        if (!hasParentName && transform.parent != null)
        {
            // Assumes the parent has a parent of its own.
            groundParentName = transform.parent.parent.name;
            SetRotationParams();
            hasParentName = true;
        }

        if (enableRotate)
        {
            if (!inverseRotation)
            {
                transform.Rotate(new Vector3(0, 1, 0) * angularSpeed * Time.deltaTime);
            }
            else
            {
                transform.Rotate(new Vector3(0, -1, 0) * angularSpeed * Time.deltaTime);
            }
        }
    }

    private void SetRotationParams()
    {
        enableRotate = true;
        inverseRotation = false;
        maxRotationY = 0;

        float num;
        // With the default 30, ground_90 gives 60 and ground_30 gives 0, which leaves the thorn
        // still. An unparsable name logs an error and keeps 0, so it also stays still.
        if (float.TryParse(groundParentName.Replace("ground_", string.Empty), out num))
        {
            maxRotationY = num - occupiedAngleDegree;
        }
        else
        {
            Debug.LogError("Transform name " + groundParentName + " format isn't correct");
        }

        if (maxRotationY == 0)
        {
            enableRotate = false;
        }
    }

    private void InverseRotation()
    {
        inverseRotation = !inverseRotation;

    }

    void OnDisable()
    {
        hasParentName = false;
        groundParentName = null;
    }

    public override void OnChildTriggerEnter()
    {
        InverseRotation();
    }
}
