using UnityEngine;

/// <summary>
/// A walker that summons an enemy in front of itself when a scheduled spawn comes due, unless it has
/// died by then.
/// </summary>
public class SummonWalker : MonoBehaviour
{
    public EnemyType SummonedEnemyType;
    public float SummonDistance;

    private bool _hasScheduledSpawn;
    private float _spawnTime;

    public bool HasScheduledSpawn()
    {
        return _hasScheduledSpawn;
    }

    public void ScheduleNextSpawn(float delay)
    {
        _hasScheduledSpawn = true;
        _spawnTime = Time.time + delay;
    }

    void Update()
    {
        if (_hasScheduledSpawn && Time.time > _spawnTime)
        {
            _hasScheduledSpawn = false;
            if (GetComponent<Character>().IsAlive())
            {
                Vector3 position = transform.position + transform.forward * SummonDistance;
                Transform enemy = Singleton<EnemyFactory>.Instance.SpawnEnemy(SummonedEnemyType, position, position + transform.forward);
                Singleton<AIManager>.Instance.OnEnemySpawnedFromSpawnPoint(enemy);
            }
        }
    }
}
