using UnityEngine;

/// <summary>
/// The area around a sword where it meets another sword.
/// </summary>
public class SwordBlockArea : MonoBehaviour
{
}
