/*
 * Spike trap that cycles up and down only while the player is in range. Its damage scales with the
 * current stage, and it hurts the player or an enemy for as long as either stays inside its
 * trigger and the animator is not idle.
 */
using UnityEngine;

public class trapDamage : MonoBehaviour
{
   
     //==DAMAGE HAZARD 
    Animator anim;
    float timer;
    bool spikesUp = false;
    AudioSource sfx;

    //hazard damage properties
	int damageAmount;

    // Start is called before the first frame update
    void Start()
    {
       
		damageAmount = 8;
        anim = GetComponent<Animator>();
        timer = 3;
        if (GetComponent<AudioSource>() != null) {
            sfx = GetComponent<AudioSource>();
        }
        // Damage is 8 × (stage + 1)^1.9, floored. Stage 0 gives 8. Stage 1 gives 8 × 3.732 =
        // 29.86, so 29. Stage 2 gives 8 × 8.06 = 64.5, so 64.
        damageAmount = (int)Mathf.Floor(damageAmount * Mathf.Pow((levelManager.levelMan.currentStage + 1), 1.9f));
        
    }

    // Update is called once per frame
    void Update()
    {
     // The timer only counts while the player is in range, so out of range the trap holds its
     // current state. Spikes stay down for 3 seconds and up for 1.3 seconds.
     if (gameEventManager.geMan.PlayerInRange(gameObject.transform.position) == true){
         timer -= Time.deltaTime;
         if (timer <= 0) {
             if (spikesUp == true) {
                 anim.Play("spikesDown");
                 timer = 3;
                 spikesUp = false;
                 if (sfx != null) {
                     sfx.Play();
                 }
             }
             else {
                 anim.Play("spikesUp");
                 timer = 1.3f;
                 spikesUp = true;
                 if (sfx != null) {
                     sfx.Play();
                 }
             }
         }
     }
    }

    /// <summary>
    /// Runs on every physics step that a collider stays inside, so damage and knockback repeat
    /// until the animator's base layer is back in spikeIdle. Knockback gets the offset from the
    /// player to the trap.
    /// </summary>
    void OnTriggerStay2D (Collider2D other){
        if(other.tag == "Player") {
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("spikeIdle") != true) {
                playerHealthController.hp.PlayerDamaged(damageAmount);
                playerController.pCon.playerKnockedBack(this.transform.position.x - other.transform.position.x, this.transform.position.y - other.transform.position.y);
            }
            
        }
        // Only enemies that carry an enemyController take damage.
        if(other.tag == "enemy"){
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("spikeIdle") != true && other.GetComponent<enemyController>() != null){
                other.GetComponent<enemyController>().HurtEnemy(damageAmount);
            }
        }
    }
}
