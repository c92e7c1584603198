/// <summary>
/// Serializable record of one upgrade path: name, per-level value, level cap, per-level prices and
/// a cost, set by the constructor.
/// </summary>
[System.Serializable]
public class Upgrade
{
    public string upgradeName;
    public float upgradeValue;
    public int maxLevel;
    public int[] levels;
    public int cost;
    
    public Upgrade(string name, float value, int maxLvl, int[] levels, int upgradeCost)
    {
        upgradeName = name;
        upgradeValue = value;
        maxLevel = maxLvl;
        this.levels = levels;
        cost = upgradeCost;
    }
}
