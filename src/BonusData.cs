using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The boosts bought for the coming session; each property sums the values of its effect.
/// </summary>
public static class BonusData
{
	private static List<Bonus> mBonuses = new List<Bonus>();

	public static double PrecisionBonus { get { return Sum("Precision"); } }
	public static double SpinBonus { get { return Sum("Spin"); } }
	public static double FormBonus { get { return Sum("Form"); } }
	public static double ReflexesBonus { get { return Sum("Reflexes"); } }
	public static double PowerBonus { get { return Sum("Power"); } }

	public static void AddBonus(Bonus bonus)
	{
		mBonuses.Add(bonus);
	}

	public static string[] GetBonusIDs()
	{
		return mBonuses.Select(b => b.ItemGUID).ToArray();
	}

	/// <summary>
	/// Boosts last one session.
	/// </summary>
	public static void Clear()
	{
		mBonuses.Clear();
	}

	private static double Sum(string effect)
	{
		return mBonuses.Where(b => b.Effect == effect).Sum(b => (double)b.Value);
	}
}
