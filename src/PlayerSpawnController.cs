/*
 * When the scene starts, places each player at the spawn point with the same index through
 * GameManager.
 */
using UnityEngine;

public class PlayerSpawnController : MonoBehaviour
{
    [SerializeField]
    Transform[] transforms;
    // Start is called before the first frame update
    void Start()
    {
        if(transforms == null || transforms.Length == 0)
        {
            Debug.LogError("No Player Spawn Positions Set");
        }
        for(int i = 0; i < transforms.Length; i++)
        {
            GameManager.instance.SetPlayerPosition(i, transforms[i]);
        }
    }
        
}
