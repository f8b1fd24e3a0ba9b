/*
 * Serializable container of player data: health and its maximum, level and XP to next level,
 * armor, hunger, damage bonus, x/y position, state flags, stage, coins and selected bark.
 */
using System;
using UnityEngine;

[Serializable]
public class Player
{
    public int hp = 94;
    public int maxHp = 94;

    public int toNextLevel = 100;
    public int level = 1;
    public int armor = 1;
    public int currentHunger = 280;
    public int maxHunger = 280;
    public int xp;
    public int damageBonus;

    public float[] pos = new float[2]; //2 floats for x and y pos

    public PlayerState state;

    public PlayerStatus status;

    public bool onPlatform;

    public bool dashAttack;

    public string currentStage;

    public int coins;

    public BarkType currentBark;
}
