/// <summary>
/// One boost bought in the locker room: its effect, value and shop item.
/// </summary>
public class Bonus
{
	public string Effect { get; private set; }
	public float Value { get; private set; }
	public string ItemGUID { get; private set; }

	public Bonus(string effect, float value, string itemGUID)
	{
		Effect = effect;
		Value = value;
		ItemGUID = itemGUID;
	}
}
