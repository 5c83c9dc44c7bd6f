using UnityEngine;

public class RotationBindingScript : MonoBehaviour
{

    [SerializeField] Transform target;
    [SerializeField] float deltaX;
    [SerializeField] float deltaY;
    [SerializeField] float deltaZ;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The target's Euler angles are added to the offsets in degrees.
        gameObject.transform.rotation = Quaternion.Euler(target.transform.rotation.eulerAngles.x + deltaX,target.transform.rotation.eulerAngles.y + deltaY, target.transform.rotation.eulerAngles.z + deltaZ);
    }
}
