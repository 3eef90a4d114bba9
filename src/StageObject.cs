/*
 * Base for stage items. It records Z once in Awake, so later moves don't change the sort order,
 * and its default Check reports the item as passed at once.
 */
using System;
using UnityEngine;

public class StageObject : MonoBehaviour, IComparable
{
    public float Z { get; private set; }
	protected Transform mTrans;
	
	public bool IsTarget { get; protected set; }
	public bool IsUsed { get; set; }

	protected virtual void Awake()
	{
		mTrans = transform;
        Z = mTrans.position.z;
	}

	public virtual bool Check(BallMovement ball)
	{ 
		return true;
	}
		
	public int CompareTo(object obj)
	{
		if (obj is StageObject)
		{
			StageObject o = (StageObject)obj;
            return Z.CompareTo(o.Z);
		}	
		
		throw new ArgumentException("object is not a StageObject");
	}
}
