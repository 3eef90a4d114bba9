/*
 * TextGetTag subclass whose GetTag override returns the base class tag.
 */
using UnityEngine;

public class PlatformSpecificTextTag : TextGetTag
{
	public string mTagIos;
	
	protected override string GetTag()
	{
		return base.GetTag ();
	}
}
