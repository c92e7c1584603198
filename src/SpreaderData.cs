/*
 * Each time the asset is enabled, sets the Spreader type, a cost of 500 and base stats, storing
 * them in a newly created properties object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpreaderData", menuName = "ScriptableObjects/UnitData/Spreader", order = 2)]
public class SpreaderData : UnitData
{
    void OnEnable()
    {
        unitType = UnitObject.UnitType.Spreader;
        cost = 500;
        unitProperties = ScriptableObject.CreateInstance<UnitProperties>();
        unitProperties.unit.damage = 30;
        unitProperties.unit.range = 2f;
        unitProperties.unit.fireRate = 10f;
    }
}
