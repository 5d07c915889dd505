/*
 * Turns on cutting for every assigned cut area when the object starts.
 */
using UnityEngine;

public class ShredderBlade : MonoBehaviour 
{
    public BladeCutArea[] BladeCutAreas;

    void Start()
    {
        for (int i = 0; i < BladeCutAreas.Length; i++)
        {
            BladeCutAreas[i].SetSwordCuttingEnabled(true);
        }
    }
	
}
