using UnityEngine;

/// <summary>
/// Sits beside levelManager. After each stage is built it puts a random monster of that stage on
/// every "monsterSpawn" marker and the stage's boss on its "bossSpawn" marker, all under one group
/// that the next stage removes.
/// </summary>
public class monsterManager : MonoBehaviour
{
    GameObject monsterGroup;

    public void MonsterSpawner(int levelID)
    {
        // The old group takes the last stage's monsters with it.
        if (monsterGroup != null)
        {
            Debug.Log("monsterManager: removing the last stage's monsters.");
            Destroy(monsterGroup);
        }
        monsterGroup = new GameObject("Monster Group");
        Levels level = GetComponent<levelManager>().levels[levelID];

        GameObject[] markers = GameObject.FindGameObjectsWithTag("monsterSpawn");
        if (level.monsters.Length != 0)
        {
            for (int i = 0; i < markers.Length; i++)
            {
                GameObject monster = level.monsters[Random.Range(0, level.monsters.Length)];
                Instantiate(monster, markers[i].transform.position, Quaternion.identity, monsterGroup.transform);
            }
        }
        else
        {
            Debug.Log("monsterManager: stage " + levelID + " has no monsters.");
        }

        GameObject bossMarker = GameObject.FindGameObjectWithTag("bossSpawn");
        if (level.boss != null && bossMarker != null)
        {
            Instantiate(level.boss, bossMarker.transform.position, Quaternion.identity, monsterGroup.transform);
        }
    }
}
