/*
 * Per-unit stat asset. A serializable stats block holds damage, range, fire rate, three upgrade
 * levels capped at 3 by default, accumulated money and a per-type upgrade list. ResetProperties
 * sets levels and money to 0 and fills the list with damage, range and fire-rate entries for the
 * given type; SellUnit reads their price arrays. Each Apply method raises one stat by the value
 * passed and one level by 1, guarded by the matching Can check against its cap.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "UnitProperties", menuName = "ScriptableObjects/UnitProperties", order = 1)]
public class UnitProperties : ScriptableObject
{
    public UnitObject.UnitType unitType;
    [System.Serializable]
    public class UnitStats
    {

        public float damage;
        public float range;
        public float fireRate;
        public int upgradeOneLevel;
        public int upgradeTwoLevel;
        public int upgradeThreeLevel;
        public int maxUpgradeOneLevel = 3; // Maximum upgrade level
        public int maxUpgradeTwoLevel = 3; // Maximum upgrade level
        public int maxUpgradeThreeLevel = 3; // Maximum upgrade level
        public float money = 0;
        public List<Upgrade> upgrades;
        public int basecost;

        /// <summary>
        /// Starting with a list, not null, lets ResetProperties call Clear on a fresh instance.
        /// </summary>
        public UnitStats()
        {
            upgrades = new List<Upgrade>();
            basecost = 100;
        }
    }

    public UnitStats unit = new UnitStats();

    private void OnEnable()
    {
    }

    /// <summary>
    /// Damage, range and fireRate keep their values; only the levels, money and upgrade list are
    /// reset.
    /// </summary>
    public void ResetProperties(UnitObject.UnitType type)
    {
        // Reset stats to zero
        unit.upgradeOneLevel = 0;
        unit.upgradeTwoLevel = 0;
        unit.upgradeThreeLevel = 0;
        unit.money = 0;

        // Initialize upgradeable stats with three levels each
        unit.upgrades.Clear();

        // Upgrade arguments are name, value per level, max level, price per level and cost. Franny
        // and any type without a case end with an empty list.
        switch (type)
        {

            case UnitObject.UnitType.Francis:

                unit.upgrades.Add(new Upgrade("Damage Boost", 5f, 3, new int[] { 100, 200, 300 }, 50));
                unit.upgrades.Add(new Upgrade("Range Boost", 1f, 3, new int[] { 150, 300, 450 }, 75));
                unit.upgrades.Add(new Upgrade("Fire Rate Boost", -0.1f, 3, new int[] { 200, 400, 600 }, 100));
                break;

            case UnitObject.UnitType.Jimbo:

                unit.upgrades.Add(new Upgrade("Damage Boost", 15f, 3, new int[] { 200, 400, 600 }, 100));
                unit.upgrades.Add(new Upgrade("Range Boost", 0.5f, 3, new int[] { 250, 500, 750 }, 125));
                unit.upgrades.Add(new Upgrade("Fire Rate Boost", -0.2f, 3, new int[] { 300, 600, 900 }, 150));
                break;

            case UnitObject.UnitType.Kirk:

                unit.upgrades.Add(new Upgrade("Damage Boost", 3f, 3, new int[] { 150, 300, 450 }, 75));
                unit.upgrades.Add(new Upgrade("Range Boost", 0.3f, 3, new int[] { 200, 400, 600 }, 100));
                unit.upgrades.Add(new Upgrade("Fire Rate Boost", -0.05f, 3, new int[] { 250, 500, 750 }, 125));
                break;

            case UnitObject.UnitType.Spreader:

                unit.upgrades.Add(new Upgrade("Damage Boost", 10f, 3, new int[] { 100, 200, 300 }, 50));
                unit.upgrades.Add(new Upgrade("Range Boost", 0.5f, 0, new int[] { 200, 500, 800 }, 100));
                unit.upgrades.Add(new Upgrade("Fire Rate Boost", -1f, 3, new int[] { 150, 300, 450 }, 75));
                break;

            case UnitObject.UnitType.Pinnybogs:

                // The zero entries keep the range upgrade at index 1, the slot SellUnit reads for
                // upgrade two.
                unit.upgrades.Add(new Upgrade("Damage Boost", 0, 0, new int[] { 0 }, 0));
                unit.upgrades.Add(new Upgrade("Range Boost", 1f, 3, new int[] { 100, 200, 300 }, 50));
                unit.upgrades.Add(new Upgrade("Fire Rate Boost", 0, 0, new int[] { 0 }, 0));
                break;

            case UnitObject.UnitType.Franny:

                break;
        }
    }

    public bool CanUpgradeOne()
    {
        // Caps come from the maxUpgrade fields, not from each Upgrade's maxLevel: with the default
        // of 3, levels 0, 1 and 2 can upgrade and level 3 cannot.
        return unit.upgradeOneLevel < unit.maxUpgradeOneLevel;
    }
    public bool CanUpgradeTwo()
    {
        return unit.upgradeTwoLevel < unit.maxUpgradeTwoLevel;
    }
    public bool CanUpgradeThree()
    {
        return unit.upgradeThreeLevel < unit.maxUpgradeThreeLevel;
    }

    public void ApplyUpgradeOne(float upgradeValue)
    {

        if (CanUpgradeOne())
        {
            // Damage rises by exactly the value passed: 10 plus 5 gives 15, and the level goes
            // from 0 to 1.
            unit.damage += upgradeValue;
            unit.upgradeOneLevel++;

            Debug.Log("Upgraded Damage. New level: " + unit.upgradeOneLevel);
        }
        
    }
    public void ApplyUpgradeTwo(float upgradeValue)
    {
       
        if (CanUpgradeTwo())
        {
            unit.range += upgradeValue;
            unit.upgradeTwoLevel++;

            Debug.Log("Upgraded Range. New level: " + unit.upgradeTwoLevel);
        }
    }
    public void ApplyUpgradeThree(float upgradeValue)
    {

        if (CanUpgradeThree())
        {
            // Same pattern as the other two paths, applied to fireRate and level three.
            unit.fireRate += upgradeValue;
            unit.upgradeThreeLevel++;

            Debug.Log("Upgraded Fire Rate. New level: " + unit.upgradeThreeLevel);
        }
    }
    /// <summary>
    /// Adds the source's current stats, upgrades included, not its base values; repeated calls
    /// stack.
    /// </summary>
    public void BoostStats(UnitProperties boostSource)
    {
        unit.damage += boostSource.unit.damage;
        unit.range += boostSource.unit.range;
        unit.fireRate += boostSource.unit.fireRate;
    }

    /// <summary>
    /// Accumulates into the same total that ResetProperties sets to 0.
    /// </summary>
    public void EarnMoney(float amount)
    {
        unit.money += amount;
    }
}
