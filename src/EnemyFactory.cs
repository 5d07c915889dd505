/*
 * Creates enemies by type from the configured prefab list: SpawnEnemy takes the first matching
 * EnemyConfiguration, instantiates its prefab under the level's world root, places it and turns it
 * to face a point.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyConfiguration
{
    public EnemyType EnemyType;
    public Transform EnemyPrefab;
}
public class EnemyFactory : Singleton<EnemyFactory>
{
    public EnemyConfiguration[] Enemies;

    public Transform SpawnEnemy(EnemyType enemyType, Vector3 spawnPosition, Vector3 lookAtPoint)
    {
        var configuration = GetEnemyConfiguration(enemyType);

        var spawnedEnemy = Instantiate(configuration.EnemyPrefab);
        spawnedEnemy.SetParent(LevelSpecificWorldRoot.Instance.transform, false);
        spawnedEnemy.transform.position = spawnPosition;
        // Only yaw is set, from the direction to lookAtPoint, so the enemy stands upright whatever
        // the height difference.
        spawnedEnemy.transform.eulerAngles = new Vector3(0.0f, WorldQueries.GetRotationYFromDirection(lookAtPoint - spawnPosition), 0.0f);
        return spawnedEnemy;
    }

    private EnemyConfiguration GetEnemyConfiguration(EnemyType enemyType)
    {
        for (int i = 0; i < Enemies.Length; i++)
        {
            if (Enemies[i].EnemyType == enemyType)
            {
                return Enemies[i];
            }
        }

        return null;
    }
}
