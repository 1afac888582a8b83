/*
 * An AI that drives the Character on the same object and needs a "PlayerCharacter" object present
 * at Awake. While idle it waits thinkTime, then picks targetX around startX within movementRadius,
 * scaled by Math.RandomNegativePositive(), and walks at speed 12. It stops within 2 units, after
 * giveUpTime, or within 10 after half that time. When shootCooldown runs out and the living player
 * is within 50 horizontally and 5 vertically, it calls Attack, which also sends CoolDown back
 * here. Investigate redirects it toward a nearby position.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{

	
	private float counter;
	private float thinkTime = 1;
	private bool atDestination = true;
	
	private float shootCooldown = 2;
	
	public float movementRadius = 30;
	
	private float targetX;
	private float startX;
	
	private Character playerCharacter;
	private Character character;
	
	private float giveUpCounter = 0;
	private float giveUpTime = 8;
	public bool resetPosition;
	
	
	void Awake ()
	{
		character = gameObject.GetComponent(typeof(Character)) as Character;
		
		GameObject player = GameObject.Find("PlayerCharacter");
		playerCharacter = player.GetComponent(typeof(Character)) as Character;
		
		startX = targetX = transform.position.x;
	}
	
	void Update ()
	{
		if (!character.dead)
		{
			float dt = Time.deltaTime;
			
			// walk
			if (atDestination)
			{
				counter += dt;
				
				if (counter > thinkTime)
				{
					counter -= thinkTime;
					
					targetX = startX + Random.value * movementRadius * Math.RandomNegativePositive();
					atDestination = false;
					giveUpCounter = 0;
				}
			}
			else
			{
				giveUpCounter += dt;
				
				float distance = Mathf.Abs(targetX - transform.position.x);
				if (distance > 2)
				{
					character.Walk(new Vector3(Mathf.Sign(targetX - transform.position.x)*12,0,0));
					
					if (giveUpCounter > giveUpTime)
					{
						character.Stop();
						atDestination = true;
					}
					else if (distance < 10 && giveUpCounter > giveUpTime * 0.5f)
					{
						character.Stop();
						atDestination = true;
					}
				}
				else
				{
					character.Stop();
					atDestination = true;
				}
			}
			
			// counter ticks down when he is ready to shoot
			if (shootCooldown > 0)
			{
				shootCooldown -= dt;
			}
			else if (!playerCharacter.dead)
			{
				// look for player
				
				// shoot if he is near by
				if (Mathf.Abs(playerCharacter.transform.position.x - transform.position.x) < 50 &&
					Mathf.Abs(playerCharacter.transform.position.y - transform.position.y) < 5)
				{
					
					// Resets the cooldown before Attack, so the shot and the message from
					// Character both land on CoolDown.
					CoolDown();
					character.Attack(playerCharacter.transform.position);
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Reacts only to points within 45 horizontally and 10 vertically, replacing the current target
	/// and restarting both timers.
	/// </summary>
	public void Investigate(Vector3 position)
	{
		if (Mathf.Abs(transform.position.x - position.x) < 45)
		{
			if (Mathf.Abs(transform.position.y - position.y) < 10)
			{
				counter = 0;
				giveUpCounter = 0;
				targetX = position.x;
				atDestination = false;
			}
		}
	}
	
	public void ResetPosition()
	{
		if (resetPosition)
		{
			startX = transform.position.x;
		}
	}
	
	public void CoolDown()
	{
		shootCooldown = 1;
		// A counter of -1 adds one second before the next wander target.
		counter = -1; // slow response to seeing the player
		atDestination = true;
	}
}
