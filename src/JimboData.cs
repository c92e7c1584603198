/*
 * Each time the asset is enabled, writes the Jimbo type, a cost of 200 and base damage, range and
 * fire rate into a newly created properties object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "JimboData", menuName = "ScriptableObjects/UnitData/Jimbo", order = 5)]
public class JimboData : UnitData
{
    void OnEnable()
    {
        unitType = UnitObject.UnitType.Jimbo;
        cost = 200;
        unitProperties = ScriptableObject.CreateInstance<UnitProperties>();
        unitProperties.unit.damage = 40;
        unitProperties.unit.range = 1.5f;
        unitProperties.unit.fireRate = 3f;
    }
}
