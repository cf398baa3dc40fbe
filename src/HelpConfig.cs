[System.Serializable]
public class HelpConfig {
    /// <summary>
    /// how many %
    /// </summary>
	public float cost;
    /// <summary>
    /// Price read by HelpsManager.GetPrice, separate from the charge cost.
    /// </summary>
    public float moneyCost;
}
