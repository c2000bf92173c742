/*
 * Moves this object vertically to ParalaxStep times the player's height plus Offset, so step 0.95
 * and player y 100 give 95 before the offset.
 */
using System.Collections.Generic;
using UnityEngine;

[DefaultExecutionOrder(10000)]
public class PralaxScript : MonoBehaviour
{
    public Transform playerRoot;
    public List<GameObject> backgroundClouds;
    public Vector3 Offset;
    public float ParalaxStep = 0.95f;
    
    private void Start()
    {
    }

    void LateUpdate()
    {
        transform.position = new Vector3(0f, playerRoot.position.y * ParalaxStep, 0f) + Offset;
    }
}
