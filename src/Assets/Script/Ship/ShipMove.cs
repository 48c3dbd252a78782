/*
 * Moves a ship from keyboard axes each frame while config.playerControl is true. A negative
 * horizontal input flips the x scale negative, and a positive one flips it positive. Zero input
 * keeps the current facing. The Rigidbody2D velocity is then overwritten from the raw axes.
 */
using UnityEngine;

/// <summary>
/// 船行动控制
/// </summary>
public class ShipMove:MonoBehaviour
{
    public float movespeed;
    public bool control = true;
    public Rigidbody2D rig2d;
    public Settings_Config config;
    private void Awake()
    {
        rig2d = gameObject.GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        if (config.playerControl)
        {
            //控制方向
            if (Input.GetAxisRaw("Horizontal") < 0)
            {
                var scale = transform.localScale;
                // Only the sign of x scale changes, and its magnitude is kept.
                transform.localScale = new Vector3(-1 * Mathf.Abs(scale.x), scale.y, scale.z);
            }
            else if (Input.GetAxisRaw("Horizontal") > 0)
            {
                var scale = transform.localScale;
                transform.localScale = new Vector3(1 * Mathf.Abs(scale.x), scale.y, scale.z);

            }
            var horspd = new Vector2(movespeed * Input.GetAxisRaw("Horizontal"), 0);
            var verspd = new Vector2(0, movespeed * Input.GetAxisRaw("Vertical"));
            // Setting velocity directly replaces any physics-driven motion each frame. Diagonal
            // input is not normalised, so a movespeed of 5 on both axes gives about 7.07.
            rig2d.velocity = horspd + verspd;
        }
    }
}
