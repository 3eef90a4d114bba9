/*
 * Of all enabled texts with this component, shows only those in the highest layer and hides the
 * rest. For example, layers 1, 3 and 3 leave both layer-3 texts shown. Enabling or disabling any
 * one marks the set dirty, and the next Update of any instance recomputes it once.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextInLayer : MonoBehaviour
{
	[SerializeField]
	[Tooltip("What layer the text is in. Only the highest layer is being shown.")]
	private int mLayer;
	
	private UnityEngine.UI.Text mTextComponent;
	
	private static List<TextInLayer> AllComponents;
	private static bool NeedUpdate;
	
	private static void UpdateVisibility()
	{
		int highest = int.MinValue;
		var visibility = new List<TextInLayer>();
		foreach(var o in AllComponents)
		{
			o.mTextComponent.enabled = false;
			
			if(o.mLayer > highest)
			{
				visibility.Clear();
				highest = o.mLayer;
			}
			
			if(o.mLayer == highest)
			{
				visibility.Add(o);
			}
		}
		
		foreach(var o in visibility)
		{
			o.mTextComponent.enabled = true;
		}
	}
	
	private void Awake()
	{
		if(AllComponents == null)
		{
			AllComponents = new List<TextInLayer>();
		}
		
		mTextComponent = GetComponent<UnityEngine.UI.Text>();
	}
	
	private void OnEnable()
	{
		AllComponents.Add(this);
		NeedUpdate = true;
	}
	
	private void OnDisable()
	{
		AllComponents.Remove(this);
		NeedUpdate = true;
	}
	
	private void Update()
	{
		if(NeedUpdate)
		{
			NeedUpdate = false;
			UpdateVisibility();
		}
	}
}
