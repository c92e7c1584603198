/*
 * Whenever the asset is enabled, sets the Franny type, a cost of 200 and base stats, writing them
 * into a freshly created properties object that replaces any existing one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FannyData", menuName = "ScriptableObjects/UnitData/Fanny", order = 3)]
public class FrannyData : UnitData
{
    void OnEnable()
    {
        unitType = UnitObject.UnitType.Franny;
        cost = 200;
        unitProperties = ScriptableObject.CreateInstance<UnitProperties>();
        unitProperties.unit.damage = 27;
        unitProperties.unit.range = 1.8f;
        unitProperties.unit.fireRate = 0.7f;
    }
}
