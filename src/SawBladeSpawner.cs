/*
 * Replaces itself with a saw blade that copies its parent, position, scale and rotation and moves
 * toward MoveToTransform, then destroys the spawner object.
 */
using UnityEngine;

public class SawBladeSpawner : MonoBehaviour 
{
    public float MoveTime = 0f;
    public Transform MoveToTransform;
    public SawBlade SawBladePrefab;

    public bool StopAtEndOfLevel = true;

    void Start () 
	{
        SawBlade newBlade = Instantiate(SawBladePrefab);
        newBlade.transform.SetParent(transform.parent, false);
        newBlade.transform.position = transform.position;
        newBlade.transform.localScale = transform.localScale;
        newBlade.transform.eulerAngles = transform.eulerAngles;

        newBlade.SetMoveValues(MoveToTransform.position, MoveTime);

        // The blade stores the inverse, so false here makes it ignore stop requests.
        newBlade.SetDisableStopAtEndOfLevel(!StopAtEndOfLevel);

        Destroy(gameObject);
	}
}
