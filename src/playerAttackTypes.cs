/*
 * Holds the selected bark type as a singleton, keeps the per-type icons in step with it, and
 * spawns the matching attack prefab facing the player's direction. playerAttacks and attackSprite
 * are both indexed by the BarkType value cast to int, so their order must follow the enum. Fire
 * and long shot stay locked until game events 3 and 4 are set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class playerAttackTypes : MonoBehaviour
{
    public static playerAttackTypes pat;
    public GameObject[] playerAttacks;
    public Image[] attackSprite;

    public BarkType attack;

    // Use this for initialization
    private void Start()
    {
        pat = this;

        // A locked type's icon is made fully transparent rather than removed.
        if (!gameEventManager.geMan.EventChecker(3))
        {
            attackSprite[(int) BarkType.fire].color = new Color32(255, 255, 255, 0);
        }

        if (!gameEventManager.geMan.EventChecker(4))
        {
            attackSprite[(int) BarkType.longShot].color = new Color32(255, 255, 255, 0);
        }
    }

    public void PlayerAttackSelector(BarkType barkType)
    {
        // A locked type is not selected; the icon of the previous type is dimmed.
        sfxController.sfxCon.SwitchTrack(2, 0.73f, 0);
        if (!gameEventManager.geMan.EventChecker(3) && barkType == BarkType.fire)
        {
            return;
        }

        if (!gameEventManager.geMan.EventChecker(4) && barkType == BarkType.longShot)
        {
            return;
        }

        attackSprite[(int) attack].color = new Color32(111, 111, 111, 255);
        attack = barkType;
        attackSprite[(int) barkType].color = new Color32(255, 255, 255, 255);
    }

    public void BarkSpawn()
    {
        switch (attack)
        {
            case BarkType.bark:
                // Int Random.Range excludes 15, so the normal bark picks track 13 or 14 with a
                // random pitch between 0.8 and 1.1.
                sfxController.sfxCon.SwitchTrack(UnityEngine.Random.Range(13, 15), 0.73f, UnityEngine.Random.Range(0.8f, 1.1f));
                break;
            case BarkType.fire:
                sfxController.sfxCon.SwitchTrack(15, 0.73f, 0);
                break;
            case BarkType.longShot:
                break;
            default:
                break;
        }
        
        // Parented to this object so the bark moves with the player.
        var barkAttack = Instantiate(playerAttacks[(int) attack], gameObject.transform.position, Quaternion.Euler(Direction()),
            gameObject.transform);
        if (playerController.pCon.currentDirection == playerController.Direction.down)
        {
            barkAttack.GetComponentInChildren<SpriteRenderer>().sortingOrder = 1;
        }
        else
        {
            barkAttack.GetComponentInChildren<SpriteRenderer>().sortingOrder = -1;
        }
    }

    /// <summary>
    /// Converts the facing into a z rotation. Unity rotates counterclockwise, so 90 turns the
    /// prefab's local up toward the left and 270 toward the right.
    /// </summary>
    private Vector3 Direction()
    {
        switch (playerController.pCon.currentDirection)
        {
            case playerController.Direction.up:
                return new Vector3(0, 0, 0);

            case playerController.Direction.down:
                return new Vector3(0, 0, 180);

            case playerController.Direction.left:
                return new Vector3(0, 0, 90);

            case playerController.Direction.right:
                return new Vector3(0, 0, 270);

            default:
                return new Vector3(0, 0, 0);
        }
    }
}
