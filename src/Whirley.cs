/*
 * Moves this object upward while bouncing it between x = -160 and x = 160, swapping the left or
 * right animator at each turn, and destroys it above y = 400, setting the shared _isOut flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Whirley : MonoBehaviour
{
	public static Vector2 speed;
	public static Vector2 direction;
	public RuntimeAnimatorController _left;
	public RuntimeAnimatorController _right; 
	private Vector2 movement;
	private Animator anim;
    public static bool _isOut = true;

    void Start()
    {
		anim = GetComponent<Animator>();
		speed = new Vector2(200, 250);
		direction = new Vector2(1, 1);
		anim.runtimeAnimatorController = _right;
    }
    
    void Update()
    {
		if (transform.position.x < -160f)
		{
			direction = new Vector2(1, 0.5f);
			anim.runtimeAnimatorController = _right;
		}

		if (transform.position.x > 160f)
		{
			direction = new Vector2(-1, 0.5f);
			anim.runtimeAnimatorController = _left;
		}

		// Velocity is computed here each frame and applied in FixedUpdate; after the first turn
		// the vertical rate drops from 250 to 125.
		movement = new Vector2(speed.x*direction.x, speed.y*direction.y);

        if(transform.position.y > 400f)
		{
			UnityEngine.Object.Destroy(gameObject);
            _isOut = true;
		}
       
    }
    void FixedUpdate()
    {
		GetComponent<Rigidbody2D>().velocity = movement;  
    }
}
