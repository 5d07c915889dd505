/*
 * Schedules summons on the SummonWalker: once the last interval has passed and no spawn is
 * pending, it picks a random interval, hands it over and waits that long.
 */
using UnityEngine;

public class AISummonWalker : AIController
{
    public MinMaxRange SummonInterval;
    private SummonWalker _summonWalker;
    private float _timeToSummon;

    void Start()
    {
        _summonWalker = GetComponent<SummonWalker>();
    }

    void Update()
    {
        if (Time.time > _timeToSummon && !_summonWalker.HasScheduledSpawn())
        {
            float timeToSummonNext = SummonInterval.GetRandomValue();
            _summonWalker.ScheduleNextSpawn(timeToSummonNext);
            _timeToSummon = Time.time + timeToSummonNext;
        }
    }
}
