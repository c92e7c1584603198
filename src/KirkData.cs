/*
 * Assigns the Kirk type, a cost of 300 and base stats on each enable, always into a new properties
 * object that overwrites the previous one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "KirkData", menuName = "ScriptableObjects/UnitData/Kirk", order = 6)]
public class KirkData : UnitData
{
    void OnEnable()
    {
        unitType = UnitObject.UnitType.Kirk;
        cost = 300;
        unitProperties = ScriptableObject.CreateInstance<UnitProperties>();
        unitProperties.unit.damage = 10;
        unitProperties.unit.range = 3f;
        unitProperties.unit.fireRate = 0.5f;
    }
}
