using UnityEngine;

public class ArenaCameraManager : Singleton<ArenaCameraManager>
{
	public void ShowTitleScreenCamera()
	{
	}

	public void HideTitleScreenCamera()
	{
	}
}
