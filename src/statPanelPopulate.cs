using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Popup that shows how much each stat rose after an upgrade, then slides out and removes itself.
/// </summary>
public class statPanelPopulate : MonoBehaviour
{
    //stores number of upgrades to display
    public TextMeshProUGUI hp;
    public TextMeshProUGUI hunger;
    public TextMeshProUGUI damage;
    Animator anim;

    //function to get called upon player upgrades to show off changes to stats
    public void UpdateStatInfo(int oldHp, int oldHunger, int oldDamage)
    {
            anim = GetComponent<Animator>();
            //calculate the difference between old playerstats and new playerstats and store those values
            int hpAmount = playerHealthController.hp.playerMaxHealth - oldHp;
            hp.text = "+" + hpAmount;
            int hungerAmount = playerInfo.pi.player.maxHunger - oldHunger;
            hunger.text = "+" + hungerAmount;
            int damageAmount = playerStats.pStats.damageBonus - oldDamage;
            damage.text = "+" + damageAmount;
            
            //begin animation timer
            StartCoroutine(PanelAnimate());
    }
    //allow animation to play and destroy objects afterwards
           IEnumerator PanelAnimate()
    {
        yield return new WaitForSeconds(3f);


            anim.Play("slideInStats");
            
        

        yield return new WaitForSeconds(4f);
            anim.Play("slideOutStats");
        

        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }
}
