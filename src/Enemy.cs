/*
 * Plain serializable record of one enemy's stats and state; enemyMovement reads its speed, move
 * interval and detect range, and reads and writes its currentState.
 */
using UnityEngine;

[System.Serializable]
public class Enemy {
    public EnemyType type;
    public State currentState;
    public int level = 1;
    public int currentHp = 12;
    public int maxHp = 12;
    public float attackRate = 1;
    public int xp = 22;
    public float speed = 3;
    public float timeBetweenMoves = 2;
    public float detectRange = 3;
    public int damage = 14;
    public GameObject deathFX;
    public bool isMoving;
    public GameObject attackFX;
}
