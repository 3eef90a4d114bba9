using System;

/// <summary>
/// Copies of an array with one element more or one less.
/// </summary>
public static class ArrayHelper
{
	public static void AddObjectToArray<T>(T obj, T[] array, out T[] result)
	{
		result = new T[array.Length + 1];
		Array.Copy(array, result, array.Length);
		result[array.Length] = obj;
	}

	/// <summary>
	/// Removes the first occurrence; an array without it is copied unchanged.
	/// </summary>
	public static void RemoveObjectFromArray<T>(T obj, T[] array, out T[] result)
	{
		int index = Array.IndexOf(array, obj);
		if (index < 0)
		{
			result = (T[])array.Clone();
			return;
		}
		RemoveIndexFromArray(index, array, out result);
	}

	public static void RemoveIndexFromArray<T>(int index, T[] array, out T[] result)
	{
		result = new T[array.Length - 1];
		Array.Copy(array, result, index);
		Array.Copy(array, index + 1, result, index, array.Length - index - 1);
	}
}
