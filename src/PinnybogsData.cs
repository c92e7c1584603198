/*
 * On enable, sets the Pinnybogs type, a cost of 750, a damage of zero, a range of 1.5 and a fire
 * rate of zero, all in a new properties object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PinnybogsoData", menuName = "ScriptableObjects/UnitData/Pinnybogs", order = 4)]
public class PinnybogsData : UnitData
{
    void OnEnable()
    {
        unitType = UnitObject.UnitType.Pinnybogs;
        cost = 750;
        unitProperties = ScriptableObject.CreateInstance<UnitProperties>();
        unitProperties.unit.damage = 0;
        unitProperties.unit.range = 1.5f;
        unitProperties.unit.fireRate = 0f;
    }
}
