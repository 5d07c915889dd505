using UnityEngine;

public class EmperorArrivalManager : Singleton<EmperorArrivalManager>
{
	public void Initialize()
	{
	}

	public void SetBattleCruiserVisible(bool isVisible)
	{
	}
}
