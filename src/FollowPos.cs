/*
 * Each frame, moves this object to the target's x and z at a fixed height chosen by Game.route;
 * any route other than 1, 2 or 3 leaves it unmoved.
 */
using UnityEngine;

public class FollowPos : MonoBehaviour
{
    public GameObject target;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        if (Game.route == 1)
        {
            //height 85
            transform.position = new Vector3(target.transform.position.x, 85, target.transform.position.z);
        }
        else if (Game.route == 2)
        {
            // Routes 2 and 3 share the same height of 40, so both branches place the object
            // identically.
            transform.position = new Vector3(target.transform.position.x, 40, target.transform.position.z);

        }
        else if (Game.route == 3)
        {
            transform.position = new Vector3(target.transform.position.x, 40, target.transform.position.z);
        }



    }
}
