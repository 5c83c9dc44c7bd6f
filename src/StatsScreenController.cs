using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StatsScreenController : MonoBehaviour
{
    /// <summary>
    /// Never assigned here.
    /// </summary>
    GameObject canvasObj;

    // Start is called before the first frame update
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
