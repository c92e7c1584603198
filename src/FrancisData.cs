/*
 * On every enable, the Francis type, a cost of 100 and base stats are set in code, and a newly
 * created properties object replaces any assigned one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FrancisData", menuName = "ScriptableObjects/UnitData/Francis", order = 1)]
public class FrancisData : UnitData
{
    void OnEnable()
    {
        unitType = UnitObject.UnitType.Francis;
        cost = 100;
        unitProperties = ScriptableObject.CreateInstance<UnitProperties>();
        unitProperties.unit.damage = 10;
        unitProperties.unit.range = 1f;
        unitProperties.unit.fireRate = 1f;
    }
}
