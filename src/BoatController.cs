using UnityEngine;

/// <summary>
/// Sails the player's boat: the stick turns it and trims its sail, and the level's wind pushes it
/// along its heading.
/// </summary>
public class BoatController : MonoBehaviour
{
    [SerializeField]
    Renderer sailRenderer;
    [SerializeField]
    float turnSpeed = 90f; //degrees per second
    [SerializeField]
    float sailSpeed = 1f; //sail length per second

    const float MAX_HEALTH = 100f;
    public bool isDead = false;
    public bool IsEnemy { get; set; }
    float health = MAX_HEALTH;
    float sailLength = 0f;
    Rigidbody2D rigid;
    WindController wind;
    PlayerHudController hud;

    void Start()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Knots times sail length times how far the heading lies with the wind: all of it running before
    /// the wind, none head to wind. Without a level's wind the boat stands.
    /// </summary>
    void FixedUpdate()
    {
        if (wind == null)
        {
            return;
        }
        float heading = rigid.rotation * Mathf.Deg2Rad;
        float withWind = (1 + Mathf.Cos(heading - wind.GetDirection() * Mathf.Deg2Rad)) / 2;
        rigid.velocity = new Vector2(Mathf.Cos(heading), Mathf.Sin(heading)) * (wind.GetMagnitude() * sailLength * withWind);
    }

    public void SteerBoat(float x)
    {
        rigid.rotation -= x * turnSpeed * Time.fixedDeltaTime;
    }
    public void ModifySail(float y)
    {
        sailLength = Mathf.Clamp01(sailLength + y * sailSpeed * Time.fixedDeltaTime);
    }
    public Vector2 GetVelocity()
    {
        return rigid.velocity;
    }

    /// <summary>
    /// Finds the level's wind and this player's HUD; a missing HUD is left null.
    /// </summary>
    public void GetLevelAssets(int playerIndex)
    {
        wind = FindObjectOfType<WindController>();
        GameObject hudObj = GameObject.FindGameObjectWithTag("PlayerHud");
        hud = hudObj == null ? null : hudObj.GetComponent<PlayerHudMasterController>().GetPlayerHudByIndex(playerIndex);
        Heal(0);
    }

    public void Heal(float amount)
    {
        health = Mathf.Min(health + amount, MAX_HEALTH);
        if (hud != null)
        {
            hud.SetHealth(health / MAX_HEALTH);
        }
    }

    /// <summary>
    /// A null material leaves the sail its own; either way it takes the player's color.
    /// </summary>
    public void SetBoatColor(Color color, Material material)
    {
        if (material != null)
        {
            sailRenderer.material = material;
        }
        sailRenderer.material.color = color;
    }

    public void EnablePlayer()
    {
        gameObject.SetActive(true);
    }
}
