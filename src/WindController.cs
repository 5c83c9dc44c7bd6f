/*
 * Holds the scene's wind direction and speed and randomises the direction once at Start. Every
 * frame it shows both on a HUD arrow and a knots label. The object's own z rotation follows the
 * direction.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class WindController : MonoBehaviour
{
    public float direction = 40f; //degrees counter clockwise
    public float magnitude = 10f; //knots
    [SerializeField] float randomDirection;
    [SerializeField] float driftSpeed;
    [SerializeField] float windSpeedVariance;
    [SerializeField] TextMeshProUGUI knotsText;
    [SerializeField] Image arrowImage;
    // Start is called before the first frame update
    void Start()
    {
        // Adds a random offset within plus or minus randomDirection degrees. Example: 40 with
        // randomDirection 10 gives 30 when Random.value is 0 and 50 when it is 1.
        direction += (Random.value * (randomDirection * 2)) - randomDirection;
        transform.rotation = Quaternion.Euler(0,0,direction);
    }

    // Update is called once per frame
    void Update()
    {
        // The arrow is tilted 45 degrees on x and turned to the current direction on z.
        arrowImage.rectTransform.rotation = Quaternion.Euler(45,0,direction);
        knotsText.text = string.Format("{0} kn", magnitude);

    }

    public float GetDirection()
    {
        return direction;
    }
    public float GetMagnitude()
    {
        return magnitude;
    }

    public void SetWindDirection(float rotation) 
    {
        direction = rotation;
        transform.rotation = Quaternion.Euler(0,0,direction);
    }
}
