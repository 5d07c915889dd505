using UnityEngine;

public static partial class GameScene
{
    /// <summary>
    /// The story's objects: the forcefield at the far end of the arena with the escape level's way
    /// out past it, the ghost, the battle cruiser, and the colour grading with placeholder textures.
    /// </summary>
    static partial void buildStory(Transform rooms)
    {
        Floor("WayOut", Levels["Level5"].transform, new Vector3(0f, 0f, 25f), new Vector3(4f, SolidDepth, 8f));
        CutSceneManager cutScenes = CutSceneManager.Instance;
        cutScenes.Forcefield = box(rooms, "Forcefield", new Vector3(0f, 4f, 21f + SolidDepth / 2f), new Vector3(4f, 8f, SolidDepth), false).gameObject;
        cutScenes.Ghost = Node("Ghost", rooms, new Vector3(0f, 1f, 25f)).gameObject;
        cutScenes.ColorSwapper = Make<AmplifyColorSwapper>("ColorGrading", s =>
        {
            s.ArenaTexture = new Texture2D { name = "Arena" };
            s.GhostBlueTexture = new Texture2D { name = "GhostBlue" };
            s.gameObject.AddComponent<AmplifyColorBase>().LutTexture = s.ArenaTexture;
        });
        EmperorArrivalManager.Instance.BattleCruiser = Node("BattleCruiser", rooms, new Vector3(0f, 40f, 30f)).gameObject;
    }
}
