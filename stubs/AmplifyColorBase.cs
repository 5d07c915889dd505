// Stand-in for the Amplify Color image effect (outside code, not available here): a plain holder of
// the colour grading texture that AmplifyColorSwapper swaps. Nothing is rendered.
using UnityEngine;

public class AmplifyColorBase : MonoBehaviour
{
    public Texture LutTexture;
}
