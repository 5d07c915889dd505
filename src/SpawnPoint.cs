/*
 * Marks a scene position with the EnemyType to spawn there.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour 
{
    public EnemyType EnemyType;
}
