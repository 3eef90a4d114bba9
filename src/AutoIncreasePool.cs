/*
 * Keeps a reusable set of inactive copies of mObjectTemplate, parented under this object, and
 * hands out the first free one, instantiating a new copy when none is free. Awake builds
 * mDefaultAmount copies through Reset. GetObj marks an entry as taken and returns it still
 * inactive, so the caller has to activate it. ReleaseObj deactivates the object and marks it free
 * again. StayAlive passes this object and every current and later copy to DontDestroyOnLoad.
 */
using UnityEngine;

public class AutoIncreasePool : MonoBehaviour
{
	struct PoolObject
	{
		public GameObject mObject;
		public bool mAvailable;
	}

	public GameObject mObjectTemplate;
	public int mDefaultAmount = 10;
	
	[HideInInspector]
	public bool mResistReleaseAll = false;

	private PoolObject[] mPool;

	/// <summary>
	/// Reset and GetObj also read this, so copies made after StayAlive are kept across scene loads
	/// as well.
	/// </summary>
	private bool mStayAlive = false;
	public void StayAlive()
	{
		mStayAlive = true;
		DontDestroyOnLoad(gameObject);
		if (mPool != null)
		{
			for (int i = 0; i < mPool.Length; i++)
			{
				if (mPool[i].mObject != null)
				{
					DontDestroyOnLoad(mPool[i].mObject);
				}
			}
		}
	}

	/// <summary>
	/// Removes the Pool
	/// </summary>
	public void Vanish()
	{
		if (mPool != null)
		{
			for (int i = 0; i < mPool.Length; i++)
			{
				if (mPool[i].mObject != null)
				{
					Destroy(mPool[i].mObject);
				}
			}
		}

		Destroy(gameObject);
	}

	private void Awake()
	{
		Reset();
	}

	public void Reset()
	{
		if (mPool != null)
		{
			for (int i = 0; i < mPool.Length; i++)
			{
				if (mPool[i].mObject != null)
				{
					Destroy(mPool[i].mObject);
				}
			}
		}
		// The old copies are destroyed first, so any object a caller still holds from this pool is
		// gone after a Reset.
		mPool = new PoolObject[mDefaultAmount];
		for (int i = 0; i < mDefaultAmount; i++)
		{
			mPool[i] = new PoolObject();
			mPool[i].mAvailable = true;
			mPool[i].mObject = Instantiate(mObjectTemplate, Vector3.zero, Quaternion.identity) as GameObject;
			mPool[i].mObject.SetActive(false);
			mPool[i].mObject.transform.parent = transform;
			if (mStayAlive)
			{
				DontDestroyOnLoad(mPool[i].mObject);
			}
		}
	}

	/// <summary>
	/// Gets a new object from the pool
	/// </summary>
	/// <returns>The obj.</returns>
	public GameObject GetObj()
	{
		for (int i = 0; i < mPool.Length; i++)
		{
			if (mPool[i].mAvailable)
			{
				mPool[i].mAvailable = false;
				return mPool[i].mObject;
			}
		}
		// When no entry is free, the pool grows by one and the new copy is returned already marked
		// as taken.
		PoolObject p = new PoolObject();
		p.mAvailable = false;
		p.mObject = Instantiate(mObjectTemplate, Vector3.zero, Quaternion.identity) as GameObject;
		p.mObject.SetActive(false);
		p.mObject.transform.parent = transform;
		if (mStayAlive)
		{
			DontDestroyOnLoad(p.mObject);
		}
		ArrayHelper.AddObjectToArray<PoolObject>(p, mPool, out mPool); //More objects needed, so adding another
		return p.mObject;
	}

	/// <summary>
	/// Returns the gameObject to the pool
	/// </summary>
	/// <param name="poolObject">Pool object.</param>
	public void ReleaseObj(GameObject poolObject)
	{
		// An object that this pool does not hold leaves the pool unchanged.
		bool cleanUp = false;
		for (int i = 0; i < mPool.Length; i++)
		{
			if (mPool[i].mObject == poolObject)
			{
				mPool[i].mObject.SetActive(false);
				mPool[i].mAvailable = true;
				// While over the default size, the returned object is destroyed instead of kept.
				// CleanUp then also destroys free objects until the pool is back to its default size.
				if (mPool.Length > mDefaultAmount)
				{
					Destroy(mPool[i].mObject);
					ArrayHelper.RemoveIndexFromArray<PoolObject>(i, mPool, out mPool);
					cleanUp = true;
				}
				break;
			}
		}
		if (cleanUp)
		{
			CleanUp();
		}
	}

	private void CleanUp()
	{
		// The index only advances when nothing was removed, because a removal moves the next entry
		// into slot i. Example: with a default of 10 and 12 entries, three of them free, the first
		// two free entries are removed to reach 10 and the third one stays.
		for (int i = 0; i < mPool.Length; )
		{
			if (mPool[i].mAvailable && mPool.Length > mDefaultAmount)
			{
				Destroy(mPool[i].mObject);
				ArrayHelper.RemoveIndexFromArray<PoolObject>(i, mPool, out mPool);
			}
			else
			{
				i++;
			}
		}
	}

	public void ReleaseAll()
	{
		// EliasMusicManager sets this flag in Start, which turns ReleaseAll into a no-op for its
		// pool.
		if (!mResistReleaseAll)
		{
			for (int i = 0; i < mPool.Length; i++)
			{
				mPool[i].mObject.SetActive(false);
				mPool[i].mAvailable = true;
			}
		}
	}
}
