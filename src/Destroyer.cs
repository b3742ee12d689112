using UnityEngine;

//attach to object with a collider that's being used as a trigger
//anything entering the trigger has its topmost parent destroyed
public class Destroyer : MonoBehaviour
{


    //if an object hits the trigger, then destroy its root
    void OnTriggerEnter(Collider other)
    {

        Transform root = other.transform;
        // Climbs to the topmost parent so a child collider removes its whole object.
        while (root.parent != null) { root = root.parent; }
        Destroy(root.gameObject);

    }


}
