/*
 * Keeps a static array of enabled instances, so Block returns true while at least one is enabled;
 * BackToMenu uses this to ignore Escape. An instance joins on enable, and leaves on disable and
 * again on destroy. Each handler first creates an empty array if none exists yet.
 */
using UnityEngine;

public class BlockBackToMenu : MonoBehaviour
{
	private static BlockBackToMenu[] activeInstances;
	
	private void OnEnable()
	{
		if (activeInstances == null)
		{
			activeInstances = new BlockBackToMenu[0];
		}
		ArrayHelper.AddObjectToArray<BlockBackToMenu>(this, activeInstances, out activeInstances);
	}
	private void OnDisable()
	{
		if (activeInstances == null)
		{
			activeInstances = new BlockBackToMenu[0];
		}
		ArrayHelper.RemoveObjectFromArray<BlockBackToMenu>(this, activeInstances, out activeInstances);
	}
	private void OnDestroy()
	{
		if (activeInstances == null)
		{
			activeInstances = new BlockBackToMenu[0];
		}
		ArrayHelper.RemoveObjectFromArray<BlockBackToMenu>(this, activeInstances, out activeInstances);
	}
	
	public static bool Block()
	{
		if (activeInstances != null && activeInstances.Length > 0)
		{
			return true;
		}
		return false;
	}
	
}
