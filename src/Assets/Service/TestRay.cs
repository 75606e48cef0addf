/*
 * Each frame casts a 2-unit 2D ray along the object's right axis on the chosen layers. On a hit,
 * it casts a second ray from the hit point and logs the name of whatever that second ray hits.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestRay : MonoBehaviour
{
    public LayerMask layer;
    public List<GameObject> DetectedList;
    public Vector3 LastPos;
    // Start is called before the first frame update
    void Start()
    {

    }

    void FixedUpdate()
    {

    }
    void Update()
    {
        RaycastHit2D hit1 = Physics2D.Raycast(transform.position, transform.right, 2f, (int)layer);
        Debug.DrawRay(transform.position, transform.right, Color.red);
        if (hit1)
        {
            RaycastHit2D hit2 = Physics2D.Raycast(hit1.point, transform.right, 2f, (int)layer);
            Debug.DrawRay(hit1.point, transform.right, Color.blue);
            if (hit2)
            {
                Debug.Log(hit2.transform.gameObject.name);
            }
        }
    }
}
