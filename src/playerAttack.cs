/*
 * Behaviour for a spawned bark attack. While its Animator plays the bark state it blocks new
 * attacks through playerController.pCon.attacking, and on contact it damages enemies or breaks
 * destroyMe objects. Start stores the coroutine handle there, and the coroutine clears it once the
 * bark state ends. For every type except long shot, it then removes the attack and its parent,
 * optionally leaving an after-effect.
 */
using System.Collections;
using UnityEngine;

public class playerAttack : MonoBehaviour
{
    public int damageToGive;
    public GameObject damageNumbers;
    public GameObject afterEffect;

    [Header("Particle effects")]
    public GameObject damageEffect;

    private Animator anim;

    // Use this for initialization
    private void Start()
    {
        anim = GetComponentInParent<Animator>();
        // AttackButton refuses to fire while this handle is non-null, so only one bark runs at a
        // time.
        playerController.pCon.attacking = StartCoroutine(OnCompleteAttackAnimation());
    }

    private IEnumerator OnCompleteAttackAnimation()
    {
        // The type is read once at spawn, so switching bark type mid-attack does not change how
        // this object is cleaned up.
        var barkType = playerAttackTypes.pat.attack;
        while (anim.GetCurrentAnimatorStateInfo(0).IsName("bark"))
        {
            yield return null;
        }

        // Cleared before the optional 0.2-second delay, so the next attack can start while the
        // after-effect is still pending.
        playerController.pCon.attacking = null;
        // A long-shot bark's object is not destroyed here.
        if (barkType != BarkType.longShot)
        {
            if (afterEffect != null)
            {
                yield return new WaitForSeconds(0.2f);
                Instantiate(afterEffect, transform.position, Quaternion.Euler(Vector3.zero));
            }

            Destroy(gameObject.transform.parent.gameObject);
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "enemy")
        {
            // Damage is the prefab's base plus the level-based bonus from playerStats, e.g. 5 + 4
            // = 9, and the same total is shown in the floating number.
            var damageToBeGiven = damageToGive + playerStats.pStats.damageBonus;
            if (other.gameObject.GetComponent<enemyHealthManager>() != null)
            {
                other.gameObject.GetComponent<enemyHealthManager>().HurtEnemy(damageToBeGiven);
            }
            else
            {
                other.gameObject.GetComponent<enemyController>().HurtEnemy(damageToBeGiven);
            }

            Instantiate(damageNumbers, other.gameObject.transform.position, Quaternion.Euler(Vector3.zero))
                .GetComponent<floatingNumbers>().damageNumber = damageToBeGiven;
            Instantiate(damageEffect, other.transform.position, Quaternion.Euler(Vector3.zero));
        }

        else if (other.gameObject.tag == "destroyMe")
        {
            Instantiate(gameEventManager.geMan.dustBurst, other.transform.position, Quaternion.Euler(Vector3.zero));
            statTracker.st.DestroyedObjects();
            sfxController.sfxCon.SwitchTrack(5, 0.73f, 0);
            // The int overload excludes the upper bound, giving 3, 4 or 5. A 3 spawns coins with
            // Random.Range(1, 2), which is always 1, while 4 and 5 drop nothing.
            switch (Random.Range(3, 6)) //given that objects are destroyed, do something
            {
                //heal amount
                case 0:
                    Instantiate(gameEventManager.geMan.hpDrop, other.gameObject.transform.position,
                        Quaternion.Euler(Vector3.zero));
                    break;

                //coins
                case 1:
                    int coinCount = Random.Range(1, 3);
                    StartCoroutine(gameEventManager.geMan.CoinSpawn(other.transform.position, coinCount, 0.05f));
                    break;

                case 2:
                case 3:
                    coinCount = Random.Range(1, 2);
                    StartCoroutine(gameEventManager.geMan.CoinSpawn(other.transform.position, coinCount, 0.05f));
                    break;

                default:
                    //Do nothing!
                    break;
            }

            Destroy(other.gameObject);
        }

        else if (other.gameObject.transform.parent != null && other.gameObject.transform.parent.parent != null)
        {
            if (other.gameObject.transform.parent.parent.tag == "destroyMe" ||
                other.gameObject.transform.parent.tag == "destroyMe")
            {
                Instantiate(gameEventManager.geMan.dustBurst, other.transform.position, Quaternion.Euler(Vector3.zero));
                statTracker.st.DestroyedObjects();
                Destroy(other.gameObject.transform.parent.parent.gameObject);
                sfxController.sfxCon.SwitchTrack(2, 0.73f, 0);
            }
        }
    }
}
