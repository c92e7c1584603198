using UnityEngine;

[CreateAssetMenu(fileName = "UnitData", menuName = "ScriptableObjects/UnitData", order = 2)]
public class UnitData : ScriptableObject
{
    public UnitObject.UnitType unitType;
    public string unitName;
    public Sprite unitIcon;
    public UnitObject unitPrefab; // Prefab to instantiate
    public UnitProperties unitProperties;
    public float cost; // Placement cost of the unit
    public string description;

    /// <summary>
    /// Editor only: an empty name falls back to the enum name, for example Francis.
    /// </summary>
    private void OnValidate()
    {
        // Ensure unitName is always set correctly
        if (string.IsNullOrEmpty(unitName))
        {
            unitName = unitType.ToString(); // Use the enum name directly
        }
    }
}
