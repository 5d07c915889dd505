/*
 * Swaps the LutTexture on this object's AmplifyColorBase component between two inspector-assigned
 * textures, looking the component up on each call.
 */
using UnityEngine;
public class AmplifyColorSwapper : MonoBehaviour
{
    public Texture2D ArenaTexture;
    public Texture2D GhostBlueTexture;

	public void SwapColorToArena()
	{
		GetComponent<AmplifyColorBase>().LutTexture = ArenaTexture;
	}
	public void SwapColorToGhostBlue()
	{
		GetComponent<AmplifyColorBase>().LutTexture = GhostBlueTexture;
	}
}
