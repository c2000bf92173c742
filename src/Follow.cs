/*
 * Keeps this object's x and y on the target's position each frame, keeps its own z, and does
 * nothing while no target is set.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class Follow : SerializedMonoBehaviour
{
    public GameObject followTarget;
    // Update is called once per frame
    void Update()
    {
        if(followTarget == null)
        {
            return;
        }

        transform.position = new Vector3(followTarget.transform.position.x, followTarget.transform.position.y, transform.position.z);
    }
}
