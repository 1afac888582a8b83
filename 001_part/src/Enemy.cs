/*
 * Simple AI for a non-player Character. It wanders to random x targets near its spawn point and
 * shoots at the player when close. Movement alternates between waiting thinkTime seconds at a
 * destination and walking toward a new target. Shooting is gated by a cooldown, and each shot also
 * resets the wander timer. Awake requires a GameObject named PlayerCharacter that has a Character
 * component.
 */
using UnityEngine;



public class Enemy : MonoBehaviour
{
    private Character playerCharacter;
    private Character character;

    
    private void Awake() {
        character = gameObject.GetComponent(typeof(Character)) as Character;

		GameObject player = GameObject.Find("PlayerCharacter");
		playerCharacter = player.GetComponent(typeof(Character)) as Character;

        targetX = startX = transform.position.x;
    }


    private void Update() {

        if (!character.dead) {

            float dt = Time.deltaTime;

            if (atDestination) {
                counter += dt;

                if (counter > thinkTime) {
                    counter -= thinkTime;

                    // The target lies between startX - 10 and startX + 30, so wandering leans to
                    // the right of the spawn point.
                    targetX = startX + Random.value * 40.0f - 10.0f;
                    atDestination = false;
                }
            } else {

                // Being within 2 units of the target counts as arrived. Until then it walks at
                // speed 12 toward the target.
                if (Mathf.Abs(targetX - transform.position.x) > 2.0f) {
                    character.Walk(new Vector3(Mathf.Sign(targetX - transform.position.x) * 12.0f, 0, 0));
                } else {
                    character.Stop();
                    atDestination = true;
                }
            }


            if (shootCooldown > 0.0f) {
                shootCooldown -= dt;

            } else {

                if (!playerCharacter.dead) {

                    // Fires only when the player is within 50 units horizontally and 5 units
                    // vertically, which means roughly on the same level.
                    if (Mathf.Abs(playerCharacter.transform.position.x - transform.position.x) < 50.0f) {
                        
                        if (Mathf.Abs(playerCharacter.transform.position.y - transform.position.y) < 5.0f) {

                            CoolDown();
                            character.Attack(playerCharacter.transform.position);
                        }
                    }
                }
            }
        }
    }


    public void CoolDown() {
        shootCooldown = 1.0f;
        // A counter of -1 makes the next wander wait thinkTime + 1 = 2 seconds. Setting
        // atDestination leaves the walk-toward-target branch.
        counter = -1.0f;
        atDestination = true;
    }


    private float counter = 0.0f;
    private float thinkTime = 1.0f;

    private float targetX = 0;
    private float startX = 0;
    private bool atDestination = true;

    /// <summary>
    /// Gives a 2-second delay before the first possible shot.
    /// </summary>
    private float shootCooldown = 2.0f;
}
