using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Holds two independent static selections: CurrentUnitHeld is the shop pick waiting to be placed,
/// CurrentlyHeldUnit is a placed unit chosen for upgrades. Being static, they outlive any one
/// handler instance.
/// </summary>
public class UnitHandler : MonoBehaviour
{
    public TextMeshProUGUI PopUp;

    public static UnitObject CurrentUnitHeld { get; set; }
    public static UnitObject CurrentlyHeldUnit { get; set; }

    void OnEnable()
    {
        // Subscribe to the unit selection events
        InputHandler.HandleSelectedUnit += SelectUnit;
        InputHandler.CancelSelection += DeselectUnit;
        InputHandler.HandleHoldUnit += HeldUnit;
        InputHandler.CancelHeldSelection += DeselectHeldUnit;
    }

    void OnDisable()
    {
        // Unsubscribe from the unit selection events to prevent errors
        InputHandler.HandleSelectedUnit -= SelectUnit;
        InputHandler.CancelSelection -= DeselectUnit;
        InputHandler.HandleHoldUnit -= HeldUnit;
        InputHandler.CancelHeldSelection -= DeselectHeldUnit;
    }

    void SelectUnit(UnitObject unit)
    {
        if (CurrentUnitHeld == null)
        {
            CurrentUnitHeld = unit;
        }
        else
        {
            // A second pick is refused while one is still held; the player must cancel first,
            // which clears the slot.
            StartCoroutine(ShowText());
        }
    }

    void HeldUnit(UnitObject unit)
    {
        // The unit already held passes too, so raising the event again for it refreshes it.
        if (CurrentlyHeldUnit == null || CurrentlyHeldUnit == unit)
        {
            CurrentlyHeldUnit = unit;
            Debug.Log("Selected unit: " + unit.name); // Debugging log for unit selection

        }
        else
        {
            Debug.Log("Cannot select a new unit until the current one is placed."); // Log when a unit cannot be selected
            StartCoroutine(ShowText());


        }
    }

    IEnumerator ShowText()
    {
        // The message stays up for five seconds; a second refusal inside that window starts
        // another coroutine, and the first one to finish blanks the text early.
        PopUp.text = "Cannot select a new unit until the current one is placed. Press Q to deselected the unit";
        yield return new WaitForSeconds(5);
        PopUp.text = "";
    }

    public static void DeselectUnit()
    {
        CurrentUnitHeld = null;
        Debug.Log("Unit deselected."); // Debugging log for unit deselection


    }
    public static void DeselectHeldUnit()
    {
        CurrentlyHeldUnit = null;
        
        Debug.Log("Unit deselected."); // Debugging log for unit deselection

    }

    public static void PlaceUnit(MapTileData targetTile)
    {

        if (CurrentUnitHeld != null && targetTile.tileType == MapTileData.TileType.EMPTY) // Ensure the tile is empty
        {

            InputHandler.instance.ClearHighlightedTiles();
            // The clone is built from the held prefab, not from a placed unit, so Awake on the
            // clone rebuilds its UnitProperties from unitData.
            UnitObject placedUnit = MonoBehaviour.Instantiate(CurrentUnitHeld, targetTile.transform.position, Quaternion.identity);

            // Parenting to the tile is what lets SellUnit find the tile later through
            // GetComponentInParent.
            placedUnit.transform.SetParent(targetTile.transform);

            placedUnit.unitData = CurrentUnitHeld.unitData;

            targetTile.PlaceUnit(placedUnit);
            InputHandler.instance.HighlightTilesInRange(placedUnit);

            // Clearing only after a successful placement means a click on a non-empty tile keeps
            // the unit held for another try.
            CurrentUnitHeld = null; // Reset current unit
            Debug.Log("Unit placed on tile: " + targetTile.name); // Debugging log for unit placement
        }
    }
}
